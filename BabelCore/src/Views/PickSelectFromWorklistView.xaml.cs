/*
 * Code-behind for a worklist screen: tapping a card sends the key of its first row to the action's
 * OkClicked, and the load-more button asks the action for the next batch.
 */
using System.Windows.Input;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class PickSelectFromWorklistView : ABaseContentPage
{
    private readonly PickSelectFromWorklistAction action;

    [Inject]
    public PickSelectFromWorklistView(PickSelectFromWorklistAction action,
        IKeyboardHelper keyboardHelper,
        IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        // Command<object> accepts any parameter; the type is checked in OnFrameTapped.
        FrameTappedCommand = new Command<object>(OnFrameTapped);
        InitializeComponent();
        BindingContext = action;
        this.action = action;
    }

    public ICommand FrameTappedCommand { get; }

    /// <summary>
    /// The first pair of a card holds the delivery number as its key.
    /// </summary>
    private void OnFrameTapped(object parameter)
    {
        // Parameters that are not key/value sequences are ignored.
        if (parameter is IEnumerable<KeyValuePair<string, string>> rows)
        {
            // An empty card gives a default pair, so OkClicked then receives a null key.
            action.OkClicked(rows.FirstOrDefault().Key);
        }
    }

    private void OnLoadMoreClicked(object sender, EventArgs e)
    {
        action.OnLoadNextBatchClicked();
    }
}
