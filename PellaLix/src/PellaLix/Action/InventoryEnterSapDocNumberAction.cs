/*
 * Implements a stocktaking entry screen where the user types or scans an inventory document
 * number, confirms the fiscal year and picks a storage location, container state and stock type,
 * then loads that inventory and moves on to container scanning. Perform sets the localized labels
 * and seeds session.TempInventory with defaults. TasksOnInitialization then fills the three picker
 * lists on the main thread and preselects the entries whose keys match TempInventory. Every input
 * setter re-raises IsOkButtonEnabled so the button tracks completeness. OkClicked is reached from
 * the button or from a scan; it writes the selections back into TempInventory and runs a
 * LoadInventory workflow under a spinner, with an interlocked flag blocking overlapping runs.
 */
using System.Collections.ObjectModel;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using MvvmHelpers;
using Vallalor.Babel.BO;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Linq;

namespace PellaLix.Action;

public class InventoryEnterSapDocNumberAction : AAction
{
    /// <summary>
    /// Re-entrancy guard for OkClicked: 0 means idle and 1 means running. It is changed only
    /// through Interlocked.Exchange, so a scan arriving while a load is in progress is dropped
    /// instead of starting a second load.
    /// </summary>
    private int isBarcodeScannedRunning = 0;
    private readonly IUIDispatcherService uIDispatcher;

    protected override bool EnableScanning => true;

    private string inventoryLabelText;
    public string InventoryLabelText
    {
        get { return inventoryLabelText; }
        set { inventoryLabelText = value; OnPropertyChanged(nameof(InventoryLabelText)); }
    }

    private string fiscalYearLabelText;
    public string FiscalYearLabelText
    {
        get { return fiscalYearLabelText; }
        set { fiscalYearLabelText = value; OnPropertyChanged(nameof(FiscalYearLabelText)); }
    }

    private string containerStateLabelText;
    public string ContainerStateLabelText
    {
        get { return containerStateLabelText; }
        set { containerStateLabelText = value; OnPropertyChanged(nameof(ContainerStateLabelText)); }
    }

    private string storageLocationLabelText;
    public string StorageLocationLabelText
    {
        get { return storageLocationLabelText; }
        set { storageLocationLabelText = value; OnPropertyChanged(nameof(StorageLocationLabelText)); }
    }

    private string stockTypeLabelText;
    public string StockTypeLabelText
    {
        get { return stockTypeLabelText; }
        set { stockTypeLabelText = value; OnPropertyChanged(nameof(StockTypeLabelText)); }
    }

    private string okButtonText;
    public string OkButtonText
    {
        get { return okButtonText; }
        set { okButtonText = value; OnPropertyChanged(nameof(OkButtonText)); }
    }

    private string fiscalYear;
    public string FiscalYear
    {
        get { return fiscalYear; }
        // The text inputs also notify IsOkButtonEnabled because that property is computed with no
        // backing field, and bindings only re-read it when told.
        set { fiscalYear = value; OnPropertyChanged(nameof(FiscalYear)); OnPropertyChanged(nameof(IsOkButtonEnabled)); }
    }

    private string inventoryNumber;
    public string InventoryNumber
    {
        get { return inventoryNumber; }
        set { inventoryNumber = value; OnPropertyChanged(nameof(InventoryNumber)); OnPropertyChanged(nameof(IsOkButtonEnabled)); }
    }

    /// <summary>
    /// True only when both text values are non-blank and all three selections exist with a
    /// non-blank key and description; a null selection yields null through ?. and counts as blank.
    /// </summary>
    public bool IsOkButtonEnabled =>
        !string.IsNullOrWhiteSpace(InventoryNumber) &&
        !string.IsNullOrWhiteSpace(FiscalYear) &&
        !string.IsNullOrWhiteSpace(SelectedStorageLocation?.Key) &&
        !string.IsNullOrWhiteSpace(SelectedStorageLocation?.Value) &&
        !string.IsNullOrWhiteSpace(SelectedContainerState?.Key) &&
        !string.IsNullOrWhiteSpace(SelectedContainerState?.Value) &&
        !string.IsNullOrWhiteSpace(SelectedStockType?.Key) &&
        !string.IsNullOrWhiteSpace(SelectedStockType?.Value);

    /// <summary>
    /// Picker sources: the key is the code stored in TempInventory and passed to LoadInventory, and
    /// the value is the text shown to the user.
    /// </summary>
    public ObservableCollection<KeyValuePair<string, string>> ContainerStates { get; } = new();
    public ObservableCollection<KeyValuePair<string, string>> StorageLocations { get; } = new();
    public ObservableCollection<KeyValuePair<string, string>> StockTypes { get; } = new();

    private KeyValuePair<string, string>? selectedStorageLocation;
    public KeyValuePair<string, string>? SelectedStorageLocation
    {
        get { return selectedStorageLocation; }
        set { selectedStorageLocation = value; OnPropertyChanged(nameof(SelectedStorageLocation)); OnPropertyChanged(nameof(IsOkButtonEnabled)); }
    }

    private KeyValuePair<string, string>? selectedContainerState;
    public KeyValuePair<string, string>? SelectedContainerState
    {
        get { return selectedContainerState; }
        set { selectedContainerState = value; OnPropertyChanged(nameof(SelectedContainerState)); OnPropertyChanged(nameof(IsOkButtonEnabled)); }
    }

    private KeyValuePair<string, string>? selectedStockType;
    public KeyValuePair<string, string>? SelectedStockType
    {
        get { return selectedStockType; }
        set { selectedStockType = value; OnPropertyChanged(nameof(SelectedStockType)); OnPropertyChanged(nameof(IsOkButtonEnabled)); }
    }

    /// <summary>
    /// requiresTasksOnInitialization makes the base class run TasksOnInitialization, which builds
    /// the pickers; Perform sets it again on every entry.
    /// </summary>
    [Inject]
    public InventoryEnterSapDocNumberAction(ActionConfig actionConfig, IUIDispatcherService uIDispatcher) : base(actionConfig)
    {
        requiresTasksOnInitialization = true;
        showSpinnerOnPerformTasksInit = false;
        this.uIDispatcher = uIDispatcher;
    }

    public override void Perform()
    {
        requiresTasksOnInitialization = true;
        NavigationActionText = manager.GetString("MODHEAD_ENTER_INVENTORYDOC");
        NavigationFormTitle = manager.GetString("STOCKTAKING");

        InventoryLabelText = manager.GetString("INVENTORYDOC");
        FiscalYearLabelText = manager.GetString("FISCALYEAR");
        ContainerStateLabelText = manager.GetString("CONTAINER_STATE");
        StorageLocationLabelText = manager.GetString("STORAGELOC");
        StockTypeLabelText = manager.GetString("STOCK_TYPE");
        OkButtonText = manager.GetString("OK");

        // Defaults apply only on first entry: the current calendar year, the plant's default
        // storage location, container state "02" (listed as FULL) and stock type "1" (listed as
        // warehouse). A TempInventory kept from an earlier OK retains the user's last choices.
        if (session.TempInventory == null)
        {
            session.TempInventory = new TempInventoryInfo
            {
                FiscalYear = DateTime.Today.Year.ToString(),
                StoreLocNumber = StorageLocation.DefaultStorageLocation,
                ContainerState = "02",
                StockType = "1"
            };
        }

        FiscalYear = session.TempInventory.FiscalYear;
        // The number comes from session.ActualInventoryNumber, not from TempInventory, which holds
        // no number.
        InventoryNumber = session.ActualInventoryNumber;

        OnPropertyChanged(nameof(IsOkButtonEnabled));
    }

    protected override async Task TasksOnInitialization()
    {
        sessionService.UnlockAll();

        // The bound collections and selections are changed inside the dispatcher call, so their
        // change notifications are raised on the main thread.
        await uIDispatcher.BeginInvokeOnMainThreadAsync(() =>
        {
            InitPickers();
            OnPropertyChanged(nameof(IsOkButtonEnabled));
            return Task.CompletedTask;
        });

        await base.TasksOnInitialization();
    }

    private void InitPickers()
    {
        // Clearing first means repeated initialization rebuilds the lists instead of appending
        // duplicates.
        ContainerStates.Clear();
        StockTypes.Clear();
        StorageLocations.Clear();

        ContainerStates.Add(new KeyValuePair<string, string>("02", manager.GetString("FULL")));
        ContainerStates.Add(new KeyValuePair<string, string>("01", manager.GetString("EMPTY")));

        StockTypes.Add(new KeyValuePair<string, string>("1", manager.GetString("STOCKTYPE_WAREHOUSE")));
        StockTypes.Add(new KeyValuePair<string, string>("2", manager.GetString("STOCKTYPE_QUALITY_INSPECTION")));
        StockTypes.Add(new KeyValuePair<string, string>("3", manager.GetString("STOCKTYPE_BLOCKED")));
        StockTypes.Add(new KeyValuePair<string, string>("4", manager.GetString("STOCKTYPE_CLAIMED")));

        foreach (StorageLocation storageLocation in session.Plant.StorageLocations)
        {
            StorageLocations.Add(
                new KeyValuePair<string, string>(storageLocation.Number, storageLocation.Description)
            );
        }

        // Selection runs after all lists are filled because FindByKey searches them. A stored code
        // missing from the list leaves the selection null, which keeps OK disabled.
        SelectedStorageLocation = FindByKey(StorageLocations, session.TempInventory?.StoreLocNumber);
        SelectedContainerState = FindByKey(ContainerStates, session.TempInventory?.ContainerState);
        SelectedStockType = FindByKey(StockTypes, session.TempInventory?.StockType);
    }

    /// <summary>
    /// Returns the entry with exactly this key, or null. KeyValuePair is a struct, so
    /// FirstOrDefault returns a default pair with a null Key on a miss, and the blank-key test
    /// detects that. For example, key "05" in ContainerStates gives the default pair and then null.
    /// An entry whose own key is blank is also treated as missing.
    /// </summary>
    private static KeyValuePair<string, string>? FindByKey(ObservableCollection<KeyValuePair<string, string>> source, string key)
    {
        if (string.IsNullOrWhiteSpace(key))
        {
            return null;
        }

        KeyValuePair<string, string> item = source.FirstOrDefault(v => v.Key == key);
        if (!string.IsNullOrWhiteSpace(item.Key))
        {
            return item;
        }

        return null;
    }

    /// <summary>
    /// Base handling runs first and empty scans are ignored. Otherwise the upper-cased barcode
    /// replaces the number and follows the same path as pressing OK.
    /// </summary>
    protected override void OnBarcodeScanned(string barcodeAsString)
    {
        base.OnBarcodeScanned(barcodeAsString);

        if (string.IsNullOrEmpty(barcodeAsString))
        {
            return;
        }

        InventoryNumber = barcodeAsString.ToUpper();
        OkClicked();
    }

    public async void OkClicked()
    {
        // Atomically sets the flag and reads the old value; if it was already 1, another run is
        // active and this call returns without doing anything.
        if (Interlocked.Exchange(ref isBarcodeScannedRunning, 1) == 1)
        {
            return;
        }

        try
        {
            await dialog.ShowSpinnerAndRunTaskAsync(async () =>
            {
                string number = InventoryNumber?.ToUpper();
                // This check is needed even though the button checks enablement, because the scan
                // path calls OkClicked directly and the selections can still be null.
                if (SelectedStorageLocation == null || SelectedStockType == null || SelectedContainerState == null)
                {
                    await dialog.QueueDialog(IDialogService.DialogType.Error, null, manager.GetString("ERROR_SELECT_REQUIRED_FIELDS"));
                    return;
                }

                // Selections are saved before any later check, so returning to this screen
                // restores them through InitPickers even when the load is refused or fails.
                session.TempInventory ??= new TempInventoryInfo();
                session.TempInventory.StoreLocNumber = SelectedStorageLocation.Value.Key;
                session.TempInventory.StockType = SelectedStockType.Value.Key;
                session.TempInventory.ContainerState = SelectedContainerState.Value.Key;
                session.TempInventory.FiscalYear = FiscalYear;

                // When the session already holds a loaded Inventory, the user is asked. The OK
                // callback navigates to container scanning and sets isReturn. Cancel does nothing,
                // so the new number is loaded. isReturn is read after the await, so the load is
                // skipped only if the callback has run by then.
                if (session.ScannedDeliverable is Inventory inventory)
                {
                    bool isReturn = false;

                    await dialog.QueueDialog(IDialogService.DialogType.Information, IDialogService.DialogButtons.OkCancel, null,
                        string.Format(manager.GetString("ERROR_INVENTORY_ALREADY_LOADED"), inventory.Number), new Func<Task>[]
                        {
                            new Func<Task>(async () =>
                            {
                                Navigate("inventoryScanContainerView");
                                isReturn = true;
                                await Task.CompletedTask;
                            }),
                            new Func<Task>(async () => { await Task.CompletedTask; })
                        });
                    if (isReturn)
                    {
                        return;
                    }
                }

                // The empty-number check comes after the already-loaded prompt, so a user with no
                // number can still jump back to the loaded inventory.
                if (string.IsNullOrWhiteSpace(number))
                {
                    await dialog.QueueDialog(IDialogService.DialogType.Error, null, manager.GetString("ERROR_EMPTY_INVENTORY_NUMBER"));
                    return;
                }

                try
                {
                    LoadInventoryOperation op = new(sessionService, session);
                    LoadInventory loadInventory = new(op, number, SelectedStorageLocation!.Value.Key, SelectedStockType!.Value.Key, SelectedContainerState!.Value.Key, FiscalYear);

                    // The workflow runs to completion before navigation. An ActionAbortedException
                    // ends quietly and any other exception is only logged; in both cases the
                    // screen stays put and no error dialog is queued here.
                    CreateWorkflowController(loadInventory).Process();

                    Navigate("inventoryScanContainerView");
                }
                catch (ActionAbortedException)
                {
                    return;
                }
                catch (Exception e)
                {
                    log.Error(this, "Inventory - Enter SAP doc number", e);
                }

                await Task.CompletedTask;
            }, null, 360000, true);

            // The number is cleared after every run that reaches this line, including early
            // returns and logged failures inside the task.
            InventoryNumber = string.Empty;
        }
        finally
        {
            // Releases the guard even when the spinner call throws, so later clicks and scans are
            // accepted again.
            Interlocked.Exchange(ref isBarcodeScannedRunning, 0);
        }
    }

}
