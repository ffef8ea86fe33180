using Android.Content;
using Android.Text;
using Android.Text.Method;
using AndroidX.AppCompat.Widget;
using Java.Lang;
using Vallalor.Babel.Handlers;

namespace Vallalor.Babel.Platforms.Android.Handlers
{
    /// <summary>
    /// Input filter that restricts entry to numeric characters (digits, comma, dot, and minus)
    /// </summary>
    public class DecimalDigitsInputFilter : Java.Lang.Object, IInputFilter
    {
        /// <summary>
        /// Filters input text to only allow numeric characters
        /// </summary>
        /// <param name="source">The text being inserted</param>
        /// <param name="start">Start index of the replacement text</param>
        /// <param name="end">End index of the replacement text</param>
        /// <param name="dest">The original text that will be modified</param>
        /// <param name="dstart">Start index of the replaced text</param>
        /// <param name="dend">End index of the replaced text</param>
        /// <returns>Filtered result or empty string if invalid characters are detected</returns>
        public Java.Lang.ICharSequence? FilterFormatted(Java.Lang.ICharSequence? source, int start, int end, ISpanned? dest, int dstart, int dend)
        {
            // Returning null keeps the typed text as it is, so empty input is let through.
            if (source == null)
                return null;

            string? inputText = source.ToString();
            if (string.IsNullOrEmpty(inputText))
                return null;

            // Check if input contains any non-numeric characters (excluding comma, dot, and minus)
            foreach (char c in inputText)
            {
                // Only which characters appear is checked, not where, so "1-2.,3" or several dots
                // still get through.
                if (!char.IsDigit(c) && c != ',' && c != '.' && c != '-')
                {
                    // Return empty string to block non-numeric input
                    return new Java.Lang.String("");
                }
            }

            // Return null to accept the input as-is
            return null;
        }
    }

    /// <summary>
    /// Custom Entry handler that restricts input to numeric values when AllowDecimalInput is true
    /// </summary>
    public class DecimalEntryHandler : Microsoft.Maui.Handlers.EntryHandler
    {
        /// <summary>
        /// Connects platform-specific handling to the Entry control
        /// </summary>
        /// <param name="platformView">The native Android EditText control</param>
        protected override void ConnectHandler(AppCompatEditText platformView)
        {
            base.ConnectHandler(platformView);

            var virtualView = this.VirtualView as Microsoft.Maui.Controls.Entry;
            // The filter is added only when the attached AllowDecimalInput property is true on the
            // Entry.
            if (virtualView != null && Vallalor.Babel.Handlers.EntryProperties.GetAllowDecimalInput(virtualView))
            {
                var numericFilter = new DecimalDigitsInputFilter();
                // SetFilters replaces every filter already on the EditText, such as a length
                // limit.
                platformView.SetFilters(new IInputFilter[]{ numericFilter });
            }
        }
    }
}
