/*
 * Bundles a user name, password and plant with three flags into one object. The first four values
 * are fixed at construction, and the change-password and reload-products flags can be changed
 * later through their setters.
 */
namespace Vallalor.Babel.Workflow.Helper.PO
{
    public class PoLoginOk
    {
        private string username;
        private string passwd;
        private string plant;
        private bool fromOffline;
        private bool changePasswd;
        private bool reloadProducts;

        /// <summary>
        /// The constructor stores every argument exactly as given, with no null or empty checks.
        /// The getters therefore return whatever the caller passed.
        /// </summary>
        public PoLoginOk(string username, string passwd, string plant, bool fromOffline, bool changePasswd, bool reloadProducts)
        {
            this.username = username;
            this.passwd = passwd;
            this.plant = plant;
            this.fromOffline = fromOffline;
            this.changePasswd = changePasswd;
            this.reloadProducts = reloadProducts;
        }

        public virtual string Username
        {
            get
            {
                return username;
            }
        }

        public virtual string Passwd
        {
            get
            {
                return passwd;
            }
        }

        public virtual string Plant
        {
            get
            {
                return plant;
            }
        }

        public virtual bool FromOffline
        {
            get
            {
                return fromOffline;
            }
        }

        /// <summary>
        /// ChangePasswd and ReloadProducts are the only two properties with setters. Username,
        /// Passwd, Plant and FromOffline keep the constructor values for the object's lifetime.
        /// </summary>
        public virtual bool ChangePasswd
        {
            get
            {
                return changePasswd;
            }
            set
            {
                this.changePasswd = value;
            }
        }

        public virtual bool ReloadProducts
        {
            get
            {
                return reloadProducts;
            }
            set
            {
                this.reloadProducts = value;
            }
        }
    }
}
