/*
 * Reads quality and master data (LIMS documents, batch containers, untracked fillings, analysis
 * values, cost centers, product units, movements, hardware and cylinders) through
 * sapWasGetService, with each call wrapped in WasCall. Every method follows the same path: it
 * prepares empty arrays for the service's ref outputs and runs the service call inside a lambda
 * that reports no messages. It then checks ExceptionField or Success, inspects the BAPIRET2
 * messages that came back through ref, and finally wraps the raw SAP structures into domain
 * objects. Error dialogs are queued on dialogService and mostly awaited synchronously, and
 * messages may be passed to HandleBrokenSession. Failure outcomes differ per method: an empty
 * list, null, ActionAbortedException, InvalidCostcenterException or WasConnectionErrorException.
 */
using Vallalor.Babel;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.SAP;
using Vallalor.Babel.Session;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using PellaLix.Session.Util;
using PellaLix.Session.Service.Extensions;
using BabelGlobalInterface.Interface;
using System;
using System.Collections.Generic;
using static BabelGlobalInterface.Interface.IDialogService;

namespace PellaLix.Session.Service;



// Session servie speciallized for BabelGlobal
public partial class BabelSessionService : IBabelSessionService, IWasCallContext
{
        /// <summary>
        /// Gets a list of LimsDocument objects for a specified filling number.
        /// </summary>
        /// <param name="orderNumber">The process order number.</param>
        /// <param name="salesOrderNumber">The sales order number.</param>
        /// <param name="salesItem">The sales item number.</param>
        public List<ProcessOrder> GetLimsDocument(string orderNumber, string salesOrderNumber,
            string salesItem)
        {
            // Zero-length arrays stand in for the ref outputs, so the loop below iterates nothing
            // if the service never assigns them.
            SapWas.ZMCT_S_PROCESS_ORDER[] processOrders = new SapWas.ZMCT_S_PROCESS_ORDER[0];
            SapWas.BAPIRET2[] rets = new SapWas.BAPIRET2[0];

            // The method returns this list empty on an exception or a connection error. It returns
            // null when the service reports errors, so callers can tell the two cases apart.
            List<ProcessOrder> processOrders1 = new List<ProcessOrder>();

            try
            {
                // The service's messages arrive through the ref rets and are checked after the
                // call. That is why the lambda reports an empty array and isFailure never
                // matches.
                WasCallResult<int> wasResult =
                    this.WasCall<int>("Z_MCT_SOAP_GET_LIMS_DOCUMENT", () =>
                    {
                        sapWasGetService.GetLimsDocument(orderNumber, salesItem,
                            salesOrderNumber, session.SessionId, ref processOrders, ref rets);
                        return (0, Array.Empty<SapWas.BAPIRET2>());
                    }, isFailure: _ => false);

                // Every captured exception is logged and shown here, including connection errors.
                // GetAwaiter().GetResult() blocks the calling thread until the queued dialog task
                // completes.
                if (wasResult.ExceptionField != null)
                {
                    logger.Error(this, "Exception: Z_MCT_SOAP_GET_LIMS_DOCUMENT",
                        wasResult.ExceptionField);
                    dialogService.QueueDialog(DialogType.Error, null,
                            wasResult.ExceptionField.Message).GetAwaiter()
                        .GetResult();
                    return processOrders1;
                }
            }
            catch (WasConnectionErrorException)
            {
                // A connection error thrown out of WasCall itself ends with the empty list and no
                // dialog.
                return processOrders1;
            }

            // Only error-type messages fail the call; the formatted errors are shown and null is
            // returned instead of the empty list.
            if (HasErrors(rets))
            {
                dialogService.QueueDialog(DialogType.Error, null, StringUtil.FormatErrorMessages(rets))
                    .GetAwaiter()
                    .GetResult();
                return null;
            }

            foreach (SapWas.ZMCT_S_PROCESS_ORDER processOrder in processOrders)
            {
                // Each SAP process order is wrapped one to one, in the order the service returned
                // them.
                processOrders1.Add(new ProcessOrder(processOrder));
            }

            return processOrders1;
        }

        /// <summary>
        /// Gets a batch container
        /// </summary>
        /// <param name="container">The container.</param>
        /// <param name="fillingStation">The filling station.</param>
        /// <param name="date">The date.</param>
        /// <param name="user">The user.</param>
        /// <param name="matNr">The material number.</param>
        /// <param name="isControlAnalysis">Indictes if the container is for control analysis.</param>
        /// <param name="qmActive">Indicates if QM control is active for the container.</param>
        /// <returns>The containers which have to be refreshed.</returns>
        public List<IBatchable> GetBatchContainer(IBatchable container, ref string fillingStation,
            ref string date, ref string user, ref string matNr, ref bool isControlAnalysis,
            ref bool qmActive, ref bool isPackagingRelease)
        {
            // C# forbids capturing ref parameters inside a lambda. These locals therefore receive
            // the service's out values and are copied to the ref parameters afterwards.
            SapWas.ZMCT_S_CONT_IDENTIFICATION[] contIdentification =
                new SapWas.ZMCT_S_CONT_IDENTIFICATION[0];
            SapWas.BAPIRET2[] rets = new SapWas.BAPIRET2[0];
            string controlAnalysis = string.Empty;
            string qm = string.Empty;

            string packagingRelease = string.Empty;

            string dateLocal = string.Empty;
            string fillingStationLocal = string.Empty;
            string userLocal = string.Empty;
            string matNrLocal = string.Empty;

            try
            {
                // No isFailure delegate is passed, so WasCall's default failure test applies. Any
                // unsuccessful result returns null without a dialog.
                var wasResult =
                    this.WasCall<int>("Z_MCT_SOAP_GET_BATCH_CONTAINER", () =>
                    {
                        controlAnalysis = sapWasGetService.GetBatchCounter(container.ContainerId,
                            session.SessionId, ref contIdentification, ref rets, out dateLocal,
                            out fillingStationLocal, out matNrLocal, out packagingRelease, out qm,
                            out userLocal);
                        return (0, Array.Empty<SapWas.BAPIRET2>());
                    });

                if (!wasResult.Success)
                {
                    return null;
                }
            }
            catch (WasConnectionErrorException)
            {
                return null;
            }

            // The four string outputs are copied back before the error check, so callers receive
            // them even when rets holds errors and null is returned.
            date = dateLocal;
            fillingStation = fillingStationLocal;
            user = userLocal;
            matNr = matNrLocal;

            if (HasErrors(rets))
            {
                dialogService
                    .QueueDialog(DialogType.Error, null, StringUtil.FormatErrorMessages(rets))
                    .GetAwaiter()
                    .GetResult();
                return null;
            }

            // Each flag is true when the service returned any non-empty string and false for an
            // empty one. The flags are set only when no errors were reported.
            isControlAnalysis = !controlAnalysis.Equals(string.Empty);
            qmActive = !qm.Equals(string.Empty);
            isPackagingRelease = !packagingRelease.Equals(string.Empty);

            List<IBatchable> containers = new List<IBatchable>();

            try
            {
                // The identified containers are loaded online and then filtered twice: only
                // IBatchable containers are kept, and only those whose ContainerId appears in
                // contIdentification.
                IList<IContainer> localContainers = GetOnlineContainer(contIdentification,
                    string.Empty, string.Empty, string.Empty, true, false);
                foreach (IContainer cnt in localContainers)
                {
                    if (cnt is IBatchable)
                    {
                        foreach (SapWas.ZMCT_S_CONT_IDENTIFICATION contId in contIdentification)
                        {
                            if (contId.CONTAINERID.Equals(cnt.ContainerId))
                            {
                                containers.Add((IBatchable)cnt);
                                // Stopping at the first matching identification adds each loaded
                                // container at most once, even if its id occurs several times in
                                // contIdentification.
                                break;
                            }
                        }
                    }
                }
            }
            catch (WasConnectionErrorException)
            {
                return null;
            }
            catch (ContainerLockedException e)
            {
                // A locked container shows its own message. Here the dialog is queued without
                // waiting for it before null is returned.
                dialogService.QueueDialog(DialogType.Error, null, e.Message);
                return null;
            }
            catch (Exception)
            {
                // Any other exception is replaced by the localized ERROR_UNEXPECTED text, and its
                // details are not shown.
                dialogService.QueueDialog(DialogType.Error, null, manager.GetString("ERROR_UNEXPECTED"));
                return null;
            }

            return containers;
        }

        /// <summary>
        /// Gets a list of untracked fillings of a batch number.
        /// </summary>
        /// <param name="matnr">The material number of the batch.</param>
        public List<UntrackedFillingInfo> GetBatchUntracked(string matnr)
        {
            // Both ref outputs start empty, so the result list stays empty if the service assigns
            // nothing.
            SapWas.BAPIRET2[] returns = new SapWas.BAPIRET2[0];
            SapWas.ZMCT_FILLUNTRACK[] fillUntrack = new SapWas.ZMCT_FILLUNTRACK[0];

            List<UntrackedFillingInfo> untrackedFillingInfoList = new List<UntrackedFillingInfo>();

            try
            {
                WasCallResult<int> wasResult = this.WasCall<int>("Z_MCT_SOAP_GET_BATCH_UNTRACKED", () =>
                {
                    sapWasGetService.GetBatchUntracked(matnr, session.SessionId, ref fillUntrack, ref returns);
                    return (0, Array.Empty<SapWas.BAPIRET2>());
                }, isFailure: _ => false);

                // Connection errors skip logging and the dialog, but every captured exception ends
                // in ActionAbortedException. No partial list ever reaches the caller.
                if (wasResult.ExceptionField != null)
                {
                    if (!(wasResult.ExceptionField is WasConnectionErrorException))
                    {
                        logger.Error(this, "Exception: Z_MCT_SOAP_GET_BATCH_UNTRACKED",
                            wasResult.ExceptionField);

                        dialogService.QueueDialog(DialogType.Error, null,
                                wasResult.ExceptionField.Message)
                            .GetAwaiter()
                            .GetResult();
                    }
                    throw new ActionAbortedException();
                }
            }
            catch (WasConnectionErrorException)
            {
                throw new ActionAbortedException();
            }

            // Any message counts here, not only errors. All messages are shown, and the first one
            // decides through HandleBrokenSession. A false result aborts the action; a true result
            // continues and builds the list from whatever fillUntrack holds.
            if (returns.Length != 0)
            {
                dialogService.QueueDialog(DialogType.Error, null, StringUtil.FormatMessages(returns))
                    .GetAwaiter()
                    .GetResult();

                if (!BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(returns[0], manager), session.SessionId, logger, navigator))
                {
                    throw new ActionAbortedException();
                }
            }

            foreach (SapWas.ZMCT_FILLUNTRACK fillUntrackItem in fillUntrack)
            {
                // Each untracked filling record becomes one UntrackedFillingInfo, in service
                // order.
                UntrackedFillingInfo fillInfo = new UntrackedFillingInfo(fillUntrackItem);
                untrackedFillingInfoList.Add(fillInfo);
            }

            return untrackedFillingInfoList;
        }

        /// <summary>
        /// Gets the analysis values of a container.
        /// </summary>
        /// <param name="matnr">The material number.</param>
        /// <param name="batchnumber">The batch number.</param>
        /// <param name="barcode">The container barcode number.</param>
        /// <param name="parentBarcode">The barcode number of the parent container.</param>
        /// <param name="showErrors">Decides whether the error messages have to be displayed or not.</param>
        public List<AnalysisCharacteristic> GetAnalysisValues(string matnr, string batchnumber, string barcode,
            ref string parentBarcode, bool showErrors)
        {
            SapWas.BAPIRET2[] returns = Array.Empty<SapWas.BAPIRET2>(); ;
            SapWas.ZMCT_S_INSPCHAR_VALUE[] inspChars = Array.Empty<SapWas.ZMCT_S_INSPCHAR_VALUE>();
            List<AnalysisCharacteristic> analysisChars = new List<AnalysisCharacteristic>();
            string analysisComplete = string.Empty;
            string isControlAnalysis = string.Empty;
            string qmActive = string.Empty;
            // The user parameter is read once before the call and handed to every
            // AnalysisCharacteristic built below.
            string analysisValueOk = session.User.GetParameterValue("ANALYSIS_CHAR_CONTAINER_OK");
            // The ref parameter is copied into a local because lambdas cannot capture ref
            // parameters. The local carries the value in and the service's result out.
            string parentBarcodeLocal = parentBarcode;
            // This call has no surrounding try/catch, so a WasConnectionErrorException thrown out
            // of WasCall propagates to the caller.
            var wasResult = this.WasCall<int>("Z_MCT_SOAP_GET_ANALYSIS_VALUES", () =>
            {
                analysisComplete = sapWasGetService.GetAnalysisValues(barcode, batchnumber, matnr,
                session.SessionId, ref inspChars, ref returns, ref isControlAnalysis, ref parentBarcodeLocal, ref qmActive);
                return (0, Array.Empty<SapWas.BAPIRET2>());
            }, isFailure: _ => false);

            // Connection errors return null silently. Other exceptions are logged and shown before
            // returning null.
            if(wasResult.ExceptionField != null)
            {
                if (!(wasResult.ExceptionField is WasConnectionErrorException))
                {
                    logger.Error(this, "Exception: Z_MCT_SOAP_GET_ANALYSIS_VALUES",
                        wasResult.ExceptionField);
                    dialogService.QueueDialog(DialogType.Error, null,
                         wasResult.ExceptionField.Message).GetAwaiter().GetResult();
                }
                return null;
            }

            // The parent barcode is written back before the error check, so callers see the
            // service's value even when null is returned for errors.
            parentBarcode = parentBarcodeLocal;

            // showErrors only suppresses the dialog. The method returns null for errors either
            // way.
            if (HasErrors(returns))
            {
                if (showErrors)
                {
                    dialogService
                        .QueueDialog(DialogType.Error, null, StringUtil.FormatErrorMessages(returns))
                        .GetAwaiter()
                        .GetResult();
                }

                return null;
            }

            // Any non-empty analysisComplete value returns null even if inspChars was filled.
            // Characteristics are returned only when it is empty or null.
            if (!string.IsNullOrEmpty(analysisComplete))
            {
                return null;
            }

            foreach (SapWas.ZMCT_S_INSPCHAR_VALUE inspChar in inspChars)
            {
                // Every characteristic gets the same analysisValueOk parameter read above.
                analysisChars.Add(new AnalysisCharacteristic(inspChar, analysisValueOk));
            }

            return analysisChars;
        }

        /// <summary>
        /// Gets a Costcenter object. When given cost center is invalid an exception is thrown.
        /// </summary>
        /// <param name="id">The cost center id</param>
        public Costcenter GetCostcenter(string id, bool displayMessage)
        {
            // Zero-length defaults make the later Length checks mean "nothing returned" when the
            // service assigns nothing.
            SapWas.ZMCT_S_COSTCENTER[] costcenter = new SapWas.ZMCT_S_COSTCENTER[0];
            SapWas.BAPIRET2[] returns = new SapWas.BAPIRET2[0];

            try
            {
                WasCallResult<int> wasResult = this.WasCall<int>("Z_MCT_SOAP_GET_COSTCENTER", () =>
                    {
                        sapWasGetService.GetCostcenter(id, session.SessionId, ref costcenter,
                            ref returns);
                        return (0, Array.Empty<SapWas.BAPIRET2>());
                    }, isFailure: _ => false);

                // displayMessage only controls the dialog. Exceptions other than connection errors
                // are always logged, and every exception returns null.
                if (wasResult.ExceptionField != null)
                {
                    if (!(wasResult.ExceptionField is WasConnectionErrorException))
                    {
                        logger.Error(this, "Exception: Z_MCT_SOAP_GET_COSTCENTER",
                            wasResult.ExceptionField);
                        if (displayMessage)
                        {
                            dialogService.QueueDialog(DialogType.Error, null,
                                wasResult.ExceptionField.Message).GetAwaiter().GetResult();
                        }
                    }
                    return null;
                }
            }
            catch (WasConnectionErrorException)
            {
                return null;
            }

            // Any message at all is treated as a failure. When HandleBrokenSession returns false
            // the method returns null. When it returns true, InvalidCostcenterException is thrown,
            // so callers get an exception only in that case.
            if (returns.Length != 0)
            {
                if (displayMessage)
                {
                    dialogService.QueueDialog(DialogType.Error, null,
                        StringUtil.FormatMessages(returns)).GetAwaiter().GetResult();
                }
                
                if (!BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(returns[0], manager), session.SessionId,
                        logger, navigator))
                {
                    return null;
                }

                throw new InvalidCostcenterException();
            }

            if (costcenter.Length != 0)
            {
                // Only the first cost center record is used when the service returns several.
                return new Costcenter(costcenter[0]);
            }

            // An empty result without messages counts as an unknown id. The localized text is
            // formatted with the id and null is returned.
            if (displayMessage)
            {
                dialogService.QueueDialog(DialogType.Error, null,
                    string.Format(manager.GetString("ERROR_INVALID_COSTCENTER"), id)).GetAwaiter().GetResult();
            }

            return null;
        }

        /// <summary>
        /// Returns a collection with product units.
        /// </summary>
        /// <param name="productNumber">The product number.</param>
        /// <returns>The collection of all product units. Null if the product number is unknown.</returns>
        public List<ProductUnit> GetProductUnits(string productNumber)
        {
            // rets is passed before units in the service call, the reverse of the other methods'
            // argument order.
            SapWas.BAPIRET2[] rets = Array.Empty<SapWas.BAPIRET2>();
            SapWas.ZMCT_S_UNIT[] units = Array.Empty<SapWas.ZMCT_S_UNIT>();

            List<ProductUnit> productUnits = new List<ProductUnit>();

            try
            {
                WasCallResult<int> wasResult = this.WasCall<int>("Z_MCT_SOAP_GET_PRODUCT_UNITS", () =>
                    {
                        sapWasGetService.GetProductUnits(productNumber, session.SessionId, ref rets, ref units);
                        return (0, Array.Empty<SapWas.BAPIRET2>());
                    }, isFailure: _ => false);

                if (wasResult.ExceptionField != null)
                {
                    if (!(wasResult.ExceptionField is WasConnectionErrorException))
                    {
                        logger.Error(this, "Exception: Z_MCT_SOAP_GET_PRODUCT_UNITS",
                            wasResult.ExceptionField);
                        dialogService.QueueDialog(DialogType.Error, null,
                            wasResult.ExceptionField.Message).GetAwaiter().GetResult();
                    }
                    return null;
                }
            }
            catch (WasConnectionErrorException)
            {
                return null;
            }

            // Was the operation unsuccessful?
            if (rets.Length != 0)
            {
                // The HandleBrokenSession result is not used. Null is returned after any message,
                // whatever that call decides.
                dialogService.QueueDialog(DialogType.Error, null, StringUtil.FormatMessages(rets)).GetAwaiter().GetResult();
                BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(rets[0], manager),
                    session.SessionId, logger, navigator);

                return null;
            }

            foreach (SapWas.ZMCT_S_UNIT unit in units)
            {
                // One ProductUnit per SAP unit record; an empty units array yields an empty list
                // rather than null.
                productUnits.Add(new ProductUnit(unit));
            }

            return productUnits;
        }

        /// <summary>
        /// Gets a collections of ContainerMovement objects.
        /// </summary>
        /// <param name="containerId">The container id.</param>
        public List<ContainerMovement> GetMovements(string containerId, string movementNumber)
        {
            // This call passes no session id and no message array, so only exceptions can signal
            // failure.
            SapWas.ZMCT_MOVEMENT[] movements = Array.Empty<SapWas.ZMCT_MOVEMENT>();

            List<ContainerMovement> containerMovements = new List<ContainerMovement>();

            try
            {
                WasCallResult<int> wasResult = this.WasCall<int>("Z_MCT_SOAP_GET_MOVEMENTS", () =>
                    {
                        sapWasGetService.GetMovements(containerId, movementNumber, ref movements);
                        return (0, Array.Empty<SapWas.BAPIRET2>());
                    }, isFailure: _ => false);
                
                // Every captured exception leaves as WasConnectionErrorException, even if it was
                // of another type. Types other than connection errors are logged and shown first.
                if (wasResult.ExceptionField != null)
                {
                    if (!(wasResult.ExceptionField is WasConnectionErrorException))
                    {
                        logger.Error(this, "Exception: Z_MCT_SOAP_GET_MOVEMENTS",
                            wasResult.ExceptionField);

                        dialogService.QueueDialog(DialogType.Error, null,
                            wasResult.ExceptionField.Message).GetAwaiter().GetResult();
                    }
                    throw new WasConnectionErrorException();
                }
            }
            catch (WasConnectionErrorException)
            {
                // The bare throw rethrows both the converted exception above and a connection
                // error thrown by WasCall, keeping its original stack trace.
                throw;
            }

            foreach (SapWas.ZMCT_MOVEMENT movement in movements)
            {
                // Each SAP movement becomes one ContainerMovement; no messages are inspected
                // before this.
                containerMovements.Add(new ContainerMovement(movement));
            }

            return containerMovements;
        }

        /// <summary>
        /// Gets a hardware object.
        /// </summary>
        /// <param name="productNumber">Product number of the requested hardware.</param>
        /// <returns>Hardware if exists otherwise null.</returns>
        public Hardware GetHardware(string productNumber)
        {
            // The single number is wrapped in a one-element list and looked up with the batch
            // overload.
            List<string> productNumbers = new List<string>();
            productNumbers.Add(productNumber);

            // The batch overload returns an empty dictionary, not null, when messages come back,
            // so ContainsKey is safe. Both that case and an unknown number give null here.
            Dictionary<string, Product> products = GetHardware(productNumbers);
            if (products.ContainsKey(productNumber))
            {
                return new Hardware(products[productNumber]);
            }

            return null;
        }

        /// <summary>
        /// Gets a dictionary with product as value and product id as key.
        /// </summary>
        /// <param name="productNumbers">A list with product numbers.</param>
        /// <returns>Null when no product exists otherwise the products</returns>
        public Dictionary<string, Product> GetHardware(List<string> productNumbers)
        {
            Dictionary<string, Product> productsResult = new Dictionary<string, Product>();

            SapWas.ZMCT_S_LANGUAGES[] languages = new SapWas.ZMCT_S_LANGUAGES[0];
            // One ZMCT_S_MATNR is created per requested number, so an empty input list sends a
            // zero-length array to the service.
            SapWas.ZMCT_S_MATNR[] matNr = new SapWas.ZMCT_S_MATNR[productNumbers.Count];
            SapWas.ZMCT_S_PRODUCT[] products = new SapWas.ZMCT_S_PRODUCT[0];
            SapWas.ZMCT_S_PRODUCTDESCRIPTION[] descriptions = new SapWas.ZMCT_S_PRODUCTDESCRIPTION[0];
            SapWas.BAPIRET2[] returns = new SapWas.BAPIRET2[0];

            for (int i = 0; i < productNumbers.Count; i++)
            {
                matNr[i] = new SapWas.ZMCT_S_MATNR();
                matNr[i].MATNR = productNumbers[i];
            }

            try
            {
                // The debug line names the product only when exactly one number was requested;
                // otherwise it logs an empty string.
                logger.Debug(this, $"Z_MCT_SOAP_GET_HARDWARE (number {(productNumbers.Count == 1 ? productNumbers[0] : string.Empty)})");
                WasCallResult<int> wasResult = this.WasCall<int>("Z_MCT_SOAP_GET_HARDWARE", () =>
                {
                    // The lookup is scoped to the logged-in user's CompanyCode.
                    sapWasGetService.GetHardware(session.User.CompanyCode, session.SessionId,
                        ref languages, ref matNr, ref products, ref descriptions, ref returns);
                    return (0, Array.Empty<SapWas.BAPIRET2>());
                }, isFailure: _ => false);

                // Every captured exception becomes WasConnectionErrorException. Other types are
                // logged and shown first.
                if (wasResult.ExceptionField != null)
                {
                    if (!(wasResult.ExceptionField is WasConnectionErrorException))
                    {
                        logger.Error(this, "Exception: Z_MCT_SOAP_GET_HARDWARE",
                            wasResult.ExceptionField);
                        dialogService.QueueDialog(DialogType.Error, null,
                            wasResult.ExceptionField.Message).GetAwaiter().GetResult();
                    }
                    throw new WasConnectionErrorException();
                }
            }
            catch (WasConnectionErrorException)
            {
                // A fresh instance is thrown, so callers lose the caught exception's message and
                // stack trace.
                throw new WasConnectionErrorException();
            }

            // Was the operation unsuccessful?
            if (returns.Length != 0)
            {
                // The messages are shown and HandleBrokenSession's result is ignored. The method
                // returns the still-empty dictionary rather than null.
                dialogService.QueueDialog(DialogType.Error, null,
                    StringUtil.FormatMessages(returns)).GetAwaiter().GetResult();
                BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(returns[0], manager), session.SessionId,
                    logger, navigator);

                return productsResult;
            }

            foreach (SapWas.ZMCT_S_PRODUCT product in products)
            {
                Product newProduct = new Product(product);

                // Descriptions are matched by PRODUCTNUMBER with a nested scan. For example,
                // products A and B with descriptions A-de, A-en and B-de give A two descriptions
                // and B one.
                foreach (SapWas.ZMCT_S_PRODUCTDESCRIPTION productDescription in descriptions)
                {
                    if (productDescription.PRODUCTNUMBER.Equals(product.PRODUCTNUMBER))
                    {
                        ProductDescription newProductDescription =
                            new ProductDescription(productDescription);
                        newProduct.ProductDescriptions.Add(newProductDescription);
                    }
                }

                // If the service returns the same product number twice, the first product and its
                // descriptions are kept. Later duplicates are dropped instead of making Add throw.
                if (!productsResult.ContainsKey(newProduct.ProductNumber))
                {
                    productsResult.Add(newProduct.ProductNumber, newProduct);
                }
            }

            return productsResult;
        }

        /// <summary>
        /// Gets the last customer movement info.
        /// </summary>
        /// <param name="barcode">The barcode.</param>
        /// <param name="deliverMvt">if set to <c>true</c> [deliver MVT].</param>
        /// <param name="returnMvt">if set to <c>true</c> [return MVT].</param>
        /// <param name="claimMvt">if set to <c>true</c> [claim MVT].</param>
        /// <returns>The movement or null if no movements are existing</returns>
        /// <exception cref="WasConnectionErrorException"></exception>
        public ContainerMovement GetLastCustomerMovement(string barcode, bool deliverMvt,
            bool returnMvt, bool claimMvt)
        {
            SapWas.ZMCT_MOVEMENT movement = new SapWas.ZMCT_MOVEMENT();
            SapWas.BAPIRET2[] returns = new SapWas.BAPIRET2[0];

            try
            {
                WasCallResult<int> wasResult = this.WasCall<int>("Z_MCT_SOAP_GET_LAST_CUST_MVT", () =>
                    {
                        // The service takes the flags in the order claim, deliver, return, unlike
                        // this method's parameter order. Each flag is sent as "X" when true and as
                        // an empty string when false.
                        movement = sapWasGetService.GetLastCustMvt(barcode, claimMvt ? "X" : string.Empty,
                            deliverMvt ? "X" : string.Empty, returnMvt ? "X" : string.Empty,
                            session.SessionId, ref returns);
                        return (0, Array.Empty<SapWas.BAPIRET2>());
                    }, isFailure: _ => false);
                
                if (wasResult.ExceptionField != null)
                {
                    if (!(wasResult.ExceptionField is WasConnectionErrorException))
                    {
                        logger.Error(this, "Exception: Z_MCT_SOAP_GET_LAST_CUST_MVT",
                            wasResult.ExceptionField);
                        dialogService.QueueDialog(DialogType.Error, null,
                            wasResult.ExceptionField.Message).GetAwaiter().GetResult();
                    }
                    // Exceptions of any type leave as WasConnectionErrorException, matching the
                    // exception documented for this method.
                    throw new WasConnectionErrorException();
                }
            }
            catch (WasConnectionErrorException)
            {
                throw new WasConnectionErrorException();
            }

            // Was the operation unsuccessful?
            if (returns.Length != 0)
            {
                // After showing the messages, a false result from HandleBrokenSession returns
                // null. A true result falls through and still evaluates the returned movement.
                dialogService.QueueDialog(DialogType.Error, null,
                    StringUtil.FormatMessages(returns)).GetAwaiter().GetResult();
                if (!BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(returns[0], manager),
                        session.SessionId, logger, navigator))
                {
                    return null;
                }
            }

            // A null MOVEMENTNUMBER means the service found no matching movement, so null is
            // returned instead of an empty ContainerMovement.
            if (movement.MOVEMENTNUMBER != null)
            {
                return new ContainerMovement(movement);
            }

            return null;
        }

        /// <summary>
        /// Gets a cylinder object. The cylinder and its container are found by the
        /// manufacturers data (Manufacturer id, Manufactured cylinder number, Manufacturing date).
        /// </summary>
        /// <param name="manufacturerId">The manufacturers id.</param>
        /// <param name="manufCylNr">The manufacturer cylinder number.</param>
        /// <param name="manufDate">The manufacturing date.</param>
        public Cylinder GetCylinderByManufacturerData(string manufacturerId, string manufCylNr,
            string manufDate)
        {
            // Cylinders and containers arrive as separate arrays and are joined by CONTAINERID
            // below.
            SapWas.ZMCT_CONTAINDATA[] container = new SapWas.ZMCT_CONTAINDATA[0];
            SapWas.ZMCT_CYLINDDATA[] cylinder = new SapWas.ZMCT_CYLINDDATA[0];
            SapWas.ZMCT_S_CHECKRESULT[] results = new SapWas.ZMCT_S_CHECKRESULT[0];
            SapWas.BAPIRET2[] returns = new SapWas.BAPIRET2[0];

            try
            {
                WasCallResult<int> wasResult = this.WasCall<int>("Z_MCT_SOAP_GET_CYL_BY_MAN_DATA", () =>
                    {
                        sapWasGetService.GetCylByManData(manufacturerId, manufCylNr, manufDate,
                       session.SessionId, ref results, ref container, ref cylinder, ref returns);
                        return (0, Array.Empty<SapWas.BAPIRET2>());
                    }, isFailure: _ => false);
                
                // Connection errors return null silently; other exceptions are logged and shown
                // before null is returned.
                if (wasResult.ExceptionField != null)
                {
                    if (!(wasResult.ExceptionField is WasConnectionErrorException))
                    {
                        logger.Error(this, "Exception: Z_MCT_SOAP_GET_CYL_BY_MAN_DATA",
                            wasResult.ExceptionField);
                        dialogService.QueueDialog(DialogType.Error, null,
                            wasResult.ExceptionField.Message).GetAwaiter().GetResult();
                    }
                    return null;
                }
            }
            catch (WasConnectionErrorException)
            {
                return null;
            }

            // The first cylinder/container pair with equal CONTAINERID is returned and any further
            // matches are ignored.
            foreach (SapWas.ZMCT_CYLINDDATA cylinderData in cylinder)
            {
                foreach (SapWas.ZMCT_CONTAINDATA containerData in container)
                {
                    if (cylinderData.CONTAINERID.Equals(containerData.CONTAINERID))
                    {
                        Cylinder cylinder1 = new Cylinder( cylinderData,  containerData);
                        logger.Debug(this, $"Cylinder {cylinder1.Barcode} found");

                        try
                        {
                            // A missing product does not stop the lookup. ProductNotFoundException
                            // is swallowed and the cylinder is returned without its product set.
                            BabelSessionServiceUtil.InitProduct(cylinder1, session, persistenceConnection, logger);
                        }
                        catch (ProductNotFoundException)
                        {
                        }

                        // Only the first check result for the same container id is attached.
                        // Without a match, CheckResult keeps whatever the Cylinder constructor
                        // set.
                        foreach (SapWas.ZMCT_S_CHECKRESULT result in results)
                        {
                            if (result.CONTAINERID.Equals(cylinder1.ContainerId))
                            {
                                cylinder1.CheckResult = new CheckResult(result);
                                break;
                            }
                        }

                        return cylinder1;
                    }
                }
            }

            // Reached when no cylinder shares a CONTAINERID with any container, including when
            // either array is empty.
            return null;
        }
    }
