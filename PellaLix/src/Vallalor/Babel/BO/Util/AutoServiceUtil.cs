using System;
using System.Collections.Generic;
using PellaLix.Workflow;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.BO.Util
{
    //We need a singleton because we have to be able to build the service list before actually 
    //loading the autoservices from dete. Otherwise we would create two instances and the list for delivery 
    //and the one for return could not be separated anymore
    public class AutoServiceUtil : ABoUtil
    {
        /// <summary>
        /// The shared instance keeps one set of lists, so services added here before processing
        /// stay split into deliver, return and claim.
        /// </summary>
        public static readonly AutoServiceUtil instance = new AutoServiceUtil();

        /// <summary>
        /// Only these three move-type codes are kept by AddAutoService; an entry with any other
        /// code is silently dropped.
        /// </summary>
        private const string moveTypeDeliver = "02";
        private const string moveTypeReturn = "03";
        private const string moveTypeClaim = "04";

        List<AutoService> onDeliverList = new List<AutoService>();
        List<AutoService> onReturnList = new List<AutoService>();
        List<AutoService> onClaimList = new List<AutoService>();

        /// <summary>
        /// Cache of delivered quantities. The outer key is the kind of data available and the inner
        /// key comes from GetHashKey. It is emptied at the end of every ProcessAutoServiceList, so
        /// it lives for one list pass only.
        /// </summary>
        Dictionary<AvailableDataForQuantity, Dictionary<string, decimal>> qtyHashDic = new Dictionary<AvailableDataForQuantity, Dictionary<string, decimal>>();


        public AutoServiceUtil()
        {
        }

        /// <summary>
        /// Builds a new list on each get, in the order deliver, return, claim. Changing the
        /// returned list does not touch the internal lists.
        /// </summary>
        public List<AutoService> AutoServices
        {

            get
            {
                List<AutoService> autoServices = new List<AutoService>();
                foreach (AutoService autoService in onDeliverList)
                {
                    autoServices.Add(autoService);
                }

                foreach (AutoService autoService in onReturnList)
                {
                    autoServices.Add(autoService);
                }

                foreach (AutoService autoService in onClaimList)
                {
                    autoServices.Add(autoService);
                }
                return autoServices;
            }
        }

        /// <summary>
        /// Empties the three service lists only; the quantity cache is left as it is.
        /// </summary>
        public void Init()
        {
            onDeliverList.Clear();
            onReturnList.Clear();
            onClaimList.Clear();
        }

        public void AddAutoService(AutoService autoService)
        {
            switch (autoService.MoveTypeAction)
            {
                case moveTypeDeliver:
                    onDeliverList.Add(autoService);
                    break;
                case moveTypeReturn:
                    onReturnList.Add(autoService);
                    break;
                case moveTypeClaim:
                    onClaimList.Add(autoService);
                    break;
            }
        }

        /// <summary>
        /// Only AnyDeliver, AnyReturn and Claim trigger processing; every other item type does
        /// nothing.
        /// </summary>
        public void ProcessAutoService(Delivery delivery, DeliveryItemType deliveryItemType)
        {
            //Loop all Services
            switch (deliveryItemType)
            {
                case DeliveryItemType.AnyDeliver:
                    ProcessAutoServiceList(onDeliverList, delivery);
                    break;
                case DeliveryItemType.AnyReturn:
                    ProcessAutoServiceList(onReturnList, delivery);
                    break;
                case DeliveryItemType.Claim:
                    ProcessAutoServiceList(onClaimList, delivery);
                    break;
            }
        }

        /// <summary>
        /// Entries run in list order, and each one can change the delivery the next one reads. A
        /// failure in one entry is logged and the loop moves on to the next.
        /// </summary>
        private void ProcessAutoServiceList(List<AutoService> autoServices, Delivery delivery)
        {
            foreach (AutoService autoService in autoServices)
            {

                decimal sumExistService = 0;
                //The quantity of the extra service that we need, when the container is full
                decimal quantityNeeded = 0;  // ein kla sample: wie viele gas on 45 sind 5. nur wenn n bestimmt name(containertyp) offline ist, dann wird er offline qty holen -5 * on045qty .. aber immer nur wenn n extra load by offline ist .. wenn aber was scanned ist von den sachen bleibt dieser wert drin und deswegen darf das nicht angezeigt werden. kann das im control evt übergeben werden ob die nachricht angezeigt werden soll oda nich

                // the actual quantities of the containers that turn up with this service
                decimal actualQuantity = 0; // ein kla sample hier wenn 1 on 82 mit qty 8 wird die rgeholt ... if offline def -> 8 *82qty   " 2 alu 15 3 stk benötigt, wenn 4 holtn, 1über" online = 0 . offline : die entsprechenden qtys neggativ warum nicht einfach positiv? weil ein unterschied entsteht wobei ich dann online immer nur unterschied nehm stimmt auch wiederum nicht weil wenn ein on mit 3 alu93 2 cyl 15 , vezrpackt zum entleeren werden alle cyl entleert. deswegen gibt es für sicher das contable mit den infors was drinn is.

                Product controlProduct = null;
                Product serviceProduct = null;

                // Entries whose line mode or delivery type do not match are passed over with no
                // log.
                if (autoService.IsCorrectLineMode(session.BabelIsOnline) && autoService.IsCorrectDeliveryType(delivery.DeliveryType))
                {

                    serviceProduct = sessionService.GetProduct(autoService.ServiceMaterial);

                    // The service product must exist and be usable. That means it is
                    // offline-enabled, or it is online-enabled while the session is online.
                    if (serviceProduct == null || (!serviceProduct.IsServiceOffline && (!session.BabelIsOnline || !serviceProduct.IsServiceOnline)))
                    {
                        log.Debug(this,
                                  $"AutoServiceUtil: Illegal serviceMaterial {autoService.ServiceMaterial}");
                        //Check next AutoService-entry
                        continue;
                    }

                    // An empty ControlMaterial leaves controlProduct null, so the control quantity
                    // below is counted by container type and status instead of by product.
                    if (!autoService.ControlMaterial.Equals(string.Empty))
                    {

                        controlProduct = sessionService.GetProduct(autoService.ControlMaterial);

                        if (controlProduct == null)
                        {
                            log.Debug(this,
                                      $"AutoServiceUtil: Illegal controlMaterial {autoService.ControlMaterial}");
                            //Check next AutoService-entry
                            continue;
                        }
                    }

                    // Quantity of this service already on the delivery. The -1 "not found" marker
                    // counts as zero here.
                    sumExistService = GetActualQuantity(delivery, serviceProduct.ContainerType, "", serviceProduct, DeliveryItemType.Service);
                    if (sumExistService < 0)
                    {
                        sumExistService = 0;
                    }

                    //Check ServiceControl (Container or Material) only if AutoServiceControl 
                    //is correct (or empty)
                    actualQuantity = GetActualQuantity(delivery, autoService.ContainerType, autoService.ContainerStatus,
                                                      controlProduct, MapMoveType2DeliveryItemType(autoService.MoveTypeControl));
                    // A negative result is the -1 marker from a ProductNotFoundException. Entries
                    // flagged ItemPresent are skipped in that case; the rest treat it as zero.
                    if (actualQuantity < 0)
                    {
                        if (autoService.ItemPresent)
                        {
                            continue;
                        }
                        else
                        {
                            actualQuantity = 0;
                        }
                    }

                    //If the mode is "Service quantity dependend on containercheck" 
                    //(The control material should be present then actualQuantity > 0)
                    //or "Service quantity dependend on service-container-check"
                    //(The control material shouldn't be present then actualQuantity==0)
                    //the service quantity is necessary
                    if ((autoService.IsPresent && actualQuantity > 0) || (!autoService.IsPresent && actualQuantity == 0))
                    {
                        //get the actual quantity of the container 
                        //(this can be > 1 in "Service quantity dependend on containercheck" mode)
                        if (autoService.IsPresent && autoService.IsItemSpecificQuantity)
                        {
                            // Example: Quantity 2 with 3 matching containers gives 6.
                            quantityNeeded = autoService.Quantity * actualQuantity;
                        }
                        else
                        {
                            //The quantity we need is either the quantity from autoService table 
                            quantityNeeded = autoService.Quantity;
                        }

                        //Is the autoService quantity to add(and don't replace if service exists)
                        if (!autoService.IsAdded)
                        {
                            //then we need to consideer the existing quantity (sumExistService)
                            quantityNeeded -= sumExistService;
                        }

                        //Get the quantity and add a product
                        IUntracked untracked = new ExtraService(serviceProduct);
                        // Example: target 5 with 2 already present. If the entry is not additive,
                        // 3 is added and the total becomes 5. If it is additive, 5 is added and
                        // the total becomes 7. The value can be zero or negative when the existing
                        // quantity exceeds the target, and it is passed on unchanged.
                        untracked.Quantity = quantityNeeded;
                        // Must be set before the command below, because the command is given
                        // session.ScannedUntracked.
                        session.ScannedUntracked = untracked;

                        try
                        {
                            log.Debug(this,
                                      string.Format(
                                          "AutoServiceUtil: Changing service {0} to qty {1} by adding {2} (priority {3}, containertype {4}, material {5}, presence {6}, add {7})",
                                          serviceProduct.ProductNumber, (sumExistService + quantityNeeded).ToString(),
                                          quantityNeeded.ToString(),
                                          autoService.Priority,
                                          autoService.ContainerType,
                                          autoService.ControlMaterial,
                                          autoService.PresentFlag,
                                          autoService.AddFlag
                                          ));

                            IWorkflowController wfc = new WorkflowController(new AddUntracked2Deliverable(
                                new AddUntracked2DeliverableOperation(dialog, session, sessionService,
                                    manager), delivery, session.ScannedUntracked,
                                    DeliveryItemType.Service, true));
                            wfc.Process(false);
                        }
                        catch (Exception ex)
                        {
                            // Failures are logged only. The cache entry below is still dropped and
                            // the next entry is processed.
                            log.Error(
                                this,
                                string.Format(
                                    "AutoServiceUtil: Adding service {0} with quantity {1} failed: ",
                                    untracked.Product.ProductNumber, untracked.Quantity.ToString()), ex);
                        }

                        // Drops the cached service quantity so that a later entry for the same
                        // service product reads the changed delivery.
                        ClearHashEntry(serviceProduct.ContainerType, "", serviceProduct, DeliveryItemType.Service);
                    }
                }
            }
            // Clears the cache so the next call reads fresh quantities.
            ClearHashes();
        }
        /// <summary>
        /// Picks the most specific key the inputs allow: product first, then type plus status, then
        /// type only, then status only, then neither.
        /// </summary>
        private decimal GetActualQuantity(Delivery delivery, string containerType, string containerStatus, Product product, DeliveryItemType deliveryItemType)
        {
            if (product != null)
            {
                return GetQuantityFromHash(AvailableDataForQuantity.Product, delivery, containerType, containerStatus, product, deliveryItemType);
            }
            else if (!string.IsNullOrEmpty(containerType))
            {
                if (!string.IsNullOrEmpty(containerStatus))
                {
                    return GetQuantityFromHash(AvailableDataForQuantity.ContainerTypeAndStatus, delivery, containerType, containerStatus, product, deliveryItemType);
                }
                else
                {
                    return GetQuantityFromHash(AvailableDataForQuantity.ContainerTypeOnly, delivery, containerType, containerStatus, product, deliveryItemType);
                }
            }
            else if (!string.IsNullOrEmpty(containerStatus))
            {
                return GetQuantityFromHash(AvailableDataForQuantity.ContainerStatusOnly, delivery, containerType, containerStatus, product, deliveryItemType);
            }
            else
            {
                return GetQuantityFromHash(AvailableDataForQuantity.NoContainerNoStatus, delivery, containerType, containerStatus, product, deliveryItemType);
            }
        }

        /// <summary>
        /// Computes the quantity on a cache miss and stores it. The -1 result for a missing product
        /// is cached as well, so later lookups within the same pass also return -1.
        /// </summary>
        private decimal GetQuantityFromHash(AvailableDataForQuantity availableData, Delivery delivery, string containerType, string containerStatus, Product product, DeliveryItemType deliveryItemType)
        {
            string hashKey = GetHashKey(availableData, product, containerType, containerStatus, deliveryItemType);
            if (!qtyHashDic.ContainsKey(availableData))
            {
                qtyHashDic.Add(availableData, new Dictionary<string, decimal>());
            }
            if (qtyHashDic[availableData].ContainsKey(hashKey))
            {
                return qtyHashDic[availableData][hashKey];
            }
            else
            {
                decimal toReturn = 0;
                try
                {
                    toReturn = delivery.DeliveredQuantity(availableData, product, containerType, containerStatus, deliveryItemType);
                }
                catch (ProductNotFoundException)
                {
                    //Make sure that no autoservice entry of this kind is created because no container exists
                    toReturn = -1;
                }
                qtyHashDic[availableData].Add(hashKey, toReturn);
                return toReturn;
            }
        }

        private string GetHashKey(string containertype, DeliveryItemType deliveryItemType)
        {
            return containertype + "#" + deliveryItemType.ToString();
        }

        private string GetHashKey(Product product, DeliveryItemType deliveryItemType)
        {
            return product.Oid + "#" + deliveryItemType.ToString();
        }

        private string GetHashKey(AvailableDataForQuantity availbaleData, Product product, string containertype, string containerStatus, DeliveryItemType deliveryItemType)
        {

            switch (availbaleData)
            {
                case AvailableDataForQuantity.Product: return product.Oid + "#" + deliveryItemType.ToString();
                case AvailableDataForQuantity.ContainerTypeOnly: return containertype + "#" + deliveryItemType.ToString();
                case AvailableDataForQuantity.ContainerStatusOnly: return containerStatus + "#" + deliveryItemType.ToString();
                case AvailableDataForQuantity.ContainerTypeAndStatus: return containertype + "#" + containerStatus + "#" + deliveryItemType.ToString();
                default: return "#" + deliveryItemType.ToString();
            }
        }

        /// <summary>
        /// Chooses the cache kind with the same precedence as GetActualQuantity. It returns quietly
        /// when nothing of that kind was cached.
        /// </summary>
        private void ClearHashEntry(string containerType, string containerStatus, Product product, DeliveryItemType deliveryItemtype)
        {
            string hashKey = "";
            AvailableDataForQuantity hashKind = AvailableDataForQuantity.NoContainerNoStatus;
            if (product != null)
            {
                hashKind = AvailableDataForQuantity.Product;
            }
            else if (!String.IsNullOrEmpty(containerType))
            {
                if (!String.IsNullOrEmpty(containerStatus))
                {
                    hashKind = AvailableDataForQuantity.ContainerTypeAndStatus;
                }
                else
                {
                    hashKind = AvailableDataForQuantity.ContainerTypeOnly;
                }
            }
            else
            {
                if (!String.IsNullOrEmpty(containerStatus))
                {
                    hashKind = AvailableDataForQuantity.ContainerStatusOnly;
                }
                else
                {
                    hashKind = AvailableDataForQuantity.NoContainerNoStatus;
                }
            }
            if (!qtyHashDic.ContainsKey(hashKind))
            {
                return;
            }
            hashKey = GetHashKey(hashKind, product, containerType, String.Empty, deliveryItemtype);
            if (qtyHashDic[hashKind].ContainsKey(hashKey))
            {
                qtyHashDic[hashKind].Remove(hashKey);
            }
        }

        /// <summary>
        /// Only the inner dictionaries are emptied, so enumerating the outer Keys does not modify
        /// the collection being enumerated.
        /// </summary>
        private void ClearHashes()
        {
            foreach (AvailableDataForQuantity hashKind in qtyHashDic.Keys)
            {
                qtyHashDic[hashKind].Clear();
            }
        }

        /// <summary>
        /// Any code other than the three move types maps to Service.
        /// </summary>
        private DeliveryItemType MapMoveType2DeliveryItemType(string moveType)
        {
            switch (moveType)
            {
                case moveTypeDeliver: return DeliveryItemType.AnyDeliver;
                case moveTypeReturn: return DeliveryItemType.AnyReturn;
                case moveTypeClaim: return DeliveryItemType.Claim;
                default: return DeliveryItemType.Service;
            }
        }

    }
}
