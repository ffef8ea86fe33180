/*
 * Drives a master-data screen where the user either searches for an existing container or creates
 * one. Perform fills the screen texts and decides whether the template and SAP-booking check boxes
 * show, using the session's transaction, template container, scanned temporary container and user
 * parameters. CreateClicked builds or reuses a container, stores it in the session slot for the
 * selected container type and opens that type's data-input view. Check-box state lives in fields
 * exposed through properties that raise change notifications, while search and cancel only
 * navigate.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Util;
using Vallalor.Babel.BO.Util;
using System;
using System.Threading.Tasks;
using BabelGlobalUtil;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;

namespace PellaLix.Action
{
    public class MdmDecideSearchOrMdmAction : AAction
    {
        /// <summary>
        /// Both flags start false, so CreateClicked uses no template and sets no goods-receipt
        /// booking unless the user ticks the boxes.
        /// </summary>
        private bool isBookSapCheckBoxChecked = false;
        private bool isCheckedCheckBoxWithTemplate = false;
        private string messageLabelText;
        private string createButtonText;
        private string searchButtonText;
        private string bookSapCheckBoxText;
        private string withTemplateCheckBoxText;
        private bool bookSapCheckBoxVisible;
        private bool withTemplateCheckBoxVisible;

        [Inject]
        public MdmDecideSearchOrMdmAction(ActionConfig actionConfig) : base(actionConfig)
        {

        }

        public void CreateClicked()
        {
            IContainer container = null;
            // Sources are tried in a fixed order: the template when its box is ticked, then a
            // scanned temporary container, and otherwise a new container for the selected type and
            // barcode.
            if (IsCheckedCheckBoxWithTemplate)
            {
                container = ContainerCreator.GetContainerWithTemplate(session.TemplateContainer, session.SelectedContainerType, session.Barcode);
            }
            else if (session.ScannedTemporaryContainer != null)
            {
                container = session.ScannedTemporaryContainer;
                // A reused temporary container gets the current user as creator, today's date in
                // day.month.year form and the fixed type code "01".
                container.ErNam = session.User.UserId;
                container.ErDat = DateTime.Now.Date.ToString("dd.MM.yyyy");
                container.ErType = "01";
                // Clearing the slot keeps a later create from picking up the same temporary
                // container again.
                session.ScannedTemporaryContainer = null;
            }
            else
            {
                container = ContainerCreator.GetContainer(session.SelectedContainerType, session.Barcode);
            }
            // Set after all three branches, so the booking choice applies whichever way the
            // container was obtained.
            container.BookSapGoodsReceipt = isBookSapCheckBoxChecked;

            // Each case casts with as, so a container whose runtime type does not match the
            // selected type leaves null in that session slot; any type not listed stores nothing
            // and navigates nowhere.
            switch (session.SelectedContainerType)
            {
                case ContainerType.Bundle:
                    session.ScannedBundle = container as Bundle;
                    navigator.Call("mdmInputBundleDataView", null);
                    break;
                case ContainerType.Cylinder:
                    session.ScannedCylinder = container as Cylinder;
                    navigator.Call("mdmInputCylinderDataView", null);
                    break;
                case ContainerType.IceBin:
                    session.ScannedIceBin = container as IceBin;
                    navigator.Call("mdmInputIcebinDataView", null);
                    break;
                case ContainerType.Generic:
                    session.ScannedGenericContainer = container as GenericContainer;
                    navigator.Call("mdmInputGenericDataView", null);
                    break;
                case ContainerType.Pallet:
                    session.ScannedPallet = container as Pallet;
                    navigator.Call("mdmInputPalletDataView", null);
                    break;
                default:
                    break;
            }
        }
		#region Navigation - Actions

		public void SearchClickedClicked()
        {
            navigator.Call("mdmSearchContainerView", null);
        }
        #endregion

        /// <summary>
        /// Returns to the last navigation mark when one exists and reports true; otherwise the base
        /// class decides.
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

        public override void Perform()
        {
            // All screen texts are looked up by resource key through manager.
            NavigationFormTitle = manager.GetString("MASTERDATA_MAINTENANCE");

            MessageLabelText = manager.GetString("SEARCH_CONTAINER_OR_CREATE");
            CreateButtonText =  manager.GetString("NO_MATCH");
            SearchButtonText = manager.GetString("BUTTON_SEARCH_PRODUCT");
            WithTemplateCheckBoxText = manager.GetString("CREATE_WITH_TEMPLATE");
            BookSapCheckBoxText = manager.GetString("BOOK_SAP_GOODS_RECEIPT");
            // Shown only when all four hold: the transaction is master data maintenance, a
            // template exists, no temporary container was scanned, and the template's type equals
            // the selected type. For example, a Pallet template with Cylinder selected hides the
            // box.
            WithTemplateCheckBoxVisible = (session.Transaction.Transaction.Equals(Transactions.MasterdataMaintenance) 
                                        && session.TemplateContainer != null 
                                        && session.ScannedTemporaryContainer == null
                                        && session.TemplateContainer.TypeOfContainer.Equals(session.SelectedContainerType));
            // Needs the master data maintenance transaction and the user's ALLOW_MDM_BOOK_SAP
            // parameter to be active.
            BookSapCheckBoxVisible = (session.Transaction.Transaction.Equals(Transactions.MasterdataMaintenance) 
                                    && session.User.ParameterActive("ALLOW_MDM_BOOK_SAP"));
        }

        /// <summary>
        /// This setter and the template one raise a change only when the value actually differs, so
        /// setting the same value twice notifies once.
        /// </summary>
        public bool IsBookSapCheckBoxChecked
        {
            get => isBookSapCheckBoxChecked;
            set
            {
                if (isBookSapCheckBoxChecked != value)
                {
                    isBookSapCheckBoxChecked = value;
                    OnPropertyChanged("IsBookSapCheckBoxChecked");
                }
            }
        }
        public bool IsCheckedCheckBoxWithTemplate
        {
            get => isCheckedCheckBoxWithTemplate;
            set
            {
                if (isCheckedCheckBoxWithTemplate != value)
                {
                    isCheckedCheckBoxWithTemplate = value;
                    OnPropertyChanged("IsCheckedCheckBoxWithTemplate");
                }
            }
        }
        /// <summary>
        /// The text and visibility setters raise a change on every assignment, even an unchanged
        /// one, so each Perform call refreshes the bound screen.
        /// </summary>
        public string MessageLabelText
        {
            get => messageLabelText;
            set
            {
                messageLabelText = value;
                OnPropertyChanged("MessageLabelText");
            }
        }
        public string CreateButtonText
        {
            get => createButtonText;
            set
            {
                createButtonText = value;
                OnPropertyChanged("CreateButtonText");
            }
        }
        public string SearchButtonText
        {
            get => searchButtonText;
            set
            {
                searchButtonText = value;
                OnPropertyChanged("SearchButtonText");
            }
        }
        public string BookSapCheckBoxText
        {
            get => bookSapCheckBoxText;
            set
            {
                bookSapCheckBoxText = value;
                OnPropertyChanged("BookSapCheckBoxText");
            }
        }
        public string WithTemplateCheckBoxText
        {
            get => withTemplateCheckBoxText;
            set
            {
                withTemplateCheckBoxText = value;
                OnPropertyChanged("WithTemplateCheckBoxText");
            }
        }
        /// <summary>
        /// Set in Perform; CreateClicked reads only the checked flag, not whether the box is
        /// visible.
        /// </summary>
        public bool BookSapCheckBoxVisible
        {
            get => bookSapCheckBoxVisible;
            set
            {
                bookSapCheckBoxVisible = value;
                OnPropertyChanged("BookSapCheckBoxVisible");
            }
        }
        public bool WithTemplateCheckBoxVisible
        {
            get => withTemplateCheckBoxVisible;
            set
            {
                withTemplateCheckBoxVisible = value;
                OnPropertyChanged("WithTemplateCheckBoxVisible");
            }
        }
    }
}
