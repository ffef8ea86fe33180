/*
 * Runs the filling screen where containers are scanned into the session's fill batch and the batch
 * is then completed. A scan, typed or from the scanner, goes through OkClicked. That method
 * identifies and validates the container, warns about fill counts and adds the container to the
 * batch, then calls InitData to rebuild the grouped list and the button states.
 * ChargeCompleteClicked then finishes the batch and picks the next view. Two interlocked flags
 * stop OkClicked and InitData from overlapping themselves, and InitData fills the container field
 * that completion later needs.
 */
using System.Threading.Tasks;
using BabelGlobalInterface.Interface;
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
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using MvvmHelpers;
using System;
using System.Threading;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PellaLix.Action
{
	public class FillScanBarcodeAction : AContainerAction
    {
        /// <summary>
        /// One inner collection per batch position. It is replaced as a whole through ReplaceRange,
        /// so the bound list gets new contents rather than a new collection instance.
        /// </summary>
        public ObservableRangeCollection<ObservableCollection<KeyValuePair<string, string>>> GroupedData { get; } = new ObservableRangeCollection<ObservableCollection<KeyValuePair<string, string>>>();
        /// <summary>
        /// Set only by InitData from the fill batch. ChargeCompleteClicked does nothing while this
        /// is still null.
        /// </summary>
        private List<IBatchable> container;
        protected override bool EnableScanning { get { return true; } }
	    private bool autoCBMCheckBoxChecked;
	    private bool autoCBMCheckBoxVisible;
        private string automaticCrossBorderMovementCheckBoxText;
        private string scanButtonText;
        private string continuousScanLabel;
		private string scannedBarcode;
        private string barcodeLabelText;
        private bool chargeCompleteButtonEnabled;
        private string chargeCompleteButtonText;
        private string okButtonText;
        private string quantityLabelText;
        private string palletizeButtonText;
        private bool palletizeButtonEnabled;
        private string productDescriptionLabelText;
        private string quantityValueLabelText;
        /// <summary>
        /// Reentrancy guard for OkClicked: 1 while a scan is being processed, 0 otherwise.
        /// </summary>
        private int isOkRunning;
        /// <summary>
        /// Reentrancy guard for InitData. A second refresh that starts while one runs is dropped,
        /// not queued.
        /// </summary>
        private int isRefreshing;
        private readonly IUIDispatcherService uIDispatcher;

        [Inject]
        public FillScanBarcodeAction(ActionConfig actionConfig, IHardwareType hardwareType, IUIDispatcherService uIDispatcher) : base(hardwareType, actionConfig)
        {
            this.uIDispatcher = uIDispatcher ?? throw new ArgumentNullException(nameof(uIDispatcher));
        }

        /// <summary>
        /// Fills the view labels first, so they show even when there is no user or batch yet. The
        /// checkbox setup after the guard needs both.
        /// </summary>
        public override void Perform()
        {
            NavigationFormTitle = manager.GetString("FILLING");
            NavigationActionText = manager.GetString("SCANCYLINDER");
            requiresTasksOnInitialization = true;
            OkButtonText = manager.GetString("OK");
            ScanButtonText = manager.GetString("SCAN_CONTAINER");
            ContinuousScanLabel = manager.GetString("CAMERA_SCANNER_CONTINUOUS");
            BarcodeLabelText = manager.GetString("BARCODE");
            QuantityLabelText = manager.GetString("QUANTITY") + ":";
            PalletizeButtonText = manager.GetString("PALLETIZING");
            ChargeCompleteButtonText = manager.GetString("CHARGECOMPLETE");
            AutomaticCrossBorderMovementCheckBoxText = manager.GetString("AUTO_CBM");
            ProductDescriptionLabelText = session.FillBatch?.Description;
            if (session.User == null || session.FillBatch == null) return;
            if (session.User.Credentials.IsValidTransaction(Transactions.CrossBorderMovement))
            {
                AutoCBMCheckBoxChecked = session.FillBatch.AutoCrossBorderMovement;
                AutoCBMCheckBoxVisible = true;
            }
            else
            {
                // Without the cross-border permission, the chained assignment also turns the
                // setting off on the batch itself, not just on the hidden checkbox.
                AutoCBMCheckBoxChecked = session.FillBatch.AutoCrossBorderMovement = false;
                AutoCBMCheckBoxVisible = false;
            }
        }

        /// <summary>
        /// A scanned barcode takes the same path as a manually confirmed one. Empty or null scans
        /// are ignored after the base handling has run.
        /// </summary>
        protected override void OnBarcodeScanned(string barcodeAsString)
        {
            base.OnBarcodeScanned(barcodeAsString);
            if (string.IsNullOrEmpty(barcodeAsString))
            {
                return;
            }
            OkClicked(barcodeAsString);
        }

        /// <summary>
        /// async void, so callers cannot await it. The labels and button states are updated only
        /// after the list refresh has been marshalled to the main thread. It also resets the
        /// batch's IsCompleted and TrackedUsedAsUntracked flags every time it runs.
        /// </summary>
        private async void InitData()
        {
            // Exchange returns the previous value, so only the caller that moves the flag from 0
            // to 1 goes on.
            if (Interlocked.Exchange(ref isRefreshing, 1) == 1)
            {
                return;
            }

            try
            {
                if (session.User == null || session.FillBatch == null) return;
                await RefreshGroupedDataAsync(session.FillBatch.ContainerListPositions);
                session.FillBatch.IsCompleted = false;
                session.FillBatch.TrackedUsedAsUntracked = false;
                container = session.FillBatch.Container;
                ProductDescriptionLabelText = session.FillBatch.Description;
                // The quantity shown is the number of containers in the batch, and completion is
                // only enabled once at least one is present.
                QuantityValueLabelText = container.Count.ToString();
                ChargeCompleteButtonEnabled = container.Count > 0;
                // Palletizing needs both an unpalletized cylinder in the batch and the
                // FILLING_PALLETISATION parameter being active for the user.
                PalletizeButtonEnabled = session.FillBatch.HasUnpalletizedCylinder && session.User.ParameterActive("FILLING_PALLETISATION");
            }
            finally
            {
                Interlocked.Exchange(ref isRefreshing, 0);
            }
        }

        /// <summary>
        /// The flag is set again after the base run, so it is true afterwards whatever the base did
        /// with it.
        /// </summary>
        protected override async Task PerformTasksOnInitializationAsync()
        {
            await base.PerformTasksOnInitializationAsync();
            requiresTasksOnInitialization = true;
        }

        /// <summary>
        /// InitData is started without being awaited, so the base task may finish before the list
        /// refresh does.
        /// </summary>
        protected override Task TasksOnInitialization()
        {
            InitData();
            return base.TasksOnInitialization();
        }

        /// <summary>
        /// The groups are built on the calling thread. Only the swap into GroupedData runs on the
        /// main thread, because that collection is bound to the UI.
        /// </summary>
        private async Task RefreshGroupedDataAsync(IEnumerable<ContainerListPosition> containerPositions)
        {
            var newGroups = BuildGroups(containerPositions);
            await uIDispatcher.BeginInvokeOnMainThreadAsync(async () =>
            {
                GroupedData.ReplaceRange(newGroups);
                await Task.CompletedTask;
            });
        }

        /// <summary>
        /// Each position becomes three rows: the barcode with an empty value, a blank spacer row,
        /// and the localized MATERIAL label paired with the material number. For example, two
        /// positions give two groups with six rows in all. An empty input gives an empty list.
        /// </summary>
        private List<ObservableCollection<KeyValuePair<string, string>>> BuildGroups(IEnumerable<ContainerListPosition> items)
        {
            var groups = new List<ObservableCollection<KeyValuePair<string, string>>>();
            foreach (var item in items)
            {
                groups.Add(new ObservableCollection<KeyValuePair<string, string>>
                {
                    new KeyValuePair<string, string>(item.Barcode, ""),
                    new KeyValuePair<string, string>("", ""),
                    new KeyValuePair<string, string>(manager.GetString("MATERIAL"), item.DisplayedMaterialNumber)
                });
            }
            return groups;
        }

        /// <summary>
        /// Berührungspunkt zur FillstationGUI
        /// </summary>
        public async void OkClicked(string barcodeAsString)
        {
            // A scan that arrives while another one is still being processed is dropped, not
            // queued.
            if (Interlocked.Exchange(ref isOkRunning, 1) == 1)
            {
                return;
            }

            try
            {
                // The early return still passes through the finally block, so the guard is
                // released and the barcode field is cleared.
                if (session.User == null || session.FillBatch == null || barcodeAsString == null) return;
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    try
                    {
                        // The scanForContainerOnly flag groups as (A && B) || C ||
                        // D, because && binds tighter than ||. A: ALLOW_UNTRACKED_TRACKED_EMPTY is
                        // empty. B: there is no filling, or its product is not ice bin content. C:
                        // the batch already holds containers. D: no product is specified. Example:
                        // the parameter is set, the product is specified and the batch is empty,
                        // so the flag is false. One container already in the batch makes it true.
                        var controller = new WorkflowController(new ContainerScanned(
                            new ContainerScannedOperation(manager, dialog, session, sessionService),
                            barcodeAsString,
                            ContainerType.None,
                            "X",
                            session.User.GetParameterValue("ALLOW_UNTRACKED_TRACKED_EMPTY").Equals(string.Empty)
                            && (session.FillBatch.GetFilling() == null || !session.FillBatch.GetFilling().Product.IsIceBinContent)
                            || session.FillBatch.Container.Count != 0
                            || !session.FillBatch.IsProductSpecified));
                        // Identifies the container for the barcode. On success the workflow leaves
                        // either session.ScannedContainer or session.ScannedUntracked set.
                        // Failures come back as the exceptions handled below.
                        controller.Process(false);

						if (session.ScannedContainer != null)
						{
							// The container is checked against the filling transaction before
							// anything is added to the batch.
							IValidator validator = ValidatorFactory.instance.GetValidator(session.ScannedContainer);
							validator.Validate(Transactions.Filling);
							if (validator.HasErrors)
							{
								try
								{
									// If the user does not resolve the errors, or is sent to
									// master data maintenance, the scan ends here without filling
									// and without a refresh.
									bool errorsHandled = await ErrorsHandled(this, validator.Errors, Transactions.Filling, session.ScannedContainer);
									if (!errorsHandled)
									{
										return;
									}
								}
								catch (GotoMdmException)
								{
									return;
								}
							}

                            // The fill-count check only informs the user and never blocks filling.
                            // Any error in it, including a container that is not IBatchable, is
                            // logged at debug level and skipped.
                            try
                            {
                                IBatchable scannedContainer = session.ScannedContainer as IBatchable;
                                var fillCounter = scannedContainer.FillCounter;
                                if (fillCounter >= 0)
                                {
                                    var maxAllowedParameter = session.User.GetParameterValue("FILLING_MAX_ALLOWED");
                                    int maxAllowed;
                                    // The limit applies only when FILLING_MAX_ALLOWED parses to a
                                    // positive integer. For example, a counter of 5 with a limit
                                    // of 5 shows the dialog, and filling still continues
                                    // afterwards.
                                    if (!string.IsNullOrEmpty(maxAllowedParameter) && int.TryParse(maxAllowedParameter, out maxAllowed) && maxAllowed > 0)
                                    {
                                        if (fillCounter >= maxAllowed)
                                        {
                                            // GetResult blocks this task until the info dialog has
                                            // been dealt with.
                                            dialog.QueueDialog(
                                                IDialogService.DialogType.INFO,
                                                null,
                                                manager.GetString("FILLING_MAX_EXCEEDED", session.ScannedContainer.Barcode, maxAllowed),
                                                null,
                                                null).GetAwaiter().GetResult();
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                log.Debug(this, "FillScanBarcodeAction - Error when checking filling counter", ex);
                            }

							// Adds the validated container to the session's fill batch.
							IWorkflowController fillContainer = new WorkflowController(new FillContainer(
								new FillContainerOperation(manager, log, dialog, session, sessionService),
								session.FillBatch,
								session.ScannedContainer,
								this));
							fillContainer.Process(false);
						}
                        else if (session.ScannedUntracked != null && session.ScannedUntracked.Product.Equals(session.FillBatch.GetFilling().Product))
                        {
                            session.ScannedUntracked = null;
                            Navigate("glEnterQuantityView");
                            return;
                        }
                    }
                    catch (InvalidStorageLocationException ex)
                    {
                        dialog.QueueDialog(IDialogService.DialogType.INFO, null, manager.GetString("INVALID_STORAGE_LOCATION"), null, null).GetAwaiter().GetResult();
                        return;
                    }
                    catch (LegacyMappingException ex)
                    {
                        return;
                    }
                    catch (WasConnectionErrorException ex)
                    {
                        return;
                    }
                    catch (ContainerLockedException ex)
                    {
                        return;
                    }
                    catch (EmptyBarcodeException ex)
                    {
                        // With maintenance rights, the user is sent to master data. SetMark is
                        // called before navigating so the way back can be found. Whether the
                        // product is already specified decides between container search and
                        // container type selection. The exception is logged in both cases.
                        if (session.User.Credentials.IsValidTransaction(Transactions.MasterdataMaintenance))
                        {
                            navigator.SetMark();
                            if (session.FillBatch.IsProductSpecified)
                            {
                                Navigate("mdmSearchContainerView");
                            }
                            else
                            {
                                Navigate("mdmSelectContainerTypeView");
                            }
                        }
                        log.Error(this, "FillScanBarcodeAction - OkClicked", ex);
                        return;
                    }
                    catch (NoContainerFoundException ex)
                    {
                        HandleNoContainerFound(barcodeAsString);
                        return;
                    }
                    catch (Exception ex)
                    {
						log.Error(this, "FillScanBarcodeAction - Unexpected Exception:", ex);
                        return;
                    }

					// Reached after a successful fill, or when the scan yielded neither a
					// container nor a matching untracked item.
					InitData();
					await Task.CompletedTask;
                }, null, 360000);
            }
            finally
            {
                // Always runs, so the entry field is emptied and the guard is released even after
                // an early return or an exception.
                ScannedBarcode = string.Empty;
                Interlocked.Exchange(ref isOkRunning, 0);
            }
        }

        /// <summary>
        /// Berührungspunkt zur FillstationGUI
        /// </summary>
        public async void ChargeCompleteClicked()
        {
            // Needs a container list loaded by InitData. With an empty batch the method only goes
            // back to product input.
            await ExecuteProtected("CompleteFilling", async () =>
            {
                if (session.User == null || session.FillBatch == null || container == null) return;

                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    if (session.FillBatch.Container.Count > 0)
                    {
                        // Declining the medical confirmation aborts completion, and the batch
                        // stays open.
                        if (!ShowFillMedicalDialog())
                        {
                            return;
                        }

                        try
                        {
                            var controller = new WorkflowController(new FillScanBarcodeComplete(
                            new FillScanBarcodeCompleteOperation(manager, session), container));
                            controller.Process(false);

                            // Marked completed before navigating. InitData resets this flag if the
                            // view is loaded again.
                            session.FillBatch.IsCompleted = true;

                            // The next step is chosen in this order: palletizing, ice-bin quantity
                            // entry, batch number entry, and finally direct completion. Unlike
                            // InitData, this test only checks that FILLING_PALLETISATION is not
                            // empty.
                            if (session.FillBatch.HasUnpalletizedCylinder && !session.User.GetParameterValue("FILLING_PALLETISATION").Equals(string.Empty))
                            {
                                Navigate("fillPalletisingView");
                            }
                            else if (container[0].IsIceBin)
                            {
                                Navigate("fillIcebinEnterQuantityView");
                            }
                            else if (session.FillBatch.IsBatchManagedOrSplitValidation)
                            {
                                Navigate("fillEnterBatchNumberView");
                            }
                            else
                            {
                                try
                                {
                                    controller = new WorkflowController(new CompleteFilling(
                                        new CompleteFillingOperation(sessionService), session.FillBatch));
                                    controller.Process(false);
                                    // After a direct completion the batch is dropped from the
                                    // session, so the next filling starts from product input with
                                    // no batch.
                                    session.FillBatch = null;
                                    Navigate("fillInputStationProductView");
                                }
                                catch (ActionAbortedException ex)
                                {
                                    // A completion rejected by the workflow is reported, and the
                                    // user is returned to the scan view with the batch still in
                                    // the session.
                                    dialog.QueueDialog(
                                        IDialogService.DialogType.INFO,
                                        null,
                                        manager.GetString("ERROR_COMPLETE_FILLING"),
                                        null,
                                        null).GetAwaiter().GetResult();
                                    Navigate("fillScanBarcodeView");
                                }
                            }
                        }
                        catch (Exception ex)
                        {
							log.Error(this, "FillScanBarcodeAction - ChargeCompleteClicked", ex);
                        }
                    }
                    else
                    {
                        Navigate("fillInputStationProductView");
                    }
                    await Task.CompletedTask;
                }, null, 360000);
            });
        }

        /// <summary>
        /// Writes straight to the batch and does not update AutoCBMCheckBoxChecked. With no batch
        /// the click has no effect.
        /// </summary>
        public void AutomaticCrossBorderMovementClicked(bool active)
        {
            if (session.FillBatch != null)
            {
                session.FillBatch.AutoCrossBorderMovement = active;
            }
        }

        protected void SearchFinished()
        {
            Navigate("fillScanBarcodeView");
        }

        /// <summary>
        /// Berührungspunkt zur FillstationGUI
        /// </summary>
        public override async Task<bool> CancelClicked()
        {
            // The dialog callbacks complete this source, so the method returns only after the user
            // has answered. The first callback also clears the fill batch and yields false. The
            // second keeps the batch and yields true.
            var tcs = new TaskCompletionSource<bool>();
            await dialog.QueueDialog(
                IDialogService.DialogType.ACTION_CANCEL,
                IDialogService.DialogButtons.YES_NO,
                null,
                manager.GetString("DIALOG_CANCEL_TRANSACTION"),
                new Func<Task>[]
                    {
                        async () => {
                            session.FillBatch?.Clear();
                            tcs.TrySetResult(false);
                            await Task.CompletedTask;
                        },
                        async () => {
                            tcs.TrySetResult(true);
                            await Task.CompletedTask;
                        }
                    },
                false);
            return await tcs.Task;
        }

        /// <summary>
        /// Material regulations for filling Medical safety, blood and tissue regulations 
        /// -> show a confirmation dialog only for batch managed products
        ///    - Yes -> completion goes on.
        ///    - No -> completion is cancelled.
        /// </summary>
        private bool ShowFillMedicalDialog()
        {
            bool result = false;
            if (session.FillBatch == null)
            {
                // caller has to take in consideration that dialog was not showed
                return result;
            }
            if (session.FillBatch.IsBatchManaged)
            {
                var erohrungsregulationenMedizin = CompanyCodeSpecificTextUtil.instance.GetText(TextId.FillingMedical, true);
                if (!string.IsNullOrEmpty(erohrungsregulationenMedizin))
                {
                    this.dialog.QueueDialog(
                        IDialogService.DialogType.ACTION_CANCEL,
                        IDialogService.DialogButtons.YES_NO,
                        null,
                        erohrungsregulationenMedizin,
                        new Func<Task>[]
                            {
                                async () =>
                                {
                                    // The callbacks write the captured local that is returned once
                                    // the blocking wait ends.
                                    result = true;
                                    await Task.CompletedTask;
                                },
                                async () => 
                                {
                                    result = false;
                                    await Task.CompletedTask;
                                },
                            },
                        false).GetAwaiter().GetResult(); // wait for decision before go further
                    return result;
                }

                return result;
            }

            return true;
        }

		/// <summary>
		/// Navigate to fillPalletisingView
		/// </summary>
		public void PalletizeClicked()
        {
            Navigate("fillPalletisingView");
        }

        /// <summary>
        /// Bound properties below store the value and raise a change notification on every set,
        /// even when the value is unchanged.
        /// </summary>
        public bool AutoCBMCheckBoxChecked
	    {
	        get { return autoCBMCheckBoxChecked; }
	        set
	        {
	            autoCBMCheckBoxChecked = value;
	            OnPropertyChanged("AutoCBMCheckBoxChecked");
	        }
	    }

	    public bool AutoCBMCheckBoxVisible
	    {
	        get { return autoCBMCheckBoxVisible; }
	        set
	        {
	            autoCBMCheckBoxVisible = value;
	            OnPropertyChanged("AutoCBMCheckBoxVisible");
	        }
	    }

	    public string AutomaticCrossBorderMovementCheckBoxText
        {
            get { return automaticCrossBorderMovementCheckBoxText; }
            set
            {
                automaticCrossBorderMovementCheckBoxText = value;
                OnPropertyChanged("AutomaticCrossBorderMovementCheckBoxText");
            }
        }

        public string ScanButtonText
        {
            get { return scanButtonText; }
            set
            {
                scanButtonText = value;
                OnPropertyChanged("ScanButtonText");
            }
        }

        public string ContinuousScanLabel
        {
            get { return continuousScanLabel; }
            set
            {
                continuousScanLabel = value;
                OnPropertyChanged("ContinuousScanLabel");
            }
        }

        /// <summary>
        /// Cleared by OkClicked after every scan attempt, so the entry field is ready for the next
        /// barcode.
        /// </summary>
        public string ScannedBarcode
		{
			get { return scannedBarcode; }
			set { SetProperty(ref scannedBarcode, value); }
		}

        public string BarcodeLabelText
        {
            get { return barcodeLabelText; }
            set
            {
                barcodeLabelText = value;
                OnPropertyChanged("BarcodeLabelText");
            }
        }

        public bool ChargeCompleteButtonEnabled
	    {
	        get { return chargeCompleteButtonEnabled; }
	        set
	        {
	            chargeCompleteButtonEnabled = value;
	            OnPropertyChanged("ChargeCompleteButtonEnabled");
	        }
	    }

	    public string ChargeCompleteButtonText
        {
            get { return chargeCompleteButtonText; }
            set
            {
                chargeCompleteButtonText = value;
                OnPropertyChanged("ChargeCompleteButtonText");
            }
        }

        public string OkButtonText
        {
            get { return okButtonText; }
            set
            {
                okButtonText = value;
                OnPropertyChanged("OkButtonText");
            }
        }

        public string QuantityLabelText
        {
            get { return quantityLabelText; }
            set
            {
                quantityLabelText = value;
                OnPropertyChanged("QuantityLabelText");
            }
        }

        public string PalletizeButtonText
        {
            get { return palletizeButtonText; }
            set
            {
                palletizeButtonText = value;
                OnPropertyChanged("PalletizeButtonText");
            }
        }

        public bool PalletizeButtonEnabled
        {
            get { return palletizeButtonEnabled; }
            set
            {
                palletizeButtonEnabled = value;
                OnPropertyChanged("PalletizeButtonEnabled");
            }
        }

        public string ProductDescriptionLabelText
        {
            get { return productDescriptionLabelText; }
            set
            {
                productDescriptionLabelText = value;
                OnPropertyChanged("ProductDescriptionLabelText");
            }
        }

        public string QuantityValueLabelText
        {
            get { return quantityValueLabelText; }
            set
            {
                quantityValueLabelText = value;
                OnPropertyChanged("QuantityValueLabelText");
            }
        }
    }
}
