/*
 * Windows variant of the print click; it adds no platform check and always lets the shared print
 * sequence go on.
 */
using System.Threading.Tasks;
using Vallalor.Babel;

namespace PellaLix.Printing.ESign.Strategy.Windows
{
    public sealed class WindowsPrintClickStrategy : APrintClickStrategyBase
    {
        public WindowsPrintClickStrategy(PrintClickContext ctx) : base(ctx) { }

        protected override Task<bool> EnsurePlatformPreconditionsAsync()
        {
            return Task.FromResult(true);
        }
    }
}
