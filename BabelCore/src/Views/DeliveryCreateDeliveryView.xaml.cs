/*
 * Builds a delivery-creation form page in code and sends its two button clicks to the injected
 * action, which is also the binding context. The constructor runs InitializeComponent, which first
 * adds a page-level wrapped label style. It then lays out a twelve-row, three-column form inside a
 * scroll view, above a bottom stack holding the scan control and OK button. Most rows come from
 * CreateFieldLabel and CreateFieldEntry, which share RegisterElement for naming and
 * FindStaticResource for style lookup. The customer row is built by hand because it nests an entry
 * and a search button in a sub-grid.
 */
using Prism.Events;
using BabelGlobalInterface.Interface;
using PellaLix.Action;
#pragma warning disable CA1416

using Vallalor.Babel.Util;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Devices;
using System.Collections.Generic;

namespace Vallalor.Babel.Views;

public partial class DeliveryCreateDeliveryView : ABaseContentPage
{
    private readonly DeliveryCreateDeliveryAction action;
    private Label deliveryCreateDeliveryLabelCustomerNumber;
    private Entry deliveryCreateDeliveryEntryCustomerNumber;
    private Button deliveryCreateDeliveryButtonCustomerSearch;
    private Label deliveryCreateDeliveryLabelPlant;
    private Entry deliveryCreateDeliveryEntryPlant;
    private Label deliveryCreateDeliveryLabelSalesOrganisation;
    private Entry deliveryCreateDeliveryEntrySalesOrganisation;
    private Label deliveryCreateDeliveryLabelSalesOffice;
    private Entry deliveryCreateDeliveryEntrySalesOffice;
    private Label deliveryCreateDeliveryLabelDistributionChannel;
    private Entry deliveryCreateDeliveryEntryDistributionChannel;
    private Label deliveryCreateDeliveryLabelDivision;
    private Entry deliveryCreateDeliveryEntryDivision;
    private Label deliveryCreateDeliveryLabelSalesDocumentType;
    private Picker deliveryCreateDeliveryPickerSalesDocumentType;
    private Label deliveryCreateDeliveryLabelCustomerPoNumber;
    private Entry deliveryCreateDeliveryEntryCustomerPoNumber;
    private Label deliveryCreateDeliveryLabelCustomerPoDate;
    private Entry deliveryCreateDeliveryEntryCustomerPoDate;
    private Label deliveryCreateDeliveryLabelVehicleId;
    private Entry deliveryCreateDeliveryEntryVehicleId;
    private Label deliveryCreateDeliveryLabelDriverId;
    private Entry deliveryCreateDeliveryEntryDriverId;
    private Label deliveryCreateDeliveryLabelDriverName;
    private Entry deliveryCreateDeliveryEntryDriverName;
    private Z_ScanButton deliveryCreateDeliveryScanButton;
    private Button deliveryCreateDeliveryCustButtonOk;

    /// <summary>
    /// The whole layout is built in code; the fields assume a binding context that exposes the
    /// bound property names.
    /// </summary>
    [Inject]
    public DeliveryCreateDeliveryView(DeliveryCreateDeliveryAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        InitializeComponent();
        // The field and BindingContext get the same instance in one chained assignment, so the
        // bindings created above resolve their paths against the action.
        BindingContext = this.action = action;
    }

    /// <summary>
    /// Both click handlers only forward to the action; any validation or navigation happens there.
    /// </summary>
    private void OnCustomerSearchClicked(object sender, EventArgs e)
    {
        action.SearchCustomerClicked();
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        action.OkClicked();
    }

    /// <summary>
    /// Column widths depend on platform: the label column is Auto on WinUI and Star elsewhere, and
    /// the field column is 1.5 Star on Android. Exactly twelve Auto rows exist, so a new field
    /// needs a larger loop count or it lands in an undefined row. The customer sub-grid and its
    /// label hide together through SearchCustomerVisible.
    /// </summary>
    private void InitializeComponent()
    {
        INameScope nameScope = NameScope.GetNameScope(this) ?? new NameScope();
        NameScope.SetNameScope(this, nameScope);

        var pageResources = new ResourceDictionary();
        Resources = pageResources;

        var wrappedLabelStyle = new Style(typeof(Label))
        {
            BasedOn = (Style)FindStaticResource("DeliveryLabelStyle")
        };
        wrappedLabelStyle.Setters.Add(new Setter { Property = Label.LineBreakModeProperty, Value = LineBreakMode.WordWrap });
        wrappedLabelStyle.Setters.Add(new Setter { Property = Label.MaxLinesProperty, Value = 2 });
        pageResources.Add("DeliveryLabelStyleWrapped", wrappedLabelStyle);

        BackgroundColor = (Color)FindStaticResource("fenvovan-light-grey");
        AutomationId = "DeliveryCreateDeliveryPage";
        NavigationPage.SetTitleView(this, new HeaderControl());

        var rootGrid = new Grid
        {
            RowDefinitions =
            {
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto)
            },
            VerticalOptions = LayoutOptions.Fill
        };

        var scrollView = new ScrollView();
        Grid.SetRow(scrollView, 0);

        var formGrid = new Grid
        {
            Padding = new Thickness(8, 10, 8, 0),
            ColumnSpacing = 12,
            RowSpacing = 12,
            VerticalOptions = LayoutOptions.Fill
        };
        bool isWinUI = DeviceInfo.Platform == DevicePlatform.WinUI;
        formGrid.ColumnDefinitions.Add(new ColumnDefinition(isWinUI ? GridLength.Auto : GridLength.Star));
        formGrid.ColumnDefinitions.Add(new ColumnDefinition(
            DeviceInfo.Platform == DevicePlatform.Android ? new GridLength(1.5, GridUnitType.Star) : GridLength.Star));
        formGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
        for (int row = 0; row < 12; row++)
        {
            formGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
        }

        // Customer number with search button
        deliveryCreateDeliveryLabelCustomerNumber = CreateFieldLabel(nameScope, "deliveryCreateDeliveryLabelCustomerNumber", 0, "CustomerNoLabelText", "SearchCustomerVisible");
        formGrid.Children.Add(deliveryCreateDeliveryLabelCustomerNumber);

        var customerGrid = new Grid();
        Grid.SetRow(customerGrid, 0);
        Grid.SetColumn(customerGrid, 1);
        Grid.SetColumnSpan(customerGrid, 2);
        customerGrid.SetBinding(IsVisibleProperty, new Binding("SearchCustomerVisible"));

        deliveryCreateDeliveryEntryCustomerNumber = new Entry();
        RegisterElement(nameScope, "deliveryCreateDeliveryEntryCustomerNumber", deliveryCreateDeliveryEntryCustomerNumber);
        deliveryCreateDeliveryEntryCustomerNumber.SetBinding(Entry.TextProperty, new Binding("CustomerNumber"));
        deliveryCreateDeliveryEntryCustomerNumber.Style = (Style)FindStaticResource("EntryGeneralStyle");
        deliveryCreateDeliveryEntryCustomerNumber.MaxLength = 10;
        deliveryCreateDeliveryEntryCustomerNumber.AutomationId = "CustomerEntry";
        deliveryCreateDeliveryEntryCustomerNumber.HorizontalOptions = LayoutOptions.Fill;
        deliveryCreateDeliveryEntryCustomerNumber.Margin = new Thickness(0);
        customerGrid.Children.Add(deliveryCreateDeliveryEntryCustomerNumber);

        deliveryCreateDeliveryButtonCustomerSearch = new Button();
        RegisterElement(nameScope, "deliveryCreateDeliveryButtonCustomerSearch", deliveryCreateDeliveryButtonCustomerSearch);
        deliveryCreateDeliveryButtonCustomerSearch.AutomationId = "deliveryCreateDeliveryButtonCustomerSearch";
        deliveryCreateDeliveryButtonCustomerSearch.Text = "...";
        deliveryCreateDeliveryButtonCustomerSearch.Style = (Style)FindStaticResource("DeliveryButtonStyle");
        deliveryCreateDeliveryButtonCustomerSearch.HorizontalOptions = LayoutOptions.End;
        deliveryCreateDeliveryButtonCustomerSearch.VerticalOptions = LayoutOptions.Center;
        deliveryCreateDeliveryButtonCustomerSearch.Margin = new Thickness(0, 0, 0, 0);
        deliveryCreateDeliveryButtonCustomerSearch.ZIndex = 1;
        deliveryCreateDeliveryButtonCustomerSearch.Clicked += OnCustomerSearchClicked;
        customerGrid.Children.Add(deliveryCreateDeliveryButtonCustomerSearch);
        formGrid.Children.Add(customerGrid);

        // Plant
        deliveryCreateDeliveryLabelPlant = CreateFieldLabel(nameScope, "deliveryCreateDeliveryLabelPlant", 1, "PlantLabelText");
        formGrid.Children.Add(deliveryCreateDeliveryLabelPlant);
        deliveryCreateDeliveryEntryPlant = CreateFieldEntry(nameScope, "deliveryCreateDeliveryEntryPlant", 1, "Plant", 4);
        deliveryCreateDeliveryEntryPlant.IsEnabled = false;
        formGrid.Children.Add(deliveryCreateDeliveryEntryPlant);

        // Sales organisation
        deliveryCreateDeliveryLabelSalesOrganisation = CreateFieldLabel(nameScope, "deliveryCreateDeliveryLabelSalesOrganisation", 2, "SalesOrganisationLabelText");
        formGrid.Children.Add(deliveryCreateDeliveryLabelSalesOrganisation);
        deliveryCreateDeliveryEntrySalesOrganisation = CreateFieldEntry(nameScope, "deliveryCreateDeliveryEntrySalesOrganisation", 2, "SalesOrganisation", 4);
        deliveryCreateDeliveryEntrySalesOrganisation.Keyboard = Keyboard.Numeric;
        deliveryCreateDeliveryEntrySalesOrganisation.IsEnabled = false;
        formGrid.Children.Add(deliveryCreateDeliveryEntrySalesOrganisation);

        // Sales office
        deliveryCreateDeliveryLabelSalesOffice = CreateFieldLabel(nameScope, "deliveryCreateDeliveryLabelSalesOffice", 3, "SalesOfficeLabelText");
        formGrid.Children.Add(deliveryCreateDeliveryLabelSalesOffice);
        deliveryCreateDeliveryEntrySalesOffice = CreateFieldEntry(nameScope, "deliveryCreateDeliveryEntrySalesOffice", 3, "SalesOffice", 4);
        formGrid.Children.Add(deliveryCreateDeliveryEntrySalesOffice);

        // Distribution channel
        deliveryCreateDeliveryLabelDistributionChannel = CreateFieldLabel(nameScope, "deliveryCreateDeliveryLabelDistributionChannel", 4, "DistributionChannelLabelText");
        formGrid.Children.Add(deliveryCreateDeliveryLabelDistributionChannel);
        deliveryCreateDeliveryEntryDistributionChannel = CreateFieldEntry(nameScope, "deliveryCreateDeliveryEntryDistributionChannel", 4, "DistributionChannel", 2);
        deliveryCreateDeliveryEntryDistributionChannel.Keyboard = Keyboard.Numeric;
        formGrid.Children.Add(deliveryCreateDeliveryEntryDistributionChannel);

        // Division
        deliveryCreateDeliveryLabelDivision = CreateFieldLabel(nameScope, "deliveryCreateDeliveryLabelDivision", 5, "DivisionLabelText");
        formGrid.Children.Add(deliveryCreateDeliveryLabelDivision);
        deliveryCreateDeliveryEntryDivision = CreateFieldEntry(nameScope, "deliveryCreateDeliveryEntryDivision", 5, "Division", 2);
        deliveryCreateDeliveryEntryDivision.Keyboard = Keyboard.Numeric;
        formGrid.Children.Add(deliveryCreateDeliveryEntryDivision);

        // Sales document type
        deliveryCreateDeliveryLabelSalesDocumentType = CreateFieldLabel(nameScope, "deliveryCreateDeliveryLabelSalesDocumentType", 6, "SalesDocumentTypeLabelText");
        formGrid.Children.Add(deliveryCreateDeliveryLabelSalesDocumentType);

        deliveryCreateDeliveryPickerSalesDocumentType = new Picker();
        RegisterElement(nameScope, "deliveryCreateDeliveryPickerSalesDocumentType", deliveryCreateDeliveryPickerSalesDocumentType);
        Grid.SetRow(deliveryCreateDeliveryPickerSalesDocumentType, 6);
        Grid.SetColumn(deliveryCreateDeliveryPickerSalesDocumentType, 1);
        deliveryCreateDeliveryPickerSalesDocumentType.AutomationId = "deliveryCreateDeliveryPickerSalesDocumentType";
        Grid.SetColumnSpan(deliveryCreateDeliveryPickerSalesDocumentType, 2);
        deliveryCreateDeliveryPickerSalesDocumentType.Style = (Style)FindStaticResource("DeliveryPickerStyle");
        deliveryCreateDeliveryPickerSalesDocumentType.SetBinding(Picker.ItemsSourceProperty, new Binding("SalesDocumentTypes"));
        deliveryCreateDeliveryPickerSalesDocumentType.SetBinding(Picker.SelectedItemProperty, new Binding("SelectedSalesDocumentType"));
        deliveryCreateDeliveryPickerSalesDocumentType.ItemDisplayBinding = new Binding(".");
        deliveryCreateDeliveryPickerSalesDocumentType.HorizontalOptions = LayoutOptions.Fill;
        deliveryCreateDeliveryPickerSalesDocumentType.Margin = new Thickness(0);
        formGrid.Children.Add(deliveryCreateDeliveryPickerSalesDocumentType);

        // Customer purchase order number
        deliveryCreateDeliveryLabelCustomerPoNumber = CreateFieldLabel(nameScope, "deliveryCreateDeliveryLabelCustomerPoNumber", 7, "CustomerPoNumberLabelText");
        formGrid.Children.Add(deliveryCreateDeliveryLabelCustomerPoNumber);
        deliveryCreateDeliveryEntryCustomerPoNumber = CreateFieldEntry(nameScope, "deliveryCreateDeliveryEntryCustomerPoNumber", 7, "CustomerPoNumber", 35);
        formGrid.Children.Add(deliveryCreateDeliveryEntryCustomerPoNumber);

        // Customer purchase order date
        deliveryCreateDeliveryLabelCustomerPoDate = CreateFieldLabel(nameScope, "deliveryCreateDeliveryLabelCustomerPoDate", 8, "CustomerPoDateLabelText");
        formGrid.Children.Add(deliveryCreateDeliveryLabelCustomerPoDate);
        deliveryCreateDeliveryEntryCustomerPoDate = CreateFieldEntry(nameScope, "deliveryCreateDeliveryEntryCustomerPoDate", 8, "CustomerPoDate", 10, BindingMode.TwoWay);
        formGrid.Children.Add(deliveryCreateDeliveryEntryCustomerPoDate);

        // Vehicle
        deliveryCreateDeliveryLabelVehicleId = CreateFieldLabel(nameScope, "deliveryCreateDeliveryLabelVehicleId", 9, "VehicleIdLabelText", "VehicleIdVisible");
        formGrid.Children.Add(deliveryCreateDeliveryLabelVehicleId);
        deliveryCreateDeliveryEntryVehicleId = CreateFieldEntry(nameScope, "deliveryCreateDeliveryEntryVehicleId", 9, "VehicleId", 12);
        deliveryCreateDeliveryEntryVehicleId.SetBinding(IsVisibleProperty, new Binding("VehicleIdVisible"));
        formGrid.Children.Add(deliveryCreateDeliveryEntryVehicleId);

        // Driver ID
        deliveryCreateDeliveryLabelDriverId = CreateFieldLabel(nameScope, "deliveryCreateDeliveryLabelDriverId", 10, "DriverIdLabelText", "DriverIdVisible");
        formGrid.Children.Add(deliveryCreateDeliveryLabelDriverId);
        deliveryCreateDeliveryEntryDriverId = CreateFieldEntry(nameScope, "deliveryCreateDeliveryEntryDriverId", 10, "DriverId", 12);
        deliveryCreateDeliveryEntryDriverId.SetBinding(IsVisibleProperty, new Binding("DriverIdVisible"));
        formGrid.Children.Add(deliveryCreateDeliveryEntryDriverId);

        // Driver name
        deliveryCreateDeliveryLabelDriverName = CreateFieldLabel(nameScope, "deliveryCreateDeliveryLabelDriverName", 11, "DriverNameLabelText", "DriverNameVisible");
        formGrid.Children.Add(deliveryCreateDeliveryLabelDriverName);
        deliveryCreateDeliveryEntryDriverName = CreateFieldEntry(nameScope, "deliveryCreateDeliveryEntryDriverName", 11, "DriverName", 12);
        deliveryCreateDeliveryEntryDriverName.SetBinding(IsVisibleProperty, new Binding("DriverNameVisible"));
        formGrid.Children.Add(deliveryCreateDeliveryEntryDriverName);

        scrollView.Content = formGrid;
        rootGrid.Children.Add(scrollView);

        // Bottom buttons
        var bottomStack = new VerticalStackLayout
        {
            VerticalOptions = LayoutOptions.End,
            Spacing = 0
        };
        Grid.SetRow(bottomStack, 1);

        deliveryCreateDeliveryScanButton = new Z_ScanButton();
        RegisterElement(nameScope, "deliveryCreateDeliveryScanButton", deliveryCreateDeliveryScanButton);
        deliveryCreateDeliveryScanButton.VerticalOptions = LayoutOptions.End;
        deliveryCreateDeliveryScanButton.AutomationId = "deliveryCreateDeliveryScanButton";
        bottomStack.Children.Add(deliveryCreateDeliveryScanButton);

        deliveryCreateDeliveryCustButtonOk = new Button();
        RegisterElement(nameScope, "deliveryCreateDeliveryCustButtonOk", deliveryCreateDeliveryCustButtonOk);
        deliveryCreateDeliveryCustButtonOk.SetBinding(Button.TextProperty, new Binding("OkButtonText"));
        deliveryCreateDeliveryCustButtonOk.Clicked += OnOkClicked;
        deliveryCreateDeliveryCustButtonOk.ClassId = "OKButton";
        deliveryCreateDeliveryCustButtonOk.Style = (Style)FindStaticResource("DeliveryButtonStyle");
        deliveryCreateDeliveryCustButtonOk.AutomationId = "deliveryCreateDeliveryCustButtonOk";
        deliveryCreateDeliveryCustButtonOk.VerticalOptions = LayoutOptions.End;
        bottomStack.Children.Add(deliveryCreateDeliveryCustButtonOk);

        rootGrid.Children.Add(bottomStack);
        Content = rootGrid;
    }

    /// <summary>
    /// Labels always go in column 0 of the form grid. Passing visiblePath binds IsVisible so the
    /// label hides together with its field.
    /// </summary>
    private Label CreateFieldLabel(INameScope nameScope, string name, int row, string textPath, string? visiblePath = null)
    {
        // Registering first also sets StyleId to the name before the other properties are applied.
        var label = new Label();
        RegisterElement(nameScope, name, label);
        Grid.SetRow(label, row);
        Grid.SetColumn(label, 0);
        label.AutomationId = name;
        label.SetBinding(Label.TextProperty, new Binding(textPath));
        // "DeliveryLabelStyleWrapped" is added to the page resources in InitializeComponent before
        // any label is built, so this must only be called after that point.
        label.Style = (Style)FindStaticResource("DeliveryLabelStyleWrapped");
        label.VerticalOptions = LayoutOptions.Center;
        label.VerticalTextAlignment = TextAlignment.Center;
        label.HorizontalTextAlignment = TextAlignment.Start;
        // With no visiblePath, IsVisible stays unbound and the label is always shown.
        if (visiblePath != null)
        {
            label.SetBinding(IsVisibleProperty, new Binding(visiblePath));
        }
        // These local values override the matching setters in the wrapped style, so the style's
        // MaxLines of 2 still applies but word wrap is set twice.
        label.LineBreakMode = LineBreakMode.WordWrap;
        label.SetValue(TextHyphenation.EnableProperty, true);
        return label;
    }

    /// <summary>
    /// Entries take column 1 and span into column 2, so a field fills the width that the customer
    /// row shares with its search button.
    /// </summary>
    private Entry CreateFieldEntry(INameScope nameScope, string name, int row, string textPath, int maxLength, BindingMode mode = BindingMode.Default)
    {
        var entry = new Entry();
        RegisterElement(nameScope, name, entry);
        Grid.SetRow(entry, row);
        Grid.SetColumn(entry, 1);
        entry.AutomationId = name;
        Grid.SetColumnSpan(entry, 2);
        // BindingMode.Default defers to Entry.Text's own default mode; among the callers here,
        // only the PO date passes TwoWay explicitly.
        entry.SetBinding(Entry.TextProperty, new Binding(textPath, mode));
        entry.Style = (Style)FindStaticResource("EntryGeneralStyle");
        // Callers pass field widths such as 4 for plant, 2 for division and 35 for the PO number.
        entry.MaxLength = maxLength;
        entry.HorizontalOptions = LayoutOptions.Fill;
        entry.Margin = new Thickness(0);
        return entry;
    }

    /// <summary>
    /// Names must be unique within the scope; registering the same name twice makes RegisterName
    /// throw. StyleId is filled only when unset, so an existing one is kept.
    /// </summary>
    private static void RegisterElement(INameScope nameScope, string name, Element element)
    {
        nameScope.RegisterName(name, element);
        // A StyleId that is already set, even to an empty string, is kept as it is.
        if (element.StyleId == null)
        {
            element.StyleId = name;
        }
    }

    /// <summary>
    /// Looks up the page's own Resources first, then the application's, so the page-level
    /// "DeliveryLabelStyleWrapped" is found even though it isn't in the app dictionary. An unknown
    /// key throws KeyNotFoundException instead of returning null.
    /// </summary>
    private object FindStaticResource(string key)
    {
        if (Resources.TryGetValue(key, out object value))
        {
            return value;
        }
        // If there is no current Application, the lookup goes straight to the exception.
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
        {
            return value;
        }
        throw new KeyNotFoundException($"StaticResource not found for key {key}");
    }
}
