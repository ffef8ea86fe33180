/*
 * Collects either a process order number or a sales order number with item for LIMS, from typed
 * fields or a scan, and looks up the matching LIMS document. Initialization fills the two-entry
 * order-type picker on the UI thread and selects the process order, and each selection change
 * switches which input group is visible. OkClicked converts the visible fields to their internal
 * format, writes them back, runs a ReadLimsDocument workflow and moves to the barcode screen once
 * session.LimsSelectedOrder is set. A scan fills the number field of the selected type and then
 * goes through OkClicked.
 */
using System.Collections.ObjectModel;
using Autofac;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using PellaLix.Workflow;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;

namespace PellaLix.Action;

public class LimsEnterDataAction : AAction
{
    /// <summary>
    /// Each constant is both a resource key and the Key of an OrderTypes entry, which is what the
    /// visibility and scan checks compare against.
    /// </summary>
    private const string PROCESS_ORDER_TEXT_KEY = "OBJECT_PROCESS_ORDER";
    private const string SD_ORDER_TEXT_KEY = "OBJECT_SD_ORDER";

    /// <summary>
    /// 1 while OkClicked runs; a call that finds 1 already set returns without doing anything.
    /// </summary>
    private int isBarcodeScannedRunning;
    private string orderTypeLabelText;
    private string processOrderNumberLabelText;
    private string salesOrderNumberLabelText;
    private string scanButtonText;
    private string salesOrderItemLabelText;
    private string okButtonText;
    private string salesOrderNumber;
    private string salesOrderItem;
    private string processOrderNumber;

    private bool displayProcessOrder;
    private bool displaySalesOrder;

    /// <summary>
    /// Used to change OrderTypes on the main thread, since the view is bound to it.
    /// </summary>
    private IUIDispatcherService uIDispatcher;

    private KeyValuePair<string, string> selectedOrderType;

    protected override bool EnableScanning => true;
    public ObservableCollection<KeyValuePair<string, string>> OrderTypes { get; set; } = new();

    public string OrderTypeLabelText
    {
        get => orderTypeLabelText;
        set
        {
            orderTypeLabelText = value;
            this.OnPropertyChanged(nameof(OrderTypeLabelText));
        }
    }

    public string ProcessOrderNumberLabelText
    {
        get => processOrderNumberLabelText;
        set
        {
            processOrderNumberLabelText = value;
            this.OnPropertyChanged(nameof(ProcessOrderNumberLabelText));
        }
    }

    public string SalesOrderNumberLabelText
    {
        get => salesOrderNumberLabelText;
        set
        {
            salesOrderNumberLabelText = value;
            this.OnPropertyChanged(nameof(SalesOrderNumberLabelText));
        }
    }

    public string ScanButtonText
    {
        get => scanButtonText;
        set
        {
            scanButtonText = value;
            this.OnPropertyChanged(nameof(ScanButtonText));
        }
    }

    public string SalesOrderItemLabelText
    {
        get => salesOrderItemLabelText;
        set
        {
            salesOrderItemLabelText = value;
            this.OnPropertyChanged(nameof(SalesOrderItemLabelText));
        }
    }

    public string OkButtonText
    {
        get => okButtonText;
        set
        {
            okButtonText = value;
            this.OnPropertyChanged(nameof(OkButtonText));
        }
    }

    public string SalesOrderNumber
    {
        get => salesOrderNumber;
        set
        {
            salesOrderNumber = value;
            this.OnPropertyChanged(nameof(SalesOrderNumber));
        }
    }

    public string SalesOrderItem
    {
        get => salesOrderItem;
        set
        {
            salesOrderItem = value;
            this.OnPropertyChanged(nameof(SalesOrderItem));
        }
    }

    public string ProcessOrderNumber
    {
        get => processOrderNumber;
        set
        {
            processOrderNumber = value;
            this.OnPropertyChanged(nameof(ProcessOrderNumber));
        }
    }

    public bool DisplayProcessOrderVisibility
    {
        get => displayProcessOrder;
        set
        {
            displayProcessOrder = value;
            this.OnPropertyChanged(nameof(DisplayProcessOrderVisibility));
        }
    }

    public bool DisplaySalesOrderVisibility
    {
        get => displaySalesOrder;
        set
        {
            displaySalesOrder = value;
            this.OnPropertyChanged(nameof(DisplaySalesOrderVisibility));
        }
    }

    public KeyValuePair<string, string> SelectedOrderType
    {
        get => selectedOrderType;
        set
        {
            // The starting default has a null Key, so the first assignment in InitOrderTypes
            // always counts as a change and sets the visibility flags.
            if (!this.selectedOrderType.Equals(value))
            {
                this.selectedOrderType = value;
                OnPropertyChanged(nameof(SelectedOrderType));
                ChangeVisibilityProcessSalesOrder(value);
            }

        }
    }

    [Inject]
    public LimsEnterDataAction(
        ActionConfig actionConfig,
        IUIDispatcherService uIDispatcher)
        : base(actionConfig)
    {
        this.requiresTasksOnInitialization = true;

        // Initialization runs without the spinner, while OkClicked shows its own.
        this.showSpinnerOnPerformTasksInit = false;


        this.uIDispatcher = uIDispatcher;
    }

    public override void Perform()
    {
        this.NavigationFormTitle = manager.GetString("LIMS");
        this.NavigationActionText = manager.GetString("MODHEAD_LIMS_ENTER_DATA");
        this.OrderTypeLabelText = manager.GetString("LIMS_ORDER_TYPE");
        this.ProcessOrderNumberLabelText = manager.GetString(PROCESS_ORDER_TEXT_KEY);
        this.SalesOrderNumberLabelText = manager.GetString(SD_ORDER_TEXT_KEY);
        this.SalesOrderItemLabelText = manager.GetString("OBJECT_SD_ORDER_ITEM");
        this.OkButtonText = manager.GetString("OK");
        this.ScanButtonText = manager.GetString("SCAN_CONTAINER");
    }

    protected override async Task TasksOnInitialization()
    {
        await uIDispatcher.BeginInvokeOnMainThreadAsync(() =>
        {
            this.InitOrderTypes();
            return Task.CompletedTask;
        });

        await base.TasksOnInitialization();
    }

    private void InitOrderTypes()
    {
        this.OrderTypes.Clear();
        this.OrderTypes.Add(new KeyValuePair<string, string>(PROCESS_ORDER_TEXT_KEY, manager.GetString(PROCESS_ORDER_TEXT_KEY)));
        this.OrderTypes.Add(new KeyValuePair<string, string>(SD_ORDER_TEXT_KEY, manager.GetString(SD_ORDER_TEXT_KEY)));

        // The process order entry is added first, so it is the default selection and its fields
        // are visible after initialization.
        this.SelectedOrderType = this.OrderTypes.First();
    }

    private void ChangeVisibilityProcessSalesOrder(KeyValuePair<string, string> selectedOrderType)
    {
        // The two flags are exclusive for the two known keys; any other key would hide both
        // groups.
        this.DisplayProcessOrderVisibility = selectedOrderType.Key == LimsEnterDataAction.PROCESS_ORDER_TEXT_KEY;
        this.DisplaySalesOrderVisibility = selectedOrderType.Key == LimsEnterDataAction.SD_ORDER_TEXT_KEY;
    }

    public async void OkClicked()
    {
        if (Interlocked.Exchange(ref this.isBarcodeScannedRunning, 1) == 1)
        {
            return;
        }

        await dialog.ShowSpinnerAndRunTaskAsync(async () =>
        {
            try
            {
                string salesOrderNumber = string.Empty;
                string salesOrderItem = string.Empty;
                string processOrderNumber = string.Empty;

                // The visibility flag picks the order type: the hidden type's fields are emptied
                // and only the visible ones are converted, e.g. with sales order selected
                // ProcessOrderNumber becomes empty.
                if (this.DisplayProcessOrderVisibility)
                {
                    salesOrderItem = string.Empty;
                    salesOrderNumber = string.Empty;

                    processOrderNumber = StringUtil.ConvertOrderNumberToInternalFormat(this.ProcessOrderNumber);
                }
                else
                {
                    processOrderNumber = string.Empty;
                    salesOrderNumber = StringUtil.ConvertSalesOrderNumberToInternalFormat(this.SalesOrderNumber);
                    salesOrderItem = StringUtil.ConvertOrderPositionToInternalFormat(this.SalesOrderItem);
                }

                // Writing the converted values back makes the fields show the internal format that
                // was looked up.
                this.SalesOrderNumber = salesOrderNumber;
                this.SalesOrderItem = salesOrderItem;
                this.ProcessOrderNumber = processOrderNumber;

                ReadLimsDocument readLimsDocument = new ReadLimsDocument(
                    new ReadLimsDocumentOperation(manager, dialog, session, sessionService),
                    processOrderNumber,
                    salesOrderNumber,
                    salesOrderItem);

                IWorkflowController controller = new WorkflowController(readLimsDocument);

                controller.Process();

                // Navigation happens only when the workflow set a selected order; otherwise the
                // user stays on this screen.
                if (session.LimsSelectedOrder != null)
                {
                    Navigate("limsScanBarcodeView");
                }
            }
            catch (Exception ex)
            {
                // Any exception is logged and swallowed, so a failed lookup just leaves the user
                // on this screen.
                log.Error(this, $"{nameof(LimsEnterDataAction)}: {nameof(OkClicked)}", ex, nameof(OkClicked), 126);
            }
            await Task.CompletedTask;
        }, timeoutMilliseconds: 360000);

        // Released after the spinner task has finished, so scans arriving during the lookup are
        // ignored.
        Interlocked.Exchange(ref this.isBarcodeScannedRunning, 0);
    }

    protected override void OnBarcodeScanned(string barcodeAsString)
    {
        base.OnBarcodeScanned(barcodeAsString);

        if (string.IsNullOrEmpty(barcodeAsString))
        {
            return;
        }

        this.BarcodeScanned(barcodeAsString);
    }

    private void BarcodeScanned(string barcode)
    {
        KeyValuePair<string, string> selectedOrderTexTypeKey = this.SelectedOrderType;
        // Compares the selection with the process order entry; any other selection writes the
        // barcode to SalesOrderNumber, and SalesOrderItem keeps whatever was typed.
        if (selectedOrderTexTypeKey.Equals(this.OrderTypes.FirstOrDefault(v => v.Key == LimsEnterDataAction.PROCESS_ORDER_TEXT_KEY)))
        {
            this.ProcessOrderNumber = barcode;
        }
        else
        {
            this.SalesOrderNumber = barcode;
        }

        this.OkClicked();
    }

    /// <summary>
    /// Applies the same per-type conversion as OkClicked directly to the bound properties, emptying
    /// the fields of the hidden order type.
    /// </summary>
    private void FormatNumbers()
    {
        if (this.DisplayProcessOrderVisibility)
        {
            this.SalesOrderItem = string.Empty;
            this.SalesOrderNumber = string.Empty;

            this.ProcessOrderNumber = StringUtil.ConvertOrderNumberToInternalFormat(this.ProcessOrderNumber);
        }
        else
        {
            this.ProcessOrderNumber = string.Empty;
            this.SalesOrderNumber = StringUtil.ConvertSalesOrderNumberToInternalFormat(this.SalesOrderNumber);
            this.SalesOrderItem = StringUtil.ConvertOrderPositionToInternalFormat(this.SalesOrderItem);
        }
    }
}
