/*
 * Builds a data-entry page in code and binds it to a view model. The constructor first builds the
 * visual tree, then takes the view model from the factory and makes it the BindingContext, so
 * every string binding path below resolves against it. Showing the page awaits the view model's
 * initialisation before the base handler runs. Buttons at the bottom are wired to the page's click
 * handlers, and all of them except OK hide while the keyboard is visible.
 */
namespace Vallalor.Babel.Views;

using Vallalor.Babel.Localization;
using Vallalor.Babel.Persistence.SetupFile;
using Vallalor.Babel.ViewModels;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Vallalor.Babel.Core;
using Vallalor.Babel.Util.Focus;
using Vallalor.Babel.Util.Logger;
using Vallalor.Babel.Util.PlatformDependencies;
using Vallalor.Babel.Util.Session;
using Vallalor.Babel.Util.UIEffects;
using Vallalor.Babel.ViewModels.MdmInputBundleData;
using Vallalor.Babel.Views.Service;
using Vallalor.LIB.Globals.Enum;
using Microsoft.Maui.Controls;
using Prism.Events;
using static Vallalor.Babel.Persistence.SetupFile.SetupFile;
using Platform = Microsoft.Maui.ApplicationModel.Platform;

public partial class MdmInputBundleDataView : ABaseContentPage
{
    private readonly IViewModelFactory _viewModelFactory;
    private readonly ICommonServiceLocator _commonServiceLocator;
    private readonly MdmInputBundleDataViewModel _viewModel;
    private readonly ISessionHandler _sessionHandler;

    /// <summary>
    /// Assigned only inside InitializeComponent, so they are null until the constructor has called
    /// it.
    /// </summary>
    private Label mdmInputBundleDataTextViewContainerNumber;
    private Entry mdmInputBundleDataEditTextContainerNumber;
    private Entry mdmInputBundleDataEditTextCustomer;
    private Entry mdmInputBundleDataEditTextMaterial;
    private Entry mdmInputBundleDataEditTextTestDate;
    private Picker mdmInputBundleDataSpinnerTextOnCyl;
    private Picker mdmInputBundleDataSpinnerStampedFor;
    private Entry mdmInputBundleDataEditTextOriginCode;
    private Entry mdmInputBundleDataEditTextValveSerNumber;
    private Grid ButtonsGroup;

    public MdmInputBundleDataView(IViewModelFactory viewModelFactory,
                                   IMessenger messenger,
                                   IDialogService dialogService,
                                   ICommonServiceLocator commonServiceLocator,
                                   ILocalizer localizer,
                                   IPlatformController settings,
                                   IPrintDataService printDataService,
                                   ILoadingSpinner loadingSpinner,
                                   IFocusController focusController,
                                   IPrintService printService,
                                   IKeyboardService keyboardService,
                                   IConnectionStateService connectionStateService,
                                   ISessionHandler sessionHandler,
                                   IEventAggregator eventAggregator,
                                   IBaseServices baseServices) : base(localizer,
                                                                       messenger,
                                                                       dialogService,
                                                                       commonServiceLocator,
                                                                       focusController,
                                                                       eventAggregator,
                                                                       loadingSpinner,
                                                                       settings,
                                                                       printDataService,
                                                                       printService,
                                                                       keyboardService,
                                                                       connectionStateService,
                                                                       baseServices)
    {
        this.InitializeComponent();

        _viewModelFactory = viewModelFactory;
        _commonServiceLocator = commonServiceLocator;
        _sessionHandler = sessionHandler;
        // The cast throws InvalidCastException if the factory returns any other type.
        _viewModel = (MdmInputBundleDataViewModel)viewModelFactory.CreateViewModel(typeof(MdmInputBundleDataViewModel));
        _platformController = settings;

        // Bindings made during InitializeComponent have no source until this line, so the controls
        // stay unfilled before it.
        BindingContext = _viewModel;
    }

    /// <summary>
    /// The await means base.OnViewShown runs only after InitOnViewShown completes, and it does not
    /// run at all if initialisation throws.
    /// </summary>
    public override async void OnViewShown()
    {
        await _viewModel.InitOnViewShown();
        base.OnViewShown();
    }

    /// <summary>
    /// Each caption column is 150 wide and the value control fills the rest. The customer row
    /// instead splits what is left two to one between entry and search button, so 300 spare units
    /// give 200 and 100. MaxLength caps input at 30, 10, 18, 10, 2 and 30 characters from container
    /// number down to valve serial number. The DataTrigger compares IsKeyboardVisible with the
    /// string "True" and hides ButtonsGroup while it matches, leaving the OK button visible.
    /// </summary>
    private void InitializeComponent()
    {
        static object FindStaticResource(string key) => Application.Current!.Resources[key];

        static Grid CreateRowGrid()
        {
            return new Grid
            {
                ColumnDefinitions =
                {
                    new ColumnDefinition(new GridLength(150)),
                    new ColumnDefinition(GridLength.Star)
                },
                RowSpacing = 10,
                ColumnSpacing = 10
            };
        }

        static Label CreateCaptionLabel(string textPath)
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, textPath);
            label.SetValue(VisualElement.StyleProperty, FindStaticResource("DeliveryLabelStyle"));
            label.WidthRequest = 150;
            label.HorizontalOptions = LayoutOptions.Start;
            Grid.SetColumn(label, 0);
            label.VerticalOptions = LayoutOptions.Center;
            return label;
        }

        static Label CreateValueLabel(string textPath)
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, textPath);
            label.SetValue(VisualElement.StyleProperty, FindStaticResource("InformationLabelStyle"));
            label.HorizontalOptions = LayoutOptions.Fill;
            Grid.SetColumn(label, 1);
            label.VerticalOptions = LayoutOptions.Center;
            return label;
        }

        static Entry CreateEntry(string textPath, int maxLength, BindingMode mode = BindingMode.Default)
        {
            var entry = new Entry();
            entry.SetBinding(Entry.TextProperty, new Binding(textPath, mode));
            entry.MaxLength = maxLength;
            entry.SetValue(VisualElement.StyleProperty, FindStaticResource("EntryGeneralStyle"));
            Grid.SetColumn(entry, 1);
            entry.HorizontalOptions = LayoutOptions.Fill;
            entry.VerticalOptions = LayoutOptions.Center;
            return entry;
        }

        static FocusBehavior CreateFocusBehavior(string isFocusedPath)
        {
            var behavior = new FocusBehavior();
            behavior.SetBinding(FocusBehavior.IsFocusedProperty, isFocusedPath);
            return behavior;
        }

        static Picker CreatePicker(string itemsPath, string selectedItemPath)
        {
            var picker = new Picker();
            picker.SetBinding(Picker.ItemsSourceProperty, itemsPath);
            picker.SetBinding(Picker.SelectedItemProperty, selectedItemPath);
            picker.SetValue(VisualElement.StyleProperty, FindStaticResource("DeliveryPickerStyle"));
            Grid.SetColumn(picker, 1);
            picker.HorizontalOptions = LayoutOptions.Fill;
            picker.VerticalOptions = LayoutOptions.Center;
            return picker;
        }

        static Button CreateActionButton(string textPath, int row, int column, EventHandler clicked)
        {
            var button = new Button();
            button.SetBinding(Button.TextProperty, textPath);
            button.SetValue(VisualElement.StyleProperty, FindStaticResource("DeliveryButtonStyle"));
            Grid.SetRow(button, row);
            Grid.SetColumn(button, column);
            button.HorizontalOptions = LayoutOptions.Fill;
            button.VerticalOptions = LayoutOptions.Center;
            button.Clicked += clicked;
            return button;
        }

        SetValue(VisualElement.BackgroundColorProperty, FindStaticResource("fenvovan-light-grey"));
        NavigationPage.SetTitleView(this, new HeaderControl());

        var rootGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Star },
                new RowDefinition { Height = GridLength.Auto }
            }
        };

        var scrollView = new ScrollView();
        Grid.SetRow(scrollView, 0);

        var fieldsLayout = new VerticalStackLayout
        {
            Spacing = 20,
            Margin = new Thickness(10, 10, 5, 0)
        };

        var barcodeGrid = CreateRowGrid();
        barcodeGrid.Children.Add(CreateCaptionLabel("BarcodeLabelText"));
        barcodeGrid.Children.Add(CreateValueLabel("Barcode"));
        fieldsLayout.Children.Add(barcodeGrid);

        var statusGrid = CreateRowGrid();
        statusGrid.Children.Add(CreateCaptionLabel("StatusLabelText"));
        statusGrid.Children.Add(CreateValueLabel("StatusValueLabelText"));
        fieldsLayout.Children.Add(statusGrid);

        var containerNumberGrid = CreateRowGrid();
        mdmInputBundleDataTextViewContainerNumber = CreateCaptionLabel("BundleNoLabelText");
        containerNumberGrid.Children.Add(mdmInputBundleDataTextViewContainerNumber);
        mdmInputBundleDataEditTextContainerNumber = CreateEntry("ContainerNumb", 30);
        mdmInputBundleDataEditTextContainerNumber.Behaviors.Add(CreateFocusBehavior("ContainerNumberFocused"));
        containerNumberGrid.Children.Add(mdmInputBundleDataEditTextContainerNumber);
        fieldsLayout.Children.Add(containerNumberGrid);

        var customerGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(150)),
                new ColumnDefinition(new GridLength(2, GridUnitType.Star)),
                new ColumnDefinition(GridLength.Star)
            },
            RowSpacing = 5,
            ColumnSpacing = 5
        };
        customerGrid.Children.Add(CreateCaptionLabel("CustomerNoLabelText"));
        mdmInputBundleDataEditTextCustomer = CreateEntry("CustomerNumber", 10);
        mdmInputBundleDataEditTextCustomer.Keyboard = Keyboard.Text;
        mdmInputBundleDataEditTextCustomer.Behaviors.Add(CreateFocusBehavior("CustomerNumberFocused"));
        customerGrid.Children.Add(mdmInputBundleDataEditTextCustomer);
        var searchCustomerButton = new Button
        {
            Text = "...",
            WidthRequest = 20
        };
        searchCustomerButton.Clicked += OnSearchCustomerClicked;
        searchCustomerButton.SetValue(VisualElement.StyleProperty, FindStaticResource("DeliveryButtonStyle"));
        searchCustomerButton.HorizontalOptions = LayoutOptions.Start;
        Grid.SetColumn(searchCustomerButton, 2);
        customerGrid.Children.Add(searchCustomerButton);
        fieldsLayout.Children.Add(customerGrid);

        var materialGrid = CreateRowGrid();
        materialGrid.Children.Add(CreateCaptionLabel("ProductNoLabelText"));
        mdmInputBundleDataEditTextMaterial = CreateEntry("MaterialNumber", 18);
        mdmInputBundleDataEditTextMaterial.SetBinding(VisualElement.IsEnabledProperty, "ProductEnabled");
        mdmInputBundleDataEditTextMaterial.Keyboard = Keyboard.Numeric;
        mdmInputBundleDataEditTextMaterial.Behaviors.Add(CreateFocusBehavior("MaterialNumberFocused"));
        materialGrid.Children.Add(mdmInputBundleDataEditTextMaterial);
        fieldsLayout.Children.Add(materialGrid);

        var productGrid = CreateRowGrid();
        productGrid.Children.Add(CreateCaptionLabel("ProductLabelText"));
        productGrid.Children.Add(CreateValueLabel("ProductDescription"));
        fieldsLayout.Children.Add(productGrid);

        var testDateGrid = CreateRowGrid();
        testDateGrid.Children.Add(CreateCaptionLabel("TestDateLabelText"));
        mdmInputBundleDataEditTextTestDate = CreateEntry("NextImpDate", 10, BindingMode.TwoWay);
        mdmInputBundleDataEditTextTestDate.Keyboard = Keyboard.Text;
        testDateGrid.Children.Add(mdmInputBundleDataEditTextTestDate);
        fieldsLayout.Children.Add(testDateGrid);

        var textOnCylinderGrid = CreateRowGrid();
        textOnCylinderGrid.Children.Add(CreateCaptionLabel("OwnerLabelText"));
        mdmInputBundleDataSpinnerTextOnCyl = CreatePicker("TextOnCylItems", "TextOnCyl");
        textOnCylinderGrid.Children.Add(mdmInputBundleDataSpinnerTextOnCyl);
        fieldsLayout.Children.Add(textOnCylinderGrid);

        var stampedForGrid = CreateRowGrid();
        stampedForGrid.Children.Add(CreateCaptionLabel("StampedForLabelText"));
        mdmInputBundleDataSpinnerStampedFor = CreatePicker("StampedForItems", "StampedFor");
        stampedForGrid.Children.Add(mdmInputBundleDataSpinnerStampedFor);
        fieldsLayout.Children.Add(stampedForGrid);

        var originCodeGrid = CreateRowGrid();
        originCodeGrid.Children.Add(CreateCaptionLabel("OriginCodeLabeltext"));
        mdmInputBundleDataEditTextOriginCode = CreateEntry("OriginCode", 2);
        originCodeGrid.Children.Add(mdmInputBundleDataEditTextOriginCode);
        fieldsLayout.Children.Add(originCodeGrid);

        var valveSerialNumberGrid = new Grid
        {
            ColumnDefinitions =
            {
                new ColumnDefinition(new GridLength(160)),
                new ColumnDefinition(GridLength.Star)
            },
            RowSpacing = 10,
            ColumnSpacing = 0
        };
        var valveSerialNumberLabel = new Label();
        valveSerialNumberLabel.SetBinding(Label.TextProperty, "ValveSerNumberLabelText");
        valveSerialNumberLabel.SetValue(VisualElement.StyleProperty, FindStaticResource("DeliveryLabelStyle"));
        valveSerialNumberLabel.WidthRequest = 150;
        valveSerialNumberLabel.HorizontalOptions = LayoutOptions.End;
        valveSerialNumberLabel.VerticalOptions = LayoutOptions.Center;
        valveSerialNumberGrid.Children.Add(valveSerialNumberLabel);
        mdmInputBundleDataEditTextValveSerNumber = CreateEntry("ValveSerNumber", 30);
        mdmInputBundleDataEditTextValveSerNumber.Behaviors.Add(CreateFocusBehavior("ValveSerNumberFocused"));
        valveSerialNumberGrid.Children.Add(mdmInputBundleDataEditTextValveSerNumber);
        fieldsLayout.Children.Add(valveSerialNumberGrid);

        scrollView.Content = fieldsLayout;
        rootGrid.Children.Add(scrollView);

        var bottomGrid = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Margin = new Thickness(0, 5, 0, 5),
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto }
            },
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Star }
            }
        };
        Grid.SetRow(bottomGrid, 1);

        ButtonsGroup = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto },
                new RowDefinition { Height = GridLength.Auto }
            },
            ColumnDefinitions =
            {
                new ColumnDefinition { Width = GridLength.Star },
                new ColumnDefinition { Width = GridLength.Star }
            }
        };
        Grid.SetRow(ButtonsGroup, 0);
        Grid.SetColumnSpan(ButtonsGroup, 2);

        var keyboardVisibleTrigger = new DataTrigger(typeof(Grid))
        {
            Binding = new Binding("IsKeyboardVisible"),
            Value = "True"
        };
        keyboardVisibleTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
        ButtonsGroup.Triggers.Add(keyboardVisibleTrigger);

        var scanButton = new Z_ScanButton
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Center
        };
        Grid.SetRow(scanButton, 0);
        Grid.SetColumnSpan(scanButton, 2);
        ButtonsGroup.Children.Add(scanButton);

        var changeBarcodeButton = CreateActionButton("ChangeBarcodeButtonText", 1, 0, OnChangeBarcodeClicked);
        changeBarcodeButton.SetBinding(VisualElement.IsVisibleProperty, "ChangeBarcodeVisible");
        Grid.SetColumnSpan(changeBarcodeButton, 2);
        ButtonsGroup.Children.Add(changeBarcodeButton);

        var workInfoButton = CreateActionButton("WorkInfoButtonText", 2, 0, OnWorkInfoClicked);
        workInfoButton.SetBinding(VisualElement.IsVisibleProperty, "ChangeDataVisible");
        ButtonsGroup.Children.Add(workInfoButton);

        ButtonsGroup.Children.Add(CreateActionButton("MessageButtonText", 2, 1, OnMessageClicked));
        ButtonsGroup.Children.Add(CreateActionButton("BundelingButtonText", 3, 0, OnBundelingClicked));
        ButtonsGroup.Children.Add(CreateActionButton("BreakBundleButtonText", 3, 1, OnBreakBundleClicked));

        bottomGrid.Children.Add(ButtonsGroup);

        var okButton = new Button();
        okButton.SetBinding(Button.TextProperty, "OkButtonText");
        okButton.SetValue(VisualElement.StyleProperty, FindStaticResource("DeliveryButtonStyle"));
        Grid.SetRow(okButton, 1);
        okButton.ClassId = "OkButton";
        Grid.SetColumnSpan(okButton, 2);
        okButton.HorizontalOptions = LayoutOptions.Fill;
        okButton.VerticalOptions = LayoutOptions.Fill;
        okButton.Clicked += OnOKClicked;
        bottomGrid.Children.Add(okButton);

        rootGrid.Children.Add(bottomGrid);

        Content = rootGrid;
    }
}
