/*
 * Completes a login. The entered password is hashed with MD5 and Base64-encoded, and a session is
 * opened through the session service. If the user already runs a session, the user is asked
 * whether to open anyway, and a second Open call then passes "X" instead of an empty string. After
 * a successful open, an online session flags an initial password for change and updates products
 * unless the login comes from offline mode, while an offline session rereads its product hashes.
 * The company's extra service products are then sorted into the session's offline and online
 * collections. Failures surface as WrongUsernamePasswdException or ProductUpdateFailedException,
 * or as an error dialog followed by application exit.
 */
using System.Threading.Tasks;
using System.Net;
using Vallalor.Babel.BO;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Workflow.Helper.PO;
using PellaLix.Session.Service;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Interface;
using BabelGlobalInterface.Interface;
using PellaLix.Session;
using System.Security.Cryptography;
using System.Text;
using System.Collections.Generic;
using System;
using System.Threading;

namespace Vallalor.Babel.Workflow.Operation;

//---------------------------------------------------------------------
public sealed class LoginOkOperation
{
    private readonly IPersistenceConnection persistenceConnection;
    private readonly IBabelResourceManager manager;
    private readonly IDialogService dialog;
    private readonly ISession session;
    private readonly IBabelSessionService sessionService;
    private readonly INavigator navigator;

    public LoginOkOperation(
        IPersistenceConnection persistenceConnection,
        IBabelResourceManager manager,
        IDialogService dialog,
        ISession session,
        IBabelSessionService sessionService,
        INavigator navigator
    )
    {
        this.persistenceConnection = persistenceConnection;
        this.manager = manager;
        this.dialog = dialog;
        this.session = session;
        this.sessionService = sessionService;
        this.navigator = navigator;
    }

    //-----------------------------------------------------------------
    public void Operate(PoLoginOk poLoginOk)
    {
        // Stays false unless an Open call returns true; the check after the try decides on it
        // whether WrongUsernamePasswdException is thrown.
        bool openResult = false;
        string encryptedPasswd = string.Empty;
        try
        {
            MD5CryptoServiceProvider md5Provider = new MD5CryptoServiceProvider();
            byte[] plainTextBytes = Encoding.UTF8.GetBytes(poLoginOk.Passwd);
            byte[] hashedBytes = md5Provider.ComputeHash(plainTextBytes);
            // Open receives both the Base64 MD5 hash and the plain password.
            encryptedPasswd = Convert.ToBase64String(hashedBytes);
            // Do NOT log the password or the encrypted password
            openResult = sessionService.Open(poLoginOk.Username, encryptedPasswd, poLoginOk.Passwd, poLoginOk.Plant, string.Empty, poLoginOk.FromOffline);

            // Babel-7591
            // Für den Fall, dass der Nutzer auf einem anderen Endgerät angemeldet ist,
            // soll die Frage gestellt werden, ob er die anderen Sitzungen beenden möchte.
        }
        catch (UserAlreadyRunsASession uars)
        {
            // Exception muss von Task Run geworfen werden, da sie sonst von Navigation Service als PageException behandelt wird
            Exception localException = null;
            // Signalled by either button callback, or by the catch around the dialog call; the
            // current thread waits on it.
            ManualResetEvent mre = new ManualResetEvent(false);
            try
            {
                localException = null;
                // The dialog runs on a thread-pool task while this thread blocks on the event, and
                // any failure is carried back in localException.
                Task.Run(() =>
               {
                   try
                   {
                       dialog.QueueDialogSync(
                           IDialogService.DialogType.QUESTION,
                           IDialogService.DialogButtons.OKCANCEL,
                           null,
                           uars.Message,
                           null,
                           new Func<Task>[] {
                                   async () =>
                                   {
                                       //Superlogin
                                       openResult = ValidateAndOpenSession(poLoginOk, encryptedPasswd);
                                       // On the first button the session is opened again through
                                       // ValidateAndOpenSession, and its result overwrites
                                       // openResult before the event releases the waiting thread.
                                       await Task.CompletedTask;

                                       mre.Set();
                                   },
                                   async () =>
                                   {
                                       //rejectet
                                       localException = new WrongUsernamePasswdException();
                                       // The other button stores a rejection, which the waiting
                                       // thread rethrows as a wrong username or password.
                                       await Task.CompletedTask;

                                       mre.Set();
                                   }
                           },
                           false
                       );
                   }
                   catch (Exception ex)
                   {
                       localException = ex;
                       mre.Set();
                   }
               });
                // Waits with no timeout; an exception stored by a callback or by the catch is
                // rethrown here on the calling thread.
                mre.WaitOne();
                if (localException != null)
                {
                    throw localException;
                }
            }
            finally
            {
                mre?.Dispose();
            }
        }
        catch (WebException)
        {
            // Exit returns at its first await, so Operate goes on to the openResult check below
            // with openResult still false.
            Exit(manager.GetString("ERROR_WEBSERVICE"));
        }
        catch (SystemDateTimeException)
        {
            throw;
        }

        if (!openResult)
        {
            throw new WrongUsernamePasswdException();
        }
        if (session.BabelIsOnline)
        {
            // This check runs only online: an initial password sets ChangePasswd on the input
            // object for the caller to act on.
            if (User.PasswordIsInitial(poLoginOk.Passwd))
            {
                poLoginOk.ChangePasswd = true;
            }
            // Logins coming from offline mode skip the product update. When the update fails, the
            // error dialog is awaited on a pool thread before ProductUpdateFailedException is
            // thrown.
            if (!poLoginOk.FromOffline && !sessionService.UpdateProducts(poLoginOk.ReloadProducts))
            {
                Task.Run(() =>
                    {
                        return dialog.QueueDialog(
                            IDialogService.DialogType.ERROR,
                            manager.GetString("ERROR_PRODUCT_UPDATE")
                        );
                    }).Wait();
                throw new ProductUpdateFailedException();
            }
        }
        else
        {
            // Offline, the user's product mapper rereads its hashes in place of the product
            // update.
            session.User.ProductMapper.RereadHashes();
        }

        // Service products are reloaded when the session is offline or the login is not from
        // offline mode; only an online login coming from offline mode keeps the existing
        // collections.
        if (!session.BabelIsOnline || !poLoginOk.FromOffline)
        {
            List<AvailableExtraService> services = persistenceConnection.GetServiceProducts(session.User.CompanyCode);
            // Both collections are cleared first, so a repeated login does not keep entries from
            // an earlier run; online services are keyed by product number.
            session.OfflineExtraServices.Clear();
            session.OnlineExtraServices.Clear();
            foreach (AvailableExtraService v in services)
            {
                if (v.IsOfflineService)
                {
                    session.OfflineExtraServices.Add(v);
                }
                else
                {
                    session.OnlineExtraServices.Add(v.ProductNumber, v);
                }
            }
        }
    }

    /// <summary>
    /// Reopens the session with "X" as the fifth argument. A false result closes the session
    /// service and throws WrongUsernamePasswdException, so this method returns only true.
    /// </summary>
    private bool ValidateAndOpenSession(PoLoginOk poLoginOk, string encryptedPasswd)
    {
        bool openResult;
        try
        {
            openResult = sessionService.Open(poLoginOk.Username, encryptedPasswd, poLoginOk.Passwd, poLoginOk.Plant, "X", poLoginOk.FromOffline);
        }
        catch (InvalidUserPlantException)
        {
            throw;
        }
        catch
        {
            throw;
        }

        //Da Username/Passwd schon getestet wurden
        //Probleme mit Babel7591 Option auslesen
        if (!openResult)
        {
            sessionService.Close();
            throw new WrongUsernamePasswdException();
        }
        return openResult;
    }

    /// <summary>
    /// Awaits the error dialog before exiting the application; because the method is async void,
    /// callers continue without waiting for it.
    /// </summary>
    private async void Exit(string message)
    {
        await dialog.QueueDialog(
            IDialogService.DialogType.ERROR,
            message
            );

        navigator.ExitApplication();
    }
}
