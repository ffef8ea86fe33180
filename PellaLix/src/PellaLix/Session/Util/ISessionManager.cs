/*
 * GetSession returns an ISession; StartNewSession takes no arguments and returns nothing.
 */
using PellaLix.Session.Service;

namespace PellaLix.Session.Util
{
    public interface ISessionManager
    {
        public ISession GetSession();
        void StartNewSession();
    }
}
