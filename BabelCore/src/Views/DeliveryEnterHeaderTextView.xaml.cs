/*
 * Shows a page for editing a delivery's header text, with the page and its bindings backed by the
 * injected action, which also handles OK. While the editor has focus, the Enter/Tab key listener
 * is removed so Enter can insert line breaks. When the editor loses focus or the page disappears,
 * the Enter listener is added back, and a flag keeps removal and restore paired.
 */
using Vallalor.Babel.Messages;
using Vallalor.Babel.Util;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Prism.Events;


namespace Vallalor.Babel.Views
{
    public partial class DeliveryEnterHeaderTextView : ABaseContentPage
    {
        private readonly DeliveryEnterHeaderTextAction action;
        private readonly IKeyListener keyListener;
        /// <summary>
        /// True only between an editor-focus removal and the next restore, so repeated focus events
        /// don't remove twice and restore does nothing otherwise.
        /// </summary>
        private bool listenerTemporarilyRemoved;

        [Inject]
        public DeliveryEnterHeaderTextView(DeliveryEnterHeaderTextAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
        {
            InitializeComponent();
            BindingContext = this.action = action;
            this.keyListener = keyListener;

            Editor.Focused += (_, __) =>
            {
                // Enter ist jetzt für Zeilenumbruch -> Keybindings im View entfernen
                if (!listenerTemporarilyRemoved)
                {
                    keyListener.RemoveEnterTabKeyListener();
                    listenerTemporarilyRemoved = true;
                }
            };

            Editor.Unfocused += (_, __) =>
            {
                // Focus verlässt den Editor -> Keybindings wieder setzen
                RestoreEnterTabListenerIfNeeded();
            };
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            // Bei Page-Wechsel auch sicherstellen, dass Keybindings konsistent bleiben
            RestoreEnterTabListenerIfNeeded();
            base.OnDisappearing();
        }

        private void RestoreEnterTabListenerIfNeeded()
        {
            if (listenerTemporarilyRemoved)
            {
                // Only the Enter listener is re-added; if no key listener was injected, the call
                // is skipped but the flag is still cleared.
                keyListener?.AddEnterKeyListener(EnterButtonListener);
                listenerTemporarilyRemoved = false;
            }
        }

        private void OnOkClicked(object sender, System.EventArgs e)
        {
            action.OkClicked();
        }

        private void OnCancelClicked(object sender, System.EventArgs e)
        {
            // Cancel goes through the back-button handling, so it navigates exactly like pressing
            // back.
            OnBackButtonPressed();
        }
    }
}
