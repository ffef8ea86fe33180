/*
 * Drives the screen where the user enters the filled and residual quantities for the session's
 * current fill batch and picks a unit for each. Perform sets the texts and whether the preparation
 * button shows. The initialization task calls InitDataAsync, which loads the product's units on
 * the main thread and preselects the process order unit. FillClickedAction converts both entries
 * into that unit. It then either sends the user on to batch number entry or runs the
 * CompleteFilling workflow; on failure it shows an error and reloads the data through
 * InitDataAsync.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Collections.ObjectModel;

using Vallalor.Babel.BO;
using Vallalor.Babel.Process;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation.Exceptions;

using BabelGlobalInterface.Interface;
using PellaLix.Data.Objects;

namespace PellaLix.Action
{
	/// <summary>
	/// Diese Klasse enthaelt die Logik, um eine Einfuelltransaktion mit Icebin zu durchlaufen.
	/// </summary>
	public class FillIcebinEnterQuantityAction : Abstract.AAction
	{
		private IUIDispatcherService            uIDispatcherService;
 		private string productLabelText;
		private string qtyLabelText;
        private string residualQtyLabelText;
        private string addButtonText;
        private string preparationButtonText;
		private bool   batchVisible;
        private bool preparationButtonVisible;
        private string product;
 		private string quantity;
		private string residualQty;
		private ProductUnit selectedQtyUnit;
		private ProductUnit selectedResidualQtyUnit;
		/// <summary>
		/// Both unit lists are bound instances that InitDataAsync clears and refills in place.
		/// </summary>
		private ObservableCollection<ProductUnit> quantityListAmountUnit = new ObservableCollection<ProductUnit>();
		private ObservableCollection<ProductUnit> quantityListResidualUnit = new ObservableCollection<ProductUnit>();
        /// <summary>
        /// Unit table used by ConvertQuantity to look up the target unit's conversion factors;
        /// InitDataAsync replaces it on every load.
        /// </summary>
        private List<ProductUnit> units = new List<ProductUnit>();
		
		/// <summary>
		/// Der Konstruktor wird mit den, von der Dependency-Injection bereit gestellten Parametern aufgerufen.
		/// </summary>
		/// <param name="actionConfig">The action config.</param>
		/// <param name="uIDispatcherService">The UI dispatcher service.</param>
		[Inject]
		public FillIcebinEnterQuantityAction(ActionConfig actionConfig, IUIDispatcherService uIDispatcherService)
		: base(actionConfig)
        {
			this.uIDispatcherService = uIDispatcherService;
        }
		
		/// <summary>
		/// Diese Methode wird aufgerufen, um die Logik der Klasse abzuarbeiten
		/// </summary>
		public override void Perform()
		{
			requiresTasksOnInitialization = true;
			if (session.User == null)
			{
				log.Debug(this, "Perform: session.User is null");
			} 

			NavigationFormTitle = manager.GetString("FILLING");
			NavigationActionText = manager.GetString("ENTER_QUANTITY");
			ProductLabelText = manager.GetString("PRODUCT") + ":";
			QtyLabelText = manager.GetString("AMOUNT") + ":";
            ResidualQtyLabelText = manager.GetString("RESIDUALAMOUNT") + ":";
            AddButtonText = manager.GetString("CHARGECOMPLETE");
            PreparationButtonText = manager.GetString("PREPARATIONONLY");
            BatchVisible = false;
            // The null-conditional makes the button hidden when there is no user, because null
            // does not equal true.
            PreparationButtonVisible = session.User?.ParameterActive("FILLING_USE_PREPARATION") == true;
		}

		protected override async Task TasksOnInitialization()
		{
			await InitDataAsync();
		}

		async Task InitDataAsync()
		{
			FillBatch fillBatch = session.FillBatch;
			// Without a batch or product nothing is reset, so the fields keep whatever the last
			// load put there.
			if (fillBatch?.Product == null)
			{
				return;
			}

			string productDesc = fillBatch.Product.GetProductDescription()?.Description;
			string ameIn = fillBatch.GetFilling().ProcessOrder.Amein;
 
			// A null result from the service is treated as a product with no units.
			List<ProductUnit> allUnits = sessionService.GetProductUnits(fillBatch.Product.ProductNumber) ?? new List<ProductUnit>();

			// The timeout is 360000 ms, six minutes.
			await dialog.ShowSpinnerAndRunTaskAsync(
				task:
					// must run on main thread
					() => uIDispatcherService.BeginInvokeOnMainThreadAsync(
						async () =>
						{
							Product = productDesc;
							Quantity = string.Empty;
							ResidualQty = "0";
							// Clearing before adding keeps a reload from listing each unit twice.
							QuantityListAmountUnit.Clear();
							QuantityListResidualUnit.Clear();
							units = allUnits;

							foreach (ProductUnit u in allUnits)
							{
								QuantityListAmountUnit.Add(u);
								QuantityListResidualUnit.Add(u);
							}

							// Preselects the unit whose Meinh equals the process order's Amein. If
							// none matches, the selections keep their earlier values, which may be
							// null.
							ProductUnit match = allUnits.FirstOrDefault(u => u.Meinh == ameIn);
							if (match != null)
							{
								SelectedQtyUnit = match;
								SelectedResidualQtyUnit = match;
							}

							await Task.CompletedTask;
						}),
				timeoutMilliseconds: 360000);
		}

		/// <summary>
		/// The enter key submits exactly like the fill button, as a full filling rather than
		/// preparation only.
		/// </summary>
		public void EnterClicked() { FillClicked(); }

		public void FillClicked()
		{
			FillClickedAction(Quantity, ResidualQty, false);
		}

		/// <summary>
		/// Declared async void, so callers cannot await it or see its exceptions. An empty filled
		/// or residual entry makes it return silently.
		/// </summary>
		public async void FillClickedAction(string filled, string residual, bool consumptionOnly)
		{
			if (session.FillBatch == null
				|| session.FillBatch.Product == null
				|| string.IsNullOrEmpty(filled)
				|| string.IsNullOrEmpty(residual))
			{
				return;
			}

			await dialog.ShowSpinnerAndRunTaskAsync(
				async () =>
				{
					var filling = session.FillBatch.GetFilling();

					try
					{
						// Zeroing first lets the error message below tell which entry failed. If
						// the filled conversion throws, FilledQuantity stays 0 and the message
						// quotes filled; if only the residual fails, FilledQuantity is already
						// above 0 and it quotes residual.
						filling.FilledQuantity = 0;
						filling.FilledQuantity = ConvertQuantity(SelectedQtyUnit, filling.ProcessOrder.Amein, decimal.Parse(filled));
						// The guard above already rejects an empty residual, so this always parses
						// and converts it. For example, "0" becomes 0 in any unit.
						filling.ResidualQuantity = residual.Equals(string.Empty) == true ? 0 : ConvertQuantity(SelectedResidualQtyUnit, filling.ProcessOrder.Amein, decimal.Parse(residual));
						filling.ConsumptionOnly = consumptionOnly;
						// A booking needs a positive quantity, or zero when Liquid2Gas is
						// non-empty and this is not preparation only. Any other case books nothing
						// and falls through to the reload at the end.
						if (filling.FilledQuantity > decimal.Zero || (filling.FilledQuantity == decimal.Zero && !filling.ProcessOrder.Liquid2Gas.Equals(string.Empty) && !consumptionOnly))
						{
							// Batch-managed or split-validation batches first go to batch number
							// entry, unless this is preparation only.
							if (session.FillBatch.IsBatchManagedOrSplitValidation && !consumptionOnly)
							{
								Navigate("fillEnterBatchNumberView");// Verbuchung noch nicht moeglich, insofern Chargenerfassung erforderlich
								return;
							}
							else
							{
								try
								{
									Vallalor.Babel.Workflow.Command.CompleteFilling command = new Vallalor.Babel.Workflow.Command.CompleteFilling(new CompleteFillingOperation(sessionService), session.FillBatch);
									var workflow = CreateWorkflowController(command);
									workflow.Process(false);
									// The batch is dropped from the session only after the
									// workflow processed without throwing.
									session.FillBatch = null;
									Navigate("fillInputStationProductView");
									return;
								}
								catch (ActionAbortedException)
								{
									// Waits for the dialog to be dismissed before navigating back
									// to this same view.
									dialog.QueueDialog(dialogType: IDialogService.DialogType.Error, title: null, manager.GetString("ERROR_COMPLETE_FILLING")).GetAwaiter().GetResult();
									Navigate("fillIcebinEnterQuantityView");
									return;
								}
							}
						}
					}
					catch (ActionAbortedException)
					{
						// Catches ActionAbortedException from the outer steps, such as the
						// navigation to batch entry; the workflow's own abort is handled by the
						// inner catch.
						navigator.HistoryStepBack();
						return;
					}
					catch (Exception)
					{
						// Any other failure, for example a number that decimal.Parse rejects,
						// becomes an invalid-quantity error built around the offending text.
						var err = string.Format(manager.GetString("ERROR_INVALID_QUANTITY"), filling.FilledQuantity > 0 ? residual : filled);

						dialog.QueueDialog(IDialogService.DialogType.Error, null, err).GetAwaiter().GetResult();
					}

					// Reached only when nothing navigated away, so it resets the entries and
					// reloads the unit lists.
					await InitDataAsync();
				},
				timeoutMilliseconds: 360000);
		}

		/// <summary>
		/// Preparation-only mode skips the batch-number step. A zero quantity never qualifies for
		/// booking in this mode.
		/// </summary>
		public void PrepareOnlyClicked()
		{
			FillClickedAction(Quantity, ResidualQty, true);
		}

		/// <summary>
		/// Converts qty into the unit named toUnitstring by multiplying by fromUnit.Umrez /
		/// fromUnit.Umren and then by toUnit.Umren / toUnit.Umrez. For example, 2 with from factors
		/// 1000/1 and to factors 1/1 gives 2 * 1000 / 1 * 1 / 1 = 2000.
		/// </summary>
		private decimal ConvertQuantity(ProductUnit fromUnit, string toUnitstring, decimal qty)
		{
			// When the source unit already is the target, the value is returned without any lookup
			// or arithmetic.
			if (fromUnit.Meinh.Equals(toUnitstring) == true)
			{
				return qty;
			}

			ProductUnit toUnit = new ProductUnit();
			// The first unit in the loaded table whose Meinh matches wins.
			foreach (ProductUnit unit in units)
			{
				if (unit.Meinh.Equals(toUnitstring))
				{
					toUnit = unit;
					break;
				}
			}

			qty = qty * fromUnit.Umrez / fromUnit.Umren * toUnit.Umren / toUnit.Umrez;
			return qty;
		}

        /// <summary>
        /// Each bindable property below raises PropertyChanged only when its value actually
        /// changes.
        /// </summary>
        public string ProductLabelText
        {
            get { return productLabelText; }
            set { if (productLabelText != value) { productLabelText = value; OnPropertyChanged("ProductLabelText"); } }

		}
		
		public string QtyLabelText
        {
            get { return qtyLabelText; }
            set { if (qtyLabelText != value) { qtyLabelText = value; OnPropertyChanged("QtyLabelText"); } }

        }

        public string ResidualQtyLabelText
        {
            get { return residualQtyLabelText; }
            set { if (residualQtyLabelText != value) { residualQtyLabelText = value; OnPropertyChanged("ResidualQtyLabelText"); } }

        }

        public string AddButtonText
        {
            get { return addButtonText; }
            set { if (addButtonText != value) { addButtonText = value; OnPropertyChanged("AddButtonText"); } }

        }

		public string PreparationButtonText
		{
			get { return preparationButtonText; }
			set { if (preparationButtonText != value) { preparationButtonText = value; OnPropertyChanged("PreparationButtonText"); } }

		}

		public bool BatchVisible
        {
            get { return batchVisible; }
            set { if (batchVisible != value) { batchVisible = value; OnPropertyChanged("BatchVisible"); } }

        }

        public bool PreparationButtonVisible
        {
            get { return preparationButtonVisible; }
            set { if (preparationButtonVisible != value) { preparationButtonVisible = value; OnPropertyChanged("PreparationButtonVisible"); } }

        }

		public string Product
        {
			get { return product; }
            set { if (product != value) { product = value; OnPropertyChanged("Product"); } }

        }

		public string Quantity
		{
            get { return quantity; }
            set { if (quantity != value) { quantity = value; OnPropertyChanged("Quantity"); } }

        }

		public string ResidualQty
		{
			get { return residualQty; }
			set { if (residualQty != value) { residualQty = value; OnPropertyChanged("ResidualQty"); } }
		}

		public ProductUnit SelectedQtyUnit
		{
            get { return selectedQtyUnit; }
			set { if (selectedQtyUnit != value) { selectedQtyUnit = value; OnPropertyChanged("SelectedQtyUnit"); } }
		}

		public ProductUnit SelectedResidualQtyUnit
		{
			get { return selectedResidualQtyUnit; }
			set { if (selectedResidualQtyUnit != value) { selectedResidualQtyUnit = value; OnPropertyChanged("SelectedResidualQtyUnit"); } }
		}

		/// <summary>
		/// Replacing the collection raises a change, whereas InitDataAsync only clears and refills
		/// the existing instance.
		/// </summary>
		public ObservableCollection<ProductUnit> QuantityListAmountUnit
		{
			get { return quantityListAmountUnit; }
			set { if (quantityListAmountUnit != value) { quantityListAmountUnit = value; OnPropertyChanged("QuantityListAmountUnit"); } }
		}

		public ObservableCollection<ProductUnit> QuantityListResidualUnit
		{
			get { return quantityListResidualUnit; }
			set { if (quantityListResidualUnit != value) { quantityListResidualUnit = value; OnPropertyChanged("QuantityListResidualUnit"); } }
		}
	}
}
