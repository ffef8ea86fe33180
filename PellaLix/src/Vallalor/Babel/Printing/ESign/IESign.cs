/*
 * Contract for an electronic signature that finishes asynchronously with a success flag, reports a
 * page count and can be cleared.
 */
using Vallalor.Babel.BO;
using System.Threading.Tasks;

namespace Vallalor.Babel.Printing.ESign
{

	public interface IESign
	{
		Task<bool> FinishAsync();

		int NumberOfPages { get; }
		void ClearSignature();
	}
}
