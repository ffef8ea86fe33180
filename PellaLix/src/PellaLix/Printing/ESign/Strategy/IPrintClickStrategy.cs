/*
 * Declares two awaitable operations that implementations carry out asynchronously.
 */
using System.Threading.Tasks;

namespace PellaLix.Printing.ESign.Strategy 
{
    public interface IPrintClickStrategy
    {
        Task ExecuteAsync();
        Task ExecutePrintinngCommandAsync();
    }
}
