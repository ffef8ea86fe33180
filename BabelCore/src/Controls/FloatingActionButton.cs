/*
 * Makes a 56-unit button round and sets its image through the bindable IconSource property.
 */
namespace BabelCore.Controls;

/// <summary>
/// Round action button floating over a page; IconSource is the button's image.
/// </summary>
public class FloatingActionButton : Button
{
    /// <summary>
    /// Each new value is copied into Button.ImageSource; setting ImageSource directly leaves
    /// IconSource unchanged.
    /// </summary>
    public static readonly BindableProperty IconSourceProperty =
        BindableProperty.Create(
            nameof(IconSource),
            typeof(ImageSource),
            typeof(FloatingActionButton),
            null,
            propertyChanged: (b, o, n) => ((FloatingActionButton)b).ImageSource = (ImageSource)n);

    public FloatingActionButton()
    {
        WidthRequest = 56;
        HeightRequest = 56;
        // Half of the 56 width and height, so the rounded corners meet in a full circle.
        CornerRadius = 28;
        Padding = 0;
    }

    public ImageSource IconSource
    {
        get => (ImageSource)GetValue(IconSourceProperty);
        set => SetValue(IconSourceProperty, value);
    }
}
