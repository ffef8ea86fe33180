/*
 * Shows the results of a master-data container search and opens the chosen container for editing.
 * Perform sets the navigation texts and copies the two search criteria from the session.
 * TasksOnInitialization then picks the container class and column headers for the session's
 * selected container type, and turns the session's search results into ContainerItems. OkClicked
 * reloads the picked container by its id and validates it for master-data maintenance. It then
 * stores the container in the session slot for its type and navigates to that type's view. The
 * session is the shared state: it supplies the criteria, type and results, and it receives the
 * loaded container.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.CardView;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using System.Collections.ObjectModel;

namespace PellaLix.Action
{
    /// <summary>
    /// Every bindable property here raises OnPropertyChanged only when the new value differs, so
    /// setting the same text again causes no UI refresh.
    /// </summary>
    public class MdmContainerListAction : AContainerAction
    {
        private Type scannedType;
        /// <summary>
        /// True only when both search criteria were non-empty during Perform. It stays false if the
        /// session had no SearchCriterium. DefineLabelsTexts reads it to decide whether cylinders
        /// show the product description column.
        /// </summary>
        private bool completeQuery;
        private bool clearContainer;
        private string containerNumb;
        private string fifthColumnTitle;
        private string firstColumnTitle;
        private string row3Text;
        private string manufCylNumber;
        private string containerNumbLabelText;
        private string row2Text;
        private bool selectItem;
        private string row5Text;
        private string row1Text;
        private ObservableCollection<ContainerSearchDataItem> containerItems;
        /// <summary>
        /// Starts visible. TasksOnInitialization hides it for each non-cylinder type in its switch,
        /// and DefineLabelsTexts decides it for cylinders.
        /// </summary>
        private bool isProdoctDescriptionColumnVisible = true;

        [Inject]
        public MdmContainerListAction(ActionConfig actionConfig, IHardwareType hardwareType) : base(hardwareType, actionConfig)
        {
            // Created here so bindings see a non-null collection before InitData replaces it.
            containerItems = new ObservableCollection<ContainerSearchDataItem>();
            this.requiresTasksOnInitialization = true;
        }

        #region Properties
        public bool ClearContainer
        {
            get => clearContainer;
            set
            {
                if (clearContainer != value)
                {
                    clearContainer = value;
                    this.OnPropertyChanged("ClearContainer");
                }
            }
        }

        public string ContainerNumb
        {
            get => containerNumb;
            set
            {
                if (containerNumb != value)
                {
                    containerNumb = value;
                    this.OnPropertyChanged("ContainerNumb");
                }
            }
        }

        /// <summary>
        /// Header text for the fourth row. It is stored in fifthColumnTitle, so search by the
        /// property name rather than the field.
        /// </summary>
        public string Row4Text
        {
            get => fifthColumnTitle;
            set
            {
                if (fifthColumnTitle != value)
                {
                    fifthColumnTitle = value;
                    this.OnPropertyChanged("Row4Text");
                }
            }
        }

        public string BarcodeColumnTitle
        {
            get => firstColumnTitle;
            set
            {
                if (firstColumnTitle != value)
                {
                    firstColumnTitle = value;
                    this.OnPropertyChanged("BarcodeColumnTitle");
                }
            }
        }

        public string Row3Text
        {
            get => row3Text;
            set
            {
                if (row3Text != value)
                {
                    row3Text = value;
                    this.OnPropertyChanged("Row3Text");
                }
            }
        }

        public string ManufCylNumber
        {
            get => manufCylNumber;
            set
            {
                if (manufCylNumber != value)
                {
                    manufCylNumber = value;
                    this.OnPropertyChanged("ManufCylNumber");
                }
            }
        }

        public string ContainerNumbLabelText
        {
            get => containerNumbLabelText;
            set
            {
                if (containerNumbLabelText != value)
                {
                    containerNumbLabelText = value;
                    this.OnPropertyChanged("ContainerNumbLabelText");
                }
            }
        }

        public string Row2Text
        {
            get => row2Text;
            set
            {
                if (row2Text != value)
                {
                    row2Text = value;
                    this.OnPropertyChanged("Row2Text");
                }
            }
        }

        public bool SelectItem
        {
            get => selectItem;
            set
            {
                if (selectItem != value)
                {
                    selectItem = value;
                    this.OnPropertyChanged("SelectItem");
                }
            }
        }

        public string Row5Text
        {
            get => row5Text;
            set
            {
                if (row5Text != value)
                {
                    row5Text = value;
                    this.OnPropertyChanged("Row5Text");
                }
            }
        }

        public string Row1Text
        {
            get => row1Text;
            set
            {
                if (row1Text != value)
                {
                    row1Text = value;
                    this.OnPropertyChanged("Row1Text");
                }
            }
        }

        /// <summary>
        /// InitData replaces the whole collection through SetProperty instead of clearing and
        /// refilling it, so bound lists get one property change rather than one event per item.
        /// </summary>
        public ObservableCollection<ContainerSearchDataItem> ContainerItems
		{
            get => containerItems;
            set => SetProperty(ref containerItems, value);
		}

		public bool IsProdoctDescriptionColumnVisible
        {
            get => isProdoctDescriptionColumnVisible;
            set
            {
                if (isProdoctDescriptionColumnVisible != value)
                {
                    isProdoctDescriptionColumnVisible = value;
                    this.OnPropertyChanged("IsProdoctDescriptionColumnVisible");
                }
            }
        }

        #endregion

        /// <summary>
        /// Both criteria are reset to empty before the session is read, so a missing
        /// SearchCriterium leaves no values from an earlier visit. Example: ManufCylNumber "M1"
        /// with ContainerNumb "" gives completeQuery false; both non-empty give true.
        /// </summary>
        public override void Perform()
        {
            this.NavigationActionText = this.manager.GetString("CHOOSEDATASET");
            this.NavigationFormTitle = this.manager.GetString("MASTERDATA_MAINTENANCE");
            this.ManufCylNumber = string.Empty;
            this.ContainerNumb = string.Empty;
            if (this.session.SearchCriterium != null)
            {
                this.ManufCylNumber = this.session.SearchCriterium.ManufCylNumber;
                this.ContainerNumb = this.session.SearchCriterium.ContainerNumb;
                this.completeQuery = !this.session.SearchCriterium.ManufCylNumber.Equals(string.Empty) && !this.session.SearchCriterium.ContainerNumb.Equals(string.Empty);
            }

            this.ContainerNumbLabelText = this.manager.GetString("OWNERNR");
            this.BarcodeColumnTitle = this.manager.GetString("BARCODE");
        }

        /// <summary>
        /// Fills five row headers for cylinders and four for the other types; Row5Text is left
        /// untouched for non-cylinder types. For cylinders the product description column follows
        /// completeQuery, which Perform sets. If completeQuery still has its default of false, the
        /// column is hidden.
        /// </summary>
        private void DefineLabelsTexts(ContainerType containerType)
        {
            switch (containerType)
            {
                case ContainerType.Cylinder:
                    this.Row1Text = this.manager.GetString("MANUFACTURER");
                    this.Row2Text = this.manager.GetString("MANUFACTURERNR");
                    this.Row3Text = this.manager.GetString("CAPACITY");
                    this.Row4Text = this.manager.GetString("WEIGHT");
                    this.Row5Text = this.manager.GetString("PRODUCT_DESC");
                    if (!this.completeQuery)
                    {
                        this.IsProdoctDescriptionColumnVisible = false;
                    }
                    else
                    {
                        this.IsProdoctDescriptionColumnVisible = true;
                        // Replaces the product description header with a number header, chosen by
                        // whether the criterion's ContainerNumb is empty.
                        this.Row5Text = this.session.SearchCriterium.ContainerNumb.Equals(string.Empty) ? this.manager.GetString("OWNERNR") : this.manager.GetString("MANUFACTURERNR");
                    }

                    break;
                case ContainerType.Bundle:
                case ContainerType.IceBin:
                case ContainerType.Pallet:
                case ContainerType.Generic:
                    this.Row1Text = this.manager.GetString("CUSTOMERNUMBER");
                    this.Row2Text = this.manager.GetString("OWNERNR");
                    this.Row3Text = this.manager.GetString("MANUFACTURERNR");
                    this.Row4Text = this.manager.GetString("PRODUCT_DESC");
                    break;
            }
        }

        /// <summary>
        /// Non-cylinder types hide the product description column here. Cylinders leave it to
        /// DefineLabelsTexts, which runs next, so the order of these two steps decides the column's
        /// final state. A type outside the switch leaves scannedType unchanged.
        /// </summary>
        protected override async Task TasksOnInitialization()
        {
            switch (this.session.SelectedContainerType)
            {
                case ContainerType.Bundle:
                    this.scannedType = typeof(Bundle);
                    this.IsProdoctDescriptionColumnVisible = false;
                    break;
                case ContainerType.Generic:
                    this.scannedType = typeof(GenericContainer);
                    this.IsProdoctDescriptionColumnVisible = false;
                    break;
                case ContainerType.IceBin:
                    this.scannedType = typeof(IceBin);
                    this.IsProdoctDescriptionColumnVisible = false;
                    break;
                case ContainerType.Pallet:
                    this.scannedType = typeof(Pallet);
                    this.IsProdoctDescriptionColumnVisible = false;
                    break;
                case ContainerType.Cylinder:
                    this.scannedType = typeof(Cylinder);
                    break;
            }

            this.DefineLabelsTexts(this.session.SelectedContainerType);
            this.InitData();
            await Task.CompletedTask;
        }

        private void InitData()
        {
            // Each search result is converted for the selected container type. OfType then drops
            // any null conversions, so ContainerItems can hold fewer entries than SearchResults.
            var converter = new SearchResultConverter(this.session, this.sessionService, this.languages);
            var list = this.session.SearchResults
                .Select(r => (ContainerSearchDataItem)converter.ConvertToStringArray(r, this.session.SelectedContainerType))
                .OfType<ContainerSearchDataItem>()
                .ToList();

            this.ContainerItems = new ObservableCollection<ContainerSearchDataItem>(list);
        }

       /// <summary>
       /// async void UI handler. Failures inside the spinner task are caught below and shown as
       /// error dialogs. A null selection does nothing.
       /// </summary>
       public async void OkClicked(ContainerSearchDataItem itemIsSelected)
        {
            if (itemIsSelected != null)
            {
                await this.dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    var result = itemIsSelected.Result;

                    try
                    {
                        // Reloads the container by the id of the chosen search row, so the session
                        // holds a loaded container object rather than the row. An empty result
                        // falls through with no dialog and no navigation.
                        var scannedContainer = this.sessionService.GetContainer(string.Empty, result.ContainerId, "X", false);
                        if (scannedContainer.Count > 0)
                        {
                            this.session.Barcode = scannedContainer[0].Barcode;
                            this.session.ScannedContainer = scannedContainer[0];

                            // The validator is chosen for, and checks, the session's
                            // ScannedContainer, so that must be set first. Barcode and
                            // ScannedContainer stay set even if ErrorsHandled later stops the
                            // flow.
                            IValidator validator = ValidatorFactory.instance.GetValidator(this.session.ScannedContainer);

                            validator.Validate(Transactions.MasterdataMaintenance);

                            // When there are errors, UnexpectedError is added once (never twice)
                            // before the list goes to ErrorsHandled. A false result returns here
                            // without any navigation.
                            if (validator.HasErrors)
                            {
                                if (!validator.Errors.Contains(ValidatingError.UnexpectedError))
                                {
                                    validator.Errors.Add(ValidatingError.UnexpectedError, string.Empty);
                                }

                                var handleErrorsResult = await this.ErrorsHandled(this, validator.Errors, Transactions.MasterdataMaintenance, this.session.ScannedContainer);
                                if (!handleErrorsResult)
                                {
                                    return;
                                }
                            }

                            // Stores the container again in the typed session slot for the
                            // selected type. The as-cast leaves that slot null if the loaded
                            // object is of another class.
                            switch (this.session.SelectedContainerType)
                            {
                                case ContainerType.Cylinder:
                                    this.session.ScannedCylinder = scannedContainer[0] as Cylinder;
                                    // In a testing transaction, the cylinder also becomes the
                                    // testing container.
                                    if (this.session.Transaction.Transaction == Transactions.Testing)
                                    {
                                        this.session.Testing.Container = this.session.ScannedCylinder;
                                    }

                                    // With a temporary container pending, cylinders go to the
                                    // input view; otherwise they go to mdmShowCylinderDataView.
                                    if (this.session.ScannedTemporaryContainer != null)
                                    {
                                        this.Navigate("mdmInputCylinderDataView");
                                    }
                                    else
                                    {
                                        this.Navigate("mdmShowCylinderDataView");
                                    }

                                    break;
                                case ContainerType.Bundle:
                                    this.session.ScannedBundle = scannedContainer[0] as Bundle;
                                    this.Navigate("mdmInputBundleDataView");
                                    break;
                                case ContainerType.Generic:
                                    this.session.ScannedGenericContainer = scannedContainer[0] as GenericContainer;
                                    this.Navigate("mdmInputGenericDataView");
                                    break;
                                case ContainerType.IceBin:
                                    this.session.ScannedIceBin = scannedContainer[0] as IceBin;
                                    this.Navigate("mdmInputIcebinDataView");
                                    break;
                                case ContainerType.Pallet:
                                    this.session.ScannedPallet = scannedContainer[0] as Pallet;
                                    this.Navigate("mdmInputPalletDataView");
                                    break;
                            }

                            return;
                        }
                    }
                    catch (LegacyMappingException exception)
                    {
                        // Each catch shows an error dialog and ends without navigation. Mapping
                        // failures are shown as their Returns formatted by
                        // StringUtil.FormatMessages. The final Exception catch keeps any other
                        // failure from escaping this async void handler.
                        await this.dialog.QueueDialog(
                            IDialogService.DialogType.Error,
                            null,
                            StringUtil.FormatMessages(exception.Returns));
                    }
                    catch (ContainerLockedException exception)
                    {
                        await this.dialog.QueueDialog(
                            IDialogService.DialogType.Error,
                            null,
                            exception.Message);
                    }
                    catch (Exception exception)
                    {
                        // Any other failure is reported with the exception's own message.
                        await this.dialog.QueueDialog(
                            IDialogService.DialogType.Error,
                            null,
                            exception.Message);
                    }

                    await Task.CompletedTask;
                });
            }
        }
   }
}
