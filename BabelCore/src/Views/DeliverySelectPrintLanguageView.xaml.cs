/*
 * Page for choosing a print language during a delivery, whose buttons hand their clicks straight
 * to the injected action, which is also the binding context. While the Editor has focus, the
 * enter/tab key listener is removed so those keys reach the editor. It is added back when the
 * editor loses focus or the page disappears. The listenerTemporarilyRemoved flag links these steps
 * so each removal is matched by one restore.
 */
using System;
using Vallalor.Babel.Util;
using Microsoft.Maui.Controls;
using PellaLix.Action;
using PellaLix.BO;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Views;

namespace Vallalor.Babel.Views;

public partial class DeliverySelectPrintLanguageView : ABaseContentPage
{
    private readonly DeliverySelectPrintLanguageAction action;
    private readonly IKeyListener keyListener;
    /// <summary>
    /// True only between this page removing the key listener and restoring it.
    /// </summary>
    private bool listenerTemporarilyRemoved;
    
    [Inject]
    public DeliverySelectPrintLanguageView(DeliverySelectPrintLanguageAction action,
        IKeyboardHelper keyboardHelper, IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider, Prism.Events.IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        BindingContext = this.action = action;
        this.keyListener = keyListener;
        
        Editor.Focused += (_, __) => 
        {
            // The flag keeps repeated focus events from removing the listener more than once.
            if (!listenerTemporarilyRemoved)
            {
                keyListener.RemoveEnterTabKeyListener();
                listenerTemporarilyRemoved = true;
            }
        };
        
        Editor.Unfocused += (_, __) => RestoreEnterTabListenerIfNeeded();
    }
    
    protected override void OnAppearing()
    {
        base.OnAppearing();
    }

    protected override void OnDisappearing()
    {
        // This covers leaving the page while the editor still has focus, so the listener is not
        // left removed.
        RestoreEnterTabListenerIfNeeded();
        base.OnDisappearing();
    }
    
    private void OnPrintClicked(object sender, EventArgs e)
    {
        action.PrintClicked();
    }
    
    private void OnESignClicked(object sender, EventArgs e)
    {
        action.ESignClicked();
    }
    
    private void OnCallingCardClicked(object sender, EventArgs e)
    {
        action.CallingCardClicked();
    }
    
    private void OnFinishDeliveryClicked(object sender, EventArgs e)
    {
        action.FinishDeliveryClicked();
    }
    
    private void RestoreEnterTabListenerIfNeeded()
    {
        if (listenerTemporarilyRemoved)
        {
            keyListener?.AddEnterKeyListener(EnterButtonListener);
            // Clearing the flag makes later unfocus or disappear calls do nothing until the next
            // focus.
            listenerTemporarilyRemoved = false;
        }
    }
}
