/*
 * Declares an attached bool property Enable, false by default, that can be set on any bindable
 * object; this class only stores the value and acts on nothing.
 */
using Microsoft.Maui.Controls;

namespace Vallalor.Babel.Util
{
    public static class TextHyphenation
    {
        public static readonly BindableProperty EnableProperty =
            BindableProperty.CreateAttached("Enable",typeof(bool),typeof(TextHyphenation),false);

        public static bool GetEnable(BindableObject obj) => (bool)obj.GetValue(EnableProperty);
        public static void SetEnable(BindableObject obj, bool value) => obj.SetValue(EnableProperty, value);
    }
}
