/*
 * Pairs an image's raw bytes with a file name, both stored exactly as given.
 */
namespace Vallalor.Babel.Data;

public class ImageData
{
    public byte[] Data { get; set; }
    public string FileName { get; set; }

    public ImageData(byte[] data, string fileName)
    {
        this.Data = data;
        FileName = fileName;
    }
}
