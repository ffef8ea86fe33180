/*
 * Checks a new password and hands it to the session service together with a Base64-encoded MD5
 * digest of its UTF-8 bytes. The checks run in this order: the two entries must match, the
 * password must not be empty, it must not be an initial password, and it must not equal the user
 * name. Each failure shows an error dialog and throws its own exception.
 */
using System;
using System.Security.Cryptography;
using System.Text;
using BabelGlobalInterface.Interface;
using PellaLix.Session;
using PellaLix.Session.Service;
using Vallalor.Babel.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation.Exceptions;

namespace Vallalor.Babel.Workflow.Operation
{
    public class ChangePasswdOperation
    {
        private IBabelResourceManager manager;
        private IDialogService dialog;
        private ISession session;
        private IBabelSessionService sessionService;

        public ChangePasswdOperation(IBabelResourceManager manager, IDialogService dialog, ISession session, IBabelSessionService sessionService)
        {
            this.manager = manager;
            this.dialog = dialog;
            this.session = session;
            this.sessionService = sessionService;
        }

        public void Operate(string user, string passwd, string matchingPasswd)
        {
            // Because the match check comes first, an empty entry paired with a non-empty one is
            // reported as a mismatch, not as empty.
            if (!passwd.Equals(matchingPasswd))
            {
                dialog.QueueDialog(IDialogService.DialogType.Error, null, manager.GetString("CHANGEPASSWD_PASSWD_NOT_MATCH"), null, null).GetAwaiter().GetResult();
                throw new PasswordNotMatchingException();
            }
            if (passwd.Equals(String.Empty))
            {
                dialog.QueueDialog(IDialogService.DialogType.Error, null, manager.GetString("CHANGEPASSWD_PASSWD_EMPTY"), null, null).GetAwaiter().GetResult();
                throw new EmptyPasswdException();
            }
            // User.PasswordIsInitial decides which passwords count as initial.
            if (User.PasswordIsInitial(passwd))
            {
                dialog.QueueDialog(IDialogService.DialogType.Error, null, manager.GetString("CHANGEPASSWD_INITIAL_PASSWD"), null, null).GetAwaiter().GetResult();
                throw new InitialPasswdException();
            }
            if (passwd.Equals(user))
            {
                dialog.QueueDialog(IDialogService.DialogType.Error, null, manager.GetString("CHANGEPASSWD_BAD_PASSWD"), null, null).GetAwaiter().GetResult();
                throw new BadPasswordException();
            }

            // passwd zweimal identisch, UserPasswd setzen: 
            MD5CryptoServiceProvider md5CryptoService = new MD5CryptoServiceProvider();

            // The 16-byte MD5 digest becomes a 24-character Base64 string, which is passed along
            // with the plain password.
            byte[] inputBytes = Encoding.UTF8.GetBytes(passwd);
            string b64string = Convert.ToBase64String(md5CryptoService.ComputeHash(inputBytes));
            sessionService.SetUserPasswd(b64string, passwd);
        }
    }
}
