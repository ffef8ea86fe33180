/*
 * Chooses the process order a filling should use and writes it only to filling.ProcessOrder.
 * Candidates come from the session service. The filling is rejected when there are none, or when a
 * batch-managed product lacks a best before date. Otherwise the single candidate, the one matching
 * the preset number, or the user's choice is taken if CheckInspectionPlan agrees. ProcessOrder
 * stays null after any rejection or when nothing is chosen, and every dialog is waited for.
 */
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Process;

namespace Vallalor.Babel.Workflow.Operation
{
    public class ReadProcessOrderOperation
	{
        private IBabelResourceManager manager;
        private IDialogService dialog;
        private ISession session;
        private IBabelSessionService sessionService;

        public ReadProcessOrderOperation(IBabelResourceManager manager, IDialogService dialog, ISession session, IBabelSessionService sessionService)
        {
            this.manager = manager;
            this.dialog = dialog;
            this.session = session;
            this.sessionService = sessionService;
        }
       

        public void Operate(Filling filling, string inspectionPlan)
        {
            // The reset makes every early return leave no order set, and the null check further
            // down depends on it.
            filling.ProcessOrder = null;
            List<ProcessOrder> processOrders = sessionService.GetProcessOrders(filling);
            
            if (processOrders.Count == 0)
            {
                
                // Only an exactly empty best before date gives the read error; any other value,
                // null included, gives the calibration message.
                if (string.Empty.Equals(filling.BestBeforeDate))
                {
                    dialog.QueueDialog(IDialogService.DialogType.White, null, manager.GetString("FILLING_ERROR_READ_PROCESSORDER")).GetAwaiter().GetResult(); 
                }
                else
                {
                    dialog.QueueDialog(IDialogService.DialogType.White, null, manager.GetString("FILLING_ERROR_NO_CALIBRATION")).GetAwaiter().GetResult(); 
                }
                    
                return;
            }
              

            if (filling.Product.IsBatchManaged)
            {
                if ((filling.BestBeforeDate == null || filling.BestBeforeDate.Equals(string.Empty)) )
                {
                        dialog.QueueDialog(IDialogService.DialogType.White, null, string.Format(manager.GetString("FILLING_ERROR_BEST_BEFORE_DATE"), filling.Product.ProductNumber)).GetAwaiter().GetResult();
                        return;
                }
            }
            

            if (processOrders.Count > 1)
            {
                // With no preset process order number, the user chooses; ProcessOrderNumber is
                // expected to be non-null here.
                if (filling.ProcessOrderNumber.Equals(string.Empty))
                {
                    HandleMultipleProcessOrders(processOrders, filling, inspectionPlan);
                }
                else
                {
                    // The first candidate with the preset number ends the method whether or not
                    // its inspection plan fits, so a plan mismatch does not lead to the choice
                    // dialog.
                    foreach (ProcessOrder po in processOrders)
                    {
                        if (po.ProcessOrderNumber.Equals(filling.ProcessOrderNumber))
                        {
                            if (CheckInspectionPlan(po, inspectionPlan))
                            {
                                filling.ProcessOrder = po;
                            }
                            return;
                        }
                    }
                    // Reached only when no candidate had the preset number; ProcessOrder is still
                    // null from the reset, so the user is asked.
                    if (filling.ProcessOrder == null)
                    {
                        HandleMultipleProcessOrders(processOrders, filling, inspectionPlan);
                    }
                }       
                    
            }
            else if (CheckInspectionPlan(processOrders[0], inspectionPlan))
            {
                filling.ProcessOrder = processOrders[0];
            }

        }

        /// <summary>
        /// Sorts candidates ascending with the shared comparer, then reverses them, so buttons
        /// appear in descending order. Each button's callback records its item. selectedItem stays
        /// null if no callback ran.
        /// </summary>
        public virtual void HandleMultipleProcessOrders(List<ProcessOrder> processOrders, Filling filling, string inspectionPlan)
        {
            List<IMultipleChoiceItem> items = [];
            foreach (ProcessOrder processorder in processOrders)
            {
                items.Add(processorder);
            }
            items.Sort(new MultipleChoiceItemSortAscending());
            items.Reverse();
            String[] buttonTexts = BabelGlobalUtil.StringUtil.GetMultipleChoiceTexts(items);

            IMultipleChoiceItem selectedItem = null;
            // The index is the button position, so the third button records items[2].
            var selectAction = buttonTexts.Select((buttonText, index) => new Func<Task>(async () =>
            {
                selectedItem = items[index];
                await Task.CompletedTask;
            })).ToArray();

            dialog.QueueDialog(IDialogService.DialogType.MultipleChoice, null, manager.GetString("FILLING_NOT_UNIQUE_PROCESSORDER"), buttonTexts, selectAction).GetAwaiter().GetResult(); 
            
            if (selectedItem != null)
            {
                ProcessOrder po = selectedItem as ProcessOrder;

                if (CheckInspectionPlan(po, inspectionPlan))
                {
                    filling.ProcessOrder = po;
                }
            }
        }

        /// <summary>
        /// A null expected plan means no requirement and always passes. Otherwise the order's plan
        /// must equal it. A mismatch shows a yellow dialog with the order number, its plan and the
        /// expected plan, then returns false.
        /// </summary>
        public virtual bool CheckInspectionPlan(ProcessOrder processOrder, String inspectionPlan)
		{
			if (inspectionPlan == null || processOrder.InspectionPlan.Equals(inspectionPlan))
			{
				return true;
			}
			else
			{
				dialog.QueueDialog(IDialogService.DialogType.Yellow, null, string.Format(manager.GetString("ERROR_WRONG_INSPECTION_PLAN"), processOrder.ProcessOrderNumber, processOrder.InspectionPlan, inspectionPlan)).GetAwaiter().GetResult(); 
                return false;
			}
		}
    }
}
