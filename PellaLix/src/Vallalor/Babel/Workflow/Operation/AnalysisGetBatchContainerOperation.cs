/*
 * Checks a scanned container before a batch analysis, then either starts a new analysis in the
 * session or confirms that the container fits the analysis already running. Control passes through
 * a chain of guards: the container must hold something, its product must allow analysis, the user
 * must be allowed to handle that product, and the container must be batchable. A service call then
 * returns the batch's containers, with filling data passed back through ref parameters, and the
 * user's transaction rights are checked. Each failed check shows an info dialog, waits for it
 * synchronously and throws ActionAbortedException. State is shared through session.Analysing,
 * which is built here when it is null and otherwise only compared against.
 */
using System;
using System.Collections.Generic;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Process;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace Vallalor.Babel.Workflow.Operation
{
    public class AnalysisGetBatchContainerOperation
    {
        private readonly PellaLix.Session.ISession session;
        private readonly IDialogService dialog;
        private readonly IBabelResourceManager manager;
        private readonly PellaLix.Session.Service.IBabelSessionService sessionService;

        public AnalysisGetBatchContainerOperation(IBabelResourceManager manager, IDialogService dialog, PellaLix.Session.ISession session, PellaLix.Session.Service.IBabelSessionService sessionService)
        {
            this.manager = manager;
            this.dialog = dialog;
            this.session = session;
            this.sessionService = sessionService;
        }

        public void Operate()
        {
            // An empty container is rejected before any product lookup, since there is no content
            // product to check.
            if (session.ScannedContainer.IsEmpty)
            {
                dialog.QueueDialog(IDialogService.DialogType.Info, null, manager.GetString("ANALYSIS_CONTAINER_NOT_FULL"), null, null).GetAwaiter().GetResult();
                throw new ActionAbortedException();
            }

            // An IceBin takes its product from its content, while every other container uses
            // FullProduct. This product drives the analysis-type and permission checks and, while
            // an analysis is running, the product comparison further down.
            Product containerProduct = session.ScannedContainer is IceBin
                ? ((IceBin)session.ScannedContainer).Content.Product
                : session.ScannedContainer.FullProduct;
            if (containerProduct.Analysis == Analysis.NoAnalysis)
            {
                dialog.QueueDialog(IDialogService.DialogType.Info, null, manager.GetString("ANALYSIS_CONTAINER_NOT_ANALIZABLE"), null, null).GetAwaiter().GetResult();
                throw new ActionAbortedException();
            }
            if (!session.User.IsAllowedToHandleProduct(containerProduct))
            {
                dialog.QueueDialog(IDialogService.DialogType.Info, null, StringUtil.GetProductNotAllowedErrorMsg(containerProduct), null, null).GetAwaiter().GetResult();
                throw new ActionAbortedException();
            }

            // The batch number and the batch lookup both need IBatchable, so a container that is
            // not batchable is reported with the same not-analysable message as a product without
            // analysis.
            IBatchable batchableContainer = session.ScannedContainer as IBatchable;
            if (batchableContainer == null)
            {
                dialog.QueueDialog(IDialogService.DialogType.Info, null, manager.GetString("ANALYSIS_CONTAINER_NOT_ANALIZABLE"), null, null).GetAwaiter().GetResult();
                throw new ActionAbortedException();
            }

            // These locals start empty or false and are filled through the ref parameters of
            // GetBatchContainer.
            string fillingStation = String.Empty;
            string date = String.Empty;
            string user = String.Empty;
            string productnumber = String.Empty;
            bool isControlAnalysis = false;
            bool qmActive = false;
            bool packagingRelease = false;
            string resultAnalysisContainer = String.Empty;

            // A null list aborts without a dialog from this method.
            List<IBatchable> containerList = sessionService.GetBatchContainer(batchableContainer, ref fillingStation, ref date, ref user, ref productnumber, ref isControlAnalysis, ref qmActive, ref packagingRelease);
            if (containerList == null)
                throw new ActionAbortedException();

            // now fetch the product (contained in the "special" call above) and check analysis permissions
            Product product = null;
            // The product number comes from the batch lookup, not from the scanned container. Only
            // this product is stored in a newly created Analysing.
            product = sessionService.GetProduct(productnumber);
            if (null == product)
            {
                dialog.QueueDialog(IDialogService.DialogType.Info, null, manager.GetString("ANALYSIS_CONTAINER_NOT_ANALIZABLE"), null, null).GetAwaiter().GetResult();
                throw new ActionAbortedException();
            }

            // The packaging-release right is checked only when QM is off and the user parameter is
            // active. In that case a packaging-release batch needs the PackagingRelease
            // transaction.
            if (!qmActive && session.User.ParameterActive("ANALYSIS_PACKAGING_RELEASE"))
            {
                if (packagingRelease && !session.User.Credentials.IsValidTransaction(Transaction.Transactions.PackagingRelease))
                {
                    dialog.QueueDialog(IDialogService.DialogType.Info, null, manager.GetString("ANALYSIS_ERROR_PROCESS_PACKAGING") + " " +
                                                       manager.GetString("ANALYSIS_ERROR_AUTH"), null, null).GetAwaiter().GetResult();
                    throw new ActionAbortedException();
                }
            }
            // For example, with qmActive false, packagingRelease true and the parameter active,
            // this is true and the Analysis transaction check below is skipped. Every other
            // combination requires the Analysis transaction.
            bool isPackagingRelease = !qmActive && packagingRelease
                                    && session.User.ParameterActive("ANALYSIS_PACKAGING_RELEASE");
            if (!isPackagingRelease && !session.User.Credentials.IsValidTransaction(Transaction.Transactions.Analysis))
            {
                dialog.QueueDialog(IDialogService.DialogType.Info, null, manager.GetString("ANALYSIS_ERROR_PROCESS_ANALYSE") + " " +
                                                   manager.GetString("ANALYSIS_ERROR_AUTH"), null, null).GetAwaiter().GetResult();
                throw new ActionAbortedException();
            }

            // No analysis is in progress, so one is built from this batch. Otherwise the scan is
            // only validated against the running analysis.
            if (session.Analysing == null)
            {
                // check QM-relevant analysis data and and get filling station batch (if existing)
                session.Analysing = new Vallalor.Babel.Process.Analysing(product, dialog, manager);
                // Every container returned for the batch is registered as valid for this analysis.
                foreach (IBatchable containerItem in containerList)
                    session.Analysing.AddValidContainer(containerItem);
                session.Analysing.ScannedContainer = session.ScannedContainer;
                session.Analysing.BatchNumber = batchableContainer.BatchNumber;
                session.Analysing.FillingStation = fillingStation;
                session.Analysing.Date = date;
                session.Analysing.User = user;
                session.Analysing.IsControlAnalysis = isControlAnalysis;

                // Value entry needs both the server flag and the user parameter
                // ANALYSIS_ENTER_VALUES. Only then are analysis values loaded.
                session.Analysing.QmActive = session.User.ParameterActive("ANALYSIS_ENTER_VALUES") && qmActive;
                session.Analysing.IsPackagingRelease = isPackagingRelease;

                if (session.Analysing.QmActive)
                {
                    // Besides the characteristics, this call fills resultAnalysisContainer through
                    // ref, and that barcode is compared in the control-analysis check below.
                    session.Analysing.AnalysisCharacteristics = sessionService.GetAnalysisValues(productnumber, batchableContainer.BatchNumber, session.ScannedContainer.Barcode, ref resultAnalysisContainer, true);

                    if (session.Analysing.AnalysisCharacteristics == null)
                    {
                        // The half-built analysis is cleared before aborting, so the session has
                        // no analysis in progress and the next scan takes the creation branch
                        // again.
                        session.Analysing = null;
                        throw new ActionAbortedException();
                    }
                    if (session.Analysing.IsControlAnalysis)
                    {
                        //R3 does some sort of magic matching, "received" containerbarcode has some other meaning for 11311
                        //otherwise, all 11312 analysis would be forbidden
                        if (!session.Analysing.Product.Analysis.Equals(Analysis.IndividualAnalyses)
                            && !resultAnalysisContainer.Equals(batchableContainer.Barcode))
                        {
                            // The message is formatted with the barcode returned by the service,
                            // and the analysis is discarded as above.
                            dialog.QueueDialog(IDialogService.DialogType.Info, null, String.Format(manager.GetString("ERROR_ANALYSIS_WRONG_CONTAINER"), resultAnalysisContainer), null, null).GetAwaiter().GetResult();
                            session.Analysing = null;
                            throw new ActionAbortedException();
                        }
                    }
                }
            }
            else
            {
                // errors:
                //   container analysis currently in workflow, but different analysis type requested
                //   wrong product
                //   packaging release currently in workflow vs. "normal" analysis requested
                if (session.Analysing.IsControlAnalysis)
                {
                    // While a control analysis is in progress, every further scan is rejected. In
                    // this whole branch session.Analysing is only read, never changed.
                    dialog.QueueDialog(IDialogService.DialogType.Info, null, manager.GetString("ANALYSIS_INDIVIDUAL_CONTROL"), null, null).GetAwaiter().GetResult();
                    throw new ActionAbortedException();
                }

                // The mode comparison applies only under the same conditions as the
                // packaging-release permission check. The dialog text names the mode that was
                // requested.
                if (!qmActive
                    && session.User.ParameterActive("ANALYSIS_PACKAGING_RELEASE")
                    && !packagingRelease.Equals(session.Analysing.IsPackagingRelease))
                {
                    dialog.QueueDialog(IDialogService.DialogType.Info, (packagingRelease ? manager.GetString("ANALYSIS_ERROR_PROCESS_PACKAGING") : manager.GetString("ANALYSIS_ERROR_PROCESS_ANALYSE")), null, null, null).GetAwaiter().GetResult();
                    throw new ActionAbortedException();
                }
                // The product of the scanned container is compared with the product stored when
                // the analysis was created.
                if (!containerProduct.Equals(session.Analysing.Product))
                {
                    dialog.QueueDialog(IDialogService.DialogType.Info, null, String.Format(manager.GetString("ANALYSIS_INDIVIDUAL_PRODUCT_MISMATCH"), containerProduct.ProductNumber, session.Analysing.Product.ProductNumber), null, null).GetAwaiter().GetResult();
                    throw new ActionAbortedException();
                }
                // The scanned container's batch must equal the batch of the running analysis. The
                // message shows both numbers.
                if (!batchableContainer.BatchNumber.Equals(session.Analysing.BatchNumber))
                {
                    dialog.QueueDialog(IDialogService.DialogType.Info, null, String.Format(manager.GetString("ANALYSIS_INDIVIDUAL_BATCH_MISMATCH"), batchableContainer.BatchNumber, session.Analysing.BatchNumber), null, null).GetAwaiter().GetResult();
                    throw new ActionAbortedException();
                }
            }
        }
    }
}
