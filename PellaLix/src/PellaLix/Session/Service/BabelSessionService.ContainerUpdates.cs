/*
 * Sends container and inventory updates from the session to SAP web service operations and turns
 * each outcome into a bool, a string or an exception. Every method builds SAP structures from its
 * arguments and runs the service call through WasCall under an operation name. The call lambda
 * itself only returns a zero and an empty message array, so SAP's reply is read afterwards from
 * locals that the lambda writes. Failures are shown to the user through dialogs queued on a pool
 * thread. A non-empty BAPIRET2 array counts as an SAP-side error: it is shown, and its first entry
 * is passed to HandleBrokenSession together with the session's SessionId, logger and navigator.
 */
using Autofac;
using PellaLix.Session.Service.Extensions;
using PellaLix.Session.Util;
using IContainer = Vallalor.Babel.BO.IContainer;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Process;
using Vallalor.Babel.SAP;
using Vallalor.Babel.Session;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace PellaLix.Session.Service
{
    public partial class BabelSessionService : IBabelSessionService, IWasCallContext
    {
        /// <summary>
        /// Sets (persists) an inventory. The inventory can then be retrieved via TryGetInventory.
        /// </summary>
        /// <param name="inventory">Inventory to set.</param>
        /// <returns><code>true</code> if the inventory could be set, <code>false</code> if the inventory could not be set.</returns>
        public bool SetInventory(Inventory inventory)
        {
            // Create the unpicked containers
            var unpickedContainers = new List<SapWas.ZMCT_S_INVENTORYITEM>();
            // These arrays start empty and are reassigned before the call. resultInventoryArray
            // and resultContainerArray are passed by ref, so after the call they hold whatever the
            // service leaves in them.
            var resultInventoryArray = new SapWas.ZMCT_S_INVENTORYITEM[0];
            var pickedContainers = new List<SapWas.ZMCT_S_INVENTORYITEM_CONTAINER>();
            var resultContainerArray = new SapWas.ZMCT_S_INVENTORYITEM_CONTAINER[0];
            // messages is also passed by ref. After the call, its length alone decides whether SAP
            // reported anything.
            var messages = new SapWas.BAPIRET2[0];

            // Each item goes into at most one list. Items with any picked or incorrectly picked
            // container add container rows. The other items add their ItemData only when
            // QuantityActual is above zero, so an item with no picks and a QuantityActual of zero
            // is not sent at all.
            foreach (InventoryItem item in inventory.Items)
            {
                // Create picked containers
                if (item.PickedContainerCount > 0 || item.PickedIncorrectContainerCount > 0)
                {
                    // Example: PickedContainerCount 2 and PickedIncorrectContainerCount 1 give
                    // three container rows with the same PHYSINVENTORY and ITEM, two with
                    // MOVEMENTSTATUS "01" from this loop and one with "02" from the next.
                    for (int i = 0; i < item.PickedContainerCount; i++)
                    {
                        var c = item.GetPickedContainer(i);
                        var wasC = new SapWas.ZMCT_S_INVENTORYITEM_CONTAINER();
                        wasC.CONTAINERID = c.ContainerId;
                        wasC.PHYSINVENTORY = item.PhysInventory;
                        wasC.ITEM = item.ItemNumber;
                        wasC.MOVEMENTSTATUS = "01";
                        pickedContainers.Add(wasC);
                    }

                    for (int i = 0; i < item.PickedIncorrectContainerCount; i++)
                    {
                        IContainer c = item.GetIncorrectContainer(i);
                        var wasC = new SapWas.ZMCT_S_INVENTORYITEM_CONTAINER();
                        wasC.CONTAINERID = c.ContainerId;
                        wasC.PHYSINVENTORY = item.PhysInventory;
                        wasC.ITEM = item.ItemNumber;
                        // The error for the i-th incorrect container goes through Convert.ToSByte,
                        // which throws if the value does not fit -128 to 127. This method does not
                        // catch that.
                        wasC.ERRORCODE = Convert.ToSByte(item.GetIncorrectContainerError(i));
                        wasC.MOVEMENTSTATUS = "02";
                        pickedContainers.Add(wasC);
                    }
                }
                // Unpicked positions are pushed also on unpicked inventories, so QuantityActual can be checked
                else if (item.QuantityActual > 0)
                {
                    // The item's existing ItemData structure is sent unchanged, not built field by
                    // field like the container rows.
                    unpickedContainers.Add(item.ItemData);
                }
            }

            // Convert the Lists to arrays
            resultContainerArray = pickedContainers.ToArray();
            resultInventoryArray = unpickedContainers.ToArray();

            // The tuple returned by the lambda is not used. The outcome comes from res and from
            // the arrays the service writes through ref.
            WasCallResult<int> res = this.WasCall(opName: "Z_MCT_SOAP_SET_INVENTORY",
                call: () =>
                {
                    // Fiscal year, inventory number and storage location identify the inventory.
                    // Both the unpicked items and the container rows go in this one request.
                    sapWasSetService.SetInventory(inventory.FiscalYear, inventory.Number, inventory.StorageLocation, session.SessionId, ref resultInventoryArray, ref resultContainerArray, ref messages);
                    return (0, Array.Empty<SapWas.BAPIRET2>());
                }, propagateConnectionException: false);

            // With propagateConnectionException: false, a failure shows a dialog here only when
            // ExceptionField is set. Otherwise it just returns false.
            if (!res.Success)
            {
                if (res.ExceptionField != null)
                {
                    // The dialog is queued on a pool thread, so this method returns without
                    // waiting for it to be shown or closed.
                    Task.Run(() =>
                    {
                        dialogService.QueueDialogSync(IDialogService.DialogType.Info, message: res.ExceptionField.Message, buttonTexts: null);
                    });
                }
                return false;
            }

            // Any SAP message is shown to the user. Unlike the other methods here, the result then
            // depends on HandleBrokenSession: false from it makes this method return false, and
            // true lets it report success despite the messages.
            if (messages.Length > 0)
            {
                Task.Run(() =>
                {
                    dialogService.QueueDialogSync(IDialogService.DialogType.Info, message: StringUtil.FormatMessages(messages), buttonTexts: null);
                });
                // Only the first message is wrapped in ReturnParam and checked. Later messages
                // appear only in the dialog text.
                if (!BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(messages[0], manager), session.SessionId, logger, navigator))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Completes the services of a set of containers. To do so, the identification and the services of the containers are retrieved and send to SAP to handle it there.
        /// </summary>
        /// <param name="containerServices">A dispo process container with an additional list of services.</param>
        /// <returns><code>true</code> if all specified services could be assigned to the specified containers, <code>false</code> otherwise.</returns>
        public bool CompleteContainerServices(ContainerServices containerServices, bool updateEntries)
        {
            // Both arrays below are sized from the input counts and filled in list order. An empty
            // Container or Services list therefore sends an empty array.
            var messages = new SapWas.BAPIRET2[0];
            var ident = new SapWas.ZMCT_S_CONT_IDENTIFICATION[containerServices.Container.Count];
            var matnr = new SapWas.ZMCT_S_MATNR[containerServices.Services.Count];

            // The same index i serves both loops and is reset to zero in between, so each array is
            // filled from position 0.
            int i = 0;
            foreach (ContainerListPosition c in containerServices.Container)
            {
                ident[i] = new SapWas.ZMCT_S_CONT_IDENTIFICATION();
                // Each container is identified to SAP by both its ContainerId and its Barcode.
                ident[i].CONTAINERID = c.Container.ContainerId;
                ident[i].BARCODE = c.Container.Barcode;
                i++;
            }
            i = 0;
            foreach (IService s in containerServices.Services)
            {
                matnr[i] = new SapWas.ZMCT_S_MATNR();
                // Each service is sent only as its DisplayedMaterialNumber in the MATNR field.
                matnr[i].MATNR = s.DisplayedMaterialNumber;
                i++;
            }

            WasCallResult<int> res = this.WasCall(opName: "Z_MCT_SOAP_ASSIGN_SERVICES",
                call: () =>
                {
                    // updateEntries becomes the SAP-style flag "X" when true and an empty string
                    // when false. delete and byPlant use the same convention below.
                    sapWasSessionService.AssignServices(session.SessionId, updateEntries ? "X" : string.Empty, ref ident, ref matnr, ref messages);
                    return (0, Array.Empty<SapWas.BAPIRET2>());
                }, propagateConnectionException: false);


            if (!res.Success)
            {
                if (res.ExceptionField != null)
                {
                    Task.Run(() =>
                    {
                        dialogService.QueueDialogSync(IDialogService.DialogType.Info, message: res.ExceptionField.Message, buttonTexts: null);
                    });
                }
                return false;
            }

            // Any SAP message makes the result false, whatever HandleBrokenSession returns. That
            // call is made only for its own handling of the session.
            if (messages.Length > 0)
            {
                Task.Run(() =>
                {
                    dialogService.QueueDialogSync(IDialogService.DialogType.Info, message: StringUtil.FormatMessages(messages), buttonTexts: null);
                });
                BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(messages[0], manager), session.SessionId, logger, navigator);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends one container message to SAP, or deletes it when delete is true, and copies back
        /// the message id the service returns.
        /// </summary>
        public bool SetContainerMessage(ContainerMessage message, bool delete)
        {
            var messages = new SapWas.BAPIRET2[0];
            // messageId stays empty unless the lambda runs and assigns the service's return value.
            string messageId = String.Empty;
            WasCallResult<int> res = this.WasCall(opName: "Z_MCT_SOAP_SET_CONTAINER_MSG",
                call: () =>
                {
                    messageId = sapWasSetService.SetContainerMasg(message.ContainerId, delete ? "X" : String.Empty, message.ExpiryDate, message.MessageNumber, message.MessageText, message.MessageType, session.SessionId, ref messages);
                    return (0, Array.Empty<SapWas.BAPIRET2>());
                }, propagateConnectionException: false);

            if (!res.Success)
            {
                if (res.ExceptionField != null)
                {
                    Task.Run(() =>
                    {
                        dialogService.QueueDialogSync(IDialogService.DialogType.Info, message: res.ExceptionField.Message, buttonTexts: null);
                    });
                }
                return false;
            }

            if (messages.Length > 0)
            {
                Task.Run(() =>
                {
                    dialogService.QueueDialogSync(IDialogService.DialogType.Info, message: StringUtil.FormatMessages(messages), buttonTexts: null);
                });
                BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(messages[0], manager), session.SessionId, logger, navigator);
                return false;
            }

            // Only a non-empty returned id overwrites message.MessageNumber. For example, a
            // returned "123" replaces the caller's number with "123", while an empty return leaves
            // the number the caller passed in.
            if (!messageId.Equals(String.Empty))
            {
                message.MessageNumber = messageId;
            }

            return true;
        }

        /// <summary>
        /// Writes service history for several containers in SAP against one clearing document and
        /// document type, with byPlant sent as a flag.
        /// </summary>
        public bool SetContainerServiceHist(List<IContainer> containers, string clearing_doc, string clearing_doctype, bool byPlant)
        {
            var messages = new SapWas.BAPIRET2[0];
            // Unlike SetTestingDate, each identification here carries the barcode as well as the
            // container id.
            var contIdent = new SapWas.ZMCT_S_CONT_IDENTIFICATION[containers.Count];
            for (int i = 0; i < containers.Count; i++)
            {
                contIdent[i] = new SapWas.ZMCT_S_CONT_IDENTIFICATION();
                contIdent[i].BARCODE = containers[i].Barcode;
                contIdent[i].CONTAINERID = containers[i].ContainerId;
            }

            // The Start and End debug entries bracket the SAP call. End is written only when no
            // exception field and no thrown exception ended the method early.
            logger.Debug(this, "Start: Z_MCT_SOAP_SET_CSERVICE_HIST", null, nameof(SetContainerServiceHist), 1325);
            try
            {
                // Failures are checked both through res.ExceptionField and through the surrounding
                // catch. Both paths treat WasConnectionErrorException the same way: no log, no
                // dialog, just false.
                WasCallResult<int> res = this.WasCall(opName: "Z_MCT_SOAP_SET_CSERVICE_HIST",
                    call: () =>
                    {
                        sapWasSetService.SetCServiceHist(byPlant ? "X" : String.Empty, clearing_doc, clearing_doctype, session.SessionId, ref contIdent, ref messages);
                        return (0, Array.Empty<SapWas.BAPIRET2>());
                    }, handleBrokenSession: false);

                // Only ExceptionField is checked, not res.Success. A result without an exception
                // field falls through to the message check.
                if (res.ExceptionField != null)
                {
                    if (!(res.ExceptionField is WasConnectionErrorException))
                    {
                        logger.Error(this, "Exception: Z_MCT_SOAP_SET_CSERVICE_HIST", res.ExceptionField, nameof(SetContainerServiceHist), 1352);
                        Task.Run(() =>
                        {
                            dialogService.QueueDialogSync(IDialogService.DialogType.Info, message: res.ExceptionField.Message, buttonTexts: null);
                        });
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any other exception is logged at Error level and shown, and every exception ends
                // with false.
                if (!(ex is WasConnectionErrorException))
                {
                    logger.Error(this, "Exception: Z_MCT_SOAP_SET_CSERVICE_HIST", ex, nameof(SetContainerServiceHist), 1362);
                    Task.Run(() =>
                    {
                        dialogService.QueueDialogSync(IDialogService.DialogType.Info, message: ex.Message, buttonTexts: null);
                    });
                }

                return false;
            }
            logger.Debug(this, "End:   Z_MCT_SOAP_SET_CSERVICE_HIST", null, nameof(SetContainerServiceHist), 1368);

            // SAP messages produce a dialog and a HandleBrokenSession check, and the method
            // returns false whatever that check says.
            if (messages.Length > 0)
            {
                Task.Run(() =>
                {
                    dialogService.QueueDialogSync(IDialogService.DialogType.Info, message: StringUtil.FormatMessages(messages), buttonTexts: null);
                });
                BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(messages[0], manager), session.SessionId, logger, navigator);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Links a temporary container's barcode to an existing container in SAP and returns the
        /// status string the service sends back. Every failure is signalled by throwing
        /// ActionAbortedException rather than by a return value.
        /// </summary>
        public string MapContainer(IContainer temporaryContainer, IContainer existingContainer)
        {
            var messages = new SapWas.BAPIRET2[0];
            // statusResult stays empty if the lambda never assigns it.
            string statusResult = String.Empty;
            try
            {
                WasCallResult<int> res = this.WasCall(opName: "Z_MCT_SOAP_MAP_CONTAINER",
                    call: () =>
                    {
                        // The temporary container contributes only its barcode. The existing
                        // container contributes its barcode and its ContainerId.
                        statusResult = sapWasMapService.MapContainer(temporaryContainer.Barcode, existingContainer.Barcode, existingContainer.ContainerId, session.SessionId, ref messages);
                        return (0, Array.Empty<SapWas.BAPIRET2>());
                    }, handleBrokenSession: false);

                if (res.ExceptionField != null)
                {
                    if (!(res.ExceptionField is WasConnectionErrorException))
                    {
                        logger.Error(this, "Exception: Z_MCT_SOAP_MAP_CONTAINER", res.ExceptionField, nameof(MapContainer), 1414);
                        Task.Run(() =>
                        {
                            dialogService.QueueDialogSync(IDialogService.DialogType.Info, message: res.ExceptionField.Message, buttonTexts: null);
                        });
                    }
                    // A non-connection exception field is logged at Error level and shown before
                    // the abort. A connection error only aborts.
                    throw new ActionAbortedException();
                }
            }
            catch (WasConnectionErrorException)
            {
                // A connection error thrown by the call aborts the action without a log entry or
                // dialog. C# requires this clause to come before the general Exception clause.
                throw new ActionAbortedException();
            }
            catch (Exception ex)
            {
                logger.Error(this, "Exception: Z_MCT_SOAP_MAP_CONTAINER", ex, nameof(MapContainer), 1426);
                Task.Run(() =>
                {
                    dialogService.QueueDialogSync(IDialogService.DialogType.Info, message: ex.Message, buttonTexts: null);
                });
                throw new ActionAbortedException();
            }

            // SAP messages also end in ActionAbortedException, thrown after the dialog is queued
            // and the session check has run.
            if (messages.Length > 0)
            {
                Task.Run(() =>
                {
                    dialogService.QueueDialogSync(IDialogService.DialogType.Info, message: StringUtil.FormatMessages(messages), buttonTexts: null);
                });
                BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(messages[0], manager), session.SessionId, logger, navigator);
                throw new ActionAbortedException();
            }

            return statusResult;
        }

        /// <summary>
        /// Asks SAP to map history for the container with containerID using tempBarcode. Any
        /// failure returns false, and errors are logged at Debug rather than Error level.
        /// </summary>
        public bool MapContainerHistory(string containerID, string tempBarcode)
        {
            var messages = new SapWas.BAPIRET2[0];
            try
            {
                WasCallResult<int> res = this.WasCall(opName: "Z_MCT_SOAP_MAP_HISTORY",
                    call: () =>
                    {
                        sapWasMapService.MapHistory(containerID, session.SessionId, tempBarcode, ref messages);
                        return (0, Array.Empty<SapWas.BAPIRET2>());
                    }, handleBrokenSession: false);

                // The exception-field path mirrors the catch below: connection errors give a
                // silent false, and other errors are logged and shown first.
                if (res.ExceptionField != null)
                {
                    if (!(res.ExceptionField is WasConnectionErrorException))
                    {
                        logger.Debug(this, "Exception: Z_MCT_SOAP_MAP_HISTORY", res.ExceptionField, nameof(MapContainerHistory), 1469);
                        Task.Run(() =>
                        {
                            dialogService.QueueDialogSync(IDialogService.DialogType.Info, message: res.ExceptionField.Message, buttonTexts: null);
                        });
                    }
                    return false;
                }
            }
            catch (WasConnectionErrorException)
            {
                // A connection error thrown by the call returns false with no log entry or dialog.
                return false;
            }
            catch (Exception ex)
            {
                logger.Debug(this, "Exception: Z_MCT_SOAP_MAP_HISTORY", ex, nameof(MapContainerHistory), 1481);
                Task.Run(() =>
                {
                    dialogService.QueueDialogSync(IDialogService.DialogType.Info, message: ex.Message, buttonTexts: null);
                });
                return false;
            }

            // As in the other methods, the first SAP message goes to HandleBrokenSession and the
            // result is false regardless of its outcome.
            if (messages.Length > 0)
            {
                Task.Run(() =>
                {
                    dialogService.QueueDialogSync(IDialogService.DialogType.Info, message: StringUtil.FormatMessages(messages), buttonTexts: null);
                });
                BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(messages[0], manager), session.SessionId, logger, navigator);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Assigns rfidTag to the container with containerId in SAP. Failures are handled as in
        /// MapContainerHistory, except that a single catch filters out connection errors itself.
        /// </summary>
        public bool SetRfidTag(string containerId, string rfidTag)
        {
            var messages = new SapWas.BAPIRET2[0];
            try
            {
                WasCallResult<int> res = this.WasCall(opName: "Z_MCT_SOAP_SET_RFID_TAG",
                    call: () =>
                    {
                        sapWasSetService.SetRfidTag(containerId, rfidTag, session.SessionId, ref messages);
                        return (0, Array.Empty<SapWas.BAPIRET2>());
                    }, handleBrokenSession: false);

                if (res.ExceptionField != null)
                {
                    if (!(res.ExceptionField is WasConnectionErrorException))
                    {
                        logger.Debug(this, "Exception: Z_MCT_SOAP_SET_RFID_TAG", res.ExceptionField, nameof(SetRfidTag), 1518);
                        Task.Run(() =>
                        {
                            dialogService.QueueDialogSync(IDialogService.DialogType.Info, message: res.ExceptionField.Message, buttonTexts: null);
                        });
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (!(ex is WasConnectionErrorException))
                {
                    logger.Debug(this, "Exception: Z_MCT_SOAP_SET_RFID_TAG", ex, nameof(SetRfidTag), 1528);
                    Task.Run(() =>
                    {
                        dialogService.QueueDialogSync(IDialogService.DialogType.Info, message: ex.Message, buttonTexts: null);
                    });
                }
                return false;
            }

            // Messages from SAP are shown and checked for a broken session, and the tag counts as
            // not set.
            if (messages.Length > 0)
            {
                Task.Run(() =>
                {
                    dialogService.QueueDialogSync(IDialogService.DialogType.Info, message: StringUtil.FormatMessages(messages), buttonTexts: null);
                });
                BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(messages[0], manager), session.SessionId, logger, navigator);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Sends one testingDate string for all given containers in a single request. The result is
        /// false on any exception or SAP message.
        /// </summary>
        public bool SetTestingDate(List<IContainer> containers, string testingDate)
        {
            var messages = new SapWas.BAPIRET2[0];
            // Only CONTAINERID is filled here. BARCODE is left unset, unlike in
            // SetContainerServiceHist.
            var contIdent = new SapWas.ZMCT_S_CONT_IDENTIFICATION[containers.Count];
            for (int i = 0; i < containers.Count; i++)
            {
                contIdent[i] = new SapWas.ZMCT_S_CONT_IDENTIFICATION();
                contIdent[i].CONTAINERID = containers[i].ContainerId;
            }

            try
            {
                WasCallResult<int> res = this.WasCall(opName: "Z_MCT_SOAP_SET_TESTING_DATE",
                    call: () =>
                    {
                        // testingDate is passed through as given. No parsing or format check
                        // happens in this method.
                        sapWasSetService.SetTestingData(testingDate, session.SessionId, ref contIdent, ref messages);
                        return (0, Array.Empty<SapWas.BAPIRET2>());
                    }, handleBrokenSession: false);

                if (res.ExceptionField != null)
                {
                    if (!(res.ExceptionField is WasConnectionErrorException))
                    {
                        logger.Debug(this, "Exception: Z_MCT_SOAP_SET_TESTING_DATE", res.ExceptionField, nameof(SetTestingDate), 1573);
                        Task.Run(() =>
                        {
                            dialogService.QueueDialogSync(IDialogService.DialogType.Info, message: res.ExceptionField.Message, buttonTexts: null);
                        });
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                if (!(ex is WasConnectionErrorException))
                {
                    logger.Debug(this, "Exception: Z_MCT_SOAP_SET_TESTING_DATE", ex, nameof(SetTestingDate), 1583);
                    Task.Run(() =>
                    {
                        dialogService.QueueDialogSync(IDialogService.DialogType.Info, message: ex.Message, buttonTexts: null);
                    });
                }
                return false;
            }

            // SAP messages are shown, the first one is checked by HandleBrokenSession, and the
            // method reports failure.
            if (messages.Length > 0)
            {
                Task.Run(() =>
                {
                    dialogService.QueueDialogSync(IDialogService.DialogType.Info, message: StringUtil.FormatMessages(messages), buttonTexts: null);
                });
                BabelSessionServiceUtil.HandleBrokenSession(new ReturnParam(messages[0], manager), session.SessionId, logger, navigator);
                return false;
            }
            return true;
        }
    }
}
