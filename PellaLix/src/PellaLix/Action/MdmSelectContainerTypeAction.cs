/*
 * Drives the container type selection screen. Perform fills the button captions and shows or hides
 * the ice bin, pallet and generic buttons depending on the session's transaction. Each click
 * handler stores its container type in session.SelectedContainerType and then calls Continue.
 * Continue picks the next view from the transaction and from whether the session holds a barcode.
 * The type has to be stored before Continue runs, because the selected type reaches the next
 * screen only through the session; MdmSearchContainerAction.Perform switches on that value.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;

namespace PellaLix.Action
{
    public class MdmSelectContainerTypeAction : AAction
    {
        private string bottlesButtonText;
        private string palletsButtonText;
        private string bundlesButtonText;
        private string dryIceBoxesButtonText;
        private string genericContainerButtonText;

        private bool iceBinsVisible;
        private bool palletsVisible;
        private bool genericContainerVisible;

        [Inject]
        public MdmSelectContainerTypeAction(ActionConfig actionConfig) : base(actionConfig)
        {
        }

        public override void Perform()
        {
            NavigationActionText = manager.GetString("ACTION_SELECT_CONTAINERTYPE");
            NavigationFormTitle = manager.GetString("MASTERDATA_MAINTENANCE");

            BottlesButtonText = manager.GetString("CYLINDERS");
            PalletsButtonText = manager.GetString("PALLETS");
            BundlesButtonText = manager.GetString("BUNDLES");
            DryIceBoxesButtonText = manager.GetString("ICEBINS");
            GenericContainerButtonText = manager.GetString("GENERIC_CONTAINER");

            // Null-conditional access passes a missing session or transaction to
            // UpdateAllVisibilities as null, and a null transaction hides the three optional
            // buttons.
            UpdateAllVisibilities(session?.Transaction?.Transaction);
        }

        /// <summary>
        /// The cylinder and bundle buttons have no visibility property here and are not affected.
        /// Examples: Filling gives false, Picking gives true, and null gives false.
        /// </summary>
        private void UpdateAllVisibilities(Transactions? tx)
        {
            bool isNotFilling = tx.HasValue ? tx.Value != Transactions.Filling : false;

            IceBinsVisible = isNotFilling;
            PalletsVisible = isNotFilling;
            GenericContainerVisible = isNotFilling;
        }

        private void Continue()
        {
            INavigator navigator = this.navigator;
            string text = "mdmScanContainerView";

            // Any transaction not listed keeps the default scan view. For the listed ones, an
            // empty or whitespace barcode leads to the search view, and a real barcode leads to
            // the view that decides between searching and master data. For example, Picking with
            // Barcode " " goes to mdmSearchContainerView.
            switch (session.Transaction.Transaction)
            {
                case Transactions.Filling:
                case Transactions.CheckFilling:
                case Transactions.Analysis:
                case Transactions.OnlineDelivery:
                case Transactions.OnlineDeliveryReturn:
                case Transactions.OnlineDeliveryClaim:
                case Transactions.Picking:
                case Transactions.Unloading:
                case Transactions.TollManufacturing:
                case Transactions.Sorting:
                case Transactions.SortingArea:
                case Transactions.StockTaking:
                case Transactions.ContainerServices:
                case Transactions.Calibration:
                case Transactions.ContainerList:
                case Transactions.ReprintBatchLabel:
                case Transactions.ReturnPlant:
                case Transactions.Lims:
                    text = (string.IsNullOrWhiteSpace(session.Barcode) ? "mdmSearchContainerView" : "mdmDecideSearchOrMdmView");
                    break;
            }

            // The second argument is null, so the chosen type travels in the session rather than
            // in this call.
            navigator.Call(text, null);
        }

        /// <summary>
        /// The bottles button stores Cylinder, which is the type for which MdmSearchContainerAction
        /// shows the manufacturer number field.
        /// </summary>
        public void BottlesClicked()
        {
            session.SelectedContainerType = ContainerType.Cylinder;
            Continue();
        }

        public void PalletsClicked()
        {
            session.SelectedContainerType = ContainerType.Pallet;
            Continue();
        }

        public void BundlesClicked()
        {
            session.SelectedContainerType = ContainerType.Bundle;
            Continue();
        }

        /// <summary>
        /// The dry ice boxes button maps to ContainerType.IceBin, and that button is hidden while
        /// IceBinsVisible is false.
        /// </summary>
        public void DryIceBoxesClicked()
        {
            session.SelectedContainerType = ContainerType.IceBin;
            Continue();
        }

        public void GenericContainerClicked()
        {
            session.SelectedContainerType = ContainerType.Generic;
            Continue();
        }

        /// <summary>
        /// This follows the same rule as the search screen: go back to the last mark if one exists,
        /// otherwise use the base cancel behaviour.
        /// </summary>
        public override async Task<bool> CancelClicked()
        {
            if (navigator.HasReturnMark())
            {
                navigator.BackToLastMark();
                return await Task.FromResult(true);
            }
            return await base.CancelClicked();
        }

        /// <summary>
        /// Each caption setter raises a change notification, so the bound buttons pick up the texts
        /// that Perform assigns.
        /// </summary>
        public string BottlesButtonText
        {
            get
            {
                return bottlesButtonText;
            }
            set
            {
                bottlesButtonText = value;
                OnPropertyChanged(nameof(BottlesButtonText));
            }
        }

        public string PalletsButtonText
        {
            get
            {
                return palletsButtonText;
            }
            set
            {
                palletsButtonText = value;
                OnPropertyChanged(nameof(PalletsButtonText));
            }
        }

        public string BundlesButtonText
        {
            get
            {
                return bundlesButtonText;
            }
            set
            {
                bundlesButtonText = value;
                OnPropertyChanged(nameof(BundlesButtonText));
            }
        }

        public string DryIceBoxesButtonText
        {
            get
            {
                return dryIceBoxesButtonText;
            }
            set
            {
                dryIceBoxesButtonText = value;
                OnPropertyChanged(nameof(DryIceBoxesButtonText));
            }
        }

        public string GenericContainerButtonText
        {
            get
            {
                return genericContainerButtonText;
            }
            set
            {
                genericContainerButtonText = value;
                OnPropertyChanged(nameof(GenericContainerButtonText));
            }
        }

        /// <summary>
        /// Within this class, these visibility flags are written only by UpdateAllVisibilities, and
        /// every write notifies the bound view.
        /// </summary>
        public bool IceBinsVisible
        {
            get
            {
                return iceBinsVisible;
            }
            set
            {
                iceBinsVisible = value;
                OnPropertyChanged(nameof(IceBinsVisible));
            }
        }

        public bool PalletsVisible
        {
            get
            {
                return palletsVisible;
            }
            set
            {
                palletsVisible = value;
                OnPropertyChanged(nameof(PalletsVisible));
            }
        }

        public bool GenericContainerVisible
        {
            get
            {
                return genericContainerVisible;
            }
            set
            {
                genericContainerVisible = value;
                OnPropertyChanged(nameof(GenericContainerVisible));
            }
        }
    }
}
