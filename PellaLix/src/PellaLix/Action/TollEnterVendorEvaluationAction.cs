/*
 * Asks for a vendor evaluation on the next purchase order item that needs one. Perform fetches
 * that item from the scanned purchase order and fills the choices with the compliance texts for
 * the item's shipping instruction in the active language. If no item needs an evaluation, it steps
 * back at once. OK stores the chosen text's ShippingComplianceName as the item's VendorEvaluation
 * and steps back. Cancel changes nothing.
 */
using System.Collections.ObjectModel;
using PellaLix.Action.Abstract;
using PellaLix.BO.Util;
using PellaLix.Data;
using PellaLix.Data.Objects;
using Vallalor.Babel.BO;
using Vallalor.Babel.Util;

namespace PellaLix.Action
{
    public class TollEnterVendorEvaluationAction : AAction
    {
        [Inject]
        public TollEnterVendorEvaluationAction(ActionConfig actionConfig) : base(actionConfig) { }

        private PurchaseOrderItem purchaseOrderItem;
        private string infoLabelText;
        private string matNrLabelText;
        private string matDescrLabelText;
        private string okButtonText;
        private ObservableCollection<ShippingInstructionComplianceText> compliance;
        private ShippingInstructionComplianceText selectedCompliance;

        public override void Perform()
        {
            PurchaseOrder purchaseOrder = session.ScannedDeliverable as PurchaseOrder;
            // A null result means every item already has what it needs, so the screen is left
            // before any labels are set.
            purchaseOrderItem = purchaseOrder.GetNextItemRequiringVendorEvaluation();

            if (purchaseOrderItem == null)
            {
                navigator.HistoryStepBack();
                return;
            }

            NavigationActionText = manager.GetString("ENTER_VENDOR_EVALUATION");
            InfoLabelText = manager.GetString("ENTER_VENDOR_EVALUATION_MESSAGE");
            MatNrLabelText = purchaseOrderItem.Product?.ProductNumber;
            // Product may be null here, and then both material fields become null.
            MatDescrLabelText = purchaseOrderItem.Product?.GetProductDescription().Description;
            OkButtonText = manager.GetString("OK");

            AddComplianceText();
        }

        private void AddComplianceText()
        {
            // Texts are looked up in the active language. Assigning a new collection through
            // Compliance raises the change notification for the list.
            var complianceTexts = ShippingInstructionUtil.Instance.GetComplianceTexts(languages.ActiveLanguage, purchaseOrderItem.ShippingInstruction);
            Compliance = new ObservableCollection<ShippingInstructionComplianceText>(complianceTexts);
        }

        public void OkClicked()
        {
            // OK does nothing until a compliance text is selected, so the user cannot leave
            // through OK without choosing.
            var selectedCompliance = SelectedCompliance;
            if (selectedCompliance != null && purchaseOrderItem != null)
            {
                purchaseOrderItem.VendorEvaluation = selectedCompliance.ShippingComplianceName;
                navigator.HistoryStepBack();
            }
        }

        /// <summary>
        /// Cancel returns true at once and leaves the item's VendorEvaluation unchanged.
        /// </summary>
        public override Task<bool> CancelClicked()
        {
            return Task.FromResult(true);
        }

        public string InfoLabelText
        {
            get
            {
                return infoLabelText;
            }
            set
            {
                infoLabelText = value;
                OnPropertyChanged("InfoLabelText");
            }
        }

        public string MatNrLabelText
        {
            get
            {
                return matNrLabelText;
            }
            set
            {
                matNrLabelText = value;
                OnPropertyChanged("MatNrLabelText");
            }
        }

        public string MatDescrLabelText
        {
            get
            {
                return matDescrLabelText;
            }
            set
            {
                matDescrLabelText = value;
                OnPropertyChanged("MatDescrLabelText");
            }
        }

        public string OkButtonText
        {
            get
            {
                return okButtonText;
            }
            set
            {
                okButtonText = value;
                OnPropertyChanged("OkButtonText");
            }
        }

        public ObservableCollection<ShippingInstructionComplianceText> Compliance
        {
            get { return compliance; }
            set { this.SetProperty(ref this.compliance, value); }
        }

        public ShippingInstructionComplianceText SelectedCompliance
        {
            get { return selectedCompliance; }
            set { this.SetProperty(ref this.selectedCompliance, value); }
        }
    }
}
