/*
 * Code-behind for a page that gets its action through injection, uses that same object as its
 * base-page action and as its XAML binding source, and passes OK clicks on to it.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views
{
    public partial class SortChangeStorageLocationView : ABaseContentPage
    {
        /// <summary>
        /// Kept so the click handler can reach the injected action.
        /// </summary>
        private SortChangeStorageLocationAction action;

        /// <summary>
        /// constructor of SortChangeStorageLocationView
        /// </summary>
        [Inject]
        public SortChangeStorageLocationView(SortChangeStorageLocationAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
        {
            this.InitializeComponent();

            // XAML bindings resolve against the action once the components exist.
            BindingContext = action;
            this.action = action;
        }

        private void OnOkClicked(object sender, EventArgs e)
        {
            // The handler does nothing but forward to the action.
            action.ChangeStorageLocationClicked();
        }
    }
}
