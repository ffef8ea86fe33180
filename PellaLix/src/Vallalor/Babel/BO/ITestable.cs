/*
 * Has the same shape as IService: an IContainerItem plus a read-only Product.
 */
namespace Vallalor.Babel.BO
{
    public interface ITestable : IContainerItem
    {
        public Product Product { get; }
    }
}
