/*
 * Every persistent object supplies an identifier typed as object; IContainer inherits this.
 */
namespace Vallalor.Babel.Persistence
{
    public interface IPersistentObject
    {
        public object GetIdentifier();
    }
}
