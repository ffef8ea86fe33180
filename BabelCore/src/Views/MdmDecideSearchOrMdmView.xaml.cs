/*
 * A page that passes one action object to its base class, makes it the binding context and keeps
 * it in a field, then forwards its two click handlers to that action's create and search methods.
 */
using Vallalor.Babel.Util;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Prism.Events;

namespace Vallalor.Babel.Views;

public partial class MdmDecideSearchOrMdmView : ABaseContentPage
{
    /// <summary>
    /// Same instance as the binding context, held so the click handlers can call it directly.
    /// </summary>
    MdmDecideSearchOrMdmAction action;
    [Inject]
    public MdmDecideSearchOrMdmView(MdmDecideSearchOrMdmAction action , IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        BindingContext = action;
        this.action = action;
    }

    /// <summary>
    /// Wired to these handlers from the page markup, since the code here never attaches them.
    /// </summary>
    private void OnNewClicked(object sender, EventArgs e)
    {
        action.CreateClicked();
    }

    private void OnSearchClicked(object sender, EventArgs e)
    {
        action.SearchClickedClicked();
    }
}
