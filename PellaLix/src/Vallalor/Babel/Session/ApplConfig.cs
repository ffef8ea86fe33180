/*
 * Holds fixed folder names and the user name and password from which Credentials builds a new
 * NetworkCredential object on every read.
 */
using Vallalor.Babel.Util;
using Vallalor.Babel.Interface;

namespace Vallalor.Babel.Session
{
    public class ApplConfig
    {
        // Attributes
        public const string pathConfig = @"Config";
        public const string pathData = @"Data";

        public const string sapUsr = "<SAP_USER>";
        public const string sapPwd = "<SAP_PASSWORD>";

        internal System.Net.ICredentials Credentials
        {
            get
            {
                return new System.Net.NetworkCredential(sapUsr, sapPwd);
            }
        }

    }
}
