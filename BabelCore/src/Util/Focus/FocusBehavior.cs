/*
 * Keeps a boolean flag and an element's keyboard focus in step. The element's focus events write
 * the flag, and a change of the flag to true queues a Focus call on the element. The element
 * reference and the copied binding context live only between attach and detach.
 */
namespace Vallalor.Babel.Util.Focus
{
    /// <summary>
    /// Ties an element's focus to a bindable flag, both ways: setting IsFocused to true focuses the
    /// element, and the element's Focused/Unfocused events write the flag back. The behavior takes
    /// the element's binding context, so its binding resolves against the page's action.
    /// </summary>
    public class FocusBehavior : Behavior<VisualElement>
    {
        /// <summary>
        /// Two-way by default, so a plain XAML binding writes focus changes back to its source
        /// without setting a Mode.
        /// </summary>
        public static readonly BindableProperty IsFocusedProperty =
            BindableProperty.Create(
                nameof(IsFocused),
                typeof(bool),
                typeof(FocusBehavior),
                false,
                BindingMode.TwoWay,
                propertyChanged: OnIsFocusedChanged);

        /// <summary>
        /// Null before attach and after detach; OnIsFocusedChanged then finds no target and does
        /// nothing.
        /// </summary>
        private VisualElement element;

        public bool IsFocused
        {
            get => (bool)GetValue(IsFocusedProperty);
            set => SetValue(IsFocusedProperty, value);
        }

        protected override void OnAttachedTo(VisualElement bindable)
        {
            base.OnAttachedTo(bindable);
            element = bindable;
            // Set by hand here, and kept in step by OnElementBindingContextChanged, so the
            // IsFocused binding resolves against the element's data.
            BindingContext = bindable.BindingContext;
            bindable.BindingContextChanged += OnElementBindingContextChanged;
            bindable.Focused += OnElementFocused;
            bindable.Unfocused += OnElementUnfocused;
        }

        protected override void OnDetachingFrom(VisualElement bindable)
        {
            bindable.BindingContextChanged -= OnElementBindingContextChanged;
            bindable.Focused -= OnElementFocused;
            bindable.Unfocused -= OnElementUnfocused;
            // Clearing both drops the element reference and leaves the binding with no source once
            // detached.
            element = null;
            BindingContext = null;
            base.OnDetachingFrom(bindable);
        }

        private void OnElementBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = element?.BindingContext;
        }

        private void OnElementFocused(object sender, FocusEventArgs e)
        {
            IsFocused = true;
        }

        private void OnElementUnfocused(object sender, FocusEventArgs e)
        {
            IsFocused = false;
        }

        private static void OnIsFocusedChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var behavior = (FocusBehavior)bindable;
            // Only a change to true acts, so false never removes focus. An element that already
            // has focus is skipped: when it gains focus, OnElementFocused sets the flag to true,
            // this callback sees the element focused, and no second Focus is queued.
            if ((bool)newValue && behavior.element is { IsFocused: false } target)
            {
                // Queued on the element's dispatcher instead of being called inside the
                // property-change callback.
                target.Dispatcher.Dispatch(() => target.Focus());
            }
        }
    }
}
