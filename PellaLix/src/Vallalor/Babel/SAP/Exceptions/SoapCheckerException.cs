/*
 * Wraps a SoapProcessCheckerResult in an exception whose text is looked up in the resource manager
 * by result. ResolveMessage is static because it runs inside the base constructor call and
 * supplies Exception.Message. SetMessage then puts the same text into the class's own Message
 * property. Ok gives an empty text without a lookup, and every other value maps to a resource key.
 */
using Vallalor.Babel.Interface;
using Vallalor.Babel.SAP.Checkers;
using System;
using System.Reflection.Metadata;
using System.Text;

namespace Vallalor.Babel.SAP.Exceptions
{
    public class SoapCheckerException : Exception
    {
        // local manager
        private readonly IBabelResourceManager manager;
        /// <summary>
        /// This initializer is always replaced by the constructor argument.
        /// </summary>
        private SoapProcessCheckerResult result = SoapProcessCheckerResult.NotOk;
        private string message = string.Empty;

        /// <summary>
        /// Constructor using ResourceManager.
        /// </summary>
        /// <param name="result"></param>
        /// <param name="babelResourceManager"></param>
        public SoapCheckerException(SoapProcessCheckerResult result, IBabelResourceManager babelResourceManager)
            : base(ResolveMessage(result, babelResourceManager))
        {
            this.result = result;
            this.manager = babelResourceManager;

            // Must run after the fields are assigned; the property gets the same text as the
            // base message.
            SetMessage();
        }

        public SoapProcessCheckerResult Result
        {
            get { return result; }
        }

        private static string ResolveMessage(SoapProcessCheckerResult result, IBabelResourceManager manager)
        {
            switch (result)
            {
                case SoapProcessCheckerResult.Ok: return string.Empty;
                case SoapProcessCheckerResult.NotOk: return manager.GetString("ERR_SOAP_CHECKER_PROCCESS_CANT_RUN");
                case SoapProcessCheckerResult.SessionNotFound: return manager.GetString("ERR_SOAP_CHECKER_SESSION_NOT_FOUND");
                case SoapProcessCheckerResult.ProcessStillRun: return manager.GetString("ERR_SOAP_CHECKER_TIMEOUT");
                case SoapProcessCheckerResult.DataMissing: return manager.GetString("ERR_SOAP_CHECKER_DATA_MISSING");
                case SoapProcessCheckerResult.RetryLimitReached: return manager.GetString("ERR_SOAP_CHECKER_AUTORETRY_LIMIT");
                // Any result without its own case, such as DummyChecker, gets the configuration
                // error text.
                default: return manager.GetString("ERR_SOAP_CHECKER_CONF");
            }
        }

        /// <summary>
        /// This property is not marked override, so it hides Exception.Message. Code that holds the
        /// object as Exception reads the base text, and its setter changes only this field.
        /// </summary>
        public string Message
        {
            get { return message; }
            set { message = value; }
        }

        /// <summary>
        /// Zusammenstellung der Nachrrichten
        /// </summary>
        private void SetMessage()
        {
            Message = ResolveMessage(result, manager);
        }
    }
}
