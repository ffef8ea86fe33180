/*
 * A page whose data bindings resolve against the injected list action, and whose tap command hands
 * a tapped container search item to that action's OkClicked; the same action also goes to the base
 * page with the keyboard and event services.
 */
using System.Windows.Input;
using Autofac;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;
using CommunityToolkit.Mvvm.Messaging;
using Vallalor.Babel.CardView;
using Vallalor.Babel.Util;
using Prism.Events;
using static Microsoft.Maui.ApplicationModel.Permissions;

namespace Vallalor.Babel.Views;

public partial class MdmContainerListView : ABaseContentPage
{
    private MdmContainerListAction action;


    [Inject]
    public MdmContainerListView(
        MdmContainerListAction action,
        IKeyboardHelper keyboardHelper,
        IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        this.BindingContext = action;
        this.action = action;
        FrameTappedCommand = new Command<object>(OnFrameTapped);
    }
    public ICommand FrameTappedCommand { get; }
    private void OnFrameTapped(object parameter)
    {
        // A null parameter or any other type does nothing, so only container search items reach
        // the action.
        if (parameter is ContainerSearchDataItem item)
        {
            action.OkClicked(item);
        }
    }

}
