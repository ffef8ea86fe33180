/*
 * Defines an attached bindable property that lets any MAUI bindable object carry a
 * FocusPolicyOptions value, with static accessors in the usual attached-property get and set
 * pattern.
 */
using BabelGlobalInterface.Interface;
using Microsoft.Maui.Controls;

namespace Vallalor.Babel.Util.Focus
{
    public static class FocusPolicy
    {
        /// <summary>
        /// The default is null and there is no change callback, so setting the value triggers
        /// nothing here.
        /// </summary>
        public static readonly BindableProperty OptionsProperty =
            BindableProperty.CreateAttached(
                "Options",
                typeof(FocusPolicyOptions),
                typeof(FocusPolicy),
                null,
                defaultBindingMode: BindingMode.TwoWay,
                propertyChanged: null);

        public static void SetOptions(BindableObject obj, FocusPolicyOptions value) =>
            obj.SetValue(OptionsProperty, value);

        /// <summary>
        /// Returns null for objects that never had options set, since null is the registered
        /// default.
        /// </summary>
        public static FocusPolicyOptions GetOptions(BindableObject obj) =>
            (FocusPolicyOptions)obj.GetValue(OptionsProperty);
    }
}
