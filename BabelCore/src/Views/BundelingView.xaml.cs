/*
 * Page that binds its controls to an injected action and forwards each button click to a matching
 * action method. While the page is visible, it subscribes to keyboard visibility changes and
 * copies them into the action's IsKeyboardVisible. OnAppearing sets up the subscription and
 * tracking, and OnDisappearing removes both, so the two calls must stay paired.
 */
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;
using System;

namespace Vallalor.Babel.Views {
    public partial class MdmInputBundleDataView : ABaseContentPage {
        private MdmInputBundleDataAction action;
        /// <summary>
        /// Keeps the subscribed delegate so the same instance can be removed later; it is null
        /// while no subscription is active.
        /// </summary>
        private Action<bool> kbHandler;

        [Inject]
        public MdmInputBundleDataView(MdmInputBundleDataAction action, IKeyboardHelper keyboardHelper,
                                IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) :
            base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator) {

            InitializeComponent();
            // XAML bindings resolve against the action, so its properties drive what the page
            // shows.
            this.BindingContext = action;
            this.action = action;
        }

        protected override void OnAppearing() {
            base.OnAppearing();
            if (keyboardHelper != null) {
                kbHandler = v => {
                    // Dispatching keeps the bound property update on the page's dispatcher thread.
                    Dispatcher.Dispatch(() => {
                        action.IsKeyboardVisible = v;
                    });
                };
                keyboardHelper.KeyboardVisibilityChanged += kbHandler;
                keyboardHelper.StartKeyboardVisibilityTracking();
                // Seeds the current state, because the handler only sees later changes.
                action.IsKeyboardVisible = keyboardHelper.IsKeyboardVisible;
            }
        }
                
        protected override void OnDisappearing() {
            // The kbHandler check skips teardown when OnAppearing found no helper, and clearing it
            // makes a repeated call do nothing.
            if(keyboardHelper != null && kbHandler != null) {
                keyboardHelper.KeyboardVisibilityChanged -= kbHandler;
                kbHandler = null;
                keyboardHelper.StopKeyboardVisibilityTracking();
            }
            base.OnDisappearing();
        }

        /// <summary>
        /// Each click handler just forwards to the action.
        /// </summary>
        private void OnSearchCustomerClicked(object sender, EventArgs e) {
            action.SearchCustomerClicked();
        }

        private void OnChangeBarcodeClicked(object sender, EventArgs e) {
            action.ChangeBarcodeClicked();
        }

        private void OnWorkInfoClicked(object sender, EventArgs e) {
            action.WorkInfoClicked();
        }

        private void OnMessageClicked(object sender, EventArgs e) {
            action.MaintainMessageClicked();
        }

        private void OnBundelingClicked(object sender, EventArgs e) {
            action.BundelingClicked();
        }

        private void OnBreakBundleClicked(object sender, EventArgs e) {
            action.BreakBundleClicked();
        }

        private void OnOKClicked(object sender, EventArgs e) {
            action.OkClicked();
        }
    }
}
