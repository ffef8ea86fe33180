/*
 * Wraps an image record and exposes its bytes as a displayable image source.
 */
using Vallalor.Babel.Data;

namespace Vallalor.Babel.Views;

public sealed class ImageItemVm
{
    public ImageData Model { get; }
    public ImageSource ImageSource { get; }

    public ImageItemVm(ImageData model)
    {
        Model = model;
        // Each call of the factory opens a new stream over the same byte array.
        ImageSource = ImageSource.FromStream(() => new MemoryStream(model.Data));
    }
}
