/*
 * Lets the user enter QM characteristic results for the current analysis and complete it. InitData
 * builds a DataTable with id, characteristic and result columns from the characteristics that are
 * not set automatically, keeps each characteristic in charHash by id, and publishes a copy with
 * one dictionary per row through Columns and Rows on the UI thread. OkClicked writes the edited
 * "Result" entries back into the table by id, then runs plausibility checks, asks about
 * out-of-spec values and a company-specific confirmation, and completes the analysis with result
 * "05". For a control analysis it then checks completion and either reopens this view for new
 * values or returns to container scanning.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Threading.Tasks;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.ImageManager;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Vallalor.Babel.Process;

namespace PellaLix.Action
{
    /// <summary>
    /// Screen model for QM value entry, reached from the batch analysis screen when QM is active.
    /// </summary>
    public class AnalysisEnterValuesQmAction : AAction
    {
        /// <summary>
        /// Name given to the DataTable built in InitData.
        /// </summary>
        private const string tableName = "AnalysisValues";

        /// <summary>
        /// The only fixed column name; the other two column headers are localized at run time.
        /// </summary>
        private const string columnIdentification = "Id";

        private const string columnCharacteristic = "Characteristic";

        private const string columnValue = "Value";

        /// <summary>
        /// Working copy of the entered values; the checks and OkClicked read it, and it is null
        /// when there is no analysis.
        /// </summary>
        public DataTable DataGridTable { get; private set; }

        /// <summary>
        /// Maps characteristic id to its AnalysisCharacteristic, so the checks can match a table
        /// row to the object they validate. Characteristics set automatically are not in it and are
        /// therefore never checked here.
        /// </summary>
        private Hashtable charHash = new Hashtable();

        /// <summary>
        /// Actual column names used for row lookups; the characteristic and value names are filled
        /// by InitData with localized headers, so lookups must use these fields and not constants.
        /// </summary>
        private string colIdName = columnIdentification;
        private string colCharacteristicName = "";
        private string colValueName = "";

        public ObservableCollection<string> Columns { get; set; } = new ObservableCollection<string>();

        /// <summary>
        /// One dictionary per table row, keyed by every column name plus the aliases "Title" and
        /// "Result" that the view binds to.
        /// </summary>
        public ObservableCollection<Dictionary<string, object>> Rows { get; set; } = new ObservableCollection<Dictionary<string, object>>();

        private IUIDispatcherService uIDispatcherService;

        [Inject]
        public AnalysisEnterValuesQmAction(ActionConfig actionConfig, IImageManager imageManager, IUIDispatcherService uIDispatcherService)
            : base(actionConfig)
        {
            // Enables the initialization hook, where InitData builds the grid.
            requiresTasksOnInitialization = true;
            this.uIDispatcherService = uIDispatcherService;
        }

        public override void Perform()
        {
            // navigation
            NavigationFormTitle = manager.GetString("ANALYSIS");
            NavigationActionText = manager.GetString("ANALYSIS_ENTER_VALUES"); // QM-Werte

            ResultTitle = manager.GetString("ANALYSIS_QM_RESULT"); // Ergebnis
            OkButtonText = manager.GetString("OK");
        }

        protected override Task TasksOnInitialization()
        {
            // InitData runs synchronously, so the grid data is built before the completed task is
            // returned; only the collection swap is posted to the UI thread.
            InitData();

            return Task.CompletedTask;
        }

        private void InitData()
        {
            // Without an analysis the grid is emptied and DataGridTable set to null, which makes
            // OkClicked return at once.
            if (session?.Analysing == null)
            {
                DataGridTable = null;
                uIDispatcherService.BeginInvokeOnMainThread(() =>
                {
                    Columns = new ObservableCollection<string>();
                    Rows = new ObservableCollection<Dictionary<string, object>>();
                    OnPropertyChanged(nameof(Columns));
                    OnPropertyChanged(nameof(Rows));
                });
                return;
            }

            Analysing analysing = session.Analysing;
            // Recreated on every load so ids from an earlier analysis cannot match rows of the
            // current one.
            charHash = new Hashtable();
            DataTable dataTable = new DataTable(tableName);
            // The id column is read-only; only the result column is editable.
            DataColumn column = new DataColumn() { ColumnName = columnIdentification, ReadOnly = true };
            dataTable.Columns.Add(column);
            colIdName = column.ColumnName;

            // The header text doubles as the column name, and it is remembered in a field for
            // later lookups.
            column = new DataColumn() { ColumnName = manager.GetString("ANALYSIS_QM_CHARACTERISTIC"), ReadOnly = true };
            dataTable.Columns.Add(column);
            colCharacteristicName = column.ColumnName;

            column = new DataColumn() { ColumnName = manager.GetString("ANALYSIS_QM_RESULT"), ReadOnly = false };
            dataTable.Columns.Add(column);
            colValueName = column.ColumnName;

            // Sorting happens before rows are built, so it decides the row order in the grid.
            if (session.User.ParameterActive("ANALYSIS_SORT_VALUES")) {
                analysing.AnalysisCharacteristics.Sort();
            }
            foreach (AnalysisCharacteristic ac in analysing.AnalysisCharacteristics) {
                // Characteristics set automatically are left out of both the table and charHash.
                if (ac.IsSetAutomatically)
                    continue;
                DataRow dataRow = dataTable.NewRow();
                dataRow[colIdName] = ac.Id;
                // The unit is appended only when present: description "Density" with unit "g/l"
                // gives "Density (g/l)"; with a blank unit only "Density" is shown.
                dataRow[colCharacteristicName] = string.IsNullOrWhiteSpace(ac.Unit) ? 
                    ac.Description : 
                    ac.Description + " (" + ac.Unit + ")";
                // A non-blank mean value wins over the default; when both are missing the cell
                // holds an empty string, not null.
                string value = string.IsNullOrWhiteSpace(ac.MeanValue) ? ac.Default : ac.MeanValue;
                dataRow[colValueName] = value ?? string.Empty;

                dataTable.Rows.Add(dataRow);
                // With a duplicate id both rows are added, but charHash keeps only the first
                // characteristic, so both rows are checked against that one.
                if (!charHash.Contains(ac.Id)) {
                    charHash.Add(ac.Id,ac);
                }
            }

            DataGridTable = dataTable;

            // Snapshots are built off the UI thread and swapped in whole below.
            var newCols = new List<string>(dataTable.Columns.Count);
            foreach (DataColumn c in dataTable.Columns)
                newCols.Add(c.ColumnName);

            var newRows = new List<Dictionary<string, object>>(dataTable.Rows.Count);
            foreach (DataRow r in dataTable.Rows)
            {
                var dict = new Dictionary<string, object>(StringComparer.Ordinal);
                foreach (DataColumn col in dataTable.Columns)
                    dict[col.ColumnName] = r[col];

                // Aliases for the view: "Title" holds the characteristic text, "Result" the
                // editable value that OkClicked reads back.
                dict["Title"] = dict[colCharacteristicName];
                dict["Result"]     = dict[colValueName];

                newRows.Add(dict);
            }

            // The collections are replaced rather than cleared, so PropertyChanged is raised
            // explicitly for both.
            uIDispatcherService.BeginInvokeOnMainThread(() =>
            {
                Columns = new ObservableCollection<string>(newCols);
                Rows    = new ObservableCollection<Dictionary<string, object>>(newRows);
                OnPropertyChanged(nameof(Columns));
                OnPropertyChanged(nameof(Rows));
            });
        }

        // ***********************************************************************
        // View Actions
        // ***********************************************************************

        public async void OkClicked()
        {
            await ExecuteProtected("CompleteAnalysisValues", async () =>
            {
                // No table means no analysis was loaded, so there is nothing to complete.
                if (DataGridTable == null)
                    return;
                
                await dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    // Syncs edits back: each row with a non-empty id updates the first table row
                    // whose id string matches.
                    if (Rows != null && Rows.Count > 0)
                    {
                        foreach (Dictionary<string, object> row in Rows)
                        {
                            if (row.TryGetValue(colIdName, out var idObj) &&
                                idObj != null &&
                                !string.IsNullOrEmpty(idObj.ToString()))
                            {
                                string idStr = idObj.ToString();

                                foreach (DataRow dataRow in DataGridTable.Rows)
                                {
                                    if (dataRow[colIdName]?.ToString() == idStr)
                                    {
                                        // A null "Result" becomes an empty string; a row without a
                                        // "Result" key leaves the table value unchanged.
                                        dataRow[colValueName] =
                                            row.TryGetValue("Result", out var resultObj) ? resultObj ?? "" : dataRow[colValueName];
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    
                    // Checks run in a fixed order: plausibility first, because it stores each
                    // value on its characteristic through SetMeanValue, and the out-of-spec check
                    // then reads those stored mean values.
                    bool allValid = SynPlausibilityChecks();
                    if (!allValid)
                        return;

                    bool returnTrue = OutOfSpecCheck();
                    if (!returnTrue)
                        return;

                    // Completion requires a configured confirmation text: when none exists the
                    // method returns here without completing.
                    string message = CompanyCodeSpecificTextUtil.instance.GetText(TextId.Analysis, true);
                    if (!string.IsNullOrEmpty(message)) {
                        bool isCancelled = false;
                        dialog.QueueDialog(IDialogService.DialogType.Info, IDialogService.DialogButtons.OKCancel, null, message,
                            new Func<Task>[] {
                                async () => { await Task.CompletedTask; },
                                async () => { isCancelled = true; await Task.CompletedTask; }
                            }).GetAwaiter().GetResult();
                        // Cancel aborts before any result is stored; OK continues to completion.
                        if (isCancelled)
                            return;
                    } else {
                        return;
                    }

                    try {
                        // Result code stored on the analysis before the completion command is
                        // created from it.
                        session.Analysing.AnalysisResult = "05";//Analysenergebnis Status BA_STATUS_ANALYSIS_OK
                        CompleteAnalysis aal = new CompleteAnalysis(new CompleteAnalysisOperation(sessionService), session.Analysing);
                        CreateWorkflowController(aal).Process(false);
                    } catch (Exception ex) {
                        // A failed completion is shown to the user and the view stays open with
                        // the entered values.
                        dialog.QueueDialog(IDialogService.DialogType.Error, null, ex.Message).GetAwaiter().GetResult();
                        return;
                    }
                    // if control analysis = TRUE -> prüfen ob analysen abschluss -> wenn nicht nochmal paramteter eingeben -> sonst Abbruch!!!!
                    if (session.Analysing.IsControlAnalysis) { // nachkontrolle Analyse von QM-Ergebnissen
                        try {
                            AnalysisCheckAnalysisComplete checkAC = new AnalysisCheckAnalysisComplete(
                                new AnalysisCheckAnalysisCompleteOperation(manager, session, sessionService));
                            // When the completion check does not abort, the values are reset and
                            // this view is opened again for another round of entries. An
                            // ActionAbortedException ends the round and goes back to scanning.
                            CreateWorkflowController(checkAC).Process(false);
                            // Reset Values to enter new values
                            session.Analysing.ResetCharacteristicValues();
                            Navigate("analysisEnterValuesQmView");

                        } catch (ActionAbortedException) {
                            Navigate("mdmScanContainerView");
                        }
                    } else {
                        Navigate("mdmScanContainerView");
                    }

                    await Task.CompletedTask;
                });
            });
        }

        /// <summary>
        /// Validates every row in table order and stops at the first failing characteristic,
        /// showing one error dialog for it. For each row the value is stored first, then upper and
        /// then lower plausibility limits are checked against it. Rows whose id is not in charHash
        /// are skipped.
        /// </summary>
        private bool SynPlausibilityChecks()
        {
            foreach (DataRow row in DataGridTable.Rows) {
                if (row[colIdName] != null) {
                    if (charHash[row[colIdName]] is AnalysisCharacteristic qmCharacter) {
                        string currentValue = row[colValueName] as string;

                        // if invalid value -> do not save and abort!
                        if (!qmCharacter.SetMeanValue(currentValue, session.Analysing.ValidBarcodes, session.Analysing.ScannedContainer.Barcode, true)) {
                            string msg = string.Format(manager.GetString("ERROR_INVALID_QM_RESULT"),
                                currentValue, row[colCharacteristicName] as string);
                            dialog.QueueDialog(IDialogService.DialogType.Error, null, msg).GetAwaiter().GetResult();
                            return false;
                        }
                        if (!qmCharacter.CheckUpperPlausibility()) {
                            string msg = string.Format(manager.GetString("ANALYSIS_VALUE_ABOVE_UPPER_PLAUSIBILITY"),
                                currentValue, row[colCharacteristicName] as string, qmCharacter.UpperPlausibilityLimit);
                            dialog.QueueDialog(IDialogService.DialogType.Error, null, msg).GetAwaiter().GetResult();
                            return false;
                        }
                        if (!qmCharacter.CheckLowerPlausibility()) {
                            string msg = string.Format(manager.GetString("ANALYSIS_VALUE_BELOW_LOWER_PLAUSIBILITY"),
                                currentValue, row[colCharacteristicName] as string, qmCharacter.LowerPlausibilityLimit);
                            dialog.QueueDialog(IDialogService.DialogType.Error, null, msg).GetAwaiter().GetResult();
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// For each characteristic whose mean value is outside its limits, shows a confirmation
        /// naming mean value, description, lower limit, upper limit and unit. OK goes on to the
        /// next row and Cancel returns false, so several out-of-spec values mean several dialogs.
        /// </summary>
        private bool OutOfSpecCheck()
        {
            foreach (DataRow row in DataGridTable.Rows) {
                if (row[colIdName] != null) {
                    if (charHash[row[colIdName]] is AnalysisCharacteristic qmCharacter) {
                        // check whether mean value is out of limits
                        if (!qmCharacter.CheckMeanValue()) {
                            string msg = manager.GetString("ANALYSIS_VALUE_OUT_OF_SPEC");
                            msg = string.Format(msg, qmCharacter.MeanValue, qmCharacter.Description,
                                                qmCharacter.LowerLimit, qmCharacter.UpperLimit, qmCharacter.Unit);
                            bool IsReturn = false;
                            dialog.QueueDialog(IDialogService.DialogType.Info, IDialogService.DialogButtons.OKCancel, null, msg,
                                new Func<Task>[] {
                                    async () => { await Task.CompletedTask; },
                                    async () => { IsReturn = true; await Task.CompletedTask; }
                                }).GetAwaiter().GetResult();
                            // Set only by the Cancel callback; GetResult has already waited for
                            // the dialog, so the flag is final here.
                            if (IsReturn)
                                return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Text of the confirm button, set in Perform.
        /// </summary>
        public string OkButtonText
        {
            get { return okButtonText; }
            set
            {
                okButtonText = value;
                OnPropertyChanged("OkButtonText");
            }
        }
        private string okButtonText;

        /// <summary>
        /// Result title text, set in Perform from the same resource as the result column header.
        /// </summary>
        public string ResultTitle
        {
            get { return resultTitle; }
            set
            {
                resultTitle = value;
                OnPropertyChanged("ResultTitle");
            }
        }
        private string resultTitle;

        /// <summary>
        /// Rebuilds Rows and Columns in place from DataGridTable with the same Title and Result
        /// aliases as InitData; when the table is missing or has no rows both collections stay
        /// unchanged.
        /// </summary>
        private void LoadDataFromDataTable()
        {
            if (DataGridTable == null || DataGridTable.Rows.Count == 0)
                return;

            Rows.Clear();
            Columns.Clear();

            foreach (DataColumn col in DataGridTable.Columns)
            {
                Columns.Add(col.ColumnName);
            }

            foreach (DataRow dataRow in DataGridTable.Rows)
            {
                var dict = new Dictionary<string, object>();

                foreach (DataColumn col in DataGridTable.Columns)
                {
                    dict[col.ColumnName] = dataRow[col];
                }

                dict["Title"] = dict[colCharacteristicName];
                dict["Result"] = dict[colValueName];

                Rows.Add(dict);
            }

            OnPropertyChanged(nameof(Rows));
            OnPropertyChanged(nameof(Columns));
            
        }
    }
}
