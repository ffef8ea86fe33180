using BabelGlobalInterface.Interface;
using Prism.Events;
using System.Diagnostics.CodeAnalysis;
using Vallalor.Babel.Util;
using Vallalor.Babel.Interfaces;
using PellaLix.Action;
using Vallalor.Babel.Views;

namespace Vallalor.Babel.Views
{
    /// <summary>
    /// <c>GlSelectProductView</c> implements the global "Select Product" dialog.
    /// It shows the product names in a <see cref="CollectionView"/>,
    /// supports single-selection mode, and exposes Ok / Cancel buttons.
    /// </summary>
    public partial class GlSelectProductView : ABaseContentPage
    {
        /// <summary>
        /// Kept so the click handlers can forward to the same action passed to the base page.
        /// </summary>
        private PickSelectProductAction action;

        /// <summary>
        /// Creates a <c>GlSelectProductView</c> for the provided <paramref name="action"/>.
        /// </summary>
        /// <param name="action">Action carrying the list of products and result data.</param>
        /// <param name="keyboardHelper">Mediates show/close of the on-screen keyboard.</param>
        /// <param name="keyListener">Receives hardware key events.</param>
        /// <param name="keyboardPolicyProvider">Provides the keyboard focus policies.</param>
        /// <param name="eventAggregator">Application-wide event bus (Prism).</param>
        [Inject]
        public GlSelectProductView(
            PickSelectProductAction action,
            IKeyboardHelper keyboardHelper,
            IKeyListener keyListener,
            IKeyboardFocusPolicyProvider keyboardPolicyProvider,
            IEventAggregator eventAggregator
            ) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
        {
            InitializeComponent();
            // The action doubles as binding context, so the button texts (OkButtonText,
            // CancelButtonText) come from it; set after InitializeComponent so the XAML bindings
            // resolve against it.
            BindingContext = action;
            this.action = action;
        }

        /// <summary>
        /// The chosen row's first detail is its material number.
        /// </summary>
        private void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            action.SelectedMatNr = (e.CurrentSelection.FirstOrDefault() as global::ProductList)?.Details.FirstOrDefault()?.Value;
        }

        /// <summary>
        /// OkClicked is called synchronously, so the click handler returns as soon as the action
        /// returns.
        /// </summary>
        private void OnOkClicked(object sender, EventArgs e)
        {
            action.OkClicked();
        }

        /// <summary>
        /// async void is required by the Clicked event signature; an exception thrown by
        /// CancelClicked is not observed by the caller.
        /// </summary>
        private async void OnCancelClicked(object sender, EventArgs e)
        {
            await action.CancelClicked();
        }
    }
}
