/*
 * Read-only view of a stored signature: its printer string, size, vertical offset values and file
 * path.
 */
namespace Vallalor.Babel.Printing.ESign
{
	public interface IESignature
	{
		string CpclString { get; }
		int Height { get; }
		int Width { get; }
		int VOffsetCoefficient { get; }
		int VOffset { get; }

        string FilePath { get; }

    }

	
}
