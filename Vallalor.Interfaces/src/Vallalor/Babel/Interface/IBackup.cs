/*
 * Single-method contract that runs a backup synchronously.
 */
namespace Vallalor.Babel.Interface
{
    public interface IBackup
    {
        public void Backup();
    }
}
