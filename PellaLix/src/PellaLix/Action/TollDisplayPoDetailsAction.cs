/*
 * Shows the header of a purchase order taken from session.ScannedDeliverable on a read-only
 * screen. Perform sets the screen title and field labels, then calls InitData, which copies the
 * order's number, vendor name, creator and validity dates into bindable properties. OkClicked
 * moves on to the picking list.
 */
using Vallalor.Babel.BO;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using System;
using Vallalor.Babel.Util;
using Vallalor.Babel.Process;

namespace PellaLix.Action
{
    public class TollDisplayPoDetailsAction : AAction
    {
        /// <summary>
        /// Backing fields of the bound properties below; each setter raises a change notice by
        /// property name.
        /// </summary>
        private string number;
        private string vendorLabelText;
        private string validityStartLabelText;
        private string vendor;
        private string creator;
        private string creatorLabelText;
        private string validityEndLabelText;
        private string okButtonText;
        private string poNumberLabelText;
        private string validityStart;
        private string validityEnd;

        [Inject]
        public TollDisplayPoDetailsAction(ActionConfig actionConfig) : base(actionConfig)
        {

        }

        public override void Perform()
        {
            NavigationFormTitle = manager.GetString("TOLL_MANUFACTURING");
            NavigationActionText = manager.GetString("REVIEW_PURCHASE_ORDER");
            PoNumberLabelText = manager.GetString("PO_NUMBER");
            VendorLabelText = manager.GetString("DISTRIBUTOR");
            CreatorLabelText = manager.GetString("CREATED_BY");
            ValidityStartLabelText = manager.GetString("VALIDITY_START");
            ValidityEndLabelText = manager.GetString("VALIDITY_END");
            OkButtonText = manager.GetString("OK");
            // Values are loaded on every Perform, so returning to this screen shows the
            // deliverable currently in the session.
            InitData();
        }

        /// <summary>
        /// The as-cast yields null when the scanned deliverable is missing or is not a
        /// PurchaseOrder; in that case nothing is copied and the fields keep their previous values,
        /// which are null on first use.
        /// </summary>
        private void InitData()
        {
            PurchaseOrder purchaseOrder = session.ScannedDeliverable as PurchaseOrder;
            if (purchaseOrder == null)
            {
                return;
            }

            // Copied as given, with no date or text formatting.
            Number = purchaseOrder.Number;
            Vendor = purchaseOrder.VendorName;
            Creator = purchaseOrder.CreatedBy;
            ValidityStart = purchaseOrder.ValidationStart;
            ValidityEnd = purchaseOrder.ValidationEnd;
        }


        public string Number
        {
            get
            {
                return number;
            }

            set
            {
                number = value;
                OnPropertyChanged(nameof(Number));
            }
        }

        public string VendorLabelText
        {
            get
            {
                return vendorLabelText;
            }

            set
            {
                vendorLabelText = value;
                OnPropertyChanged(nameof(VendorLabelText));
            }
        }

        public string ValidityStartLabelText
        {
            get
            {
                return validityStartLabelText;
            }

            set
            {
                validityStartLabelText = value;
                OnPropertyChanged(nameof(ValidityStartLabelText));
            }
        }

        public string Vendor
        {
            get
            {
                return vendor;
            }

            set
            {
                vendor = value;
                OnPropertyChanged(nameof(Vendor));
            }
        }

        public string Creator
        {
            get
            {
                return creator;
            }

            set
            {
                creator = value;
                OnPropertyChanged(nameof(Creator));
            }
        }

        public string CreatorLabelText
        {
            get
            {
                return creatorLabelText;
            }

            set
            {
                creatorLabelText = value;
                OnPropertyChanged(nameof(CreatorLabelText));
            }
        }

        public string ValidityEndLabelText
        {
            get
            {
                return validityEndLabelText;
            }

            set
            {
                validityEndLabelText = value;
                OnPropertyChanged(nameof(ValidityEndLabelText));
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
                OnPropertyChanged(nameof(OkButtonText));
            }
        }

        public string PoNumberLabelText
        {
            get
            {
                return poNumberLabelText;
            }

            set
            {
                poNumberLabelText = value;
                OnPropertyChanged(nameof(PoNumberLabelText));
            }
        }

        public string ValidityStart
        {
            get
            {
                return validityStart;
            }

            set
            {
                validityStart = value;
                OnPropertyChanged(nameof(ValidityStart));
            }
        }

        public string ValidityEnd
        {
            get
            {
                return validityEnd;
            }

            set
            {
                validityEnd = value;
                OnPropertyChanged(nameof(ValidityEnd));
            }
        }

        /// <summary>
        /// Continues to the picking list whether or not a purchase order was loaded.
        /// </summary>
        public void OkClicked()
        {
            Navigate("tollPickingListView");
        }
    }
}
