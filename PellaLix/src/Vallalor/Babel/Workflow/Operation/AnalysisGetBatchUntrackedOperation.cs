/*
 * Starts an analysis for an untracked product by choosing which filling entries to analyse.
 * Operate blocks on RunAsync. RunAsync resolves the full product, rejects products that cannot be
 * analysed this way, fetches untracked filling infos from the service and creates
 * session.Analysing. It then adds the single entry directly, or lets the user pick through a
 * selection dialog whose button callbacks write the choice into a captured local. The first added
 * entry supplies the analysis batch number, filling station, date and user. Every abort after
 * creation resets session.Analysing to null.
 */
using System;
using System.Collections.Generic;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Analysis = Vallalor.Babel.BO.Analysis;
using Analysing = Vallalor.Babel.Process.Analysing;

namespace Vallalor.Babel.Workflow.Operation
{
    public class AnalysisGetBatchUntrackedOperation 
    {
        private readonly IBabelResourceManager manager;
        private readonly PellaLix.Session.ISession session;
        private readonly IDialogService dialog;
        private readonly PellaLix.Session.Service.IBabelSessionService sessionService;

        public AnalysisGetBatchUntrackedOperation(IBabelResourceManager manager, PellaLix.Session.ISession session, IDialogService dialog, PellaLix.Session.Service.IBabelSessionService sessionService)
        {
            this.manager = manager;
            this.session = session;
            this.dialog = dialog;
            this.sessionService = sessionService;
        }

        public void Operate()
        {
            try
            {
                // RunAsync is waited on synchronously, so Operate stays synchronous for its
                // callers and exceptions reach them.
                RunAsync().GetAwaiter().GetResult();
            }
            catch (Exception e)
            {
                throw e;
            }

        }

        public async System.Threading.Tasks.Task RunAsync()
        {

            // A product that is not full is mapped to its full product number and read again from
            // the service. A null result is handled by the next check.
            Product product = session.ScannedUntracked.Product.IsFull
               ? session.ScannedUntracked.Product
               : sessionService.GetProduct(session.ProductMapper.GetFull(session.ScannedUntracked.Product.ProductNumber));
            // An unresolved product, or one whose analysis type is NoAnalysis or
            // IndividualAnalyses, is rejected here.
            if (null == product
                || product.Analysis.Equals(Analysis.NoAnalysis) || product.Analysis.Equals(Analysis.IndividualAnalyses))
            {
                await dialog.QueueDialog(IDialogService.DialogType.Error, manager.GetString("ANALYSIS_PRODUCT_NOT_ANALIZABLE"));
                throw new ActionAbortedException();
            }

            List<UntrackedFillingInfo> untrackedFillingInfo;
           
            try
            {
                untrackedFillingInfo = sessionService.GetBatchUntracked(product.ProductNumber);
            }
            catch (ActionAbortedException )
            {
                throw;
            }
            // A null list aborts without a dialog.
            if (null == untrackedFillingInfo)
            {
                throw new ActionAbortedException();
            }
            // The analysis is created here, and every abort path below sets it back to null so
            // that a failed selection leaves no analysis in the session.
            session.Analysing = new Analysing(product, dialog, manager);

            if (untrackedFillingInfo.Count == 0)
            {
                await dialog.QueueDialog(IDialogService.DialogType.Error,
                                   String.Format(manager.GetString("ANALYSIS_NOTHING_TO_ANALYSE_4_PRODUCT"),
                                           product.ProductNumber));
                session.Analysing = null;
                throw new ActionAbortedException();
            }
            // With exactly one entry, no selection is needed.
            if (untrackedFillingInfo.Count == 1)
            {
                session.Analysing.UntrackedInfo.Add(untrackedFillingInfo[0]);
            }
            else
            {
                //more than one batch
                //display to user, assign to analysing.

                List<IMultipleChoiceItem> multipleChoiceItems = new List<IMultipleChoiceItem>();

                // For filling-station batch analysis, each info is offered as its own choice and
                // exactly one is taken.
                if (product.Analysis.Equals(Analysis.FillingStationBatchAnalysis))
                {
                    foreach (UntrackedFillingInfo fillingInfo in untrackedFillingInfo)
                    {
                        multipleChoiceItems.Add(fillingInfo);
                    }
                    // The list is sorted before the button texts are built from it, so
                    // buttonTexts[i] matches multipleChoiceItems[i], and the index-based callbacks
                    // depend on that.
                    multipleChoiceItems.Sort(new MultipleChoiceItemSortAscending());

                    string[] buttonTexts = BabelGlobalUtil.StringUtil.GetMultipleChoiceTexts(multipleChoiceItems);

                    IMultipleChoiceItem selectedItem = null;
                    // Each button gets a callback that captures its index and stores the matching
                    // item in selectedItem. That local is read only after the dialog await.
                    Func<System.Threading.Tasks.Task>[] buttonFunctions = 
                           System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select<string, Func<System.Threading.Tasks.Task>>(buttonTexts, (buttonText, index) =>
                                                                                                async () =>
                                                                                                {
                                                                                                    selectedItem = multipleChoiceItems[index];
                                                                                                    await System.Threading.Tasks.Task.CompletedTask;
                                                                                                }));

                    await dialog.QueueDialog(IDialogService.DialogType.Selection, null, manager.GetString("DIALOG_ANALYSIS_SELECT_BABEL_BATCH"), buttonTexts,
                        buttonFunctions);

                    // If no button set an item, the analysis is discarded and the action aborts.
                    if (null == selectedItem)
                    {
                        session.Analysing = null;
                        throw new ActionAbortedException();
                    }
                    session.Analysing?.UntrackedInfo.Add(selectedItem as UntrackedFillingInfo);
                }
                else
                {
                    // Other analysis types group by batch number. Duplicates are skipped through
                    // Contains, which depends on MultipleChoiceString equality, so infos with
                    // batches A, A and B give the two choices A and B.
                    foreach (UntrackedFillingInfo fillingInfo in untrackedFillingInfo)
                    {
                        MultipleChoiceString rawMaterialBatch = new MultipleChoiceString(fillingInfo.Batchnumber);
                        if (!multipleChoiceItems.Contains(rawMaterialBatch))
                        {
                            multipleChoiceItems.Add(rawMaterialBatch);
                        }
                    }
                    // With one distinct batch, every info shares it and all of them are added
                    // without a dialog.
                    if (multipleChoiceItems.Count == 1)
                    {
                        session.Analysing.UntrackedInfo.AddRange(untrackedFillingInfo);
                    }
                    else
                    {
                        multipleChoiceItems.Sort(new MultipleChoiceItemSortAscending());
                        // The same sorted order links texts and callbacks as in the
                        // filling-station case.
                        string[] buttonTexts = BabelGlobalUtil.StringUtil.GetMultipleChoiceTexts(multipleChoiceItems);

                        IMultipleChoiceItem selectedItem = null;
                        var buttonFunctions = 
                            System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select<string, Func<System.Threading.Tasks.Task>>(buttonTexts, (buttonText, index) =>
                                                                                                async () =>
                                                                                                {
                                                                                                    selectedItem = multipleChoiceItems[index];
                                                                                                    await System.Threading.Tasks.Task.CompletedTask;
                                                                                                }));

                        await dialog.QueueDialog(IDialogService.DialogType.Selection, null, manager.GetString("DIALOG_ANALYSIS_SELECT_R3_BATCH"), buttonTexts,
                            buttonFunctions);

                        if (null == selectedItem)
                        {
                            session.Analysing = null;
                            throw new ActionAbortedException();
                        }
                        // Original holds the chosen batch number, and every info with that batch
                        // is added. In the A, A, B example, choosing A adds both A entries.
                        string origValue = (selectedItem as MultipleChoiceString).Original;
                        foreach (UntrackedFillingInfo fillingInfo in untrackedFillingInfo)
                        {
                            if (fillingInfo.Batchnumber.Equals(origValue))
                            {
                                session.Analysing?.UntrackedInfo.Add(fillingInfo);
                            }
                        }
                    }
                }
            }
            // At this point UntrackedInfo holds at least one entry on every path, since each
            // selection comes from the fetched list. The header fields are taken from the first
            // entry.
            session.Analysing.BatchNumber = session.Analysing.UntrackedInfo[0].Batchnumber;
            session.Analysing.FillingStation = session.Analysing.UntrackedInfo[0].FillStation;
            session.Analysing.Date = session.Analysing.UntrackedInfo[0].FillDate;
            session.Analysing.User = session.Analysing.UntrackedInfo[0].FillUser;
        }
    }
}
