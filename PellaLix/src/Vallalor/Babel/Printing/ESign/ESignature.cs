/*
 * Immutable holder for a signature's CpclString, size and file path. VOffset adds a fixed -22 to
 * the height, so a height of 127 gives 105.
 */
namespace Vallalor.Babel.Printing.ESign;

public class ESignature : IESignature
{
    public ESignature(string cpclString, int width, int height, string filePath)
    {
        this.cpclString = cpclString;
        this.width = width;
        this.height = height;
        this.filePath = filePath;
    }

    public string CpclString => cpclString;

    public int Height => height;

    public int Width => width;

    public int VOffsetCoefficient => vOffsetCoefficient;

    public int VOffset => height + vOffsetCoefficient;

    public string FilePath => filePath;

    private readonly string cpclString;
    private readonly int height;
    private readonly int width;
    private readonly int vOffsetCoefficient = -22;
    private readonly string filePath;
}
