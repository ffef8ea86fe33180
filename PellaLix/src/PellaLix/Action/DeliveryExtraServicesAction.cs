/*
 * Drives a delivery screen where the user picks or scans an extra service and passes it on to
 * quantity entry. Initialization fills the picker from the session's offline and online service
 * lists. It then runs a workflow that adds the session's ScannedUntracked item to the selected
 * delivery and rebuilds the product list columns from the delivery's service items. OkClicked can
 * be reached from the button or from a matching barcode in OnBarcodeScanned. It stores a new
 * ExtraService for the selected product in ScannedUntracked and navigates to glEnterQuantityView.
 * The session is the shared state: InitData's workflow reads the item that OkClicked wrote there.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.CardView;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Prism.Events;

namespace PellaLix.Action;

public class DeliveryExtraServicesAction : ADeliverHandlerAction
{
  /// <summary>
  /// Holds 0 or 1 as an int so Interlocked.Exchange can use it as the reentry flag for OkClicked.
  /// </summary>
  private int isOkRunning = 0;
  private AvailableExtraService selectedExtraService;

  private string saveButtonText;
  private string oKButtonText;

  [Inject]

  // Action constructor handles common initial stuff
  public DeliveryExtraServicesAction(DeliverHandlerDependencies dependencies, IUIDispatcherService uIDispatcher,
    IKeyListener keyListener = null, IEventAggregator eventAggregator = null) :
    base(dependencies, ProductListTransaction.DeliveryExtraservice, uIDispatcher, keyListener, eventAggregator)
  {
    // Requests the initialization tasks, which run InitData; OkClicked sets the same flag again
    // before leaving the view.
    this.requiresTasksOnInitialization = true;
  }

  // Enables scanning on this view
  protected override bool EnableScanning => true;

  // Access to the list of available extra services
  private ObservableCollection<AvailableExtraService> availableExtraServices = new ObservableCollection<AvailableExtraService>();

  #region SetExtraServicesView
  // Actions method to handle navigation from deliverScan to thisImpl (from Base)
  public override void Perform()
  {
    // The base runs first, so the labels and item type set below are the values left in place.
    base.Perform();

    DeliveryItemType = DeliveryItemType.Service;
    NavigationFormTitle = this.manager.GetString("ONLINEDELIVERY");
    NavigationActionText = this.manager.GetString("MODHEAD_SERVICE_DETAILS");
    ScannedQuantityLabelText = string.Empty;
    ScannedQuantityValueLabelText = string.Empty;
    SaveButtonText = this.manager.GetString("LABEL_BUTTON_COMPLETE");
    OKButtonText = this.manager.GetString("OK");
  }

  // Implement the abstract TasksOnInitialization method from Base
  protected override async Task TasksOnInitialization()
  {
    await Task.Run(InitData);
  }

  // Create a product list entry for the given product item
  public override ProductList CreateProductListEntry(IProductItem item, ProductListConfig plc)
  {
    var groupedHeaders = ProductListUtil.AddToGroupedHeaders(new ProductListColumn<object>(ProductListColumnType.Description, 1, item.DisplayedDescription, this.manager.GetString("SPECIALSERVICES_LABEL_SERVICES")));
    // With no grouped headers no entry is built, and the caller gets null for this item.
    if (!groupedHeaders.HasValue)
    {
      return null;
    }

    var productList = new ProductList() { Headline = groupedHeaders.Value, IsCustomerOwned = item.IsCustomerOwned, Actual = item.DisplayedQuantityActual, Ordered = item.DisplayedQuantityOrdered, DisplayType = item.DisplayType, IsError = item.IsError };

    ProductListUtil.AddToggleHeaderIfExists(productList, new ProductListColumn<object>(ProductListColumnType.MaterialNumber, 66, item.DisplayedMaterialNumber, this.manager.GetString("MATERIAL")));
    ProductListUtil.AddToggleHeaderIfExists(productList, new ProductListColumn<object>(ProductListColumnType.ActualQuantity, plc.QuantityActual, item.DisplayedQuantityActual, this.manager.GetString("SPECIALSERVICES_LABEL_SCANNED")), true, true);
    ProductListUtil.AddToggleHeaderIfExists(productList, new ProductListColumn<object>(ProductListColumnType.OrderedQuantity, plc.QuantityOrdered, item.DisplayedQuantityOrdered, this.manager.GetString("DELIVERYDETAILS_LABEL_ORDERED")));
    ProductListUtil.AddToggleHeaderIfExists(productList, new ProductListColumn<object>(ProductListColumnType.SalesUnit, plc.QuantityUnit, item.DisplayedSalesUnit, this.manager.GetString("UNIT")));
    ProductListUtil.AddToggleHeaderIfExists(productList, new ProductListColumn<object>(ProductListColumnType.Status, plc.Status, item.DisplayedStatus, this.manager.GetString("STATUS")));
    ProductListUtil.AddToggleHeaderIfExists(productList, new ProductListColumn<object>(ProductListColumnType.ItemType, plc.ItemType, item.DisplayedItemType, this.manager.GetString("ITEM_TYPE")));
    ProductListUtil.AddToggleHeaderIfExists(productList, new ProductListColumn<object>(ProductListColumnType.Volume, 1, item.DisplayedVolume, this.manager.GetString("DELIVERYDETAILS_LABEL_SIZE")));
    ProductListUtil.AddToggleHeaderIfExists(productList, new ProductListColumn<object>(ProductListColumnType.VolumeUnit, 1, item.DisplayedVolumeUnit, this.manager.GetString("LABEL_UNIT")));

    return productList;
  }

  // Give the data into the list
  protected override async void InitData()
  {
    InitExtraServicesPicker();
    // The item type is read before the workflow runs and is passed into it.
    DeliveryItemType deliveryItemType = this.session.SelectedDelivery.GetServiceItemType();

    try
    {
      // On first entry the workflow adds whatever ScannedUntracked already holds; after OkClicked
      // this is the new ExtraService for the chosen product.
      IWorkflowController workflowController = new WorkflowController(new AddUntracked2Deliverable(new AddUntracked2DeliverableOperation(this.dialog, this.session, this.sessionService, this.manager), this.session.SelectedDelivery, this.session.ScannedUntracked, deliveryItemType, false));
      workflowController.Process(false);

      // Service items are read after the workflow, so the list reflects anything it added.
      List<IProductItem> list = this.session.SelectedDelivery.GetServiceItems(this.session.BabelIsOnline);
      await InitColumnsData(ProductListTransaction.DeliveryExtraservice, list);
    }
    catch (ActionAbortedException)
    {
    }
    catch (Exception ex)
    {
      // An ActionAbortedException ends initialization quietly without refreshing the columns; any
      // other exception is logged here and not rethrown.
      this.log.Error(this, "ADeliverHandlerAction - InitData", ex, nameof(InitData), 152);
    }
  }

  // Fill the picker with the offline and online extra services
  private void InitExtraServicesPicker()
  {
    List<AvailableExtraService> list = new List<AvailableExtraService>();

    if (this.session.OfflineExtraServices != null)
    {
      // Offline services go into the list first, and either source may be absent.
      list.AddRange(this.session.OfflineExtraServices);
    }

    if (this.session.OnlineExtraServices.Values != null)
    {
      list.AddRange(this.session.OnlineExtraServices.Values);
    }

    // LINQ OrderBy is stable, so services with equal product numbers keep offline-before-online
    // order.
    list = (from i in list
            orderby i.Product.ProductNumber
            select i).ToList();

    AvailableExtraServices = new ObservableCollection<AvailableExtraService>(list);
    // FirstOrDefault leaves the selection null when both sources are empty. OkClicked then does
    // nothing.
    SelectedExtraService = AvailableExtraServices.FirstOrDefault();
  }
  #endregion

  #region UserInteraction
  // OK clicked handler to add BabelExtraService to the scanned CardView items
  public override async Task OkClicked(string barcodeAsString)
  {
    // Exchange returns the previous value. A call that arrives while another is still inside the
    // try sees 1 and returns without navigating.
    if (Interlocked.Exchange(ref isOkRunning, 1) == 1)
    {
      // Already running, exit
      return;
    }

    try
    {
      if (SelectedExtraService != null)
      {
        // The new ExtraService is built from the selected product and replaces any earlier scanned
        // item in the session.
        this.session.ScannedUntracked = new ExtraService(SelectedExtraService.Product);
        // Set before leaving so the initialization tasks, whose workflow adds ScannedUntracked to
        // the delivery, are requested again.
        this.requiresTasksOnInitialization = true;
        Navigate("glEnterQuantityView");
      }
    }
    finally
    {
      // Reset in finally so an exception from Navigate cannot leave the guard stuck at 1.
      Interlocked.Exchange(ref isOkRunning, 0);
    }

    await Task.CompletedTask;
  }
  #endregion

  #region ScannerInterface
  // Override to do additional processing when barcode is scanned
  protected override async void OnBarcodeScanned(string barcodeAsString)
  {
    // The base handler runs for every scan, including empty ones, before this method's checks.
    base.OnBarcodeScanned(barcodeAsString);

    if (string.IsNullOrEmpty(barcodeAsString))
    {
      return;
    }

    // Every listed service is compared, by exact string equality with its ProductNumber. A
    // barcode matching none of them shows the error dialog.
    AvailableExtraService scannedService = AvailableExtraServices.FirstOrDefault(s => barcodeAsString.Equals(s.ProductNumber));
    if (scannedService != null)
    {
      SelectedExtraService = scannedService;
      // OkClicked ignores the barcode argument and works only from SelectedExtraService, which is
      // set on the line above.
      await OkClicked(barcodeAsString);
    }
    else
    {
      // Only a non-empty barcode matching no ProductNumber reaches this error dialog; empty scans
      // return earlier with no message.
      await this.dialog.QueueDialog(IDialogService.DialogType.ERROR, null, this.manager.GetString("NO_VALID_SERVICE"), null);
    }
  }
  #endregion

  #region DataBindingProperties

  // Currently selected extra service
  public AvailableExtraService SelectedExtraService
  {
    get { return selectedExtraService; }
    set
    {
      // The change notification fires on every set, even when the same service is assigned again.
      selectedExtraService = value;
      OnPropertyChanged(nameof(SelectedExtraService));
    }
  }

  // UI list of available extra services to pick from
  public ObservableCollection<AvailableExtraService> AvailableExtraServices
  {
    get { return availableExtraServices; }
    set
    {
      // Only a different collection instance raises the notification; assigning the current one is
      // silent.
      if (availableExtraServices != value)
      {
        availableExtraServices = value;
        OnPropertyChanged(nameof(AvailableExtraServices));
      }
    }
  }
  #endregion

  #region TranslationsProperties
  public string SaveButtonText
  {
    get
    {
      return this.saveButtonText;
    }

    set
    {
      this.saveButtonText = value;
      OnPropertyChanged(nameof(SaveButtonText));
    }
  }

  public string OKButtonText
  {
    get
    {
      return this.oKButtonText;
    }

    set
    {
      this.oKButtonText = value;
      OnPropertyChanged(nameof(OKButtonText));
    }
  }
  #endregion
}
