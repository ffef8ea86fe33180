using Microsoft.Maui.Controls;
using Microsoft.Maui.Handlers;
#if WINDOWS
using UI = Microsoft.UI;
#endif

namespace Vallalor.Babel.Handlers;

/// <summary>
/// Static class to handle Entry properties
/// </summary>
public static class EntryProperties
{
    /// <summary>
    /// Identifies the AllowDecimalInput attached property. This field is static and read-only.
    /// </summary>
    public static readonly BindableProperty AllowDecimalInputProperty = BindableProperty.CreateAttached("AllowDecimalInput",
        typeof(bool),
        typeof(EntryProperties),
        false);

    /// <summary>
    /// Gets the value indicating whether the view allows decimal input.
    /// </summary>
    /// <param name="view">The view instance from which to retrieve the decimal input setting. Cannot be null.</param>
    /// <returns>true if decimal input is allowed for the specified view; otherwise, false.</returns>
    public static bool GetAllowDecimalInput(BindableObject view)
    {
        // The default of false means an Entry without the property set reports no decimal input.
        return (bool)view.GetValue(AllowDecimalInputProperty);
    }

    /// <summary>
    /// Sets a value indicating whether the specified view allows decimal input.
    /// </summary>
    /// <param name="view">The view for which to set the decimal input permission. Cannot be null.</param>
    /// <param name="value">true to allow decimal input for the view; otherwise, false.</param>
    public static void SetAllowDecimalInput(BindableObject view, bool value)
    {
        view.SetValue(AllowDecimalInputProperty, value);
    }
}

/// <summary>
/// Handler for Button to enable MultiLine
/// </summary>
public class MultiLineButtonHandler : Microsoft.Maui.Handlers.ButtonHandler
{
#if WINDOWS
    static readonly PropertyMapper<Microsoft.Maui.IButton, MultiLineButtonHandler> MultiLineMapper = new(Mapper)
    {
        [nameof(Microsoft.Maui.IText.Text)] = MapMultiLineText
    };

    /// <summary>
    /// Creates the handler with a mapper that keeps text wrapped when it is set.
    /// </summary>
    public MultiLineButtonHandler() : base(MultiLineMapper)
    {
    }

    static void MapMultiLineText(MultiLineButtonHandler handler, Microsoft.Maui.IButton button)
    {
        Mapper.GetProperty(nameof(Microsoft.Maui.IText.Text))?.Invoke(handler, button);

        if (handler.PlatformView?.Content is string content)
        {
            handler.PlatformView.Content = new UI.Xaml.Controls.TextBlock
            {
                Text = content,
                TextWrapping = UI.Xaml.TextWrapping.Wrap
            };
        }
    }

    /// <summary>
    /// Create and configure the platform-specific Button view.
    /// </summary>
    /// <returns>The configured platform Button.</returns>
    protected override UI.Xaml.Controls.Button CreatePlatformView()
    {
        // Runs only while the platform button is created, so any text it already carries is
        // wrapped once here.
        var platformButton = base.CreatePlatformView();

        var content = platformButton.Content as string;

        // Content that is not a string, such as null or an element, is left untouched.
        if (content != null)
        {
            // A WinUI button shows a plain string on one line, so the text goes into a wrapping
            // TextBlock to break across lines within the button's width.
            var textBlock = new UI.Xaml.Controls.TextBlock
            {
                Text = content,
                TextWrapping = UI.Xaml.TextWrapping.Wrap
            };

            platformButton.Content = textBlock;
        }

        return platformButton;

    }
#endif
}
