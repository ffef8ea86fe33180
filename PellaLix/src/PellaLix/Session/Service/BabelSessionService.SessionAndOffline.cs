/*
 * Manages the session lifecycle and container saving through SAP web-service functions, and falls
 * back to offline behaviour when session.BabelIsOnline is false. Open logs the user in, either
 * through Z_MCT_SOAP_START_SESSION or against the scanned offline ticket, and then fills
 * session.User, session.Plant, configuration, parameters, rejection reasons and stock; Close ends
 * the remote session. Every remote call goes through WasCall with a lambda that fills ref arrays.
 * Results come back both as res.ExceptionField and as BAPIRET2 messages, and in several methods
 * these messages are shown in dialogs and passed to HandleBrokenSession. The container methods
 * build single-element SAP structure arrays from an IContainer and write server-assigned IDs back
 * into the local objects.
 */
using Autofac;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BabelGlobalInterface.Interface;
using PellaLix.Session.Service.Extensions;
using PellaLix.Session.Util;
using IContainer = Vallalor.Babel.BO.IContainer;
using Vallalor.Babel.SAP;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Config;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Session;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using SapWas;

namespace PellaLix.Session.Service
{
    public partial class BabelSessionService : IBabelSessionService, IWasCallContext
    {
        /// <summary>
        /// Asks the server for offline container data by barcode and plant and returns at most one
        /// OfflineContainer, built from the first returned row. It returns null when the call
        /// fails, when a connection error occurs or when no rows come back. buKrs is passed only to
        /// the OfflineContainer constructor.
        /// </summary>
        public OfflineContainer GetOfflineContainer(string barcode, string plant, string buKrs, ZMCT_S_OFFLINE_CONTAINER[] containers = null)
        {
            OfflineContainer container = null;

            // The array is passed by ref into GetOfflineCount, so it must not be null; the service
            // call replaces it with the rows it finds.
            if (containers == null)
                containers = new ZMCT_S_OFFLINE_CONTAINER[0];

            try
            {
                // The lambda returns a dummy 0 with no messages because the real output arrives
                // through the ref array; only res.ExceptionField is checked afterwards.
                var res = this.WasCall<int>("Z_MCT_SOAP_GET_OFFLINE_CONT",
                    () => { sapWasGetService.GetOfflineCount(barcode, plant, ref containers); return (0, Array.Empty<BAPIRET2>()); },
                    false, false, _ => false, null, true);

                if (res.ExceptionField != null)
                {
                    // Connection errors stay silent so that an offline device gets no dialog.
                    // Other errors are logged and shown, and the dialog is waited on before null
                    // is returned.
                    if (!(res.ExceptionField is WasConnectionErrorException))
                    {
                        logger.Error(this, "Exception: Z_MCT_SOAP_GET_OFFLINE_CONT",
                            res.ExceptionField);
                        dialogService.QueueDialog(IDialogService.DialogType.Info_OK_Cancel, null, res.ExceptionField.Message)
                            .GetAwaiter().GetResult();
                    }

                    return null;
                }
            }
            catch (WasConnectionErrorException)
            {
                // A connection error thrown by WasCall itself is handled the same way as one
                // reported in ExceptionField.
                return null;
            }

            foreach (var containerData in containers)
            {
                // Only the first row is used because the loop breaks after one pass; with three
                // rows, the second and third are ignored.
                container = new OfflineContainer(containerData, buKrs);

                try
                {
                    // A missing product is tolerated: the container is still returned, only
                    // without product data.
                    BabelSessionServiceUtil.InitProduct(container, session, persistenceConnection, logger);
                }
                catch (ProductNotFoundException) { }

                break;
            }

            return container;
        }

        /// <summary>
        /// Reloads rejection reasons from the local persistence store, whereas Open takes them from
        /// the server.
        /// </summary>
        public void InitRejectionReasons()
        {
            var reject = persistenceConnection.LoadRejectionReason();
            InitRejectionReasons(reject);
        }

        /// <summary>
        /// Rebuilds session.Rejections from rows that each carry one reason text in one language.
        /// Rows with the same AUGRU collapse into one Rejection: rows (A, EN), (A, DE) and (B, EN)
        /// give two entries, with A holding two descriptions and B holding one. The session list is
        /// cleared first, so earlier entries are replaced rather than merged.
        /// </summary>
        private void InitRejectionReasons(List<ZMCT_S_REJECTION> reject)
        {
            session.Rejections.Clear();
            Dictionary<string, Rejection> rejections = new Dictionary<string, Rejection>();

            foreach (var rej in reject)
            {
                // The first row for a code creates the Rejection. The same instance goes into both
                // the lookup and the session list, so later AddDescription calls also appear in
                // the session.
                if (!rejections.ContainsKey(rej.AUGRU))
                {
                    rejections.Add(rej.AUGRU, new Rejection(rej));
                    session.Rejections.Add(rejections[rej.AUGRU]);
                }
                else
                {
                    rejections[rej.AUGRU].AddDescription(rej.LANGUAGE, rej.REASON);
                }
            }
        }

        /// <summary>
        /// Starts a new offline ticket owned by the current user and then runs the image backup.
        /// </summary>
        public void ResetOfflineTicket()
        {
            session.ScannedOfflineTicket = new OfflineTicket();
            session.ScannedOfflineTicket.User = session.User;
            imagesBackupManager.Value.Backup();
        }

        /// <summary>
        /// Logs a user in and fills the session. Online, the server call returns a session ID, SAP
        /// return messages and user alternatives; the messages decide which exception is thrown,
        /// and otherwise the first user alternative becomes session.User. Offline, the credentials
        /// are compared with the scanned offline ticket, and the method returns true from inside
        /// the try, so nothing after it runs. Non-fatal failures return false, while wrong
        /// credentials, plant or version problems and an already running session are thrown as
        /// exceptions.
        /// </summary>
        public bool Open(string userId, string encryptedPasswd, string passwd, string plant, string restartFlag, bool fromOffline)
        {
            // These arrays are ref parameters that the server fills. Starting them empty means the
            // checks below see zero length when nothing comes back.
            ZMCT_S_SOAP_USER_AUTH[] auths = new ZMCT_S_SOAP_USER_AUTH[0];
            BAPIRET2[] rets = new BAPIRET2[0];
            ZMCT_S_USER_ALTERNATIVE[] users = new ZMCT_S_USER_ALTERNATIVE[0];
            // Keeps the previous user's parameters while session.User is replaced during a login
            // from offline mode.
            List<Vallalor.Babel.BO.Parameter> offlineParameters = null;

            try
            {
                if (session.BabelIsOnline)
                {
                    try
                    {
                        // When fromOffline is true, the update component and version are sent as
                        // empty strings instead of the configured values.
                        var res = this.WasCall<string>("Z_MCT_SOAP_START_SESSION",
                            () => { return (sapWasSessionService.StartSessionAlter(fromOffline ? string.Empty : babelConfig.UpdateComponent,
                                encryptedPasswd, restartFlag, userId, "01", fromOffline ? string.Empty : babelConfig.Version, plant, ref auths, ref rets, ref users), Array.Empty<BAPIRET2>()); },
                            false, false, null, null, true);
                        
                        // A failed call shows the exception message, if there is one, and returns
                        // false without touching the session.
                        if (!res.Success)
                        {
                            if (res.ExceptionField != null)
                            {
                                Task.Run(() => dialogService.QueueDialog(IDialogService.DialogType.Info_OK_Cancel, null, res.ExceptionField.Message)).Wait();
                            }

                            return false;
                        }

                        session.SessionId = res.Value;
                    }
                    catch (WasConnectionErrorException)
                    {
                        return false;
                    }
                }
                else
                {
                    logger.Debug(this, $"Start: Offline Login (user {userId})");

                    // The offline login compares the plain password with the one kept on the
                    // offline ticket user; encryptedPasswd is not used on this path.
                    if (session.ScannedOfflineTicket.User.UserId.Equals(userId) && session.ScannedOfflineTicket.User.Password.Equals(passwd)) {
                            session.Plant = session.ScannedOfflineTicket.Plant;
                            session.User = session.ScannedOfflineTicket.User;
                            // The barcode formatting settings come from the ticket user's
                            // parameters, since server parameters are not loaded on this path.
                            session.BarcodeFormatter.TemporaryBarcodePrefix = session.ScannedOfflineTicket.User.GetParameterValue("TEMP_BC_PREFIX");
                            session.BarcodeFormatter.AddEanPrefix = session.ScannedOfflineTicket.User.ParameterActive("EAN_ADD_PREFIX");
                            // Offline stock is created with false, the same constructor argument
                            // that the online path derives from the AVAILABILITY_CHECK parameter.
                            session.Stock = new Vallalor.Babel.BO.Stock(false);
                            var lastSyncTime = persistenceConnection.GetLastSyncTimeStamp(session.ScannedOfflineTicket.User.CompanyCode);
                            if (lastSyncTime != null)
                            {
                                // The stored timestamp is a tick count. The device time is checked
                                // only when the last sync lies more than two months after the
                                // current clock, for example a sync stored three months ahead of
                                // DateTime.Now. CheckDeviceTime is waited on synchronously.
                                DateTime lastSyncTimeStamp = new DateTime(long.Parse(lastSyncTime.TimeStamp));
                                if (lastSyncTimeStamp.Ticks > DateTime.Now.AddMonths(2).Ticks)
                                {
                                    babelTimer.Value.CheckDeviceTime(lastSyncTimeStamp).GetAwaiter().GetResult();
                                }
                            }

                            logger.Debug(this, $"End: Offline Login");
                            return true;
                        }
                    else
                    {
                        // Wrong offline credentials show a dialog and throw, and the catch below
                        // lets this exception through unchanged.
                        Task.Run(() => dialogService.QueueDialog(IDialogService.DialogType.Info_OK_Cancel, null, manager.GetString("ERROR_WRONG_PASSWD"))).Wait();
                        throw new WrongUsernamePasswdException();
                    }
                }
            }
            catch (WrongUsernamePasswdException)
            {
                // Credential and clock exceptions pass through to the caller. Every other
                // exception, including those from the offline path, becomes a dialog and a false
                // result.
                throw;
            }
            catch (SystemDateTimeException ct)
            {
                throw ct;
            }
            catch (Exception e)
            {
                Task.Run(() => dialogService.QueueDialog(IDialogService.DialogType.Info_OK_Cancel, null, e.Message)).Wait();
                return false;
            }

            // Any return message counts as a failed login. Only the first message is inspected,
            // and it selects the exception; a message that matches none of the listed cases is
            // reported as a wrong password.
            if (rets.Length > 0)
            {
                ReturnParam ret = new ReturnParam(rets[0], manager);
                if (ret.HasError(ErrorType.UserAlreadyRunsASession, "ZMCT_MESSAGE"))
                {
                    throw new UserAlreadyRunsASession(ret.Message + manager.GetString("SESSION_RESTART"));
                }
                else if (ret.HasError(ErrorType.SessionNotExists, "ZMCT_MESSAGE"))
                {
                    Task.Run(() => dialogService.QueueDialog(IDialogService.DialogType.Info_OK_Cancel, null, ret.Message)).Wait();
                    throw new InvalidVersionException();
                }
                else if (ret.HasError(ErrorType.InvalidUserPlant, "AG") || ret.HasError(ErrorType.LoginToPlantNotAllowed, "ZMCT_MESSAGE"))
                {
                    Task.Run(() => dialogService.QueueDialog(IDialogService.DialogType.Info_OK_Cancel, null, ret.Message)).Wait();
                    throw new InvalidUserPlantException();
                }
                else
                {
                    Task.Run(() => dialogService.QueueDialog(IDialogService.DialogType.Info_OK_Cancel, null, manager.GetString("ERROR_WRONG_PASSWD"))).Wait();
                    throw new WrongUsernamePasswdException();
                }
                
            }
            else if (users.Length > 0)
            {
                // The old parameter list is captured before session.User is replaced, because the
                // new User is built only from the server's user alternative and authorizations.
                if (fromOffline)
                {
                    offlineParameters = session.User.Parameter;
                }

                // Only the first alternative user is used. The password is stored on it, and the
                // ticket user is set to the same object, which is what the offline branch above
                // compares against.
                session.User = new User(users[0], auths);
                session.User.Password = passwd;
                session.ScannedOfflineTicket.User = session.User;
            }
            else
            {
                // No messages and no users means the server returned nothing usable.
                return false;
            }

            session.ScannedOfflineTicket.User = session.User;
            // An empty FillStation leaves FillingStation null instead of looking one up.
            session.User.FillingStation = session.User.FillStation.Equals(string.Empty) ? null : GetFillingStation(session.User.FillStation, false, true, true);
            session.User.Plant = GetPlant(session.User.Werks);

            // The requested plant is used only when it is not empty and the user is allowed the
            // LoginToOtherPlant transaction. Otherwise the user's own plant is used, whatever was
            // passed in.
            if (!plant.Equals(string.Empty) && session.User.Credentials.IsValidTransaction(Vallalor.Babel.Transaction.Transactions.LoginToOtherPlant))
            {
                session.Plant = GetPlant(plant);
            }
            else
            {
                session.Plant = session.User.Plant;
            }

            // Either lookup can return null, and a session without a plant is rejected.
            if (session.Plant == null)
            {
                throw new InvalidUserPlantException();
            }

            if (!fromOffline)
            {
                try
                {

                    // Server-side setup runs only for a normal login. A connection error anywhere
                    // in it makes the login return false, even though session.SessionId was
                    // already set by the start call.
                    BabelSessionServiceUtil.InitConfig(sapWasGetService, session, logger, dialogService);
                    BabelSessionServiceUtil.InitParams(sapWasGetService, session, logger, dialogService, manager, navigator);
                    ZMCT_S_REJECTION[] reject = BabelSessionServiceUtil.InitOrderReasons(sapWasGetService, session, dialogService, logger, manager, navigator);
                    // A null or empty result keeps the existing session.Rejections instead of
                    // clearing it.
                    if (reject != null && reject.Length > 0)
                        InitRejectionReasons(reject.ToList());
                    InitPlantList();
                }
                catch (WasConnectionErrorException)
                {
                    return false;
                }
            }
            else
            {
                // After a login from offline mode, the saved parameters are added back to the new
                // user instead of being loaded from the server.
                foreach (Vallalor.Babel.BO.Parameter parameter in offlineParameters)
                    session.User.AddParameter(parameter);
            }

            // Hide local items based on parameters.
            if (session.BabelIsOnline)
            {
                // Only online logins get a stock whose availability checking follows the
                // AVAILABILITY_CHECK parameter.
                session.Stock = new Vallalor.Babel.BO.Stock(session.User.ParameterActive("AVAILABILITY_CHECK"));
            }

            return true;
        }

        /// <summary>
        /// Ends the server session only when online and a session ID exists; otherwise it does
        /// nothing. Connection errors are ignored, whether reported in ExceptionField or thrown,
        /// while other errors are logged and shown in a dialog that is waited on. The session ID is
        /// not cleared here.
        /// </summary>
        public void Close()
        {
            if (!session.BabelIsOnline || string.IsNullOrEmpty(session.SessionId))
                return;

            try
            {
                var res = this.WasCall<int>("Z_MCT_SOAP_END_SESSION",
                    () => { sapWasSessionService.EndSession(session.SessionId); return (0, Array.Empty<BAPIRET2>()); },
                    false, false, _ => false, null, true);
                if (res.ExceptionField != null && !(res.ExceptionField is WasConnectionErrorException))
                {
                    logger.Error(this, "Exception: Z_MCT_SOAP_END_SESSION",
                        res.ExceptionField);
                    dialogService.QueueDialog(IDialogService.DialogType.Info_OK_Cancel, null, res.ExceptionField.Message)
                    .GetAwaiter().GetResult();
                }
            }
            catch (WasConnectionErrorException)
            {
                
            }
            catch (Exception e)
            {
                logger.Error(this, "Exception: Z_MCT_SOAP_END_SESSION",
                    e);
                dialogService.QueueDialog(IDialogService.DialogType.Info_OK_Cancel, null, e.Message)
                    .GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// Asks the server to run a timeout test with the given wait time and ERP flag. Call errors
        /// are only logged, returned messages are shown, and a closing summary dialog is always
        /// shown. The summary reports waitForErp as True whenever it is not empty, so "X" gives
        /// "Wait for ERP: True".
        /// </summary>
        public void CheckServerTimeout(string waitForErp, decimal secondsToWait)
        {
            BAPIRET2[] rets = Array.Empty<BAPIRET2>();

            try
            {
                var res = this.WasCall<int>("Z_MCT_SOAP_CHECK_SERVERTIMEOUT",
                    () => { sapWasSessionService.CheckTimeout(secondsToWait, waitForErp, ref rets); return (0, Array.Empty<BAPIRET2>()); },
                    false, false, _ => false, null, true);
                if (res.ExceptionField != null)
                {
                    logger.Error(this, "Exception: Z_MCT_SOAP_CHECK_SERVERTIMEOUT", res.ExceptionField);
                }
            }
            catch (Exception e)
            {
                logger.Error(this, "Exception: Z_MCT_SOAP_CHECK_SERVERTIMEOUT", e);
            }

            if (rets != null && rets.Length > 0)
                dialogService.QueueDialog(IDialogService.DialogType.Info_OK_Cancel, null,
                    StringUtil.FormatMessages(rets)).GetAwaiter().GetResult();

            dialogService.QueueDialog(IDialogService.DialogType.Info_OK_Cancel, null,
                "Server timeout check done.\nWait for ERP: " + !waitForErp.Equals(string.Empty) +
                    "\nSeconds to wait: " + secondsToWait).GetAwaiter().GetResult();
        }

        /// <summary>
        /// Sends the filling counter for the given containers, identified by barcode and container
        /// ID in a parallel array of the same length. Dialogs are started with Task.Run and not
        /// awaited, so the method can return before the user dismisses them. Returned messages are
        /// shown, and the first one is passed to HandleBrokenSession.
        /// </summary>
        public void SetFillingCounter(List<IBatchable> containers, int counter)
        {
            ZMCT_S_CONT_IDENTIFICATION[] ident = new ZMCT_S_CONT_IDENTIFICATION[containers.Count];
            BAPIRET2[] rets = Array.Empty<BAPIRET2>();
            int i;

            i = 0;
            foreach (IBatchable container in containers)
            {
                ident[i] = new ZMCT_S_CONT_IDENTIFICATION();
                ident[i].BARCODE = container.Barcode;
                ident[i].CONTAINERID = container.ContainerId;
                i++;
            }

            try
            {
                // This is the only WasCall in this class whose last argument is false.
                var res = this.WasCall<int>("Z_MCT_SOAP_SET_FILL_COUNTER",
                    () => { sapWasGetService.GetFillCounter(counter, session.SessionId, ref ident, ref rets); return (0, Array.Empty<BAPIRET2>()); },
                    false, false, _ => false, null, false);
                if (res.ExceptionField != null)
                {
                    if (!(res.ExceptionField is WasConnectionErrorException))
                    {
                        Task.Run(() => dialogService.QueueDialogSync(IDialogService.DialogType.Info_OK_Cancel, null,
                            res.ExceptionField.Message));
                    }

                    return;
                }
            }
            catch (Exception e)
            {
                if (!(e is WasConnectionErrorException))
                {
                    logger.Error(this, "Exception: Z_MCT_SOAP_SET_FILL_COUNTER", e);
                    Task.Run(() => dialogService.QueueDialogSync(IDialogService.DialogType.Info_OK_Cancel, null,
                        e.Message));
                }
                return;
            }

            if (rets != null && rets.Length > 0)
            {
                Task.Run(() => dialogService.QueueDialogSync(IDialogService.DialogType.Info_OK_Cancel, null,
                    StringUtil.FormatMessages(rets)));
                BabelSessionServiceUtil.HandleBrokenSession(new
                    ReturnParam(rets[0], manager), session.SessionId, logger, navigator);
            }
        }
        
        /// <summary>
        /// In offline mode this reports success without sending anything.
        /// </summary>
        public bool SaveContainer(IContainer container)
        {
            if (!session.BabelIsOnline)
                return true;
            else
                return SaveContainerOnline(container);
        }

        /// <summary>
        /// Sends one container and its sub-structures through Z_MCT_SOAP_SET_CONTAINERS. It returns
        /// false when the call fails or the server returns any message; on success, a new container
        /// receives the server-assigned ID. An ice bin whose content product is null keeps its
        /// batch data unless the ice bin is empty.
        /// </summary>
        public bool SaveContainerOnline(IContainer container)
        {
            // Every array is passed by ref and must exist, so the types that do not apply stay as
            // empty arrays rather than null.
            ZMCT_BUNDLEDATA[] bundles = new ZMCT_BUNDLEDATA[0];
            ZMCT_CYLINDDATA[] cylinder = new ZMCT_CYLINDDATA[0];
            ZMCT_PALLETDATA[] pallet = new ZMCT_PALLETDATA[0];
            ZMCT_ICEBINDATA[] iceBin = new ZMCT_ICEBINDATA[0];
            ZMCT_CONTAINDATA[] containers = new ZMCT_CONTAINDATA[1];
            ZMCT_S_CONCONTENT_BC[] content = new ZMCT_S_CONCONTENT_BC[0];
            ZMCT_S_CONT_IDENTIFICATION[] ident = new ZMCT_S_CONT_IDENTIFICATION[1];
            BAPIRET2[] ret = new BAPIRET2[0];
            int i;

            // A non-empty ContainerId means the container already exists on the server, so the
            // change date, user and type are stamped before sending.
            if (container.ContainerId != string.Empty)
            {
                // Change modification info
                container.AeDat = DateTime.Now.Date.ToString("dd.MM.yyyy");
                container.AeNam = session.User.UserId;
                container.AeType = "01";
            }

            // The order and item numbers are cleared for empty containers and for products that
            // are not configurable.
            if (container.IsEmpty || !container.FullProduct.IsConfigurable)
            {
                container.AufNr = string.Empty;
                container.PosNr = string.Empty;
            }

            // Remove batch number if container is not tracked by batches or split valuation.
            if (container is IBatchable)
            {
                // Ice bins can contain batchable containers.
                if (container.IsEmpty || (!(container is IceBin) && !container.FullProduct.IsBatchOrSplitValuation) ||
                    (container is IceBin && (container as IceBin).ContentProduct != null && !(container as IceBin).ContentProduct.IsBatchOrSplitValuation))
                {
                    (container as IBatchable).BatchNumber = string.Empty;
                    (container as IBatchable).BestBeforeDate = string.Empty;
                }
            }

            // Set basic container struct
            containers[0] = container.ContainerData;
            // The identification entry carries the current ID, which is empty for a new container.
            ident[0] = new ZMCT_S_CONT_IDENTIFICATION();
            ident[0].CONTAINERID = container.ContainerId;
            ident[0].BARCODE = container.Barcode;

            // Save subcontainers
            if (container is Bundle)
            {
                // Bundles and pallets also send their cylinders. The cylinder and content arrays
                // are parallel, and each content row links a cylinder barcode to the parent
                // barcode; a pallet with three cylinders sends one pallet row, three cylinder rows
                // and three content rows.
                bundles = new ZMCT_BUNDLEDATA[1];
                bundles[0] = (container as Bundle).BundleData;

                cylinder = new ZMCT_CYLINDDATA[(container as Bundle).Cylinder.Count];
                content = new ZMCT_S_CONCONTENT_BC[(container as Bundle).Cylinder.Count];

                for (i = 0; i < (container as Bundle).Cylinder.Count; i++)
                {
                    cylinder[i] = (container as Bundle).Cylinder[i].CylinderData;
                    content[i] = new ZMCT_S_CONCONTENT_BC();
                    content[i].BARCODE_SUB = (container as Bundle).Cylinder[i].Barcode;
                    content[i].BARCODE_SUPER = (container as Bundle).Barcode;
                }
            }
            else if (container is Cylinder)
            {
                // A single cylinder sends only its own row and no content links.
                cylinder = new ZMCT_CYLINDDATA[1];
                cylinder[0] = (container as Cylinder).CylinderData;
            }
            else if (container is Pallet)
            {
                pallet = new ZMCT_PALLETDATA[1];
                pallet[0] = (container as Pallet).PalletData;

                cylinder = new ZMCT_CYLINDDATA[(container as Pallet).Cylinder.Count];
                content = new ZMCT_S_CONCONTENT_BC[(container as Pallet).Cylinder.Count];

                for (i = 0; i < (container as Pallet).Cylinder.Count; i++)
                {
                    cylinder[i] = (container as Pallet).Cylinder[i].CylinderData;
                    content[i] = new ZMCT_S_CONCONTENT_BC();
                    content[i].BARCODE_SUB = (container as Pallet).Cylinder[i].Barcode;
                    content[i].BARCODE_SUPER = (container as Pallet).Barcode;
                }
            }
            else if (container is IceBin)
            {
                // An ice bin sends only its own row, with no cylinder or content rows.
                iceBin = new ZMCT_ICEBINDATA[1];
                iceBin[0] = (container as IceBin).IceBinData;
            }
            logger.Debug(this, "Z_MCT_SOAP_SET_CONTAINERS (Barcode: " + container.Barcode + ")");
            // containers is passed by ref, and the server's copy supplies the new CONTAINERID that
            // is read after a successful call.
            var res = this.WasCall<int>("Z_MCT_SOAP_SET_CONTAINERS",
                () => { sapWasSetService.SetContainers(session.SessionId, ref bundles,
                    ref content, ref containers, ref ident, ref cylinder, ref iceBin, ref pallet, ref ret); return (0, Array.Empty<BAPIRET2>()); },
                false, false, null, null, true);
            // On call failure the dialog is started without waiting, and false is returned with
            // the container unchanged apart from the fields stamped above.
            if (!res.Success)
            {
                if (res.ExceptionField != null)
                {
                    Task.Run(() => dialogService.QueueDialogSync(IDialogService.DialogType.Info_OK_Cancel, null,
                        res.ExceptionField.Message));
                }

                return false;
            }

            // Any returned message is treated as failure, and the first one is checked for a
            // broken session. This dialog is queued without waiting.
            if (ret != null && ret.Length > 0)
            {
                dialogService.QueueDialog(IDialogService.DialogType.Info_OK_Cancel, null,
                    StringUtil.FormatMessages(ret));
                BabelSessionServiceUtil.HandleBrokenSession(new
                    ReturnParam(ret[0], manager), this.session.SessionId, this.logger, this.navigator);
                return false;
            }
            else
            {
                // Only a new container takes the ID from the returned structure. The ID is copied
                // both to the container and to its type-specific data, so later saves send the
                // same ID in every structure.
                if (container.ContainerId.Equals(string.Empty))
                {
                    container.ContainerId = containers[0].CONTAINERID;

                    if (container is Cylinder)
                    {
                        (container as Cylinder).CylinderData.CONTAINERID = containers[0].CONTAINERID;
                    }
                    else if (container is Bundle)
                    {
                        (container as Bundle).BundleData.CONTAINERID = containers[0].CONTAINERID;
                    }
                    else if (container is Pallet)
                    {
                        (container as Pallet).PalletData.CONTAINERID = containers[0].CONTAINERID;
                    }
                    else if (container is IceBin)
                    {
                        (container as IceBin).IceBinData.CONTAINERID = containers[0].CONTAINERID;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Behaves like UpdateContainer with noDeaggregation set to false, so pallet and cylinder
        /// links are removed after a successful correction.
        /// </summary>
        public bool UpdateContainer(IContainer container)
        { 
            return this.UpdateContainer(container, false);
        }

        public bool UpdateContainer(IContainer container, bool noDeaggregation)
        {
            // With SEPARATE_UNKNOWN_CONTAINER active, a container flagged "X" is only marked "M"
            // and reported as saved; nothing is sent to the server.
            if (this.session.User.ParameterActive("SEPARATE_UNKNOWN_CONTAINER") && container.CheckResult.TempBarcodeFlag.Equals("X"))
            {
                container.CheckResult.TempBarcodeFlag = "M"; // modified
                return true;
            }

            ZMCT_CONTAINDATA[] containers = new ZMCT_CONTAINDATA[1];
            BAPIRET2[] ret = new BAPIRET2[0];
            ZMCT_S_CONT_IDENTIFICATION[] ident = new ZMCT_S_CONT_IDENTIFICATION[1];

            if (container.ContainerId != string.Empty)
            {
                // Change modification info
                container.AeDat = DateTime.Now.Date.ToString("dd.MM.yyyy");
                container.AeNam = session.User.UserId;
                container.AeType = "01";
            }

            // Save containers
            containers[0] = container.ContainerData;

            // Save identificators
            ident[0] = new ZMCT_S_CONT_IDENTIFICATION();
            ident[0].CONTAINERID = container.ContainerId;
            ident[0].BARCODE = container.Barcode;

            logger.Debug(this, "Z_MCT_SOAP_CORRECT_CONTAINERS (Barcode " +
                            container.Barcode + ")");
            // noDeaggregation is sent as "X" when true and as an empty string otherwise. Only the
            // main container structure is sent, without any sub-container arrays.
            var res = this.WasCall<int>("Z_MCT_SOAP_CORRECT_CONTAINERS",
                () => { sapWasGetService.CorrectContainers(noDeaggregation ? "X" : string.Empty, session.SessionId, ref containers, ref ident,
                            ref ret); return (0, Array.Empty<BAPIRET2>()); },
                false, false, null, null, true);
            if (!res.Success)
            {
                if (res.ExceptionField != null)
                {
                    Task.Run(() => dialogService.QueueDialogSync(IDialogService.DialogType.Info_OK_Cancel, null,
                        res.ExceptionField.Message));
                }

                return false;
            }

            // Any returned message counts as failure and leaves the local pallet and cylinder
            // links untouched.
            if (ret != null && ret.Length > 0)
            {
                Task.Run(() => dialogService.QueueDialogSync(IDialogService.DialogType.Info_OK_Cancel, null,
                    StringUtil.FormatMessages(ret)));
                BabelSessionServiceUtil.HandleBrokenSession(new
                    ReturnParam(ret[0], manager), this.session.SessionId, this.logger, this.navigator);
                return false;
            }
            else
            { 
                // After a successful correction, the local objects are brought in line with the
                // server. A pallet drops all its cylinders and clears each cylinder's back
                // reference, and a cylinder on a pallet is removed from that pallet's list and
                // unlinked.
                if (!noDeaggregation)
                {
                    // Remove pallet/cylinder information and update object
                    if (container is Pallet)
                    {
                        foreach (Cylinder cylinder in (container as Pallet).Cylinder)
                        {
                            cylinder.Pallet = null;
                        }
                        (container as Pallet).Cylinder.Clear();
                    }

                    if (container is Cylinder && (container as Cylinder).Pallet != null)
                    {
                        (container as Cylinder).Pallet.Cylinder.Remove(container as Cylinder);
                        (container as Cylinder).Pallet = null;
                    }
                }
            }
            return true;
        }
    }
}
