using Vallalor.Babel.Views;
using System;
using Prism.Events;
using BabelGlobalInterface.Interface;
using Microsoft.Maui.Controls;

using PellaLix.Action;

namespace Vallalor.Babel.Views
{
    /// <summary>
    /// Page for editing the Delivery number in the tour screen
    /// </summary>
    public partial class PickEnterSapDocNumberView : ABaseContentPage
    {
        /// <summary>
        /// Stores the action for editing a Delivery number
        /// </summary>
        private PickEnterSapDocNumberAction action;

        /// <summary>
        /// Initializes a new instance of the <see cref="PickEnterSapDocNumberView"/> class
        /// </summary>
        /// <param name="action">Action to use for this view</param>
        /// <param name="keyboardHelper">IKeyboardHelper object</param>
        /// <param name="keyListener">IKeyListener object</param>
        /// <param name="keyboardPolicyProvider">IKeyboardpolicyProvider object</param>
        /// <param name="eventAggregator">IEventAggregator object</param>
        public PickEnterSapDocNumberView(PickEnterSapDocNumberAction action, IKeyboardHelper keyboardHelper, 
                           IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator)
            : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
        {
            InitializeComponent();
            // The XAML bindings (label, entry and button texts) resolve against the action, so it
            // must be set after InitializeComponent creates the controls.
            this.BindingContext = action;
            this.action = action;
        }

        /// <summary>
        /// Wired to the OK button's Clicked event in the XAML.
        /// </summary>
        private void OnOkClicked(object sender, EventArgs e)
        {
            // Reads the Entry directly instead of relying on the Number binding, so the value
            // passed on is whatever is shown at click time. The XAML limits it to 14 characters
            // with a numeric keyboard, but it may still be empty.
            string newValue = numberValue.Text;
            action.OkClicked(newValue);
        }

    }
}
