using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;
using System.Globalization;
using Autofac;
using BabelGlobalUtil;
using PellaLix.Session.Service;
using Vallalor.Babel.BO;
using Vallalor.Babel.Printing;
using Vallalor.Babel.Printing.ESign;

namespace Vallalor.Babel.Views;

public partial class DeliveryPreviewView : ABaseContentPage
{
    private readonly DeliveryPreviewAction action;

    [Inject]
    public DeliveryPreviewView(DeliveryPreviewAction action,
        IKeyboardHelper keyboardHelper,
        IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        BindingContext = action;
        this.action = action;
        // Set before the page appears, so the action's Perform finds it.
        action.ShowPreviewCallback = ShowPreviewAsync;
    }

    /// <summary>
    /// The e-sign core draws the delivery note into the grid. Where the factory gives no core
    /// (Windows), the page stays empty.
    /// </summary>
    private Task ShowPreviewAsync(Delivery delivery, CultureInfo cultureInfo)
    {
        var eSignFactory = DIRegistration.Container.Resolve<IESignFactory>();
        var sessionService = DIRegistration.Container.Resolve<IBabelSessionService>();

        if (eSignFactory.GetESign(sessionService, string.Empty, delivery, cultureInfo) is IESignCore eSign)
        {
            previewGrid.Children.Clear();
            eSign.InitDeliveryPreview(previewGrid);
        }

        return Task.CompletedTask;
    }
}
