/*
 * Builds a MAUI page entirely in code and uses the injected action as the data source, so every
 * caption, value, visibility and enabled state comes from binding paths on it. Input rows for
 * barcode, container, customer, dates, product and content sit in a scroll view, and the buttons
 * sit in a row below it. Clicks are forwarded straight to action methods. The top button group is
 * hidden while the action's IsKeyboardVisible is true, but the OK button is placed outside that
 * group and stays visible. Styles and colours are looked up first in the page resources, then in
 * the application resources.
 */
using Prism.Events;
using Vallalor.Babel.Util;
using BabelGlobalInterface.Interface;
using PellaLix.Action;
using Vallalor.Babel.Views;
using System.ComponentModel;
using System.Net.NetworkInformation;
using Vallalor.Babel.Util.Focus;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Layouts;
using Microsoft.Extensions.Logging;

namespace Vallalor.Babel.Views;

/// <summary>
/// This View is for the maintenance steps.
/// </summary>
public partial class MdmInputIcebinDataView : ABaseContentPage
{
    /// <summary>
    /// The same object is assigned as the page's BindingContext, so the click handlers and the
    /// bindings talk to one instance.
    /// </summary>
    private readonly MdmInputIcebinDataAction action;

    #region Fields and Properties

    private Entry mdmInputIcebinDataEditTextContainerNumber;
    private Entry mdmInputIcebinDataEditTextCustomer;
    private Entry mdmInputIcebinDataEditTextCleanDate;
    private Entry mdmInputIcebinDataEditTextTestDate;
    private Entry mdmInputIcebinDataEditTextMaterial;
    private Label mdmInputIcebinDataTextViewMaterialTextValue;
    private Entry mdmInputIcebinDataEditTextContentMaterial;
    private Entry mdmInputIcebinDataEditTextContentAmount;
    private Grid ButtonsGroup;
    private Button mdmInputIcebinDataButtonChangeBarcode;
    private Button mdmInputIcebinDataButtonWorkInfo;
    private Button mdmInputIcebinDataButtonMaintainMessage;

    #endregion Fields and Properties


    #region Constructors


    /// <summary>
    /// Builds the controls from code and binds them to the action; the binding paths used in the
    /// layout must exist on the action or the controls stay empty.
    /// </summary>
    [Inject]
    public MdmInputIcebinDataView(MdmInputIcebinDataAction action, IKeyboardHelper keyboardHelper, IKeyListener keyListener, IKeyboardFocusPolicyProvider keyboardPolicyProvider, IEventAggregator eventAggregator) : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        NavigationPage.SetTitleView(this, new HeaderControl());
        this.InitializeComponent();
        // The bindings created in InitializeComponent have no source until this assignment; they
        // resolve against the action once the context is set.
        this.BindingContext = this.action = action;
    }

    /// <summary>
    /// Each click handler only forwards to the action; any validation or navigation happens there.
    /// </summary>
    private void OnSearchClicked(object sender, EventArgs e)
    {
        action.SearchCustomerClicked();
    }

    private void OnChangeBarcodeClicked(object sender, EventArgs e)
    {
        action.ChangeBarcodeClicked();
    }

    private void OnWorkInfoClicked(object sender, EventArgs e)
    {
        action.WorkInfoClicked();
    }

    private void OnMessageClicked(object sender, EventArgs e)
    {
        action.MaintainMessageClicked();
    }

    private void OnOkClicked(object sender, EventArgs e)
    {
        action.OkClicked();
    }
    #endregion Constructors


    #region Methods

    /// <summary>
    /// Builds the page layout: the scrollable input area and the button area below it.
    /// </summary>
    private void InitializeComponent()
    {
        this.BackgroundColor = this.GetPageResource("fenvovan-light-grey") as Color;
        NavigationPage.SetTitleView(this, new HeaderControl());

        var inputLayout = new VerticalStackLayout
        {
            Spacing = 20,
            Margin = new Thickness(10, 10, 5, 0)
        };

        // Barcode
        var barcodeGrid = CreateInputGrid();
        barcodeGrid.Children.Add(this.CreateCaptionLabel("BarcodeLabelText"));
        barcodeGrid.Children.Add(this.CreateValueLabel("Barcode"));
        inputLayout.Children.Add(barcodeGrid);

        // Container number
        var containerGrid = CreateInputGrid();
        containerGrid.Children.Add(this.CreateCaptionLabel("ContainerNumbLabelText"));
        this.mdmInputIcebinDataEditTextContainerNumber = this.CreateEntry("ContainerNumb", BindingMode.Default, 30, null);
        AddFocusBehavior(this.mdmInputIcebinDataEditTextContainerNumber, "ContainerNumberFocused");
        containerGrid.Children.Add(this.mdmInputIcebinDataEditTextContainerNumber);
        inputLayout.Children.Add(containerGrid);

        // Customer
        var customerGrid = new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(new GridLength(150)),
                new ColumnDefinition(new GridLength(2, GridUnitType.Star)),
                new ColumnDefinition(GridLength.Star)),
            RowSpacing = 10,
            ColumnSpacing = 10
        };
        customerGrid.SetBinding(VisualElement.IsVisibleProperty, "CustomerVisible");
        customerGrid.Children.Add(this.CreateCaptionLabel("CustomerNoLabelText"));
        this.mdmInputIcebinDataEditTextCustomer = this.CreateEntry("CustomerNumber", BindingMode.Default, 10, Keyboard.Text);
        AddFocusBehavior(this.mdmInputIcebinDataEditTextCustomer, "CustomerNumberFocused");
        customerGrid.Children.Add(this.mdmInputIcebinDataEditTextCustomer);
        var searchButton = new Button
        {
            Text = "...",
            WidthRequest = 40,
            Style = this.GetPageResource("DeliveryButtonStyle") as Style,
            HorizontalOptions = LayoutOptions.Start
        };
        Grid.SetColumn(searchButton, 2);
        searchButton.Clicked += this.OnSearchClicked;
        customerGrid.Children.Add(searchButton);
        inputLayout.Children.Add(customerGrid);

        // Cleaning date
        var cleanDateGrid = CreateInputGrid();
        cleanDateGrid.SetBinding(VisualElement.IsVisibleProperty, "CleanDateVisible");
        cleanDateGrid.Children.Add(this.CreateCaptionLabel("CleaningDateLabelText"));
        this.mdmInputIcebinDataEditTextCleanDate = this.CreateEntry("CleanDate", BindingMode.TwoWay, 10, Keyboard.Numeric);
        cleanDateGrid.Children.Add(this.mdmInputIcebinDataEditTextCleanDate);
        inputLayout.Children.Add(cleanDateGrid);

        // Next inspection date
        var testDateGrid = CreateInputGrid();
        testDateGrid.Children.Add(this.CreateCaptionLabel("NextImpDateLabelText"));
        this.mdmInputIcebinDataEditTextTestDate = this.CreateEntry("NextImpDate", BindingMode.TwoWay, 10, Keyboard.Text);
        testDateGrid.Children.Add(this.mdmInputIcebinDataEditTextTestDate);
        inputLayout.Children.Add(testDateGrid);

        // Product number
        var materialGrid = CreateInputGrid();
        materialGrid.Children.Add(this.CreateCaptionLabel("ProductNumberLabelText"));
        this.mdmInputIcebinDataEditTextMaterial = this.CreateEntry("MaterialNumber", BindingMode.Default, 18, Keyboard.Numeric);
        this.mdmInputIcebinDataEditTextMaterial.SetBinding(VisualElement.IsEnabledProperty, "ProductEnabled");
        AddFocusBehavior(this.mdmInputIcebinDataEditTextMaterial, "MaterialNumberFocused");
        materialGrid.Children.Add(this.mdmInputIcebinDataEditTextMaterial);
        inputLayout.Children.Add(materialGrid);

        // Product description
        var materialTextGrid = CreateInputGrid();
        materialTextGrid.Children.Add(this.CreateCaptionLabel("ProductDescriptionLabelText"));
        this.mdmInputIcebinDataTextViewMaterialTextValue = this.CreateValueLabel("ProductDescription");
        materialTextGrid.Children.Add(this.mdmInputIcebinDataTextViewMaterialTextValue);
        inputLayout.Children.Add(materialTextGrid);

        // Content product number
        var contentMaterialGrid = CreateInputGrid();
        contentMaterialGrid.SetBinding(VisualElement.IsVisibleProperty, "ContentProductVisible");
        contentMaterialGrid.Children.Add(this.CreateCaptionLabel("ContentMaterialNumberLabelText"));
        this.mdmInputIcebinDataEditTextContentMaterial = this.CreateEntry("ContentMaterialNumber", BindingMode.Default, 18, Keyboard.Numeric);
        contentMaterialGrid.Children.Add(this.mdmInputIcebinDataEditTextContentMaterial);
        inputLayout.Children.Add(contentMaterialGrid);

        // Content product description
        var contentDescriptionGrid = CreateInputGrid();
        contentDescriptionGrid.SetBinding(VisualElement.IsVisibleProperty, "ContentProductVisible");
        contentDescriptionGrid.Children.Add(this.CreateCaptionLabel("ContentProductDescriptionLabelText"));
        contentDescriptionGrid.Children.Add(this.CreateValueLabel("ContentProductDescription"));
        inputLayout.Children.Add(contentDescriptionGrid);

        // Content quantity
        var contentAmountGrid = CreateInputGrid();
        contentAmountGrid.ColumnDefinitions.Add(new ColumnDefinition(GridLength.Auto));
        contentAmountGrid.SetBinding(VisualElement.IsVisibleProperty, "ContentQuantityVisible");
        contentAmountGrid.Children.Add(this.CreateCaptionLabel("ContentQuantityLabelText"));
        this.mdmInputIcebinDataEditTextContentAmount = this.CreateEntry("ContentMaterialQuantity", BindingMode.Default, 14, Keyboard.Numeric);
        contentAmountGrid.Children.Add(this.mdmInputIcebinDataEditTextContentAmount);
        var unitLabel = new Label
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Fill,
            Style = this.GetPageResource("DeliveryLabelStyle") as Style,
            WidthRequest = 50
        };
        unitLabel.SetBinding(Label.TextProperty, "ContentProductUnit");
        Grid.SetColumn(unitLabel, 2);
        contentAmountGrid.Children.Add(unitLabel);
        inputLayout.Children.Add(contentAmountGrid);

        var scrollView = new ScrollView { Content = inputLayout };
        Grid.SetRow(scrollView, 0);

        // Buttons
        this.ButtonsGroup = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)),
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star))
        };
        Grid.SetRow(this.ButtonsGroup, 0);
        Grid.SetColumnSpan(this.ButtonsGroup, 2);

        var keyboardTrigger = new DataTrigger(typeof(Grid))
        {
            Binding = new Binding("IsKeyboardVisible"),
            Value = true
        };
        keyboardTrigger.Setters.Add(new Setter { Property = VisualElement.IsVisibleProperty, Value = false });
        this.ButtonsGroup.Triggers.Add(keyboardTrigger);

        this.mdmInputIcebinDataButtonChangeBarcode = this.CreateButton("ChangeBarcodeButtonText", LayoutOptions.Center);
        this.mdmInputIcebinDataButtonChangeBarcode.SetBinding(VisualElement.IsEnabledProperty, "ChangeBarcodeEnabled");
        Grid.SetRow(this.mdmInputIcebinDataButtonChangeBarcode, 0);
        Grid.SetColumn(this.mdmInputIcebinDataButtonChangeBarcode, 0);
        this.mdmInputIcebinDataButtonChangeBarcode.Clicked += this.OnChangeBarcodeClicked;
        this.ButtonsGroup.Children.Add(this.mdmInputIcebinDataButtonChangeBarcode);

        this.mdmInputIcebinDataButtonWorkInfo = this.CreateButton("WorkInfoButtonText", LayoutOptions.Center);
        Grid.SetRow(this.mdmInputIcebinDataButtonWorkInfo, 0);
        Grid.SetColumn(this.mdmInputIcebinDataButtonWorkInfo, 1);
        this.mdmInputIcebinDataButtonWorkInfo.Clicked += this.OnWorkInfoClicked;
        this.ButtonsGroup.Children.Add(this.mdmInputIcebinDataButtonWorkInfo);

        this.mdmInputIcebinDataButtonMaintainMessage = this.CreateButton("MessageButtonText", LayoutOptions.Center);
        Grid.SetRow(this.mdmInputIcebinDataButtonMaintainMessage, 1);
        Grid.SetColumnSpan(this.mdmInputIcebinDataButtonMaintainMessage, 2);
        this.mdmInputIcebinDataButtonMaintainMessage.Clicked += this.OnMessageClicked;
        this.ButtonsGroup.Children.Add(this.mdmInputIcebinDataButtonMaintainMessage);

        var scanButton = new Z_ScanButton { HorizontalOptions = LayoutOptions.Fill };
        Grid.SetRow(scanButton, 2);
        Grid.SetColumnSpan(scanButton, 2);
        this.ButtonsGroup.Children.Add(scanButton);

        var okButton = this.CreateButton("OkButtonText", LayoutOptions.Fill);
        okButton.ClassId = "OkButton";
        Grid.SetRow(okButton, 1);
        Grid.SetColumnSpan(okButton, 2);
        okButton.Clicked += this.OnOkClicked;

        var buttonArea = new Grid
        {
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Fill,
            Margin = new Thickness(0, 5, 0, 5),
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Auto),
                new RowDefinition(GridLength.Auto)),
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(GridLength.Star),
                new ColumnDefinition(GridLength.Star))
        };
        Grid.SetRow(buttonArea, 1);
        buttonArea.Children.Add(this.ButtonsGroup);
        buttonArea.Children.Add(okButton);

        var rootGrid = new Grid
        {
            RowDefinitions = new RowDefinitionCollection(
                new RowDefinition(GridLength.Star),
                new RowDefinition(GridLength.Auto))
        };
        rootGrid.Children.Add(scrollView);
        rootGrid.Children.Add(buttonArea);

        this.Content = rootGrid;
    }


    /// <summary>
    /// Creates a two column row grid (caption / value).
    /// </summary>
    private static Grid CreateInputGrid()
    {
        // The fixed 150 unit first column matches the caption width, which keeps captions aligned
        // across rows. Callers that need a third column, such as the content quantity row for its
        // unit label, append one to this grid.
        return new Grid
        {
            ColumnDefinitions = new ColumnDefinitionCollection(
                new ColumnDefinition(new GridLength(150)),
                new ColumnDefinition(GridLength.Star)),
            RowSpacing = 10,
            ColumnSpacing = 10
        };
    }


    /// <summary>
    /// Creates the caption label in the first column.
    /// </summary>
    private Label CreateCaptionLabel(string textPath)
    {
        // A WidthRequest of 150 equals the first column width, so long captions are clipped to the
        // column rather than widening it.
        var label = new Label
        {
            VerticalOptions = LayoutOptions.Center,
            HorizontalOptions = LayoutOptions.Start,
            Style = this.GetPageResource("DeliveryLabelStyle") as Style,
            WidthRequest = 150
        };
        // The caption text is read from a property on the binding context, for example
        // "BarcodeLabelText", not from a literal string.
        label.SetBinding(Label.TextProperty, textPath);
        Grid.SetColumn(label, 0);
        return label;
    }


    /// <summary>
    /// Creates a read only value label in the second column.
    /// </summary>
    private Label CreateValueLabel(string textPath)
    {
        var label = new Label
        {
            Style = this.GetPageResource("InformationLabelStyle") as Style,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Center
        };
        label.SetBinding(Label.TextProperty, textPath);
        Grid.SetColumn(label, 1);
        return label;
    }


    /// <summary>
    /// Creates an input entry in the second column.
    /// </summary>
    private Entry CreateEntry(string textPath, BindingMode mode, int maxLength, Keyboard keyboard)
    {
        var entry = new Entry
        {
            MaxLength = maxLength,
            Style = this.GetPageResource("EntryGeneralStyle") as Style,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = LayoutOptions.Center
        };
        // When keyboard is null, the Entry keeps its default keyboard; the container number entry
        // relies on this.
        if (keyboard != null)
        {
            entry.Keyboard = keyboard;
        }
        // BindingMode.Default uses the mode that Entry.Text declares, while the two date entries
        // ask for TwoWay explicitly.
        entry.SetBinding(Entry.TextProperty, new Binding(textPath, mode));
        // Column 1 is the star column from CreateInputGrid; in the customer row it is the 2*
        // column, with the search button in column 2.
        Grid.SetColumn(entry, 1);
        return entry;
    }


    /// <summary>
    /// Binds the focus of an entry to a view model property.
    /// </summary>
    private static void AddFocusBehavior(Entry entry, string focusPath)
    {
        var focusBehavior = new FocusBehavior();
        // The behaviour's IsFocused is bound to the named action property, so focus for that entry
        // is tied to that property rather than to code in the page.
        focusBehavior.SetBinding(FocusBehavior.IsFocusedProperty, focusPath);
        entry.Behaviors.Add(focusBehavior);
    }


    /// <summary>
    /// Creates a button of the button area.
    /// </summary>
    private Button CreateButton(string textPath, LayoutOptions verticalOptions)
    {
        var button = new Button
        {
            Style = this.GetPageResource("DeliveryButtonStyle") as Style,
            HorizontalOptions = LayoutOptions.Fill,
            VerticalOptions = verticalOptions
        };
        button.SetBinding(Button.TextProperty, textPath);
        return button;
    }


    /// <summary>
    /// Looks up a resource on the page and then in the application resources.
    /// </summary>
    private object GetPageResource(string key)
    {
        // A key found on the page takes precedence over the same key in the application resources.
        if (this.Resources != null && this.Resources.TryGetValue(key, out var value))
        {
            return value;
        }
        if (Application.Current != null && Application.Current.Resources.TryGetValue(key, out value))
        {
            return value;
        }
        // Callers cast the result with "as", so a missing key yields a null Style or Color and the
        // control keeps its default look.
        return null;
    }

    #endregion Methods
}
