/*
 * Shows the data of one scanned cylinder on a master-data view and sends the user onward according
 * to the current transaction. Perform sets the title, every label and button text and the button
 * visibility. Initialization then copies the session's scanned cylinder into bindable properties
 * and turns the placeholder decimals 0 and -1 into empty text. OkClicked chooses the next step: a
 * fixed view, a return to the navigator's last mark, or the testing and container-services
 * handlers, which may first offer to switch a full container to empty. Navigate unlocks the shown
 * cylinder when leaving for any view outside four related master-data views, and OnNavigatedTo
 * takes a return callback that the testing path invokes later.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Vallalor.Babel;
using Vallalor.Babel.BO;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;

namespace PellaLix.Action
{
	/// <summary>
	/// Implements INavigationAware, so OnNavigatedTo receives the navigation parameters. The
	/// cylinder field is the state shared between InitData, which sets it, and Navigate, which
	/// unlocks it.
	/// </summary>
	public class MdmShowCylinderDataAction : AAction, INavigationAware
	{
		/// <summary>
		/// Loaded by InitData from the session. It stays null until then, and also when the session
		/// holds no cylinder. Navigate unlocks only when this field is non-null.
		/// </summary>
		private Cylinder cylinder;

		private readonly IUIDispatcherService uIDispatcherService;
		/// <summary>
		/// Used in both directions. HandleTestingTransaction registers a forwarding callback and
		/// passes its id to the next view, and OnNavigatedTo consumes an id handed to this view.
		/// </summary>
		private readonly ICallbackRegistry callbackRegistry;
		/// <summary>
		/// Received through OnNavigatedTo and invoked with null-conditional calls, so the testing
		/// paths simply skip it when no callback was passed in.
		/// </summary>
		private System.Action returnCallback;
		private string materialNumber;
		private string productDescription;
		private string manfacturerName;
		private string textOnCyl;
		private string manufacturerId;
		private string manufacturerName;
		private string manufCylNr;
		private string workingPressure;
		private string waterCapa;
		private string weight;
		private string actualTare;
		private string manufDate;
		private string nextImpDate;
		private string stampedFor;
		private string customerNumber;
		private string containerStatus;
		private string containerNumb;
		private string containerDescription;
		private string barcodeNoLabelText;
		private string containerTypeLabelText;
		private string productNoLabelText;
		private string productLabelText;
		private string ownerLabelText;
		private string customerNoLabelText;
		private string containerNumbLabelText;
		private string manufacturerLabelText;
		private string manufacturerNoLabelText;
		private string stampedForLabelText;
		private string fillingPressureLabelText;
		private string realVolumeLabelText;
		private string weightLabelText;
		private string tareLabelText;
		private string manufacturerDateLabelText;
		private string testDateLabelText;
		private string okButtonText;
		private string workInfoButtonText;
		private string changeBarcodeButtonText;
		private string changeDataButtonText;
		private string messageButtonText;
		/// <summary>
		/// Both flags are set once in Perform from the transaction type and the user's credentials.
		/// </summary>
		private bool changeBarcodeVisible;
		private bool changeDataVisible;
		private string barcode;

		[InjectAttribute]
		public MdmShowCylinderDataAction(ActionConfig actionConfig, IUIDispatcherService uIDispatcherService, ICallbackRegistry callbackRegistry) : base(actionConfig)
		{
			this.uIDispatcherService = uIDispatcherService;
			this.callbackRegistry = callbackRegistry;
		}

		/// <summary>
		/// Releases the container lock only when leaving for a view outside this group. The four
		/// listed views keep working on the same cylinder, so they keep the lock, and nothing is
		/// unlocked when no cylinder was loaded. The unlock is awaited under the spinner before
		/// base.Navigate runs, so the next view opens only after the lock is released. The method
		/// is async void, so callers cannot await its completion.
		/// </summary>
		public override async void Navigate(string nextView)
		{
			if (nextView != "mdmScanContainerView" && nextView != "mdmInputCylinderDataView" && 
				nextView != "mdmChangeBarcodeView" && nextView != "mdmShowProcessingInfoView" && cylinder != null)
			{
				// unlock Container
				await dialog.ShowSpinnerAndRunTaskAsync(async () =>
				{ 
					// UnlockContainer is called synchronously; the awaited completed task only
					// satisfies the async lambda signature.
					sessionService.UnlockContainer(cylinder);
					await Task.CompletedTask;
				});         
			}
			base.Navigate(nextView);
		}
		/// <summary>
		/// Sets the static view state: title, every label and button text looked up by key, and the
		/// button visibility. The cylinder's own values are not read here; InitData reads them
		/// during initialization.
		/// </summary>
		public override void Perform()
		{
			//-----------AAction-Stuff-----------
			requiresTasksOnInitialization = true;
			NavigationActionText = string.Empty;
			NavigationFormTitle = manager.GetString("MASTERDATA_MAINTENANCE");

			//-----------UI-Stuff-----------
			BarcodeNoLabelText = manager.GetString("BARCODE");
			ContainerTypeLabelText = manager.GetString("CYLINDERTYPE");
			ProductNoLabelText = manager.GetString("PRODUCTNR");
			ProductLabelText = manager.GetString("PRODUCT");
			OwnerLabelText = manager.GetString("OWNER");
			CustomerNoLabelText = manager.GetString("CUSTOMERNUMBER");
			ContainerNumbLabelText = manager.GetString("OWNERNR");
			ManufacturerLabelText = manager.GetString("MANUFACTURER");
			ManufacturerNoLabelText = manager.GetString("MANUFACTURERNR");
			StampedForLabelText = manager.GetString("STAMPEDFOR");
			FillingPressureLabelText = manager.GetString("WORKINGPRESSURE");
			RealVolumeLabelText = manager.GetString("CAPACITY");
			WeightLabelText = manager.GetString("WEIGHT");
			TareLabelText = manager.GetString("TARA1");
			ManufacturerDateLabelText = manager.GetString("MANUFDATE");
			TestDateLabelText = manager.GetString("TESTDATE");
			OkButtonText = manager.GetString("OK");
			WorkInfoButtonText = manager.GetString("WORKINFO");
			ChangeBarcodeButtonText = manager.GetString("CHANGEBARCODE");
			ChangeDataButtonText = manager.GetString("CHANGEDATA");
			MessageButtonText = manager.GetString("MESSAGE_BUTTON");
			
			// enable buttons on transaction
			ChangeBarcodeVisible = session.Transaction.Transaction != Transactions.Testing;
			// only in MDM send data changes
			ChangeDataVisible = session.Transaction.Transaction != Transactions.Testing || session.User.Credentials.IsValidTransaction(Transactions.MasterdataMaintenance);

			// The barcode is taken from the session here and taken again in InitData after the
			// cylinder check.
			Barcode = session.Barcode;
		}

		/// <summary>
		/// Runs the base initialization and then sets requiresTasksOnInitialization back to true,
		/// so the flag is true whatever the base call left in it.
		/// </summary>
		protected override async Task PerformTasksOnInitializationAsync()
		{
			await base.PerformTasksOnInitializationAsync();
			requiresTasksOnInitialization = true;
		}

		/// <summary>
		/// The initialization step loads the data synchronously through InitData and then returns a
		/// completed task.
		/// </summary>
		protected override async Task TasksOnInitialization()
		{
			InitData();
			await Task.CompletedTask;
		}

		/// <summary>
		/// Derived actions may override this method. It copies the scanned cylinder into the
		/// bindable properties, and each setter raises a change notification only when the value
		/// actually differs.
		/// </summary>
		protected virtual void InitData()
		{
			cylinder = session.ScannedCylinder;

			// Without a cylinder nothing else can be shown. The error dialog is awaited
			// synchronously, the case is logged and the navigator steps back. The method returns
			// before any property is touched, leaving cylinder null so Navigate will not try to
			// unlock.
			if (cylinder == null)
			{
				dialog.QueueDialog(IDialogService.DialogType.NotificationError, null, manager.GetString("ERROR_UNEXPECTED")).GetAwaiter().GetResult();
				log.Debug(this, "unexpected error: session.ScannedGenericContainer is null");
				navigator.HistoryStepBack();
				return;
			}

			Barcode = session.Barcode;
		
			// The product text and material number depend on which product references the cylinder
			// has; SetProductDescription handles the four cases.
			SetProductDescription();
			SetTextOnCyl();
			TextOnCyl = cylinder.TextOnCyl;
			ManufacturerId = cylinder.ManufacturerId;
			// This name is looked up through the session service by manufacturer id, not read from
			// the cylinder.
			ManfacturerName = sessionService.GetManufacturerName(cylinder.ManufacturerId);
			ManufCylNr = cylinder.ManufCylNr;
			// The four decimals pass through SetValidDecimal, so a stored 0 or -1 shows as an
			// empty field instead of a number.
			WorkingPressure = SetValidDecimal(cylinder.WorkingPressure);
			WaterCapa = SetValidDecimal(cylinder.WaterCapa);
			Weight = SetValidDecimal(cylinder.Weight);
			ActualTare = SetValidDecimal(cylinder.ActualTare);
			ManufDate = cylinder.ManufDate;
			NextImpDate = cylinder.NextImpDate;
			StampedFor = cylinder.StampedFor;
			CustomerNumber = cylinder.CustomerNumber;
			// The FULL or EMPTY text, chosen by IsFull, is wrapped in parentheses.
			ContainerStatus = cylinder.IsFull ? $"({manager.GetString("FULL")})" : $"({manager.GetString("EMPTY")})";
			ContainerNumb = cylinder.ContainerNumb;
			ContainerDescription = cylinder.GetNameString();
		}
		
		/// <summary>
		/// Treats 0 and -1 as "no value" and returns empty text for them. Any other value uses
		/// decimal.ToString with the current culture, which keeps the stored scale. For example, 0m
		/// and -1m both give "", 200.50m gives "200.50" (or "200,50" where the culture uses a comma
		/// separator), and -2m gives "-2".
		/// </summary>
		private string SetValidDecimal(decimal val)
		{
			if (val == decimal.Zero || val == decimal.MinusOne)
				return string.Empty;

			return val.ToString();
		}

		/// <summary>
		/// Chooses the product description and material number in four cases: both product
		/// references set, only the full product, only the empty product, or neither. In the last
		/// case both properties are cleared to empty strings, so values from an earlier cylinder do
		/// not remain.
		/// </summary>
		private void SetProductDescription()
		{
			ProductDescription descriptionFull = null;

			// With both products set, the description follows the fill state only while the user
			// parameter MDM_DISPLAY_PRODUCT_BY_STATE is active. Otherwise the full product's
			// description is shown, even for an empty cylinder.
			if (cylinder.FullProduct != null && cylinder.EmptyProduct != null)
			{
				if (session.User.ParameterActive("MDM_DISPLAY_PRODUCT_BY_STATE"))
					descriptionFull = cylinder.IsFull ? cylinder.FullProduct.GetProductDescription() : cylinder.EmptyProduct.GetProductDescription();
				else
					descriptionFull = cylinder.FullProduct.GetProductDescription();
				
				ProductDescription = descriptionFull.Description;
				// Shows both numbers, taken from the cylinder itself rather than from the
				// products. For example, MatNrFull "100" and MatNrEmpty "200" give "100 (200)".
				MaterialNumber = cylinder.MatNrFull + $" ({cylinder.MatNrEmpty})";
			}
			else if (cylinder.FullProduct != null)
			{
				descriptionFull = cylinder.FullProduct.GetProductDescription();
				
				ProductDescription = descriptionFull.Description;
				// With a single product, the number comes from that product's ProductNumber.
				MaterialNumber = cylinder.FullProduct.ProductNumber;
			}
			else if (cylinder.EmptyProduct != null)
			{
				descriptionFull = cylinder.EmptyProduct.GetProductDescription();
				
				ProductDescription = descriptionFull.Description;
				MaterialNumber = cylinder.EmptyProduct.ProductNumber;
			}
			else
			{
				ProductDescription = string.Empty;
				MaterialNumber = string.Empty;
			}
		}

		/// <summary>
		/// OK button clicked
		/// </summary>
		public async void OkClicked()
		{
			// The order of the three steps matters. Transactions in the map navigate directly,
			// except Picking with a return mark, which goes back to the mark. Return-mark transactions without a
			// mark fall through to the second switch, where the default branch checks the mark
			// again and then reports "Not implemented".
			await dialog.ShowSpinnerAndRunTaskAsync(async () =>
			{
				// Map transactions that simply navigate to a specific view
				var transactionViewMap = new Dictionary<Transactions, string>
				{
					{ Transactions.MasterdataMaintenance, "mdmScanContainerView" },
					{ Transactions.Filling, "fillScanBarcodeView" },
					{ Transactions.Palletisation, "palletScanCylindersView" },
					{ Transactions.Analysis, "mdmChangeBarcodeView" },
					{ Transactions.Sorting, "sortScanContainersView" },
					{ Transactions.StockTaking, "inventoryScanContainerView" },
					{ Transactions.ProductRededication, "sortScanContainersView" },
					{ Transactions.Picking, "pickFullContainerListView" }
				};

				// Example: Filling navigates to fillScanBarcodeView and returns right away.
				// Picking with a mark fails the second test and continues on, reaching the Picking
				// case of the last switch, which steps back to the mark. OnlineDelivery is not in
				// the map, so it goes straight to the next switch.
				if (transactionViewMap.TryGetValue(session.Transaction.Transaction, out var viewName) &&
					!(session.Transaction.Transaction == Transactions.Picking && navigator.HasReturnMark()))
				{
					// This is the class's own Navigate override. mdmScanContainerView and
					// mdmChangeBarcodeView keep the cylinder locked, while targets such as
					// fillScanBarcodeView or sortScanContainersView release it first.
					Navigate(viewName);
					return;
				}

				// Handle transactions that return to a previous mark
				switch (session.Transaction.Transaction)
				{
					// These transactions have no fixed target view. With a mark they return to it;
					// without one, the break leads to the default branch of the next switch.
					case Transactions.OnlineDelivery:
					case Transactions.OnlineDeliveryReturn:
					case Transactions.OnlineDeliveryClaim:
					case Transactions.TollManufacturing:
					case Transactions.SortingArea:
					case Transactions.ContainerList:
					case Transactions.ReturnPlant:
						if (navigator.HasReturnMark())
						{
							// BackToLastMark is called on the navigator directly, not through the
							// Navigate override, so no unlock runs on this path.
							navigator.BackToLastMark();
							return;
						}
						break;
				}

				// Handle transactions with more complex logic
				switch (session.Transaction.Transaction)
				{
					// Picking reaches this case only when the map test above declined it, that is,
					// when a return mark exists.
					case Transactions.Picking:
						// navigate back to offline delivery
						if (!navigator.HasReturnMark())
							Navigate(transactionViewMap[Transactions.Picking]);
						else
							navigator.BackToLastMark();
						break;

					// Both handlers run synchronously inside the spinner's task and wait on their
					// dialogs with GetAwaiter().GetResult().
					case Transactions.Testing:
						HandleTestingTransaction();
						break;

					case Transactions.ContainerServices:
						HandleContainerServicesTransaction();
						break;

					default:
						if (navigator.HasReturnMark())
						{
							navigator.BackToLastMark();
						}
						else
						{
							dialog.QueueDialog(IDialogService.DialogType.NotificationError, null, "Not implemented").GetAwaiter().GetResult();
							log.Debug(this, "Not implemented");
						}
						break;
				}

				await Task.CompletedTask;
			});
		}

		/// <summary>
		/// Finishes a test run in up to two steps. The first is an optional full-to-empty switch.
		/// The second is either the barcode-release route, when the test passed, or saving the test
		/// data. Only a refused state change ends the method early; a confirmed or a declined
		/// switch both continue to the release or save step.
		/// </summary>
		private void HandleTestingTransaction()
		{
			// The switch offer applies only to a full testing container, and only when the user
			// parameter RETEST_QA_STLOC is null or empty. With that parameter set, a full
			// container goes straight to the steps below.
			if (session.Testing.Container.IsFull && string.IsNullOrEmpty(session.User.GetParameterValue("RETEST_QA_STLOC")))
			{
				if (session.User.IsAllowedToChangeContainerState(true))
				{
					// The interpolation places the literal space between two template spaces, so
					// the two texts end up separated by three spaces.
					string buttonChangeStatus = $"{manager.GetString("TESTING_CONTAINER_NOT_EMPTY")} {" "} {manager.GetString("BUTTON_CHANGE_TYPE_TO_EMPTY")}";
					dialog.QueueDialog(IDialogService.DialogType.Confirmation, IDialogService.DialogButtons.YesNo, null, buttonChangeStatus,
						new Func<Task>[]
						{
							async () =>
							{
								// switch typ
								var vallalorWorkflowController = new PellaLix.Workflow.WorkflowController(
									new Vallalor.Babel.Workflow.Command.MdmSwitchContainerType(
										new Vallalor.Babel.Workflow.Operation.MdmSwitchContainerTypeOperation(sessionService), session.ScannedContainer, true));
								try
								{
									// Any exception from the workflow is logged and swallowed, so
									// the dialog callback completes and the method carries on with
									// the release or save step.
									vallalorWorkflowController.Process(false);
								}
								catch (Exception ex)
								{
									log.Error(this, "MdmShowCylinderDataAction - SwitchStatusOperation(1)", ex);
								}
								await Task.CompletedTask;
							},
							async () =>
							{
								// The No answer does nothing and leaves the container state
								// unchanged.
								await Task.CompletedTask;
							}
						}
					).GetAwaiter().GetResult();
				}
				else
				{
					// Without the right to change the state, the user only gets the error, and the
					// test is neither released nor saved.
					dialog.QueueDialog(IDialogService.DialogType.NotificationError, null, manager.GetString("TESTING_CONTAINER_NOT_EMPTY")).GetAwaiter().GetResult();
					return;
				}
			}

			// 1. Scan release requested: Save test data and open barcode change view
			if (session.Testing.Passed)
			{
				// The lambda reads returnCallback when it runs, not when it is registered, so it
				// forwards to whatever callback this action holds at that moment. The returned id
				// travels to the change-barcode view as "callbackId".
				var link = callbackRegistry.Register(() =>
				{
					returnCallback?.Invoke();
				});
				
				// HINT: workaround for testing transactions passing path Testing -> BabelWorkflow -> ChangeBarcode  
				navigator.Call("mdmChangeBarcodeView", new Dictionary<string, object>{ { "callbackId", link } }).GetAwaiter().GetResult();
				// Returning here keeps CompleteTesting from running on this path.
				return;
			}

			// 2. No Release requested
			// Save test data
			if (sessionService.CompleteTesting(session.Testing))
			{
				// Only a successful save marks the scanned container processed, fires the return
				// callback and steps back. When CompleteTesting returns false, this method changes
				// nothing and the view stays open.
				session.Testing.SetContainerProcessed(session.ScannedContainer);
				returnCallback?.Invoke();
				navigator.HistoryStepBack();
			}
		}

		/// <summary>
		/// Makes the same full-to-empty offer as the testing path, but it checks the scanned
		/// cylinder and has no parameter condition. Afterwards the cylinder is copied into
		/// session.ScannedContainer and the change-barcode view opens, which keeps the lock because
		/// that view is in Navigate's list.
		/// </summary>
		private void HandleContainerServicesTransaction()
		{
			// container is full and user is allowed to change container state
			if (session.ScannedCylinder.IsFull)
			{
				if (session.User.IsAllowedToChangeContainerState(true))
				{
					string buttonChangeStatus = $"{manager.GetString("TESTING_CONTAINER_NOT_EMPTY")} {" "} {manager.GetString("BUTTON_CHANGE_TYPE_TO_EMPTY")}";
					dialog.QueueDialog(IDialogService.DialogType.Confirmation, IDialogService.DialogButtons.YesNo, null, buttonChangeStatus,
						new Func<Task>[]
						{
							async () =>
							{
								// switch typ
								var vallalorWorkflowController = new PellaLix.Workflow.WorkflowController(
									new Vallalor.Babel.Workflow.Command.MdmSwitchContainerType(
										new Vallalor.Babel.Workflow.Operation.MdmSwitchContainerTypeOperation(sessionService), session.ScannedCylinder, true));
								try
								{
									// process without confirmation view
									vallalorWorkflowController.Process(false);
								}
								catch (Exception ex)
								{
									// Errors are logged under a separate tag from the testing
									// path, so the log shows which handler failed. Processing then
									// continues to the navigation below.
									log.Error(this, "MdmShowCylinderDataAction - SwitchStatusOperation(2)", ex);
								}
								await Task.CompletedTask;
							},
							async () =>
							{
								await Task.CompletedTask;
							}
						}
					).GetAwaiter().GetResult();
				}
				else
				{
					// A refused state change ends the method here, before the session container is
					// set or any navigation happens.
					dialog.QueueDialog(IDialogService.DialogType.NotificationError, null, manager.GetString("TESTING_CONTAINER_NOT_EMPTY")).GetAwaiter().GetResult();
					return;
				}
			}

			session.ScannedContainer = session.ScannedCylinder;
			Navigate("mdmChangeBarcodeView");
		}

		/// <summary>
		/// WorkInfo button clicked, navigate to view processing info
		/// </summary>
		public void WorkClicked()
		{
			// mdmShowProcessingInfoView is in Navigate's keep-lock list, so the cylinder stays
			// locked.
			Navigate("mdmShowProcessingInfoView");
		}

		/// <summary>
		/// ChangeBarcode button clicked, navigate to view change barcode
		/// </summary>
		public void ChangeBarcodeClicked()
		{
			// mdmChangeBarcodeView is in Navigate's keep-lock list, so the cylinder stays locked.
			Navigate("mdmChangeBarcodeView");
		}

		/// <summary>
		/// ChangeData button clicked, navigate to view input data of cylinder
		/// </summary>
		public async void ChangeDataClicked()
		{
			// This is the only button navigation that runs under the spinner. Its target is in the
			// keep-lock list, so no unlock takes place.
			await dialog.ShowSpinnerAndRunTaskAsync(async () => {
					Navigate("mdmInputCylinderDataView");
					await Task.CompletedTask;
				});			
		}
		/// <summary>
		/// MaintainMessage button clicked, navigate to view container messages
		/// </summary>
		public void MaintainMessageClicked()
		{
			// mdmContainerMessagesView is not in Navigate's keep-lock list, so opening it unlocks
			// the cylinder when one is loaded.
			Navigate("mdmContainerMessagesView");
		}

		private void SetTextOnCyl()
		{
		}

		/// <summary>
		/// Accepts a return callback only when the parameters hold a string under "callbackId" and
		/// the registry yields a callback for that id. Otherwise returnCallback keeps its earlier
		/// value. The parameters must be non-null, since TryGetValue is called on them directly.
		/// </summary>
		public void OnNavigatedTo(IDictionary<string, object> parameters)
		{
			if (parameters.TryGetValue("callbackId", out var idObj) && 
				idObj is string link && 
				callbackRegistry.TryConsume(link, out var cb))
			{
				returnCallback = cb;
			}
		}

		#region UI-Elemente property
        /// <summary>
        /// The properties below share one pattern: the setter stores the value and raises
        /// OnPropertyChanged only when it differs, using string or bool equality. Assigning the
        /// same text again therefore causes no notification.
        /// </summary>
        public string MaterialNumber 
		{
            get { return materialNumber; }
            set
            {
                if(materialNumber != value)
                {
                    materialNumber = value;
                    OnPropertyChanged(nameof(MaterialNumber));
                }
            }
        }
		public string ProductDescription 
		{
            get { return productDescription; }
            set
            {
                if(productDescription != value)
                {
                    productDescription = value;
                    OnPropertyChanged(nameof(ProductDescription));
                }
            }
        }
		public string ManfacturerName 
		{
            get { return manfacturerName; }
            set
            {
                if(manfacturerName != value)
                {
                    manfacturerName = value;
                    OnPropertyChanged(nameof(ManfacturerName));
                }
            }
        }
		public string TextOnCyl 
		{
            get { return textOnCyl; }
            set
            {
                if(textOnCyl != value)
                {
                    textOnCyl = value;
                    OnPropertyChanged(nameof(TextOnCyl));
                }
            }
        }
		public string ManufacturerId 
		{
            get { return manufacturerId; }
            set
            {
                if(manufacturerId != value)
                {
                    manufacturerId = value;
                    OnPropertyChanged(nameof(ManufacturerId));
                }
            }
        }
		public string ManufacturerName 
		{
            get { return manufacturerName; }
            set
            {
                if(manufacturerName != value)
                {
                    manufacturerName = value;
                    OnPropertyChanged(nameof(ManufacturerName));
                }
            }
        }
		public string ManufCylNr 
		{
            get { return manufCylNr; }
            set
            {
                if(manufCylNr != value)
                {
                    manufCylNr = value;
                    OnPropertyChanged(nameof(ManufCylNr));
                }
            }
        }
		/// <summary>
		/// Holds the text from SetValidDecimal. It is empty when the cylinder value was 0 or -1,
		/// and the same holds for WaterCapa, Weight and ActualTare.
		/// </summary>
		public string WorkingPressure 
		{
            get { return workingPressure; }
            set
            {
                if(workingPressure != value)
                {
                    workingPressure = value;
                    OnPropertyChanged(nameof(WorkingPressure));
                }
            }
        }
		public string WaterCapa 
		{
            get { return waterCapa; }
            set
            {
                if(waterCapa != value)
                {
                    waterCapa = value;
                    OnPropertyChanged(nameof(WaterCapa));
                }
            }
        }
		public string Weight 
		{
            get { return weight; }
            set
            {
                if(weight != value)
                {
                    weight = value;
                    OnPropertyChanged(nameof(Weight));
                }
            }
        }
		public string ActualTare 
		{
            get { return actualTare; }
            set
            {
                if(actualTare != value)
                {
                    actualTare = value;
                    OnPropertyChanged(nameof(ActualTare));
                }
            }
        }
		public string ManufDate 
		{
            get { return manufDate; }
            set
            {
                if(manufDate != value)
                {
                    manufDate = value;
                    OnPropertyChanged(nameof(ManufDate));
                }
            }
        }
		public string NextImpDate 
		{
            get { return nextImpDate; }
            set
            {
                if(nextImpDate != value)
                {
                    nextImpDate = value;
                    OnPropertyChanged(nameof(NextImpDate));
                }
            }
        }
		public string StampedFor 
		{
            get { return stampedFor; }
            set
            {
                if(stampedFor != value)
                {
                    stampedFor = value;
                    OnPropertyChanged(nameof(StampedFor));
                }
            }
        }
		public string CustomerNumber 
		{
            get { return customerNumber; }
            set
            {
                if(customerNumber != value)
                {
                    customerNumber = value;
                    OnPropertyChanged(nameof(CustomerNumber));
                }
            }
        }
		/// <summary>
		/// Holds the parenthesized FULL or EMPTY text built in InitData.
		/// </summary>
		public string ContainerStatus 
		{
            get { return containerStatus; }
            set
            {
                if(containerStatus != value)
                {
                    containerStatus = value;
                    OnPropertyChanged(nameof(ContainerStatus));
                }
            }
        }
		public string ContainerNumb 
		{
            get { return containerNumb; }
            set
            {
                if(containerNumb != value)
                {
                    containerNumb = value;
                    OnPropertyChanged(nameof(ContainerNumb));
                }
            }
        }
		public string ContainerDescription 
		{
			 get { return containerDescription; }
            set
            {
                if(containerDescription != value)
                {
                    containerDescription = value;
                    OnPropertyChanged(nameof(ContainerDescription));
                }
            }
		}
		
		#region UI-Elemente Labeltext property
		/// <summary>
		/// Label and button texts are set once in Perform from resource keys and follow the same
		/// change-check pattern.
		/// </summary>
		public string BarcodeNoLabelText 
		{
            get { return barcodeNoLabelText; }
            set
            {
                if(barcodeNoLabelText != value)
                {
                    barcodeNoLabelText = value;
                    OnPropertyChanged(nameof(BarcodeNoLabelText));
                }
            }
        }
		
		public string ContainerTypeLabelText 
		{
            get { return containerTypeLabelText; }
            set
            {
                if(containerTypeLabelText != value)
                {
                    containerTypeLabelText = value;
                    OnPropertyChanged(nameof(ContainerTypeLabelText));
                }
            }
        }
		
		public string ProductNoLabelText 
		{
            get { return productNoLabelText; }
            set
            {
                if(productNoLabelText != value)
                {
                    productNoLabelText = value;
                    OnPropertyChanged(nameof(ProductNoLabelText));
                }
            }
        }
		
		public string ProductLabelText 
		{
            get { return productLabelText; }
            set
            {
                if(productLabelText != value)
                {
                    productLabelText = value;
                    OnPropertyChanged(nameof(ProductLabelText));
                }
            }
        }
		
		public string OwnerLabelText 
		{
            get { return ownerLabelText; }
            set
            {
                if(ownerLabelText != value)
                {
                    ownerLabelText = value;
                    OnPropertyChanged(nameof(OwnerLabelText));
                }
            }
        }
		
		public string CustomerNoLabelText 
		{
            get { return customerNoLabelText; }
            set
            {
                if(customerNoLabelText != value)
                {
                    customerNoLabelText = value;
                    OnPropertyChanged(nameof(CustomerNoLabelText));
                }
            }
        }
		
		public string ContainerNumbLabelText 
		{
            get { return containerNumbLabelText; }
            set
            {
                if(containerNumbLabelText != value)
                {
                    containerNumbLabelText = value;
                    OnPropertyChanged(nameof(ContainerNumbLabelText));
                }
            }
        }
		
		public string ManufacturerLabelText 
		{
            get { return manufacturerLabelText; }
            set
            {
                if(manufacturerLabelText != value)
                {
                    manufacturerLabelText = value;
                    OnPropertyChanged(nameof(ManufacturerLabelText));
                }
            }
        }
		
		public string ManufacturerNoLabelText 
		{
            get { return manufacturerNoLabelText; }
            set
            {
                if(manufacturerNoLabelText != value)
                {
                    manufacturerNoLabelText = value;
                    OnPropertyChanged(nameof(ManufacturerNoLabelText));
                }
            }
        }
		
		public string StampedForLabelText 
		{
            get { return stampedForLabelText; }
            set
            {
                if(stampedForLabelText != value)
                {
                    stampedForLabelText = value;
                    OnPropertyChanged(nameof(StampedForLabelText));
                }
            }
        }
		
		public string FillingPressureLabelText 
		{
            get { return fillingPressureLabelText; }
            set
            {
                if(fillingPressureLabelText != value)
                {
                    fillingPressureLabelText = value;
                    OnPropertyChanged(nameof(FillingPressureLabelText));
                }
            }
        }
		
		public string RealVolumeLabelText 
		{
            get { return realVolumeLabelText; }
            set
            {
                if(realVolumeLabelText != value)
                {
                    realVolumeLabelText = value;
                    OnPropertyChanged(nameof(RealVolumeLabelText));
                }
            }
        }
		
		public string WeightLabelText 
		{
            get { return weightLabelText; }
            set
            {
                if(weightLabelText != value)
                {
                    weightLabelText = value;
                    OnPropertyChanged(nameof(WeightLabelText));
                }
            }
        }
		
		public string TareLabelText 
		{
            get { return tareLabelText; }
            set
            {
                if(tareLabelText != value)
                {
                    tareLabelText = value;
                    OnPropertyChanged(nameof(TareLabelText));
                }
            }
        }
		
		public string ManufacturerDateLabelText 
		{
            get { return manufacturerDateLabelText; }
            set
            {
                if(manufacturerDateLabelText != value)
                {
                    manufacturerDateLabelText = value;
                    OnPropertyChanged(nameof(ManufacturerDateLabelText));
                }
            }
        }
		
		public string TestDateLabelText 
		{
            get { return testDateLabelText; }
            set
            {
                if(testDateLabelText != value)
                {
                    testDateLabelText = value;
                    OnPropertyChanged(nameof(TestDateLabelText));
                }
            }
        }
		
		public string OkButtonText 
		{
            get { return okButtonText; }
            set
            {
                if(okButtonText != value)
                {
                    okButtonText = value;
                    OnPropertyChanged(nameof(OkButtonText));
                }
            }
        }
		
		public string WorkInfoButtonText 
		{
            get { return workInfoButtonText; }
            set
            {
                if(workInfoButtonText != value)
                {
                    workInfoButtonText = value;
                    OnPropertyChanged(nameof(WorkInfoButtonText));
                }
            }
        }

        public string ChangeBarcodeButtonText
        {
            get { return changeBarcodeButtonText; }
            set
            {
                if (changeBarcodeButtonText != value)
                {
                    changeBarcodeButtonText = value;
                    OnPropertyChanged(nameof(ChangeBarcodeButtonText));
                }
            }
        }

        public string ChangeDataButtonText 
		{
            get { return changeDataButtonText; }
            set
            {
                if(changeDataButtonText != value)
                {
                    changeDataButtonText = value;
                    OnPropertyChanged(nameof(ChangeDataButtonText));
                }
            }
        }
		
		public string MessageButtonText 
		{
            get { return messageButtonText; }
            set
            {
                if(messageButtonText != value)
                {
                    messageButtonText = value;
                    OnPropertyChanged(nameof(MessageButtonText));
                }
            }
        }

		/// <summary>
		/// False only while the transaction is Testing.
		/// </summary>
		public bool ChangeBarcodeVisible 
		{
            get { return changeBarcodeVisible; }
            set
            {
                if(changeBarcodeVisible != value)
                {
                    changeBarcodeVisible = value;
                    OnPropertyChanged(nameof(ChangeBarcodeVisible));
                }
            }
        }
        
		/// <summary>
		/// Example: outside Testing it is true. In Testing it is true only for a user whose
		/// credentials validate MasterdataMaintenance, and false otherwise.
		/// </summary>
		public bool ChangeDataVisible
		{
            get { return changeDataVisible; }
            set
            {
                if(changeDataVisible != value)
                {
                    changeDataVisible = value;
                    OnPropertyChanged(nameof(ChangeDataVisible));
                }
            }
        }
		
		/// <summary>
		/// Set from session.Barcode in both Perform and InitData. The second assignment raises no
		/// notification when the value is unchanged.
		/// </summary>
		public string Barcode 
		{
            get { return barcode; }
            set
            {
                if(barcode != value)
                {
                    barcode = value;
                    OnPropertyChanged(nameof(Barcode));
                }
            }
        }
		#endregion

		#endregion
    }
}
