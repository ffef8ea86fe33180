/*
 * Code-behind for a page that passes user actions on to an injected action object, which is also
 * the page's binding context. The handlers only forward events: OK sends the typed product number,
 * and search, checkbox and selection changes call the matching action methods.
 */
using System.Diagnostics.CodeAnalysis;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;

namespace Vallalor.Babel.Views
{
    public partial class DeliverySelectProductClassView : ABaseContentPage
    {
        private readonly DeliverySelectProductClassAction action;

        
        [Inject]
        public DeliverySelectProductClassView(DeliverySelectProductClassAction action,
            IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) :
            base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
        {

            InitializeComponent();

            // Bindings declared in the XAML resolve against the action from here on.
            BindingContext = action;
            
            this.action = action;
            
        }

        private void OnOkClicked(object sender, EventArgs e)
        {
            // The text is read at click time and passed on unchanged, even when it is empty or
            // null.
            var productNumber = productNumberValue.Text;

            action.OkClicked(productNumber);
        }

        private void OnSelectProductClassClicked(object sender, EventArgs e)
        {
            action.SearchButtonClicked();
        }

        private void CustomerCheckedChanged(object sender, CheckedChangedEventArgs e)
        {
            // Called whether the box became checked or unchecked, because the new value in e is
            // not passed on.
            action.ProductChanged();
        }

        private void SelectProductChanged(object sender, EventArgs e)
        {
            action.MapContainerType2ButtonClick();
        }
    }
}
