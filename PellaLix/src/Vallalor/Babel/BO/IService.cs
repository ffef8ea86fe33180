/*
 * An IContainerItem that also exposes a read-only Product.
 */
namespace Vallalor.Babel.BO
{
    public interface IService : IContainerItem
    {
        public Product Product { get; }
    }
}
