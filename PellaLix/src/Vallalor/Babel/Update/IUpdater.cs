/*
 * Runs an update, forced or not, and reports success; it also offers exit and cleanup.
 */
using System.Threading.Tasks;

namespace Vallalor.Babel.Update
{
    public interface IUpdater
    {
        Task<bool> RunUpdate(bool forceUpdate);
        void ExitApplication();
        void CleanUp();
    }
}
