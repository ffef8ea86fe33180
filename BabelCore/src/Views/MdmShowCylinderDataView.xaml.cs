/*
 * Builds a read-only page of cylinder data in code and hands button clicks to the injected action.
 * Every caption, value and button text is bound by path to that action, which is also the binding
 * context. The page is a two-row grid: a scrolling stack of label rows on top and a button grid
 * below. Small helpers build each control and look up its named style, and three controls are
 * registered in the page's name scope.
 */
using System.Diagnostics.CodeAnalysis;
using Autofac;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;
using Microsoft.Maui.Controls.Internals;

namespace Vallalor.Babel.Views
{
    public partial class MdmShowCylinderDataView : ABaseContentPage 
    {
        /// <summary>
        /// Kept so the click handlers reach the same object that serves as the binding context.
        /// </summary>
        private MdmShowCylinderDataAction action;

        [Inject]
        public MdmShowCylinderDataView(MdmShowCylinderDataAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
        {
            InitializeComponent();
            // Binding paths such as "Barcode" or "OkButtonText" resolve against the action, so
            // caption and button texts come from it too.
            BindingContext = action;
            this.action = action;
        }

        private void OnOkClicked(object sender, EventArgs e)
        {
            action.OkClicked();
        }

        private void OnChangeBarcodeClicked(object sender, EventArgs e)
        {
            action.ChangeBarcodeClicked();
        }

        private void OnChangeDataClicked(object sender, EventArgs e)
        {
            action.ChangeDataClicked();
        }

        private void OnWorkingInfoClicked(object sender, EventArgs e)
        {
            action.WorkClicked();
        }

        private void OnMessageClicked(object sender, EventArgs e)
        {
            action.MaintainMessageClicked();
        }

        /// <summary>
        /// The MemberNotNull attribute on InitializeComponent tells the compiler these fields are
        /// assigned there, so the constructor needs no null checks.
        /// </summary>
        private Label mdmShowCylinderDataTextViewProductNumberLabel;
        private Label mdmShowCylinderDataTextViewProductNumber;
        private Button OkButton;

        /// <summary>
        /// Builds the layout of the page.
        /// </summary>
        [MemberNotNull(nameof(mdmShowCylinderDataTextViewProductNumberLabel), nameof(mdmShowCylinderDataTextViewProductNumber), nameof(OkButton))]
        private void InitializeComponent()
        {
            INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
            NameScope.SetNameScope(this, nameScope);

            this.SetValue(VisualElement.BackgroundColorProperty, this.FindStaticResource("fenvovan-light-grey"));
            NavigationPage.SetTitleView(this, new HeaderControl());

            var pageGrid = new Grid();
            pageGrid.RowDefinitions.Add(new RowDefinition(GridLength.Star));
            pageGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));

            var scrollView = new ScrollView();
            Grid.SetRow(scrollView, 0);

            var dataStack = new VerticalStackLayout
            {
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                Spacing = 10d,
                Margin = new Thickness(10d, 10d, 5d, 0d),
            };

            GridLength[] twoColumns = { new GridLength(150d), GridLength.Star };

            dataStack.Children.Add(CreateDataRow(
                twoColumns,
                this.CreateCaptionLabel("BarcodeNoLabelText"),
                this.CreateValueLabel("Barcode", 1)));

            dataStack.Children.Add(CreateDataRow(
                new[] { new GridLength(150d), GridLength.Star, GridLength.Star },
                this.CreateCaptionLabel("ContainerTypeLabelText"),
                this.CreateValueLabel("ContainerDescription", 1),
                this.CreateValueLabel("ContainerStatus", 2)));

            this.mdmShowCylinderDataTextViewProductNumberLabel = this.CreateCaptionLabel("ProductNoLabelText");
            RegisterName(nameScope, "mdmShowCylinderDataTextViewProductNumberLabel", this.mdmShowCylinderDataTextViewProductNumberLabel);
            this.mdmShowCylinderDataTextViewProductNumber = this.CreateValueLabel("MaterialNumber", 1, true);
            RegisterName(nameScope, "mdmShowCylinderDataTextViewProductNumber", this.mdmShowCylinderDataTextViewProductNumber);
            dataStack.Children.Add(CreateDataRow(
                twoColumns,
                this.mdmShowCylinderDataTextViewProductNumberLabel,
                this.mdmShowCylinderDataTextViewProductNumber));

            dataStack.Children.Add(CreateDataRow(
                twoColumns,
                this.CreateCaptionLabel("ProductLabelText"),
                this.CreateValueLabel("ProductDescription", 2, true)));

            dataStack.Children.Add(CreateDataRow(
                twoColumns,
                this.CreateCaptionLabel("OwnerLabelText"),
                this.CreateValueLabel("TextOnCyl", 1)));

            dataStack.Children.Add(CreateDataRow(
                twoColumns,
                this.CreateCaptionLabel("CustomerNoLabelText"),
                this.CreateValueLabel("CustomerNumber", 1)));

            dataStack.Children.Add(CreateDataRow(
                new[] { new GridLength(150d), GridLength.Star, new GridLength(150d) },
                this.CreateCaptionLabel("ManufacturerLabelText"),
                this.CreateValueLabel("ManufacturerId", 1),
                this.CreateValueLabel("ManfacturerName", 2, true)));

            dataStack.Children.Add(CreateDataRow(
                twoColumns,
                this.CreateCaptionLabel("ManufacturerNoLabelText"),
                this.CreateValueLabel("ManufCylNr", 1)));

            dataStack.Children.Add(CreateDataRow(
                twoColumns,
                this.CreateCaptionLabel("StampedForLabelText"),
                this.CreateValueLabel("StampedFor", 1)));

            dataStack.Children.Add(CreateDataRow(
                twoColumns,
                this.CreateCaptionLabel("FillingPressureLabelText"),
                this.CreateValueLabel("WorkingPressure", 1)));

            dataStack.Children.Add(CreateDataRow(
                twoColumns,
                this.CreateCaptionLabel("RealVolumeLabelText"),
                this.CreateValueLabel("WaterCapa", 1)));

            dataStack.Children.Add(CreateDataRow(
                twoColumns,
                this.CreateCaptionLabel("WeightLabelText"),
                this.CreateValueLabel("Weight", 1)));

            dataStack.Children.Add(CreateDataRow(
                twoColumns,
                this.CreateCaptionLabel("TareLabelText"),
                this.CreateValueLabel("ActualTare", 1)));

            dataStack.Children.Add(CreateDataRow(
                twoColumns,
                this.CreateCaptionLabel("ManufacturerDateLabelText"),
                this.CreateValueLabel("ManufDate", 1)));

            dataStack.Children.Add(CreateDataRow(
                twoColumns,
                this.CreateCaptionLabel("TestDateLabelText"),
                this.CreateValueLabel("NextImpDate", 1)));

            scrollView.Content = dataStack;
            pageGrid.Children.Add(scrollView);

            var buttonGrid = new Grid
            {
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Fill,
                Margin = new Thickness(0d, 5d, 0d, 5d),
            };
            Grid.SetRow(buttonGrid, 1);
            buttonGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            buttonGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            buttonGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));
            buttonGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Star));

            Button changeBarcodeButton = this.CreateActionButton("ChangeBarcodeButtonText", "ChangeBarcodeButton", 0, 0, this.OnChangeBarcodeClicked);
            changeBarcodeButton.SetBinding(VisualElement.IsVisibleProperty, "ChangeBarcodeVisible");
            buttonGrid.Children.Add(changeBarcodeButton);

            Button changeDataButton = this.CreateActionButton("ChangeDataButtonText", "ChangeDataButton", 0, 1, this.OnChangeDataClicked);
            changeDataButton.SetBinding(VisualElement.IsVisibleProperty, "ChangeDataVisible");
            buttonGrid.Children.Add(changeDataButton);

            buttonGrid.Children.Add(this.CreateActionButton("WorkInfoButtonText", "WorkInfoButton", 1, 0, this.OnWorkingInfoClicked));
            buttonGrid.Children.Add(this.CreateActionButton("MessageButtonText", "MessageButton", 1, 1, this.OnMessageClicked));

            this.OkButton = this.CreateActionButton("OkButtonText", "OkButton", 2, 0, this.OnOkClicked);
            this.OkButton.ClassId = "OKButton";
            this.OkButton.VerticalOptions = LayoutOptions.Fill;
            Grid.SetColumnSpan(this.OkButton, 2);
            RegisterName(nameScope, "OkButton", this.OkButton);
            buttonGrid.Children.Add(this.OkButton);

            pageGrid.Children.Add(buttonGrid);

            this.Content = pageGrid;
        }

        /// <summary>
        /// StyleId is set to the registered name only when it is still null, so an existing StyleId
        /// is kept.
        /// </summary>
        private static void RegisterName(INameScope nameScope, string name, Element element)
        {
            nameScope.RegisterName(name, element);
            if (element.StyleId == null)
            {
                element.StyleId = name;
            }
        }

        /// <summary>
        /// Each child must already carry its column, set by the label helpers; a child without one
        /// lands in column 0. Column and child counts are not compared.
        /// </summary>
        private static Grid CreateDataRow(GridLength[] columnWidths, params View[] children)
        {
            var grid = new Grid
            {
                RowSpacing = 10d,
                ColumnSpacing = 10d,
            };

            foreach (GridLength width in columnWidths)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition(width));
            }

            foreach (View child in children)
            {
                grid.Children.Add(child);
            }

            return grid;
        }

        /// <summary>
        /// Captions always sit in column 0, and their AutomationId equals the binding path.
        /// </summary>
        private Label CreateCaptionLabel(string textPath)
        {
            var label = new Label
            {
                AutomationId = textPath,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Start,
            };
            label.SetBinding(Label.TextProperty, textPath);
            Grid.SetColumn(label, 0);
            label.SetValue(VisualElement.StyleProperty, this.FindStaticResource("DeliveryLabelStyle"));
            return label;
        }

        private Label CreateValueLabel(string textPath, int column, bool wrap = false)
        {
            var label = new Label
            {
                AutomationId = textPath,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Fill,
            };
            label.SetBinding(Label.TextProperty, textPath);
            // With wrap set, text breaks at words and shows at most two lines; otherwise the label
            // keeps the default line break mode.
            if (wrap)
            {
                label.LineBreakMode = LineBreakMode.WordWrap;
                label.MaxLines = 2;
            }

            Grid.SetColumn(label, column);
            label.SetValue(VisualElement.StyleProperty, this.FindStaticResource("InformationLabelStyle"));
            return label;
        }

        /// <summary>
        /// Row and column place the button in the three-row, two-column button grid; the handler is
        /// attached directly to Clicked.
        /// </summary>
        private Button CreateActionButton(string textPath, string automationId, int row, int column, EventHandler clicked)
        {
            var button = new Button
            {
                AutomationId = automationId,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Center,
            };
            button.SetBinding(Button.TextProperty, textPath);
            button.SetValue(VisualElement.StyleProperty, this.FindStaticResource("DeliveryButtonStyle"));
            Grid.SetRow(button, row);
            Grid.SetColumn(button, column);
            button.Clicked += clicked;
            return button;
        }

        /// <summary>
        /// Page resources win over application resources; if neither holds the key, page
        /// construction fails with InvalidOperationException. For example, a missing
        /// "DeliveryButtonStyle" makes the first CreateActionButton call throw.
        /// </summary>
        private object FindStaticResource(string key)
        {
            if (this.Resources.TryGetValue(key, out object value))
            {
                return value;
            }

            // With no current application, lookup goes straight to the exception.
            if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
            {
                return value;
            }

            throw new InvalidOperationException($"StaticResource not found for key {key}");
        }
    }
}
