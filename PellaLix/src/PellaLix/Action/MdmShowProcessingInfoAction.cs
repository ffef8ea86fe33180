/*
 * Backs a read-only screen showing the session's container: who created and last changed it, its
 * plant, storage location and stock type, its batch number and its last movement. The container is
 * the session's scanned container or, if that is null, its bundle arrangement. Perform fills only
 * the localized captions. TasksOnInitialization, which runs because the constructor sets
 * requiresTasksOnInitialization, copies the container fields through InitData and then asks the
 * session service for the last movement. A missing container or a connection error sends the user
 * back one step in navigator history, as CloseClicked does.
 */
namespace PellaLix.Action
{
    using Vallalor.Babel.BO;
    using Vallalor.Babel.Exceptions;
    using Vallalor.Babel.Util;
    using PellaLix.Action.Abstract;
    using PellaLix.Data.Objects;

    /// <summary>
    /// This is the action class for MdmShowProcessingInfoAction.
    /// </summary>
    public class MdmShowProcessingInfoAction : AAction
    {
        [Inject]
        public MdmShowProcessingInfoAction(ActionConfig actionConfig)
            : base(actionConfig)
        {
            // Requests that TasksOnInitialization run for this action; in the code shown it is the
            // only caller of InitData and of the movement lookup, so without this flag the value
            // fields would stay empty.
            this.requiresTasksOnInitialization = true;
        }

        /// <summary>
        /// Each field backs one bindable property; fields ending in LabelText hold localized
        /// captions set in Perform, the rest hold values copied from the container.
        /// </summary>
        private string movementDataLabelText;

        private string plant;

        private string aeDat;

        private string aeNam;

        private string batchLabelText;

        private string batchNumber;

        private string changeDataLabelText;

        private string dateLabelText;

        private string erDat;

        private string erNam;

        private string fromLabelText;

        private string initialWorkDataLabelText;

        /// <summary>
        /// Despite its name this holds a value, not a caption: the internal batch number of a
        /// filling movement wrapped in parentheses, or an empty string.
        /// </summary>
        private string internalBatchLabelText;

        private string lastMvtLabelText;

        /// <summary>
        /// Holds the last movement's type description; it is set in TasksOnInitialization, never in
        /// Perform.
        /// </summary>
        private string lastMvtValueLabelText;

        private string plantLabelText;

        private string stocktype;

        private string stocktypeLabelText;

        private string storagelocation;

        private string storageLocationLabelText;

        private string closeButtonText;

        /// <summary>
        /// Gets or sets the MovementDataLabelText
        /// </summary>
        public string MovementDataLabelText
        {
            get
            {
                return this.movementDataLabelText;
            }

            set
            {
                this.movementDataLabelText = value;
                // The string must match the property name exactly, because bound views react to
                // change notifications by name; the other setters follow the same pattern.
                this.OnPropertyChanged("MovementDataLabelText");
            }
        }

        /// <summary>
        /// Gets or sets the Plant
        /// </summary>
        public string Plant
        {
            get
            {
                return this.plant;
            }

            set
            {
                this.plant = value;
                this.OnPropertyChanged("Plant");
            }
        }

        /// <summary>
        /// Gets or sets the AeDat
        /// </summary>
        public string AeDat
        {
            get
            {
                return this.aeDat;
            }

            set
            {
                this.aeDat = value;
                this.OnPropertyChanged("AeDat");
            }
        }

        /// <summary>
        /// Gets or sets the AeNam
        /// </summary>
        public string AeNam
        {
            get
            {
                return this.aeNam;
            }

            set
            {
                this.aeNam = value;
                this.OnPropertyChanged("AeNam");
            }
        }

        /// <summary>
        /// Gets or sets the BatchLabelText
        /// </summary>
        public string BatchLabelText
        {
            get
            {
                return this.batchLabelText;
            }

            set
            {
                this.batchLabelText = value;
                this.OnPropertyChanged("BatchLabelText");
            }
        }

        /// <summary>
        /// Gets or sets the BatchNumber
        /// </summary>
        public string BatchNumber
        {
            get
            {
                return this.batchNumber;
            }

            set
            {
                this.batchNumber = value;
                this.OnPropertyChanged("BatchNumber");
            }
        }

        /// <summary>
        /// Gets or sets the ChangeDataLabelText
        /// </summary>
        public string ChangeDataLabelText
        {
            get
            {
                return this.changeDataLabelText;
            }

            set
            {
                this.changeDataLabelText = value;
                this.OnPropertyChanged("ChangeDataLabelText");
            }
        }

        /// <summary>
        /// Gets or sets the DateLabelText
        /// </summary>
        public string DateLabelText
        {
            get
            {
                return this.dateLabelText;
            }

            set
            {
                this.dateLabelText = value;
                this.OnPropertyChanged("DateLabelText");
            }
        }

        /// <summary>
        /// Gets or sets the ErDat
        /// </summary>
        public string ErDat
        {
            get
            {
                return this.erDat;
            }

            set
            {
                this.erDat = value;
                this.OnPropertyChanged("ErDat");
            }
        }

        /// <summary>
        /// Gets or sets the ErNam
        /// </summary>
        public string ErNam
        {
            get
            {
                return this.erNam;
            }

            set
            {
                this.erNam = value;
                this.OnPropertyChanged("ErNam");
            }
        }

        /// <summary>
        /// Gets or sets the FromLabelText
        /// </summary>
        public string FromLabelText
        {
            get
            {
                return this.fromLabelText;
            }

            set
            {
                this.fromLabelText = value;
                this.OnPropertyChanged("FromLabelText");
            }
        }

        /// <summary>
        /// Gets or sets the InitialWorkDataLabelText
        /// </summary>
        public string InitialWorkDataLabelText
        {
            get
            {
                return this.initialWorkDataLabelText;
            }

            set
            {
                this.initialWorkDataLabelText = value;
                this.OnPropertyChanged("InitialWorkDataLabelText");
            }
        }

        /// <summary>
        /// Gets or sets the InternalBatchLabelText
        /// </summary>
        public string InternalBatchLabelText
        {
            get
            {
                return this.internalBatchLabelText;
            }

            set
            {
                this.internalBatchLabelText = value;
                this.OnPropertyChanged("InternalBatchLabelText");
            }
        }

        /// <summary>
        /// Gets or sets the LastMvtLabelText
        /// </summary>
        public string LastMvtLabelText
        {
            get
            {
                return this.lastMvtLabelText;
            }

            set
            {
                this.lastMvtLabelText = value;
                this.OnPropertyChanged("LastMvtLabelText");
            }
        }

        /// <summary>
        /// Gets or sets the LastMvtValueLabelText
        /// </summary>
        public string LastMvtValueLabelText
        {
            get
            {
                return this.lastMvtValueLabelText;
            }

            set
            {
                this.lastMvtValueLabelText = value;
                this.OnPropertyChanged("LastMvtValueLabelText");
            }
        }

        /// <summary>
        /// Gets or sets the PlantLabelText
        /// </summary>
        public string PlantLabelText
        {
            get
            {
                return this.plantLabelText;
            }

            set
            {
                this.plantLabelText = value;
                this.OnPropertyChanged("PlantLabelText");
            }
        }

        /// <summary>
        /// Gets or sets the Stocktype
        /// </summary>
        public string Stocktype
        {
            get
            {
                return this.stocktype;
            }

            set
            {
                this.stocktype = value;
                this.OnPropertyChanged("Stocktype");
            }
        }

        /// <summary>
        /// Gets or sets the StocktypeLabelText
        /// </summary>
        public string StocktypeLabelText
        {
            get
            {
                return this.stocktypeLabelText;
            }

            set
            {
                this.stocktypeLabelText = value;
                this.OnPropertyChanged("StocktypeLabelText");
            }
        }

        /// <summary>
        /// Gets or sets the Storagelocation
        /// </summary>
        public string Storagelocation
        {
            get
            {
                return this.storagelocation;
            }

            set
            {
                this.storagelocation = value;
                this.OnPropertyChanged("Storagelocation");
            }
        }

        /// <summary>
        /// Gets or sets the StorageLocationLabelText
        /// </summary>
        public string StorageLocationLabelText
        {
            get
            {
                return this.storageLocationLabelText;
            }

            set
            {
                this.storageLocationLabelText = value;
                this.OnPropertyChanged("StorageLocationLabelText");
            }
        }

        /// <summary>
        /// Gets or sets the CloseButtonText
        /// </summary>
        public string CloseButtonText
        {
            get
            {
                return this.closeButtonText;
            }

            set
            {
                this.closeButtonText = value;
                this.OnPropertyChanged("CloseButtonText");
            }
        }
        /// <summary>
        /// Performs the action
        /// </summary>
        public override void Perform()
        {
            // set the navigation bar headline
            this.NavigationFormTitle = this.manager.GetString("MASTERDATA_MAINTENANCE");

            // change the labels
            this.NavigationActionText = this.manager.GetString("MODHEAD_WORKDATA");
            // Only captions are set here, so Perform does not depend on a container being present;
            // the values come later from TasksOnInitialization.
            this.InitialWorkDataLabelText = this.manager.GetString("INITAL_WORKDATA");
            this.FromLabelText = this.manager.GetString("BY");
            this.DateLabelText = this.manager.GetString("DATE");
            this.MovementDataLabelText = this.manager.GetString("MOVEMENT_DATA");
            this.LastMvtLabelText = this.manager.GetString("LAST_MVT_TYPE");
            this.PlantLabelText = this.manager.GetString("PLANT");
            this.StorageLocationLabelText = this.manager.GetString("STORAGE_LOCATION");
            this.StocktypeLabelText = this.manager.GetString("STOCK_TYPE");
            this.BatchLabelText = this.manager.GetString("BATCH");

            // The change-data caption uses the WORKDATA key, while the screen action text above
            // uses MODHEAD_WORKDATA.
            this.ChangeDataLabelText = this.manager.GetString("WORKDATA");
            this.CloseButtonText = this.manager.GetString("EXIT");
        }



        /// <summary>
        /// Loads the container values first and then the last movement, each step reading the
        /// container again from the session.
        /// </summary>
        protected override async System.Threading.Tasks.Task TasksOnInitialization()
        {
            // When no container is found, InitData shows the error and steps back, but its return
            // does not end this method, so the null check below ends it silently to avoid a second
            // message.
            this.InitData();

            // Same fallback as InitData: the scanned container wins, and the bundle arrangement is
            // used only when no container was scanned.
            IContainer container = this.session.ScannedContainer;
            if (container == null && this.session.BundleArrangement != null)
            {
                container = this.session.BundleArrangement;
            }

            if (container == null)
            {
                return;
            }

            // last mvt type
            if (!container.ContainerId.Equals(string.Empty) && !container.LastMovementNr.Equals(string.Empty))
            {
                // The lookup runs only when both ContainerId and LastMovementNr are non-empty;
                // otherwise the else branch clears both movement labels.
                try
                {
                    // Only the first returned movement is used; if the list has several entries,
                    // the rest are ignored.
                    System.Collections.Generic.List<ContainerMovement> containerMovements = this.sessionService.GetMovements(container.ContainerId, container.LastMovementNr);
                    // An empty list gives an empty description rather than an index error.
                    this.LastMvtValueLabelText = containerMovements.Count > 0 ? containerMovements[0].MovementTypeDescription : string.Empty;
                    // Example: a first movement that is a filling movement with internal batch
                    // number 4711 shows "(4711)"; a non-filling movement or an empty list shows
                    // nothing.
                    this.InternalBatchLabelText = containerMovements.Count > 0 && containerMovements[0].IsFillingMovement ? "(" + containerMovements[0].InternalBatchNumber + ")" : string.Empty;
                }
                catch (WasConnectionErrorException)
                {
                    // On a connection error the screen is left at once; labels set before the
                    // failure keep their previous values.
                    this.navigator.HistoryStepBack();
                    return;
                }
            }
            else
            {
                // Clears both labels so no movement is shown for a container that lacks an id or a
                // last movement number.
                this.LastMvtValueLabelText = string.Empty;
                this.InternalBatchLabelText = string.Empty;
            }

            // Keeps the method's async signature; all the work above runs synchronously.
            await System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Initializes the Data
        /// </summary>
        private void InitData()
        {
            // Copies the container's own fields into the bound properties; it is called only from
            // TasksOnInitialization.
            IContainer container = this.session.ScannedContainer;
            if (container == null && this.session.BundleArrangement != null)
            {
                container = this.session.BundleArrangement;
            }

            if (container == null)
            {
                // The dialog call is waited on synchronously, so the error is queued before the
                // log entry and the step back.
                this.dialog.QueueDialog(global::BabelGlobalInterface.Interface.IDialogService.DialogType.Error, null, this.manager.GetString("ERROR_UNEXPECTED"), null, null, false).GetAwaiter().GetResult();
                this.log.Debug(this, "unexpected error: Show processing info action - container is null");
                this.navigator.HistoryStepBack();
                return;
            }

            // Plain field copies; the properties raise change notifications, so a bound view
            // updates right away.
            this.ErNam = container.ErNam;
            this.ErDat = container.ErDat;
            this.AeNam = container.AeNam;
            this.AeDat = container.AeDat;
            this.Plant = container.Plant;
            this.Storagelocation = container.StorageLoc;
            this.Stocktype = container.StockTypeDescription;

            // Only containers that implement IBatchable and carry a non-null batch number show
            // one; every other case shows an empty string, never null.
            if (container is IBatchable batchContainer && batchContainer.BatchNumber != null)
            {
                this.BatchNumber = batchContainer.BatchNumber;
            }
            else
            {
                this.BatchNumber = string.Empty;
            }
        }

        /// <summary>
        /// Handles the close button
        /// </summary>
        public void CloseClicked()
        {
            // Leaves the screen the same way the error paths do, by stepping back one entry in
            // navigator history.
            this.navigator.HistoryStepBack();
        }

    }
}
