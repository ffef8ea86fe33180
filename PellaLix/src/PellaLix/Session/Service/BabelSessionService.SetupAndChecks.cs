/*
 * Builds the session-level objects a handheld workflow needs from SAP web-service data and runs
 * the stock availability checks. Every method works on the one session object taken from the
 * session manager in the constructor. The CheckAvailability overloads share one pattern: return
 * early when offline or when general availability is set, reset the stock request list, add one
 * request per item or container, then run a single stock check. InitContainer turns flat SAP
 * result arrays into linked container objects. GetFillingStation and GetPricing call the service
 * through WasCall and handle failures in the same order: thrown exception, then return messages,
 * then missing data.
 */
using System.Collections.Generic;
using Vallalor.Babel.Printing.ESign;
using System.Collections;
using BabelGlobalInterface.Interface;
using JetBrains.Annotations;
using Vallalor.Babel;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.BO.Util;
using Vallalor.Babel.Config;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.ImageManager;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Printing;
using Vallalor.Babel.SAP;
using Vallalor.Babel.Session;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using PellaLix.Session.Service.Extensions;
using Autofac;
using System;
using PellaLix.Session.Util;
using IContainer = Vallalor.Babel.BO.IContainer;


namespace PellaLix.Session.Service
{
    public partial class BabelSessionService : IBabelSessionService, IWasCallContext
    {
        #region Methods

        /// <summary>
        /// Only stores the injected services; nothing is called here apart from reading the
        /// session. The Lazy wrappers are kept unresolved, so their services are created on first
        /// use of Value and not when this object is built.
        /// </summary>
        [Inject]
        public BabelSessionService(ISapGetService sapWasGetService, ISapSetService sapWasSetService,
                                   ISapSearchMapService sapWasMapService, ISapUnlockLockService sapWasUnlockLockService,
                                   ISapSessionService sapWasSessionService,
                                   ILoggingService logger, IDialogService dialogService,
                                   IPersistenceConnection persistenceConnection, ISessionManager sessionManager,
                                   ISapTransactionService sapTransactionService, INavigator navigator, IBabelResourceManager manager,
                                   IBabelConfig babelConfig, Lazy<IBabelTimer> babelTimer, Lazy<IImageManager> imageManager, 
                                   Lazy<IImagesBackupManager> imagesBackupManager, Lazy<IESignFactory> eSignFactory,
                                   Lazy<IWirelessConnection> wirelessConnection, Lazy<IHardwareType> hardwareType,
                                   Lazy<IUIDispatcherService> uIDispatcherService)
        {
            this.sapWasGetService = sapWasGetService;
            this.sapWasSetService = sapWasSetService;
            this.sapWasMapService = sapWasMapService;
            this.sapWasUnlockLockService = sapWasUnlockLockService;
            this.sapWasSessionService = sapWasSessionService;
            this.logger = logger;
            this.dialogService = dialogService;
            this.persistenceConnection = persistenceConnection;
            // The session is read once, so every method in this class works on the object returned
            // at construction, not on any session the manager hands out later.
            this.session = sessionManager.GetSession();
            this.sapTransactionService = sapTransactionService;
            this.navigator = navigator;
            this.manager = manager;
            this.babelConfig = babelConfig;
            this.babelTimer = babelTimer;
            this.imageManager = imageManager;
            this.imagesBackupManager = imagesBackupManager;
            this.eSignFactory = eSignFactory;
            this.wirelessConnection = wirelessConnection;
            this.hardwareType = hardwareType;
            this.uIDispatcherService = uIDispatcherService;
        }

        /// <summary>
        /// Loads the plant list into the session and sorts it with the element type's default
        /// comparison. An empty result is treated as a lost connection: WasConnectionErrorException
        /// is thrown after the empty list is already stored, so session.PlantList is left empty
        /// rather than null.
        /// </summary>
        public void InitPlantList()
        {
            session.PlantList = GetPlants(string.Empty, false);
            session.PlantList.Sort();
            if (session.PlantList.Count == 0)
            {
                throw new WasConnectionErrorException();
            }
        }

        /// <summary>
        /// The session's screen configuration wins over the built-in defaults. The first entry
        /// whose FieldName matches decides, and it is mandatory only when Mandatory is exactly "X".
        /// For example, an entry with "x" or an empty value gives false even for Barcode. A null
        /// property matches no entry and then throws at the first default check.
        /// </summary>
        public bool MdmPropertyIsMandatory(string property)
        {
            foreach (MdmScreenConfig msk in session.MdmScreenConfigs)
            {
                if (msk.FieldName.Equals(property))
                {
                    return msk.Mandatory.Equals("X");
                }
            }

            // Defaults used only when no configuration entry names the property; CustomerNumber
            // and StampedFor give false explicitly, which is the same answer any unlisted name
            // gets.
            if (property.Equals(MdmScreenConfig.Barcode)) return true;
            if (property.Equals(MdmScreenConfig.ProductDescription)) return true;
            if (property.Equals(MdmScreenConfig.ProductNumber)) return true;
            if (property.Equals(MdmScreenConfig.ContainerNumb)) return true;
            if (property.Equals(MdmScreenConfig.CustomerNumber)) return false;
            if (property.Equals(MdmScreenConfig.ManufacturerId)) return true;
            if (property.Equals(MdmScreenConfig.NextImpDate)) return true;
            if (property.Equals(MdmScreenConfig.StampedFor)) return false;
            if (property.Equals(MdmScreenConfig.MaxCylQty)) return true;

            return false;
        }

        /// <summary>
        /// Checks stock for a single untracked item in the session's plant. It does nothing when
        /// offline, when general availability is switched on, or when the product is a service
        /// product, whether offline or online.
        /// </summary>
        public void CheckAvailability([NotNull] IUntracked untracked, decimal quantity, string unit, string storageLocation)
        {
            if (!session.BabelIsOnline)
                return;

            if (session.Stock.GeneralAvailability)
                return;

            if (untracked.Product.IsServiceOffline || untracked.Product.IsServiceOnline)
                return;

            // Resetting first means only this one request is checked, not requests left over from
            // an earlier call.
            session.Stock.ResetRequested();
            session.Stock.AddRequested(untracked.Product.ProductNumber, untracked.BatchNumber, session.Plant.Werks, storageLocation, quantity, unit);
            session.Stock.CheckAvailability();
        }

        /// <summary>
        /// Every element must be a QuantityCacheItem; the foreach cast throws InvalidCastException
        /// for anything else. GetProduct is called once per item to choose how the item is
        /// requested.
        /// </summary>
        public void CheckAvailability(ICollection iCollection)
        {
            if(!session.BabelIsOnline)
                return;

            if (session.Stock.GeneralAvailability)
                return;

            session.Stock.ResetRequested();
            foreach (QuantityCacheItem qci in iCollection)
            {
                Product p = GetProduct(qci.MatNr);
                // Batch-managed or split-valuated products are requested one container at a time,
                // each with quantity one and the container's own plant and storage location. Other
                // products get a single request for the actual quantity in the session plant.
                // Example: a batch product with three containers adds three requests of 1; a plain
                // product with Actual 5 adds one request of 5.
                if (p.IsBatchOrSplitValuation)
                {
                    foreach (IContainer c in qci.Container)
                    {
                        // A full container is requested under its full material number and any
                        // other container under its empty one. The batch number is used only when
                        // the container implements IBatchable.
                        session.Stock.AddRequested(c.IsFull ? c.MatNrFull : c.MatNrEmpty, 
                            (c is IBatchable) ? (c as IBatchable).BatchNumber : string.Empty,                    
                            c.Plant, c.StorageLoc, decimal.One, string.Empty);
                    }
                }
                else
                {
                    session.Stock.AddRequested(qci.MatNr, string.Empty, session.Plant.Werks, qci.DisplayedStorageLocation, qci.Actual, string.Empty);
                }
            }

            session.Stock.CheckAvailability();
        }

        /// <summary>
        /// Same check with picking set to false.
        /// </summary>
        public void CheckAvailability(ContainerItemMapping containerItemMapping)
        {
            CheckAvailability(containerItemMapping, false);
        }

        /// <summary>
        /// Requests one unit per mapped delivery item plus the extra load. When a delivery is
        /// selected, the reset receives that delivery and the picking flag; otherwise a plain reset
        /// is done.
        /// </summary>
        public void CheckAvailability(ContainerItemMapping containerItemMapping, bool picking)
        {
            if (!session.BabelIsOnline)
                return;

            if (session.Stock.GeneralAvailability)
                return;

            if (session.SelectedDelivery != null)
            {
                session.Stock.ResetRequested(session.SelectedDelivery, picking);
            }
            else
            {
                session.Stock.ResetRequested();
            }
            // Only the mapping values are used. Each one is cast with as, so the request receives
            // null for any value that is not a DeliveryItem.
            foreach (DictionaryEntry de in containerItemMapping.Mapping)
            {
                DeliveryItem i = de.Value as DeliveryItem;
                session.Stock.AddRequested(i, decimal.One);
            }

            foreach (IContainer c in containerItemMapping.ExtraLoad)
            {
                // Ordinary containers are requested as one unit of their full or empty material,
                // as in the collection overload.
                if (!(c is IceBin))
                {
                    session.Stock.AddRequested(c.IsFull ? c.MatNrFull : c.MatNrEmpty, (c is IBatchable) ? (c as IBatchable).BatchNumber : string.Empty, c.Plant, c.StorageLoc, decimal.One, string.Empty);
                }
                else
                {
                    // An ice bin requests its content material in its actual amount and unit. It
                    // also requests one empty ice bin container unless ContainerMapped is set.
                    IceBin b = c as IceBin;
                    session.Stock.AddRequested(b.ContentMatNr, b.BatchNumber, b.Plant, b.StorageLoc, b.ActualAmount, b.AmountUnit);
                    if (!b.ContainerMapped)
                    {
                        session.Stock.AddRequested(c.MatNrEmpty, string.Empty, c.Plant, c.StorageLoc, decimal.One, string.Empty);
                    }
                }
            }
            session.Stock.CheckAvailability();
        }

        /// <summary>
        /// Converts each SAP text line to a DeliveryHeaderTextLine in input order. An empty array
        /// gives an empty list.
        /// </summary>
        public List<DeliveryHeaderTextLine> InitDeliveryHeaderTextLines(SapWas.ZMCT_S_TEXTLINE[] textLines)
        {
            List<DeliveryHeaderTextLine> dhtll = new List<DeliveryHeaderTextLine>();
            foreach (SapWas.ZMCT_S_TEXTLINE textLine in textLines)
            {
                dhtll.Add(new DeliveryHeaderTextLine(textLine.DELIVERY_NUMBER, textLine.TEXT_ID, textLine.LANGUAGE,
                                                     textLine.LINE_NUMBER, textLine.LINE_TEXT));
            }

            return dhtll;
        }

        /// <summary>
        /// Resolves ship-to and sold-to customers for the delivery. The division (Spart) is passed
        /// only for SDO, cash sales, cash sales EC, return-empties and SDO-with-transport
        /// deliveries; for every other type an empty string is passed.
        /// </summary>
        protected void InitCustomer(Delivery delivery)
        {
            delivery.ShipToCustomer = GetCustomer(delivery.ShipToParty, (delivery.IsSdo || delivery.IsCashSales || delivery.IsCashSalesEc || delivery.IsReturnEmpties || delivery.IsSdoWithTransport) ? delivery.Spart : string.Empty, delivery.DeliveryType);
            // A ship-to party that cannot be resolved is fatal; the exception carries an empty
            // customer number, not the party number.
            if (delivery.ShipToCustomer == null)
            {
                throw new InvalidCustomerNumberException(string.Empty);
            }

            // When both parties are the same number, the resolved ship-to object is reused, so no
            // second lookup is made and both properties refer to one instance.
            if (delivery.ShipToParty.Equals(delivery.SoldToParty))
            {
                delivery.SoldToCustomer = delivery.ShipToCustomer;
            }
            else
            {
                // An empty sold-to party, or a stock, stock CC, component or returns PO delivery,
                // leaves SoldToCustomer untouched instead of looking it up.
                if (delivery.SoldToParty.Equals(string.Empty) || 
                    (delivery.IsStock || delivery.IsStockCC || delivery.IsComponent || delivery.IsReturnsPO))
                {
                    return;
                }

                delivery.SoldToCustomer = GetCustomer(delivery.SoldToParty, (delivery.IsSdo || delivery.IsCashSales || delivery.IsCashSalesEc || delivery.IsReturnEmpties || delivery.IsSdoWithTransport) ? delivery.Spart : string.Empty, delivery.DeliveryType);
                if (delivery.SoldToCustomer == null)
                {
                    throw new InvalidCustomerNumberException(string.Empty);
                }
            }
        }

        /// <summary>
        /// Builds containers keyed by ContainerId from SAP header rows and their type-specific
        /// rows. The ref arrays are only read, never reassigned. The order of the loops matters:
        /// cylinders are built first so that bundles and pallets can attach them. Each typed row
        /// removes its header from containerDictionary, so a header is used at most once, and
        /// headers left over at the end become GenericContainer objects. A typed row is matched
        /// only when its MANDT equals the header's MANDT.
        /// </summary>
        protected Dictionary<string, IContainer> InitContainer(ref SapWas.ZMCT_BUNDLEDATA[] bundles, 
            ref SapWas.ZMCT_S_CONCONTENT_BC[] content, ref SapWas.ZMCT_CONTAINDATA[] container, 
            ref SapWas.ZMCT_CYLINDDATA[] cylinder, ref SapWas.ZMCT_ICEBINDATA[] iceBins, 
            ref SapWas.ZMCT_PALLETDATA[] pallets, ref SapWas.ZMCT_S_CHECKRESULT[] results)
        {
            Dictionary<string, IContainer> returnDictionary = new Dictionary<string, IContainer>();
            try
            {
                logger.Debug(this, "Start: InitContainer");

                Dictionary<string, SapWas.ZMCT_CONTAINDATA> containerDictionary = new Dictionary<string, SapWas.ZMCT_CONTAINDATA>();
                Dictionary<string, Cylinder> cylinderDictionary = new Dictionary<string, Cylinder>();
                Dictionary<string, List<string>> mapping = new Dictionary<string, List<string>>();
                Dictionary<string, string> reverseMapping = new Dictionary<string, string>();
                Dictionary<string, CheckResult> resultDictionary = new Dictionary<string, CheckResult>();
                SapWas.ZMCT_CONTAINDATA currentContainer = new SapWas.ZMCT_CONTAINDATA();

                // mapping lists every sub-barcode under its super-barcode, duplicates included.
                // reverseMapping keeps only the first super-barcode seen for each sub-barcode and
                // is used only to test whether a barcode is contained in something.
                foreach (SapWas.ZMCT_S_CONCONTENT_BC m in content)
                {
                    if (!mapping.ContainsKey(m.BARCODE_SUPER))
                    {
                        mapping.Add(m.BARCODE_SUPER, new List<string>());
                    }

                    mapping[m.BARCODE_SUPER].Add(m.BARCODE_SUB);

                    if (!reverseMapping.ContainsKey(m.BARCODE_SUB))
                    {
                        reverseMapping.Add(m.BARCODE_SUB, m.BARCODE_SUPER);
                    }
                }

                // For duplicate container IDs, the first header row is kept and the later ones are
                // ignored; the check results below follow the same rule.
                foreach (SapWas.ZMCT_CONTAINDATA c in container)
                {
                    if (!containerDictionary.ContainsKey(c.CONTAINERID))
                    {
                        containerDictionary.Add(c.CONTAINERID, c);
                    }
                }

                foreach (SapWas.ZMCT_S_CHECKRESULT r in results)
                {
                    if (!resultDictionary.ContainsKey(r.CONTAINERID))
                    {
                        resultDictionary.Add(r.CONTAINERID, new CheckResult(r));
                    }
                }

                // Get Cylinder Data
                foreach (SapWas.ZMCT_CYLINDDATA c in cylinder)
                {
                    // A cylinder is always added to the returned dictionary. It is also stored in
                    // cylinderDictionary only when its barcode appears as a sub-barcode, so only
                    // those cylinders can be attached to a bundle or pallet and then appear both
                    // at top level and inside the parent.
                    if (containerDictionary.ContainsKey(c.CONTAINERID))
                    {
                        currentContainer = containerDictionary[c.CONTAINERID];
                        if (c.MANDT.Equals(currentContainer.MANDT))
                        {
                            Cylinder newCylinder = new Cylinder(c, currentContainer);
                            containerDictionary.Remove(c.CONTAINERID);
                            returnDictionary.Add(newCylinder.ContainerId, newCylinder);
                            logger.Debug(this, string.Format("Cylinder {0} found", newCylinder.Barcode));

                            if (reverseMapping.ContainsKey(newCylinder.Barcode))
                            {
                                if (!cylinderDictionary.ContainsKey(newCylinder.Barcode))
                                {
                                    cylinderDictionary.Add(newCylinder.Barcode, newCylinder);
                                }
                            }
                        }
                    }
                }

                // Get Bundle Data
                foreach (SapWas.ZMCT_BUNDLEDATA b in bundles)
                {
                    if (containerDictionary.ContainsKey(b.CONTAINERID))
                    {
                        currentContainer = containerDictionary[b.CONTAINERID];
                        if (b.MANDT.Equals(currentContainer.MANDT))
                        {
                            Bundle newBundle = new Bundle(b, currentContainer);
                            containerDictionary.Remove(b.CONTAINERID);
                            returnDictionary.Add(newBundle.ContainerId, newBundle);
                            logger.Debug(this, string.Format("Bundle {0} found", newBundle.Barcode));

                            // Attaches every cylinder whose barcode is listed under this bundle's
                            // barcode. Listed sub-barcodes that are not known cylinders are
                            // skipped. Example: content rows B1→C1 and B1→C2 with only C1 found as
                            // a cylinder give bundle B1 one cylinder.
                            if (mapping.ContainsKey(newBundle.Barcode))
                            {
                                foreach (string s in mapping[newBundle.Barcode])
                                {
                                    if (cylinderDictionary.ContainsKey(s))
                                    {
                                        logger.Debug(this, string.Format("Cylinder {0} found on bundle {1}", s, newBundle.Barcode));
                                        newBundle.Cylinder.Add(cylinderDictionary[s]);
                                    }
                                }
                            }
                            // Cleared after the cylinders are added, so the new bundle starts with
                            // no pending change. Pallets are not reset this way here.
                            newBundle.PropertyChanged = false;
                        }
                    }
                }

                // Get IceBin Data
                foreach (SapWas.ZMCT_ICEBINDATA i in iceBins)
                {
                    // Ice bins only consume their header; no cylinders are attached to them.
                    if (containerDictionary.ContainsKey(i.CONTAINERID))
                    {
                        currentContainer = containerDictionary[i.CONTAINERID];
                        if (i.MANDT.Equals(currentContainer.MANDT))
                        {
                            IceBin newIceBin = new IceBin(i, currentContainer);
                            containerDictionary.Remove(i.CONTAINERID);
                            returnDictionary.Add(newIceBin.ContainerId, newIceBin);
                            logger.Debug(this, string.Format("Icebin {0} found", newIceBin.Barcode));
                        }
                    }
                }

                // Get Pallet Data
                foreach (SapWas.ZMCT_PALLETDATA p in pallets)
                {
                    // Pallets attach cylinders in the same way as bundles.
                    if (containerDictionary.ContainsKey(p.CONTAINERID))
                    {
                        currentContainer = containerDictionary[p.CONTAINERID];
                        if (p.MANDT.Equals(currentContainer.MANDT))
                        {
                            Pallet newPallet = new Pallet(p, currentContainer);
                            containerDictionary.Remove(p.CONTAINERID);
                            returnDictionary.Add(newPallet.ContainerId, newPallet);
                            logger.Debug(this, string.Format("Pallet {0} found", newPallet.Barcode));

                            if (mapping.ContainsKey(newPallet.Barcode))
                            {
                                foreach (string s in mapping[newPallet.Barcode])
                                {
                                    if (cylinderDictionary.ContainsKey(s))
                                    {
                                        logger.Debug(this, string.Format("Cylinder {0} found on pallet {1}", s, newPallet.Barcode));
                                        newPallet.Cylinder.Add(cylinderDictionary[s]);
                                    }
                                }
                            }
                        }
                    }
                }

                // Remaining Containers to GenericContainer
                foreach (SapWas.ZMCT_CONTAINDATA c in containerDictionary.Values)
                {
                    // This also covers headers whose typed row had a different MANDT, because
                    // those headers were never removed.
                    GenericContainer newContainer = new GenericContainer(c);
                    returnDictionary.Add(newContainer.ContainerId, newContainer);
                }

                // Containers without a check result row keep whatever CheckResult their
                // constructor set.
                foreach (IContainer c in returnDictionary.Values)
                {
                    if (resultDictionary.ContainsKey(c.ContainerId))
                    {
                        c.CheckResult = resultDictionary[c.ContainerId];
                    }
                }

                logger.Debug(this, "End:   InitContainer");
            }
            catch (Exception e)
            {
                // An exception is logged and swallowed, so the caller receives whatever containers
                // were built before the failure.
                logger.Error(this, "Exception: InitContainer", e);
            }

            // Runs after the try block, so product initialisation also happens for a partial
            // result.
            BabelSessionServiceUtil.InitProducts(returnDictionary.Values, session, persistenceConnection, logger);

            return returnDictionary;
        }

        /// <summary>
        /// Writes every field of the delivery item to the debug log across five lines.
        /// </summary>
        public void LogDeliveryItem(SapWas.ZMCT_S_DELIVERYITEM item)
        {
            logger.Debug(this, string.Format("bukrs: {0}, charg: {1}, containerstatus: {2}, delivery_number: {3}, item_number: {4},", item.BUKRS, item.CHARG, item.CONTAINERSTATUS, item.DELIVERY_NUMBER, item.ITEM_NUMBER));
            logger.Debug(this, string.Format("item_type: {0}, lgort: {1}, matnr: {2}, quantity_actual: {3}, quantity_actualSpecified: {4},", item.ITEM_TYPE, item.LGORT, item.MATNR, item.QUANTITY_ACTUAL.ToString(), item.QUANTITY_ACTUALSpecified.ToString()));
            logger.Debug(this, string.Format("quantity_ordered: {0}, quantity_orderedSpecified: {1}, receiving_plant: {2}, receiving_storloc: {3}, tracked: {4},", item.QUANTITY_ORDERED.ToString(), item.QUANTITY_ORDEREDSpecified.ToString(), item.RECEIVING_PLANT, item.RECEIVING_STORLOC, item.TRACKED));
            logger.Debug(this, string.Format("uepos: {0}, unit: {1}, updateflag: {2}, vgbel: {3}, vgbel_account: {4},", item.UEPOS, item.UNIT, item.UPDATEFLAG, item.VGBEL, item.VGBEL_ACCOUNT));
            logger.Debug(this, string.Format("vgpos: {0}, vgpos_account: {1}, werks: {2}", item.VGPOS, item.VGPOS_ACCOUNT, item.WERKS));
        }

        /// <summary>
        /// Reads a filling station by its number, upper-cased with the invariant culture. The two
        /// flags are sent as "X" or an empty string. Returns null after a thrown exception, which
        /// is shown in a dialog unless it is a connection error, when HandleBrokenSession returns
        /// false for the first return message, or when no station data comes back.
        /// </summary>
        public FillingStation GetFillingStation(string number, bool noLock, bool noDeleted, bool showErrors)
        {
            // Empty arrays give the ref parameters valid values, so the later Length checks and
            // loops also work when the call fills nothing.
            SapWas.ZMCT_S_DESCRIPTION[] descriptions = new SapWas.ZMCT_S_DESCRIPTION[0];
            SapWas.ZMCT_S_FILLSTATIONDATA[] fillStationData = new SapWas.ZMCT_S_FILLSTATIONDATA[0];
            SapWas.ZMCT_S_MATNR[] matNumbers = new SapWas.ZMCT_S_MATNR[0];
            SapWas.BAPIRET2[] returns = new SapWas.BAPIRET2[0];
            SapWas.ZMCT_S_UNAME[] userNames = new SapWas.ZMCT_S_UNAME[0];
            string calibration = string.Empty;

            WasCallResult<int> result = this.WasCall("Z_MCT_SOAP_GET_FILLSTATION (number " + number.ToUpperInvariant() + ")", () =>
            {
                calibration = sapWasGetService.GetFillStation(number.ToUpperInvariant(), noDeleted ? "X" : string.Empty, noLock ? "X" : string.Empty, session.SessionId, ref descriptions, ref fillStationData, ref matNumbers, ref returns, ref userNames);
                // The lambda reports no messages of its own; the service's messages arrive through
                // the returns array and are checked after WasCall.
                return (0, Array.Empty<SapWas.BAPIRET2>());
            });
            if (result.ExceptionField != null)
            {
                if (!(result.ExceptionField is WasConnectionErrorException))
                {
                    logger.Error(this, "Exception: Z_MCT_SOAP_GET_FILLSTATION", result.ExceptionField);
                    dialogService.QueueDialog(IDialogService.DialogType.Error, null, result.ExceptionField.Message).GetAwaiter().GetResult();
                }
                return null;
            }

            // The dialog is optional, but the broken-session check always runs and looks only at
            // the first message. If it returns true, parsing continues despite the messages.
            if (returns.Length != 0)
            {
                if (showErrors)
                {
                    dialogService.QueueDialog(IDialogService.DialogType.Error, null, StringUtil.FormatMessages(returns)).GetAwaiter().GetResult();
                }
                if (!BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(returns[0], manager), session.SessionId, logger, navigator))
                {
                    return null;
                }
            }

            if (fillStationData.Length == 0)
            {
                return null;
            }

            // Only the first station row is used. Calibration is true for any non-empty string the
            // call returned.
            FillingStation theFillingStation = new FillingStation(fillStationData[0]);
            theFillingStation.Calibration = !calibration.Equals(string.Empty);
            foreach (SapWas.ZMCT_S_DESCRIPTION fillingDescription in descriptions)
            {
                theFillingStation.AddDescription(fillingDescription.SPRAS, fillingDescription.DESCRIPTION);
            }

            foreach (SapWas.ZMCT_S_MATNR matNumber in matNumbers)
            {
                theFillingStation.MatNumbers.Add(matNumber.MATNR);
            }

            foreach (SapWas.ZMCT_S_UNAME userName in userNames)
            {
                theFillingStation.UserIds.Add(userName.USERID);
            }

            return theFillingStation;
        }

        /// <summary>
        /// True as soon as any message has the error type; an empty array gives false.
        /// </summary>
        private bool HasErrors(SapWas.BAPIRET2[] rets)
        {
            foreach (SapWas.BAPIRET2 ret in rets)
            {
                if (ret.TYPE.Equals(ReturnParam.Error))
                {
                    return true;
                }
            }
            return false;
        }

        // ALL RETURN VALUES NEED TO BE FILLED
        public bool GetPricing(Delivery delivery)
        {
            // Prices a single delivery. The ref arrays are filled from the delivery, and only the
            // items, containers and mass-product arrays are sent.
            SapWas.ZMCT_S_CONCONTENT_BC[] deliveryItemContentConcontents = new SapWas.ZMCT_S_CONCONTENT_BC[0];
            SapWas.ZMCT_S_DELIVERYITEM_MASSPROD[] deliveryItemMassProducts = new SapWas.ZMCT_S_DELIVERYITEM_MASSPROD[0];
            SapWas.BAPIRET2[] deliveryReturns = new SapWas.BAPIRET2[0];

            SapWas.ZMCT_S_DELIVERY[] deliveries = new SapWas.ZMCT_S_DELIVERY[0];
            SapWas.ZMCT_S_DELIVERYITEM[] deliveryItems = new SapWas.ZMCT_S_DELIVERYITEM[0];
            SapWas.ZMCT_S_DELIVERYITEM_CONTAINER[] deliveryItemContainer = new SapWas.ZMCT_S_DELIVERYITEM_CONTAINER[0];
            SapWas.ZMCT_S_DELIVERYITEM_CONTAINER[] deliveryItemContainerTmp = new SapWas.ZMCT_S_DELIVERYITEM_CONTAINER[0];
            SapWas.ZMCT_S_SHIPMENT_CONTAINER[] unpackedContainer = new SapWas.ZMCT_S_SHIPMENT_CONTAINER[0];
            SapWas.ZMCT_S_MATNR_MASSPROD_QUAN[] materialMassprods = new SapWas.ZMCT_S_MATNR_MASSPROD_QUAN[0];
            SapWas.ZMCT_S_CSERVICE_ITEM_CONTAINER[] deliveryItemCylinderEvaluationResults = new SapWas.ZMCT_S_CSERVICE_ITEM_CONTAINER[0];

            // The fill helper takes a list, so the single delivery is wrapped in one.
            List<Delivery> dts = new List<Delivery>();
            dts.Add(delivery);

            BabelSessionServiceUtil.FillDeliveryUpdateStructures(dts, ref deliveries, ref deliveryItems, ref deliveryItemContainer, ref deliveryItemContainerTmp, ref deliveryItemContentConcontents, null, ref unpackedContainer, ref materialMassprods, ref deliveryItemMassProducts, ref deliveryItemCylinderEvaluationResults);

            // The out totals are written into these captured locals inside the lambda and stay
            // zero if the call fails before assigning them.
            decimal grossTmp = 0;
            decimal netTmp = 0;
            decimal taxTmp = 0;
            WasCallResult<int> result = this.WasCall("Z_MCT_SOAP_GET_PRICING", () =>
            {
                // PricingUnit is assigned as soon as the call returns, before any failure check,
                // so it can change even when this method later returns false.
                delivery.PricingUnit = sapWasGetService.GetPricing(delivery.DeliveryData, session.SessionId, ref deliveryItems, ref deliveryItemContainer, ref deliveryItemMassProducts, ref deliveryReturns, out grossTmp, out netTmp, out taxTmp);
                return (0, Array.Empty<SapWas.BAPIRET2>());
            });
            if (result.ExceptionField != null)
            {
                if (!(result.ExceptionField is WasConnectionErrorException))
                {
                    logger.Error(this, "Exception: Z_MCT_SOAP_GET_PRICING", result.ExceptionField);
                    dialogService.QueueDialog(IDialogService.DialogType.Error, null, result.ExceptionField.Message).GetAwaiter().GetResult();
                }
                return false;
            }
            decimal grossValue = grossTmp;
            decimal netValue = netTmp;
            decimal taxValue = taxTmp;

            // Any message opens a dialog. The result is false if the session is broken or any
            // message has the error type. Warnings alone still let the totals be stored. Example:
            // one warning message gives a dialog and then true.
            if (deliveryReturns.Length != 0)
            {
                dialogService.QueueDialog(IDialogService.DialogType.Error, null, StringUtil.FormatMessages(deliveryReturns)).GetAwaiter().GetResult();

                if (!BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(deliveryReturns[0], manager), session.SessionId, logger, navigator))
                {
                    return false;
                }
                if (HasErrors(deliveryReturns))
                {
                    return false;
                }
            }

            // Totals are written only after every check has passed, so a failed pricing leaves the
            // delivery's previous values in place.
            delivery.NetValue = netValue;
            delivery.GrossValue = grossValue;
            delivery.TaxValue = taxValue;

            return true;
        }
        #endregion
    }
}
