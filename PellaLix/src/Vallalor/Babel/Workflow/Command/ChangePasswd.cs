using Vallalor.Babel.Workflow.Operation;

// Namespace for object specific commands.
namespace Vallalor.Babel.Workflow.Command
{
    /// <summary>
    /// Command, um das Passwort eines Benutzers zu aendern.
    /// </summary>
    public class ChangePasswd : ICommand
    {
        /// <summary>
        /// Operation
        /// </summary>
        private ChangePasswdOperation operation;

        /// <summary>
        /// Passwd
        /// </summary>
        private string passwd;

        /// <summary>
        /// MatchingPasswd
        /// </summary>
        private string matchingPasswd;

        /// <summary>
        /// User
        /// </summary>
        private string user;

        /// <summary>
        /// Konstruktor. Setzt Operation, User, Passwd und MatchingPasswd.
        /// </summary>
        /// <param name="operation">Operation</param>
        /// <param name="passwd">Passwd</param>
        /// <param name="matchingPasswd">MatchingPasswd</param>
        public ChangePasswd(ChangePasswdOperation operation, string user, string passwd, string matchingPasswd)
        {
            this.operation = operation;
            this.passwd = passwd;
            this.matchingPasswd = matchingPasswd;
            // The constructor order is user, password, repeated password, and Operate expects the
            // same order.
            this.user = user;
        }

        /// <summary>
        /// Fuehrt den Command aus.
        /// </summary>
        public void Execute()
        {
            // Both password strings are passed on unchanged. This command does not compare them;
            // the operation does.
            operation.Operate(user, passwd, matchingPasswd);
        }
    }
}
