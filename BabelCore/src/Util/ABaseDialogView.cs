using BabelGlobalInterface.Interface;
using BabelGlobalUtil.Dialog;

namespace Vallalor.Babel.Util
{
    /// <summary>
    /// Base of the dialogs shown on the GlobalOverlay page: a white card with a header (corner image
    /// and title), a scrollable message and a button row. Subclasses rearrange these parts and add
    /// their buttons; the button that confirms carries OKYES_BUTTON_CLASSID so Enter and the initial
    /// focus find it.
    /// </summary>
    public abstract class ABaseDialogView : ContentView
    {
        public const string OKYES_BUTTON_CLASSID = "OkYesButton";

        protected readonly VerticalStackLayout contentContainer;
        protected readonly Image cornerImage;
        protected readonly Label dialogTitle;
        protected readonly ScrollView messageScrollView;
        protected readonly Label messageLabel;
        protected readonly StackLayout buttonContainer;
        protected readonly Color defaultButtonColor = Color.FromArgb("#013b88");
        protected readonly Color buttonTextColor = Colors.White;

        private IKeyListener keyListener;

        protected ABaseDialogView()
        {
            Opacity = 0;

            cornerImage = new Image
            {
                WidthRequest = 32,
                HeightRequest = 32,
                IsVisible = false,
                Margin = new Thickness(0, 0, 10, 0),
                VerticalOptions = LayoutOptions.Center
            };

            dialogTitle = new Label
            {
                FontSize = 18,
                FontAttributes = FontAttributes.Bold,
                TextColor = Colors.Black,
                VerticalOptions = LayoutOptions.Center,
                AutomationId = "DialogTitle"
            };

            messageLabel = new Label
            {
                FontSize = 16,
                TextColor = Colors.Black,
                LineBreakMode = LineBreakMode.WordWrap,
                AutomationId = "DialogMessage"
            };

            messageScrollView = new ScrollView
            {
                Content = messageLabel,
                MaximumHeightRequest = 400,
                Margin = new Thickness(0, 10, 0, 10)
            };

            contentContainer = new VerticalStackLayout
            {
                Children = { cornerImage, dialogTitle, messageScrollView }
            };

            buttonContainer = new StackLayout
            {
                Orientation = StackOrientation.Horizontal,
                HorizontalOptions = LayoutOptions.End,
                Spacing = 10
            };

            Content = new Border
            {
                BackgroundColor = Colors.White,
                Padding = new Thickness(20),
                Margin = new Thickness(20),
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Fill,
                MaximumWidthRequest = 500,
                Content = new VerticalStackLayout
                {
                    Children = { contentContainer, buttonContainer }
                }
            };
        }

        public string Title
        {
            get => dialogTitle.Text;
            set => dialogTitle.Text = value;
        }

        public string Message
        {
            get => messageLabel.Text;
            set => messageLabel.Text = value;
        }

        /// <summary>
        /// What the dialog was built from, so it can be shown again.
        /// </summary>
        public DialogDefinition DialogDefinition { get; set; }

        /// <summary>
        /// Setting it makes Enter press the dialog's confirming button.
        /// </summary>
        public IKeyListener KeyListener
        {
            get => keyListener;
            set
            {
                keyListener = value;
                keyListener?.AddEnterKeyListener(OnEnterPressed);
            }
        }

        /// <summary>
        /// Shows the image in the header; no image hides it.
        /// </summary>
        public void SetMessageImage(string messageImageResource)
        {
            cornerImage.Source = string.IsNullOrEmpty(messageImageResource) ? null : ImageSource.FromFile(messageImageResource);
            cornerImage.IsVisible = !string.IsNullOrEmpty(messageImageResource);
        }

        /// <summary>
        /// Shows the scroll bar only when the message is longer than the visible area.
        /// </summary>
        public void UpdateScrollIndicator()
        {
            messageScrollView.VerticalScrollBarVisibility =
                messageScrollView.ContentSize.Height > messageScrollView.Height ? ScrollBarVisibility.Always : ScrollBarVisibility.Default;
        }

        /// <summary>
        /// The visible button marked with OKYES_BUTTON_CLASSID, or null.
        /// </summary>
        public Button FindOkButton()
        {
            return FindButton(this);
        }

        /// <summary>
        /// Fades the dialog out and closes the overlay while it still shows this dialog; the
        /// overlay page is shared, and the next dialog may already have taken it.
        /// </summary>
        public async Task Close()
        {
            await this.FadeTo(0, 200, Easing.CubicIn);
            IsVisible = false;
            if (Parent?.Parent is Page)
            {
                GlobalOverlay.CloseDialog();
            }
        }

        /// <summary>
        /// A short press effect: the button shrinks and springs back.
        /// </summary>
        public static async Task AnimateButtonClick(Button button)
        {
            await button.ScaleTo(0.9, 80, Easing.CubicOut);
            await button.ScaleTo(1, 80, Easing.CubicIn);
        }

        private void OnEnterPressed()
        {
            Dispatcher.Dispatch(() =>
            {
                if (IsVisible && FindOkButton() is { IsEnabled: true } okButton)
                {
                    ((IButtonController)okButton).SendClicked();
                }
            });
        }

        private static Button FindButton(IVisualTreeElement element)
        {
            foreach (IVisualTreeElement child in element.GetVisualChildren())
            {
                if (child is Button { IsVisible: true, ClassId: OKYES_BUTTON_CLASSID } button)
                {
                    return button;
                }

                Button found = FindButton(child);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
