/*
 * Finds a customer number from a search term and an optional partner function, letting the user
 * choose among the hits, and stores it in session.FoundCustomerNumber. PerformSearch returns null
 * when the lookup gives null or nothing is chosen, an empty string when there are no hits, and
 * otherwise the chosen number. Operate turns null and empty into ActionAbortedException, showing a
 * message only for the empty case.
 */
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil.Util;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace Vallalor.Babel.Workflow.Operation
{
    public class SearchCustomerOperation
    {
        private IBabelResourceManager manager;
        private IDialogService dialog;
        private ISession session;
        private IBabelSessionService sessionService;

        public SearchCustomerOperation(IBabelResourceManager manager, IDialogService dialog, ISession session, IBabelSessionService sessionService)
        {
            this.manager = manager;
            this.dialog = dialog;
            this.session = session;
            this.sessionService = sessionService;
        }


        public void Operate(string searchTerm, string partnerFunction)
        {
            string customerNumber = String.Empty;
            // A null term returns quietly, with no exception and no session change.
            if (searchTerm == null)
            {
                return;
            }
  
            // Upper-casing and trimming come before the length check, so " ab " becomes "AB" with
            // length 2 and is rejected.
            searchTerm = searchTerm.ToUpper();
            searchTerm = searchTerm.Trim();

            
            if (searchTerm.Length < 3) 
            {
                // The same minimum of 3 is formatted into the message.
                dialog.QueueDialog(IDialogService.DialogType.Yellow, null, String.Format(manager.GetString("ERROR_SEARCH_TERM_TOO_SHORT"), 3.ToString())).GetAwaiter().GetResult();
                throw new ActionAbortedException();
            }
            // Without a partner function, "WE" is searched first, and "AG" only when that search
            // found no hits; a null from the first search is not retried. partnerFunction must be
            // non-null.
            if (partnerFunction.Equals(String.Empty))
            {
                customerNumber = PerformSearch(searchTerm, "WE");
                if (customerNumber != null && customerNumber.Equals(String.Empty))
                {
                    customerNumber = PerformSearch(searchTerm, "AG");
                }
            }
            else
            {
                customerNumber = PerformSearch(searchTerm, partnerFunction);
            }

            if (customerNumber == null)
            {
                throw new ActionAbortedException();
            }
            else if (customerNumber.Equals(String.Empty))
            {
                dialog.QueueDialog(IDialogService.DialogType.White, null, String.Format(manager.GetString("ERROR_NO_CUSTOMER_FOUND"), searchTerm)).GetAwaiter().GetResult();
                throw new ActionAbortedException();
            }
            session.FoundCustomerNumber = customerNumber;
          
        }

        /// <summary>
        /// Hits are sorted ascending with the shared comparer, without the reversal used for
        /// process orders, and offered as buttons under a select-customer title.
        /// </summary>
        private String PerformSearch(string searchTerm, string partnerFunction)
        {
            List<CustomerContact> customerResult= sessionService.SearchCustomer(searchTerm, partnerFunction);

            if (customerResult == null)
            {
                return null;
            }
            else if (customerResult.Count == 0)
            {
                return String.Empty;
            }
            List<IMultipleChoiceItem> multipleChoiceItems = new List<IMultipleChoiceItem>();
            foreach (CustomerContact customer in customerResult)
            {
                multipleChoiceItems.Add(customer);
            }
            multipleChoiceItems.Sort(new MultipleChoiceItemSortAscending());
            String[] buttonTexts = BabelGlobalUtil.StringUtil.GetMultipleChoiceTexts(multipleChoiceItems);

            IMultipleChoiceItem selectedItem = null;
            // Each callback records the item at its button's index, so the first button yields
            // multipleChoiceItems[0].
            var selectAction = buttonTexts.Select((buttonText, index) => new Func<Task>(async () =>
            {
                selectedItem = multipleChoiceItems[index];
                await Task.CompletedTask;
            })).ToArray();

            dialog.QueueDialog(
                                IDialogService.DialogType.MultipleChoice,
                                manager.GetString("DIALOG_SELECT_CUSTOMER"),
                                "",
                                buttonTexts,
                                selectAction,
                                true
                            ).GetAwaiter().GetResult(); 

            if (selectedItem != null)
            {
                // Returns the chosen contact's KunNr2; selectedItem is always a CustomerContact,
                // since only those were added.
                return (selectedItem as CustomerContact).KunNr2;
            }
            else
            {
                return null;
            }
        }


    }
}
