/*
 * Width and height of a graphics print item.
 */
namespace Vallalor.Babel.Printing.Layout
{
    public interface IGraphicsSize
    {
        int Width { get; }

        int Height { get; }
    }
}
