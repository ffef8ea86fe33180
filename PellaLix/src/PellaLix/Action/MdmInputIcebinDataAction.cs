/*
 * Loads the session's scanned ice bin into bound view properties, lets the user edit its master
 * data, and writes the edits back. TasksOnInitialization runs first. It applies a pending barcode
 * change if the bin's barcode no longer matches the session, then calls InitData to fill the
 * fields and derive the enable and visibility flags. Setters for dates and material numbers pass
 * the new value to FinishInputAsync, which normalises dates or looks up product descriptions. On
 * OK, CheckIcebin copies the fields onto the bin and validates it, UpdateIcebin saves it, and the
 * flow then branches on the testing transaction and on temporary barcodes. The iceBin field is
 * shared by all handlers and is only set by InitData.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Validating;
using Vallalor.Babel.Validating.Validators;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using PellaLix.Data.Objects;
using PellaLix.Action.Abstract;
using BabelGlobalInterface.Interface;
using PellaLix.Workflow;
using BabelGlobalUtil;
using StringUtil = Vallalor.Babel.Util.StringUtil;

namespace PellaLix.Action;

public class MdmInputIcebinDataAction : AContainerAction, INavigationAware
	{
		/// <summary>
		/// The bin being edited. InitData sets it from session.ScannedIceBin, and CheckIcebin
		/// changes it in place. The OK, change-barcode, message and work-info handlers read it as
		/// set by InitData.
		/// </summary>
		private IceBin iceBin;
		/// <summary>
		/// Backing field for NextImpDate. It starts as an empty string rather than null, and
		/// InitData replaces it with the bin's value.
		/// </summary>
		private string nextImpDate = string.Empty;
		/// <summary>
		/// Backing field for CleanDate. It starts empty, so CheckIcebin's Equals(string.Empty) test
		/// has a value to call on before InitData runs.
		/// </summary>
		private string cleanDate = string.Empty;
		private readonly ICallbackRegistry callbackRegistry;
		/// <summary>
		/// Action received through OnNavigatedTo. It is invoked only after a testing run is
		/// completed, just before navigating to the test container list.
		/// </summary>
		private System.Action returnCallback = null;

		[Inject]
		public MdmInputIcebinDataAction(ActionConfig actionConfig, IHardwareType hardwareType, ICallbackRegistry callbackRegistry) : base(hardwareType, actionConfig)
		{
			this.callbackRegistry = callbackRegistry;
		}

		/// <summary>
		/// Navigation should be performed here rather than via the InvokeCommand-Binding; as a result children of the
		/// view are deactivated and methods may no longer be performed within the dispatchable of the form.
		/// </summary>
		/// <param name="nextView">The next view to navigate to</param>
		public override void Navigate(string nextView)
		{
			// The container lock is released when leaving for any view other than the scan,
			// change-barcode or this input view, and only for a stored bin (non-empty
			// ContainerId). Moving among these three views keeps the lock held.
			if (nextView != "mdmScanContainerView" &&
				nextView != "mdmChangeBarcodeView" &&
				nextView!= "mdmInputIcebinDataView" &&
				this.iceBin != null &&
				!this.iceBin.ContainerId.Equals(string.Empty))
			{
				this.sessionService.UnlockContainer(this.iceBin);
			}

			// The unlock above happens before base navigation starts.
			base.Navigate(nextView);
		}

		#region EnableScanning
		/// <summary>
		/// Scanning stays on so that OnBarcodeScanned can route scans into the focused input field.
		/// </summary>
		protected override bool EnableScanning { get { return true; } }
		#endregion

		/**
     * Called by the workflow processor to process the actual work for this action
     */
    public override void Perform()
		{
			// Requests the initialization tasks. Loading the bin's data happens there, in
			// InitData, not in Perform.
			this.requiresTasksOnInitialization = true;

			// sets the navigation form title, i.e. the title displayed at the top of the form / window
			NavigationFormTitle = this.manager.GetString("MASTERDATA_MAINTENANCE");

			// Sets the name of the action, i.e. the text displayed in the navigation menu and title
			this.SetActionTitle();

			// UI labels
			BarcodeLabelText = this.manager.GetString("BARCODE");
			ContainerNumbLabelText = this.manager.GetString("ICEBINNUM");
			CustomerNoLabelText = this.manager.GetString("CUSTOMERNUMBER");
			CleaningDateLabelText = this.manager.GetString("CLEANDATE");
			NextImpDateLabelText = this.manager.GetString("TESTDATE");
			OkButtonText = this.manager.GetString("OK");
			ChangeBarcodeButtonText = this.manager.GetString("CHANGEBARCODE");
			ProductNumberLabelText = this.manager.GetString("PRODUCTNR");
			ProductDescriptionLabelText = this.manager.GetString("PRODUCT");
			ContentMaterialNumberLabelText = this.manager.GetString("CONTENT_PRODUCT");
			// The content description label reuses the same PRODUCT resource as the empty-product
			// description label.
			ContentProductDescriptionLabelText = this.manager.GetString("PRODUCT");
			ContentQuantityLabelText = this.manager.GetString("CONTENT_QUANTITY");
			MessageButtonText = this.manager.GetString("MESSAGE_BUTTON");
			WorkInfoButtonText = this.manager.GetString("WORKINFO");
			ScanButtonText = this.manager.GetString("SCAN_CONTAINER");
		}

		/// <summary>
		/// A scanned bin with an empty ContainerId is not stored yet and gets the create title.
		/// Every other case, including no scanned bin at all, gets the maintain title.
		/// </summary>
		private void SetActionTitle()
		{
			IceBin scannedIcebin = this.session.ScannedIceBin;
			if (scannedIcebin != null && scannedIcebin.ContainerId.Equals(string.Empty))
			{
				// set "Create Icebin" as title
				base.NavigationActionText = this.manager.GetString("CREATE_ICEBIN");
				return;
			}

			// set "Maintain Icebin data" as title
			base.NavigationActionText = this.manager.GetString("MAINTAIN_ICEBIN_DATA");
		}

		/// <summary>
		/// The flag is set again after the base call, so it is true on exit whatever the base
		/// method did with it.
		/// </summary>
		protected override async Task PerformTasksOnInitializationAsync()
		{
			await base.PerformTasksOnInitializationAsync();
			this.requiresTasksOnInitialization = true;
		}

		/// <summary>
		/// On the first activation iceBin is still null, so only InitData runs. If a bin was loaded
		/// before and its barcode now differs from session.Barcode, the ChangeBarcode workflow runs
		/// before the data is reloaded.
		/// </summary>
		protected override async Task TasksOnInitialization()
		{
			if (iceBin != null && !iceBin.Barcode.Equals(this.session.Barcode))
			{
				// The old barcode is kept so that a failed change can restore it on the bin, the
				// session and the bound property.
				string orgBarcode = iceBin.Barcode;
				try
				{
					IWorkflowController controller = new WorkflowController(new ChangeBarcode(
							new ChangeBarcodeOperation(this.manager, this.session, this.sessionService, this.dialog, this.log), iceBin,
							session.Barcode));
					controller.Process(false);
				}
				catch (Vallalor.Babel.Workflow.Operation.Exceptions.BarcodeChangeFailedException)
				{
					// The chained assignment puts the old barcode back in all three places, so
					// InitData then shows the unchanged value.
					iceBin.Barcode = session.Barcode = Barcode = orgBarcode;
				}
				catch (Exception ex)
				{
					// Any other failure is logged and shown as a warning, and loading still goes
					// on to InitData.
					this.log.Error(this, "TasksOnInitialization", ex, "TasksOnInitialization", 111);
					this.dialog.QueueDialog(IDialogService.DialogType.Warning, null, string.Format("unexpected excepion occurs: {0}", ex.Message)).GetAwaiter().GetResult();
				}
			}

			// Perform the work which is now executed within perform() until 2.01.01.00 - now it is initialized after the action is activated.
			InitData();
			// Only satisfies the async signature; InitData itself runs synchronously.
			await Task.CompletedTask;
		}

		private void InitData()
		{
			// The bin is re-read from the session each time, so after a barcode change the view
			// shows the session's current bin.
			this.iceBin = this.session.ScannedIceBin;
			if (this.iceBin != null)
			{
				this.Barcode = this.session.Barcode;
				this.ContainerNumb = this.iceBin.ContainerNumb;
				this.CustomerNumber = this.iceBin.CustomerNumber;

				this.CustomerVisible = true;
				// The customer field is hidden only for a stored bin that is not customer-owned
				// and has an empty product. Users with the ALLOW_CONTAINER_FENVOVAN2_CUSTOM
				// parameter still see it.
				if (!this.iceBin.IsCustomerOwned &&
					this.iceBin.EmptyProduct != null &&
					!this.iceBin.ContainerId.Equals(string.Empty) &&
					!this.session.User.ParameterActive("ALLOW_CONTAINER_FENVOVAN2_CUSTOM"))
				{
					this.CustomerVisible = false;
				}

				// Only the visibility comes from the screen configuration; the clean date value is
				// loaded either way.
				this.CleanDateVisible = this.sessionService.MdmScreenPropertyIsVisible(MdmScreenConfig.CleanDate);
				this.CleanDate = this.iceBin.CleanDate;
				this.NextImpDate = this.iceBin.NextImpDate;

				// Material Number and description
				Product emptyProduct = this.sessionService.GetProduct(this.iceBin.MatNrEmpty);
				Product contentProduct = this.sessionService.GetProduct(this.iceBin.ContentMatNr);
				ProductDescription productDescription = null;
				ProductDescription contentProductDescription = null;

				// Product editing is blocked only when CanEditProduct is false and both the empty
				// and the full product exist, have ContainerType "04" and are container products.
				// Example: a bin with no EmptyProduct makes the field enabled.
				this.ProductEnabled = CanEditProduct(this.iceBin)
										|| iceBin.EmptyProduct == null
										|| !iceBin.EmptyProduct.ContainerType.Equals("04")
										|| !iceBin.EmptyProduct.IsContainerProduct
										|| iceBin.FullProduct == null
										|| !iceBin.FullProduct.ContainerType.Equals("04")
										|| !iceBin.FullProduct.IsContainerProduct;
				// The ProductDescription setter turns an empty value into "---", so the
				// placeholder shows until a description is found below.
				this.ProductDescription = string.Empty;

				this.MaterialNumber = string.Empty;
				this.ContentMaterialNumber = string.Empty;
				this.ContentProductUnit = string.Empty;
				this.ContentMaterialQuantity = string.Empty;
				this.ContentProductDescription = string.Empty;

				// Material Number and description and quantity for icebins with content
				this.ContentProductVisible = this.ContentQuantityVisible = iceBin.IsFull;
				// For a full bin, the content product can be edited with the MdmChangeMaterial
				// right, or when the current content product is missing or is not ice-bin content.
				this.ContentProductEnabled =
					iceBin.IsFull &&
					(this.session.User.Credentials.IsValidTransaction(Transactions.MdmChangeMaterial) ||
					contentProduct == null ||
					!contentProduct.IsIceBinContent);

				if (emptyProduct != null)
				{
					this.MaterialNumber = emptyProduct.ProductNumber;
					productDescription = emptyProduct.GetProductDescription();
				}
				if (productDescription != null)
				{
					this.ProductDescription = productDescription.Description;
				}

				if (contentProduct != null)
				{
					this.ContentMaterialNumber = contentProduct.ProductNumber;
					// The unit shown here comes from GetUnitDescription, while
					// ContentProductChanged sets it from SalesUnit.
					this.ContentProductUnit = contentProduct.GetUnitDescription();
					// The quantity is filled only when the content product resolves. An empty
					// quantity is later turned into zero by CheckIcebin.
					this.ContentMaterialQuantity = iceBin.ActualAmount.ToString();

					contentProductDescription = contentProduct.GetProductDescription();
				}
				if (contentProductDescription != null)
				{
					this.ContentProductDescription = contentProductDescription.Description;
				}

				// Enable and disable input for correct transactions. Only allowed in master data maintainance and testing
				this.ChangeBarcodeEnabled = !session.Transaction.Transaction.Equals(Transactions.Testing);
				// Outside testing everything can be changed. In testing, only users with master
				// data maintenance rights can change it. OkClicked uses this flag to decide
				// whether CheckIcebin runs.
				this.Changeable = !session.Transaction.Transaction.Equals(Transactions.Testing) ||
				                  session.User.Credentials.IsValidTransaction(Transactions.MasterdataMaintenance);
			}
			else
			{
				// No scanned bin: warn, log, stop further initialization and go back one step in
				// the history.
				this.dialog.QueueDialog(IDialogService.DialogType.Warning, null, manager.GetString("ERROR_UNEXPECTED")).GetAwaiter().GetResult();
				this.log.Debug(this, "unexpected error: session.ScannedGenericContainer is null", null, "InitData", 198);
				this.requiresTasksOnInitialization = false;
				this.navigator.HistoryStepBack();
			}
		}

		#region OnBarcodeScanned
		protected override void OnBarcodeScanned(String barcodeAsString)
		{
			// The base handler runs first, and empty scans are then ignored.
			base.OnBarcodeScanned(barcodeAsString);
			if (string.IsNullOrEmpty(barcodeAsString))
				return;
			BarcodeScanned(barcodeAsString);
		}

		/// <summary>
		/// BarcodeScanned Ereignis
		/// </summary>
		/// <param name="barcode"></param>
		private void BarcodeScanned(string barcode)
		{
			if (string.IsNullOrEmpty(barcode))
				return;
			// A scan fills the first focused field in the order customer, container, material.
			// Material is filled only while ProductEnabled is true. With no focused field the scan
			// is dropped.
			if (this.CustomerNumberFocused)
			{
				this.CustomerNumber = barcode;
			}
			else if (this.ContainerNumberFocused)
			{
				this.ContainerNumb = barcode;
			}
			else if (this.ProductEnabled && this.MaterialNumberFocused)
			{
				// Setting MaterialNumber also starts the description lookup through its setter.
				this.MaterialNumber = barcode;
			}
		}
		#endregion

		/// <summary>
		/// Runs the whole OK flow behind a spinner. Every path ends in exactly one navigation or in
		/// an early return that stays on the view.
		/// </summary>
		public async void OkClicked()
		{
			await this.dialog.ShowSpinnerAndRunTaskAsync(async () =>
			{
				// if the transaction is Transactions.MasterdataMaintenance
				if (this.Changeable)
				{
					// In read-only testing mode the bound fields are not copied back, so only
					// earlier in-memory changes can be saved below.
					if(await this.CheckIcebin() == false)
					{
						// Exit here in case of error!
						return;
					}
				}

				if (this.session.Transaction.Transaction.Equals(Transactions.Testing))
				{
					// Write the Bin to the Database
					if (!this.UpdateIcebin())
					{
						return;
					}

					{

						// A full container whose user has an empty RETEST_QA_STLOC parameter has
						// to be dealt with before the testing result is handled.
						if (this.session.Testing.Container.IsFull &&
							this.session.User.GetParameterValue("RETEST_QA_STLOC").Equals(string.Empty))
						{
							if (this.session.User.IsAllowedToChangeContainerState(true))
							{
								String input = this.manager.GetString("TESTING_CONTAINER_NOT_EMPTY") + " " + this.manager.GetString("BUTTON_CHANGE_TYPE_TO_EMPTY");
								// The first delegate switches the container type to empty and only
								// logs failures. The second does nothing. The flow then continues
								// to the Passed check either way.
								this.dialog.QueueDialog(IDialogService.DialogType.Question, IDialogService.DialogButtons.YesNoCancel, null, input, new[] {
									async () =>
									{
										try
										{
											IWorkflowController controller = new WorkflowController(new MdmSwitchContainerType(new MdmSwitchContainerTypeOperation(sessionService), session.ScannedContainer, false));
											controller.Process(false);
										}
										catch(Exception ex)
										{
											this.log.Error(this, "MdmInputIcebinDataAction - SwitchStatusOperation(1)", ex, "OkClicked", 278);
										}
										await Task.CompletedTask;
									},
									async () =>
									{
										await Task.CompletedTask;
									},
								}).GetAwaiter().GetResult();
							}
							else
							{
								//!bin is full
								this.dialog.QueueDialog(IDialogService.DialogType.Warning, null, this.manager.GetString("TESTING_CONTAINER_NOT_EMPTY")).GetAwaiter().GetResult();
								// Users without the right to change the container state get a
								// warning and stay on the view; the bin has already been saved.
								return;
							}
						}


						// Check whether the testing has been passed - if yes switch to mdmChangeBarcodeView otherwise complete the testing (update its status) and load the testContainerListView
						if (this.session.Testing.Passed)
						{
							Navigate("mdmChangeBarcodeView");
							return;
						}
						else if (this.sessionService.CompleteTesting(this.session.Testing))
						{
							this.session.Testing.SetContainerProcessed(this.session.ScannedContainer);

							// Runs the action received in OnNavigatedTo, if any, before leaving
							// for the list.
							returnCallback?.Invoke();

							Navigate("testContainerListView");
							return;
						}
					}
				}
				else if (this.session.BarcodeFormatter.IsBarcodeTemporary(this.iceBin))
				{
					// A bin with a temporary barcode is sent to the barcode change view without
					// being saved here. CheckIcebin has already applied the edits to the object in
					// memory.
					Navigate("mdmChangeBarcodeView");
					return;
				}
				else
				{
					if (!this.UpdateIcebin())
					{
						return;
					}
					// The saved bin becomes the session's template container.
					session.TemplateContainer = iceBin;

					if (this.session.ScannedTemporaryContainer != null)
					{
						// if there is a temporary container, the changed data is also applied to the scanned container
						string dialogText = string.Format(this.manager.GetString("DIALOG_MAP_TEMPORARY_CONTAINER"),
							this.session.ScannedTemporaryContainer.Barcode, this.session.ScannedContainer.Barcode);
						// The first delegate maps the temporary container onto the scanned one and
						// opens the barcode change view; an aborted mapping stays on the view. The
						// second delegate goes back.
						this.dialog.QueueDialog(IDialogService.DialogType.Question, IDialogService.DialogButtons.YesNoCancel,
							this.session.ScannedTemporaryContainer.Barcode, dialogText, new[]
									{
											async () =>
											{
												IWorkflowController controller = new WorkflowController(new MapContainer(
													new MapContainerOperation(this.session, this.sessionService),
													this.session.ScannedTemporaryContainer,
													this.session.ScannedContainer));
												try
												{
													controller.Process(false);
												}
												catch (ActionAbortedException)
												{
													return;
												}

												Navigate("mdmChangeBarcodeView");
												await Task.CompletedTask;
											},
											async () =>
											{
												NavigateBack();
												await Task.CompletedTask;
											}
									}).GetAwaiter().GetResult();
						// Returns so the final NavigateBack does not run in addition to the
						// dialog's own navigation.
						return;
					}
				}
				// Return to MDM-Main-View
				NavigateBack();

			});
		}



		public async void ChangeBarcodeClicked()
		{
			// Runs on a worker task. The edits are validated and applied to the bin but not saved
			// before moving to the barcode change view.
			await Task.Run(async () =>
			{
				try
				{
					if (await this.CheckIcebin())
					{
						Navigate("mdmChangeBarcodeView");
					}
				}
				catch (GotoMdmException) { }
			});
		}

		/// <summary>
		/// Called through FinishInputAsync from the MaterialNumber setter. A null number is
		/// ignored. An unknown product, or one without a description, sets an empty string, which
		/// the setter shows as "---".
		/// </summary>
		public Task ProductNumberChanged(string materialNumber)
		{
			if (materialNumber == null)
			{
				return Task.CompletedTask;
			}
			string productDescriptionString = string.Empty;
			Product product = this.sessionService.GetProduct(materialNumber);
			if (product != null)
			{
				ProductDescription productDescription = product.GetProductDescription();
				if (productDescription != null)
				{
					productDescriptionString = productDescription.Description;
				}
			}
			ProductDescription = productDescriptionString;

			return Task.CompletedTask;
		}

		/// <summary>
		/// An empty number is ignored, so clearing the field keeps the previous description and
		/// unit. The unit comes from the product's SalesUnit.
		/// </summary>
		public Task ContentProductChanged(string contentMaterialNumber)
		{
			if (string.IsNullOrEmpty(contentMaterialNumber))
			{
				return Task.CompletedTask; ;
			}
			string productDescriptionString = string.Empty;
			string productUnit = string.Empty;
			Product product = this.sessionService.GetProduct(contentMaterialNumber);
			if (product != null)
			{
				ProductDescription productDescription = product.GetProductDescription();
				if (productDescription != null)
				{
					productDescriptionString = productDescription.Description;
				}
				productUnit = product.SalesUnit;
			}
			ContentProductDescription = productDescriptionString;
			ContentProductUnit = productUnit;

			return Task.CompletedTask;
		}

		/// <summary>
		/// Copies the bound fields onto the bin in a fixed order and then validates it as master
		/// data maintenance. It returns false on a bad number or date, or when ErrorsHandled does
		/// not accept the errors. Fields assigned before a failure stay changed on the bin.
		/// </summary>
		private async Task<Boolean> CheckIcebin()
		{
			Product contentProduct = null;

			try
			{
				// An empty clean date stays empty; any other value goes through ConvertDate. A
				// WrongDateFormatException from it is reported below.
				this.iceBin.CleanDate = CleanDate.Equals(string.Empty) ? string.Empty
					: sessionService.MdmScreenPropertyIsVisible(MdmScreenConfig.CleanDate) ? StringUtil.ConvertDate(CleanDate)
					: StringUtil.ConvertDate(CleanDate);
				// Unlike the clean date, the next test date has no empty-string shortcut.
				this.iceBin.NextImpDate = StringUtil.ConvertDate(NextImpDate);
				// The container number is upper-cased only here, not while typing.
				this.iceBin.ContainerNumb = ContainerNumb.ToUpper();

				this.iceBin.CustomerNumber = CustomerNumber;

				// update ContentProduct
				if (!this.ContentMaterialNumber.Equals(this.iceBin.ContentMatNr))
				{
					contentProduct = sessionService.GetProduct(ContentMaterialNumber);
					this.iceBin.ContentMatNr = ContentMaterialNumber;
					this.iceBin.ContentProduct = contentProduct;
				}

				// update EmptyProduct
				if (!MaterialNumber.Equals(iceBin.MatNrEmpty))
				{
					// Both products are cleared before FindProductMapping runs with the new
					// material number and the bin.
					this.iceBin.EmptyProduct = null;
					this.iceBin.FullProduct = null;
					ProductUtil.Instance.FindProductMapping(MaterialNumber, iceBin);
				}

				// The quantity text is parsed last. Convert.ToDecimal returns 0 for null but
				// throws FormatException for an empty string, which the handler below turns into
				// 0.
				this.iceBin.ActualAmount = Convert.ToDecimal(ContentMaterialQuantity);
			}
			catch (FormatException)
			{
				// Non-empty text that cannot be parsed stops the check with a message. Empty text
				// means zero and the check continues.
				if (this.ContentMaterialQuantity.Length > 0)
				{
					await this.dialog.QueueDialog(IDialogService.DialogType.Question, null, string.Format(this.manager.GetString("ERROR_NAN"), ContentMaterialQuantity));
					return false;
				}
				this.iceBin.ActualAmount = 0;
			}
			catch (WrongDateFormatException wdfe)
			{
				await this.dialog.QueueDialog(IDialogService.DialogType.Question, null, this.manager.GetString("INVAL_BOOKING_DATE") + ": " + wdfe.Date);
				this.log.Error(this, "MdmInputIcebinDataAction - CheckIcebin", wdfe, "CheckIcebin", 472);
				return false;
			}
			// The unit is taken from the bound field. A zero amount forces IsFull to false, while
			// a non-zero amount leaves IsFull unchanged. Example: a full bin whose quantity was
			// cleared is saved as empty.
			this.iceBin.AmountUnit = this.ContentProductUnit;
			if (this.iceBin.ActualAmount == 0)
			{
				this.iceBin.IsFull = false;
			}

			// reset TempBC flag
			this.ResetTempBCFlag(this.iceBin);

			IValidator validator = ValidatorFactory.instance.GetValidator(iceBin);
			// Validation always uses the master data maintenance transaction, including during
			// testing.
			validator.Validate(Transactions.MasterdataMaintenance);
			if (validator.HasErrors)
			{
				// Perform ErrorsHandled logic: handle errors iceBin and deliverable and build list errors
				try
				{
					// ErrorsHandled receives the scanned deliverable when the session has one,
					// otherwise this action. A false result or a GotoMdmException makes the check
					// fail.
					if (!await this.ErrorsHandled(this.session.ScannedDeliverable == null ? (object)this : this.session.ScannedDeliverable, validator.Errors,
							Transactions.MasterdataMaintenance, this.iceBin))
					{
						return false;
					}
				}
				catch (GotoMdmException)
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// Messages exist only for stored bins. For a bin with an empty ContainerId the click does
		/// nothing.
		/// </summary>
		public async void MaintainMessageClicked()
		{
			await Task.Run(() =>
			{
				if (!this.iceBin.ContainerId.Equals(string.Empty))
				{
					Navigate("mdmContainerMessagesView");
				}
			});
		}

		/// <summary>
		/// Work info is likewise available only for stored bins; otherwise the click does nothing.
		/// </summary>
		public async void WorkInfoClicked()
		{
			await Task.Run(() =>
			{
				if (!this.iceBin.ContainerId.Equals(string.Empty))
				{
					Navigate("mdmShowProcessingInfoView");
				}
			});
		}

		public async void SearchCustomerClicked()
		{
			await this.dialog.ShowSpinnerAndRunTaskAsync(async () =>
			{
				try
				{
					// Searches with the current customer number and the fixed type "WE". An abort
					// leaves CustomerNumber unchanged; success copies session.FoundCustomerNumber
					// into it.
					IWorkflowController controller = new WorkflowController(new SearchCustomer(
						new SearchCustomerOperation(this.manager, this.dialog, this.session, this.sessionService), CustomerNumber, "WE"));
					controller.Process();
				}
				catch (ActionAbortedException)
				{
					return;
				}
				// Search for CustomerView was successfully, set the found CustomerNumber to the editfield
				CustomerNumber = this.session.FoundCustomerNumber;

				await Task.CompletedTask;
			});
		}

		/// <summary>
		/// writes the data from the scanned container to the database, but only if something has been modified by the user
		/// </summary>
		private Boolean UpdateIcebin()
		{
			// An unchanged bin is not written and counts as success.
			if (this.iceBin.PropertyChanged)
			{
				// Computed before SaveContainer, so it reflects whether the bin had no ContainerId
				// before the save.
				bool bookSapGoodsReceipt = this.iceBin.ContainerId.Equals(string.Empty) && this.iceBin.BookSapGoodsReceipt;
				if (this.sessionService.SaveContainer(this.iceBin))
				{
					// Clearing the flag stops a repeated OK from saving the same data again.
					this.iceBin.PropertyChanged = false;

					if (bookSapGoodsReceipt)
					{
						try
						{
							IWorkflowController controller = new WorkflowController(new ContainerMdmBookSapGoodsReceipt(
								new ContainerMdmBookSapGoodsReceiptOperation(this.sessionService), this.iceBin));
							controller.Process();
						}
						catch (Exception)
						{
							// A failed goods receipt booking is only logged; the method still
							// reports success because the save itself worked.
							this.log.Debug(this, "Exception during SAP MDM GI booking", null, "UpdateIcebin", 573);
						}
					}
				}
				else
				{
					return false;
				}
			}
			return true;
		}

		/// <summary>
		/// FinishInputAsync runs this after CleanDate changes. The converted text is written back
		/// through the setter. If it equals the current value the setter returns early; otherwise
		/// the conversion runs once more on the converted text. Conversion errors are ignored, so
		/// the raw text stays in place for CheckIcebin to reject.
		/// </summary>
		private Task UserCleanDateToDate(string text)
		{
			try
			{
				var val = Vallalor.Babel.Util.StringUtil.ConvertDate(text);
				CleanDate = val;
			}

			catch (Exception)
			{

			}
			return Task.CompletedTask; ;
		}
		/// <summary>
		/// Same round trip as UserCleanDateToDate, for the next test date.
		/// </summary>
		private Task UserInputNextTestDateToDate(string text)
		{
			try
			{
				var val = Vallalor.Babel.Util.StringUtil.ConvertDate(text);
				NextImpDate = val;
			}
			catch (Exception)
			{

			}
			return Task.CompletedTask; ;
		}
		public void OnNavigatedTo(IDictionary<string, object> parameters)
		{
			// The id is consumed from the registry. A missing or non-string id leaves any earlier
			// action in place.
			if (parameters.TryGetValue("callbackId", out var idObj) && idObj is string id)
			{
				if (callbackRegistry.TryConsume(id, out var callback))
					this.returnCallback = callback;
			}
		}

		#region binding members: InputFocused properties
		private bool containerNumberFocused;
		/// <summary>
		/// The focus flags raise a change notification even when the value is unchanged.
		/// BarcodeScanned reads them to choose the target field.
		/// </summary>
		public bool ContainerNumberFocused
		{
			get { return containerNumberFocused; }
			set
			{
				containerNumberFocused = value;
				OnPropertyChanged("ContainerNumberFocused");
			}
		}

		private bool customerNumberFocused;
		public bool CustomerNumberFocused
		{
			get { return customerNumberFocused; }
			set
			{
				customerNumberFocused = value;
				OnPropertyChanged("CustomerNumberFocused");
			}
		}


		private bool materialNumberFocused;
		public bool MaterialNumberFocused
		{
			get { return materialNumberFocused; }
			set
			{
				materialNumberFocused = value;
				OnPropertyChanged("MaterialNumberFocused");
			}
		}
		#endregion

		#region binding members: work information button
		private string workInfoButtonText;
		public string WorkInfoButtonText
		{
			get { return workInfoButtonText; }
			set
			{
				if (workInfoButtonText != value)
				{
					workInfoButtonText = value;
					OnPropertyChanged("WorkInfoButtonText");
				}
			}
		}
		#endregion               

		#region binding members: MaterialNumber + validation
		private string productNumberLabelText;
		public string ProductNumberLabelText
		{
			get { return productNumberLabelText; }
			set
			{
				if (productNumberLabelText != value)
				{
					productNumberLabelText = value;
					OnPropertyChanged("ProductNumberLabelText");
				}
			}
		}

		private bool productEnabled;
		public bool ProductEnabled
		{
			get { return productEnabled; }
			set
			{
				if (productEnabled != value)
				{
					productEnabled = value;
					OnPropertyChanged("ProductEnabled");
				}
			}
		}

		private string productDescriptionLabelText;
		public string ProductDescriptionLabelText
		{
			get { return productDescriptionLabelText; }
			set
			{
				if (productDescriptionLabelText != value)
				{
					productDescriptionLabelText = value;
					OnPropertyChanged("ProductDescriptionLabelText");
				}
			}
		}

		private string okButtonText;
		public string OkButtonText
		{
			get { return okButtonText; }
			set
			{
				if (okButtonText != value)
				{
					okButtonText = value;
					OnPropertyChanged("OkButtonText");
				}
			}
		}

		private string nextImpDateLabelText;
		public string NextImpDateLabelText
		{
			get { return nextImpDateLabelText; }
			set
			{
				if (nextImpDateLabelText != value)
				{
					nextImpDateLabelText = value;
					OnPropertyChanged("NextImpDateLabelText");
				}
			}
		}

		/// <summary>
		/// Each new value is sent to FinishInputAsync for date conversion; the same value set twice
		/// is ignored.
		/// </summary>
		public string NextImpDate
		{
			get { return nextImpDate; }
			set
			{
				if (value == nextImpDate)
					return;
				nextImpDate = value;
				OnPropertyChanged("NextImpDate");
				FinishInputAsync(value, UserInputNextTestDateToDate, 3);
			}
		}

		private string messageButtonText;
		public string MessageButtonText
		{
			get { return messageButtonText; }
			set
			{
				if (messageButtonText != value)
				{
					messageButtonText = value;
					OnPropertyChanged("MessageButtonText");
				}
			}
		}

		private string materialNumber;
		/// <summary>
		/// Also triggered by InitData, so loading a bin starts a description lookup as well.
		/// </summary>
		public string MaterialNumber
		{
			get { return materialNumber; }
			set
			{
				if (materialNumber == value)
					return;
				materialNumber = value;
				OnPropertyChanged("MaterialNumber");
				FinishInputAsync(value, ProductNumberChanged, 1);
			}
		}
		#endregion

		#region binding members: Customer + validation
		private bool customerVisible;
		public bool CustomerVisible
		{
			get { return customerVisible; }
			set
			{
				if (customerVisible != value)
				{
					customerVisible = value;
					OnPropertyChanged("CustomerVisible");
				}
			}
		}

		private string customerNumber;
		/// <summary>
		/// Customer numbers get no lookup on change; SearchCustomerClicked and scans also set this
		/// property.
		/// </summary>
		public string CustomerNumber
		{
			get { return customerNumber; }
			set
			{
				if (customerNumber != value)
				{
					customerNumber = value;
					OnPropertyChanged("CustomerNumber");
				}
			}
		}

		private string customerNoLabelText;
		public string CustomerNoLabelText
		{
			get { return customerNoLabelText; }
			set
			{
				if (customerNoLabelText != value)
				{
					customerNoLabelText = value;
					OnPropertyChanged("CustomerNoLabelText");
				}
			}
		}
		#endregion

		#region binding members: ContentMatNr + ContentAmount + validation
		private bool contentQuantityVisible;
		public bool ContentQuantityVisible
		{
			get { return contentQuantityVisible; }
			set
			{
				if (contentQuantityVisible != value)
				{
					contentQuantityVisible = value;
					OnPropertyChanged("ContentQuantityVisible");
				}
			}
		}

		private string contentQuantityLabelText;
		public string ContentQuantityLabelText
		{
			get { return contentQuantityLabelText; }
			set
			{
				if (contentQuantityLabelText != value)
				{
					contentQuantityLabelText = value;
					OnPropertyChanged("ContentQuantityLabelText");
				}
			}
		}

		private bool contentProductVisible;
		public bool ContentProductVisible
		{
			get { return contentProductVisible; }
			set
			{
				if (contentProductVisible != value)
				{
					contentProductVisible = value;
					OnPropertyChanged("ContentProductVisible");
				}
			}
		}

		private string contentProductUnit;
		public string ContentProductUnit
		{
			get { return contentProductUnit; }
			set
			{
				if (contentProductUnit != value)
				{
					contentProductUnit = value;
					OnPropertyChanged("ContentProductUnit");
				}
			}
		}

		private bool contentProductEnabled;
		public bool ContentProductEnabled
		{
			get { return contentProductEnabled; }
			set
			{
				if (contentProductEnabled != value)
				{
					contentProductEnabled = value;
					OnPropertyChanged("ContentProductEnabled");
				}
			}
		}

		private string contentProductDescriptionLabelText;
		public string ContentProductDescriptionLabelText
		{
			get { return contentProductDescriptionLabelText; }
			set
			{
				if (contentProductDescriptionLabelText != value)
				{
					contentProductDescriptionLabelText = value;
					OnPropertyChanged("ContentProductDescriptionLabelText");
				}
			}
		}

		private string contentProductDescription;
		public string ContentProductDescription
		{
			get { return contentProductDescription; }
			set
			{
				if (contentProductDescription != value)
				{
					contentProductDescription = value;
					OnPropertyChanged("ContentProductDescription");
				}
			}
		}

		private string contentMaterialQuantity;
		/// <summary>
		/// Kept as raw text; CheckIcebin parses it into the bin's ActualAmount.
		/// </summary>
		public string ContentMaterialQuantity
		{
			get { return contentMaterialQuantity; }
			set
			{
				if (contentMaterialQuantity != value)
				{
					contentMaterialQuantity = value;
					OnPropertyChanged("ContentMaterialQuantity");
				}

			}
		}

		private string contentMaterialNumberLabelText;
		public string ContentMaterialNumberLabelText
		{
			get { return contentMaterialNumberLabelText; }
			set
			{
				if (contentMaterialNumberLabelText != value)
				{
					contentMaterialNumberLabelText = value;
					OnPropertyChanged("ContentMaterialNumberLabelText");
				}
			}
		}

		private string contentMaterialNumber;
		/// <summary>
		/// Each change starts ContentProductChanged through FinishInputAsync to refresh the
		/// description and unit.
		/// </summary>
		public string ContentMaterialNumber
		{
			get { return contentMaterialNumber; }
			set
			{
				if (contentMaterialNumber == value)
					return;
				contentMaterialNumber = value;
				OnPropertyChanged("ContentMaterialNumber");
				FinishInputAsync(value, ContentProductChanged, 1);
			}
		}
		#endregion

		#region binding members: ContainerNumberLabel + ContainerNumber + validation
		private string containerNumbLabelText;
		public string ContainerNumbLabelText
		{
			get { return containerNumbLabelText; }
			set
			{
				if (containerNumbLabelText != value)
				{
					containerNumbLabelText = value;
					OnPropertyChanged("ContainerNumbLabelText");
				}
			}
		}

		private string containerNumb;
		/// <summary>
		/// Stored exactly as typed or scanned; CheckIcebin upper-cases it when copying it to the
		/// bin.
		/// </summary>
		public string ContainerNumb
		{
			get { return containerNumb; }
			set
			{
				if (containerNumb != value)
				{
					containerNumb = value;
					OnPropertyChanged("ContainerNumb");
				}

			}
		}
		#endregion

		#region binding members: CleanDate + validation
		private string cleaningDateLabelText;
		public string CleaningDateLabelText
		{
			get { return cleaningDateLabelText; }
			set
			{
				if (cleaningDateLabelText != value)
				{
					cleaningDateLabelText = value;
					OnPropertyChanged("CleaningDateLabelText");
				}
			}
		}

		private bool cleanDateVisible;
		public bool CleanDateVisible
		{
			get { return cleanDateVisible; }
			set
			{
				if (cleanDateVisible != value)
				{
					cleanDateVisible = value;
					OnPropertyChanged("CleanDateVisible");
				}
			}
		}

		/// <summary>
		/// Each new value is sent to FinishInputAsync for date conversion; CheckIcebin converts it
		/// again when saving.
		/// </summary>
		public string CleanDate
		{
			get { return cleanDate; }
			set
			{
				if (value == cleanDate)
					return;
				cleanDate = value;
				OnPropertyChanged("CleanDate");
				this.FinishInputAsync(value, UserCleanDateToDate, 3);
			}
		}
		#endregion

		private Boolean changeBarcodeEnabled;
		public Boolean ChangeBarcodeEnabled
		{
			get { return changeBarcodeEnabled; }
			set
			{
				if (changeBarcodeEnabled != value)
				{
					changeBarcodeEnabled = value;
					OnPropertyChanged("ChangeBarcodeEnabled");
				}
			}
		}

		private string changeBarcodeButtonText;
		public string ChangeBarcodeButtonText
		{
			get { return changeBarcodeButtonText; }
			set
			{
				if (changeBarcodeButtonText != value)
				{
					changeBarcodeButtonText = value;
					OnPropertyChanged("ChangeBarcodeButtonText");
				}
			}
		}

		private bool changeable;
		/// <summary>
		/// Set by InitData from the transaction and the user's rights; OkClicked reads it to decide
		/// whether input is copied back and validated.
		/// </summary>
		public bool Changeable
		{
			get { return changeable; }
			set
			{
				if (changeable != value)
				{
					changeable = value;
					OnPropertyChanged("Changeable");
				}
			}
		}

		private string barcodeLabelText;
		public string BarcodeLabelText
		{
			get { return barcodeLabelText; }
			set
			{
				if (barcodeLabelText != value)
				{
					barcodeLabelText = value;
					OnPropertyChanged("BarcodeLabelText");
				}
			}
		}

		private string scanButtonText;
		public string ScanButtonText
		{
			get { return scanButtonText; }
			set
			{
				// Uses SetProperty, unlike the hand-written setters in the rest of the class.
				this.SetProperty(ref scanButtonText, value);
			}
		}

		private string barcode;
		/// <summary>
		/// Also restored by TasksOnInitialization when a barcode change fails.
		/// </summary>
		public string Barcode
		{
			get { return barcode; }
			set
			{
				if (barcode != value)
				{
					barcode = value;
					OnPropertyChanged("Barcode");
				}
			}
		}

		private String productDescription;
		/// <summary>
		/// Blank or whitespace input is stored as "---", so this property never holds an empty
		/// description once set. Example: "" becomes "---".
		/// </summary>
		public String ProductDescription
		{
			get { return productDescription; }
			set
			{
				String desc = String.IsNullOrWhiteSpace(value) ? "---" : value;
				if (productDescription != desc)
				{
					productDescription = desc;
					OnPropertyChanged("ProductDescription");
				}
			}
		}
	}
