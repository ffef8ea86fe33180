using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Dialog.Presenters
{
    /// <summary>
    /// Represents a dialog presentation command with all necessary data.
    /// </summary>
    internal sealed class DialogCommand
    {
        /// <summary>
        /// Completion source for the dialog result. 
        /// </summary>
        public TaskCompletionSource Completion { get; } =
            new(TaskCreationOptions.RunContinuationsAsynchronously);

        /// <summary>
        /// Creates a new dialog command.
        /// </summary>
        /// <param name="type">Dialog type.</param>
        /// <param name="title">Dialog title.</param>
        /// <param name="message">Dialog message.</param>
        /// <param name="buttonTexts">Button text array.</param>
        /// <param name="actions">Button action array.</param>
        /// <param name="roles">Button role array.</param>
        /// <param name="isCancellable">Whether the dialog is cancellable.</param>
        /// <param name="pricing">Optional pricing info payload.</param>
        public DialogCommand(
            IDialogService.DialogType type,
            string title,
            string? message,
            string[] buttonTexts,
            Func<Task>[] actions,
            IDialogService.DialogButtonRole[] roles,
            bool isCancellable,
            PricingPayload? pricing = null,
            string? messageImageResource = null)
        {
            // The arrays are stored as given, without copying. ButtonTexts, Actions and Roles are
            // matched by index. Actions and Roles may be shorter, and buttons past their end fall
            // back to defaults. Pricing is needed only by the pricing presenter. Completion is set
            // by the first finished tap or cancel; later TrySet calls do nothing.
            Type = type;
            Title = title;
            Message = message;
            ButtonTexts = buttonTexts;
            Actions = actions;
            Roles = roles;
            IsCancellable = isCancellable;
            Pricing = pricing;
            MessageImageResource = messageImageResource;
        }

        public IDialogService.DialogType Type { get; }
        public string Title { get; }
        public string? Message { get; }
        public string[] ButtonTexts { get; }
        public Func<Task>[] Actions { get; }
        public IDialogService.DialogButtonRole[] Roles { get; }
        public bool IsCancellable { get; }
        public PricingPayload? Pricing { get; }
        public string? MessageImageResource { get; }
    }
}
