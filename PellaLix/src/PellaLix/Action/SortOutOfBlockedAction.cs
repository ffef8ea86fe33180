/*
 * Collects a storage location, a container state and a stock type that together define an
 * OutOfBlockedStockMovement, then starts a sorting run for that choice. ChildActionPerform fills
 * the labels and both pickers on the main thread. OutOfBlockedClicked checks the selections and
 * writes the sorting title. It then either keeps the session's current movement when all three
 * keys match or replaces it, and goes to the container scan view. The selection and label
 * properties notify bindings on every assignment.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.BO;
using Vallalor.Babel.Util;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using static BabelGlobalInterface.Interface.IDialogService;

namespace PellaLix.Action {
    public class SortOutOfBlockedAction : ASortChangeOutBlocked {

        /// <summary>
        /// Used by ChildActionPerform to run label and picker setup on the main thread, where the
        /// bound collections are changed.
        /// </summary>
        private readonly IUIDispatcherService uIDispatcher;

        [Inject]
        public SortOutOfBlockedAction( ActionConfig actionConfig, IUIDispatcherService uIDispatcher ) : base ( actionConfig ) {
            this.uIDispatcher = uIDispatcher;
            showSpinnerOnPerformTasksInit = false;
        }

        /// <summary>
        /// Picker sources: each pair holds a code as Key and a localized label as Value, and
        /// InitContainerStatePicker refills both.
        /// </summary>
        public ObservableCollection<KeyValuePair<string, string>> StockType { get; set; } = [];
        public ObservableCollection<KeyValuePair<string, string>> Status { get; set; } = [];
        protected override void ChildActionPerform()
        {
            // The work is queued, not awaited, so ChildActionPerform returns before labels and
            // pickers are filled; the lambda itself only awaits a completed task.
            uIDispatcher.BeginInvokeOnMainThreadAsync(async () => {
                NavigationActionText = manager.GetString("OUT_OF_BLOCKED_STOCK");
                StorageLocationLabelText = manager.GetString( "STORAGELOC" );
                ContainerStateLabelText = manager.GetString( "CONTAINER_STATE" );
                StockTypeLabelText = manager.GetString( "STOCK_TYPE" );
                // The storage location selection below is taken only after InitStorageLocations
                // has run, so it reflects whatever that call leaves in StorageLocation.
                this.InitContainerStatePicker();
                this.InitStorageLocations();
                // Picks the first entry, or null when StorageLocation is null; with an empty list
                // the selection has no key, which OutOfBlockedClicked rejects.
                this.SelectedStorageLocation = this.StorageLocation?.FirstOrDefault();
                await Task.CompletedTask;
            });
        }

        private void InitContainerStatePicker() {
            // Clearing first keeps repeated calls from piling up duplicate entries. Status codes
            // pair "02" with the FULL text, which is preselected, and "01" with EMPTY.
            this.Status.Clear();
            this.Status.Add( new KeyValuePair<string, string>( "02", manager.GetString( "FULL" ) ) );
            this.Status.Add( new KeyValuePair<string, string>( "01", manager.GetString( "EMPTY" ) ) );
            this.SelectedStatus = this.Status.FirstOrDefault( v => v.Key == "02" );

            // Stock type codes pair "3" with the blocked text and "4" with the claimed text; "4"
            // is preselected.
            this.StockType.Clear();
            this.StockType.Add( new KeyValuePair<string, string>( "3", manager.GetString( "STOCKTYPE_BLOCKED" ) ) );
            this.StockType.Add( new KeyValuePair<string, string>( "4", manager.GetString( "STOCKTYPE_CLAIMED" ) ) );
            this.SelectedStockType = this.StockType.FirstOrDefault( v => v.Key == "4" );

            this.SelectedStorageLocation = this.StorageLocation.FirstOrDefault( v => v.Key == "0001" );
        }

        /// <summary>
        /// The checks and movement creation run inside ExecuteProtected; the returned task
        /// completes when that does.
        /// </summary>
        public Task OutOfBlockedClicked() {
            return this.ExecuteProtected( "OutOfBlocked", async () => {

                // A missing storage location or container state shows a message naming the missing
                // field and ends without touching the session. Null selections and blank keys are
                // treated alike.
                if ( string.IsNullOrWhiteSpace( this.SelectedStorageLocation?.Key ) ) {
                    await this.dialog.QueueDialog( DialogType.MessageOK, null, string.Format( manager.GetString( "ERROR_MISSING_MANDATORY_DATA" ), manager.GetString( "STORAGELOC" ) ), null, null, false );
                    return;
                }

                if ( string.IsNullOrWhiteSpace( this.SelectedStatus?.Key ) ) {
                    await this.dialog.QueueDialog( DialogType.MessageOK, null, string.Format( manager.GetString( "ERROR_MISSING_MANDATORY_DATA" ), manager.GetString( "CONTAINER_STATE" ) ), null, null, false );
                    return;
                }

                // The title takes the stock type, storage location and status keys in that order.
                // It is set before the spinner runs, so it is written even when the existing
                // movement is kept.
                base.session.SortingTitle = string.Format( manager.GetString( "SORT_TITLE_BLOCKED_STOCK" ), this.SelectedStockType?.Key, this.SelectedStorageLocation?.Key, this.SelectedStatus?.Key );

                await this.dialog.ShowSpinnerAndRunTaskAsync( async () => {
                    // Counts as already loaded only when the session holds the same movement type
                    // and all three keys are equal under ordinal comparison. For example, location
                    // "0001", status "02" and type "4" against an identical movement leads to the
                    // OK/Cancel prompt; any differing key falls to the else branch.
                    if ( base.session.ScannedDeliverable is OutOfBlockedStockMovement outOfBlockedStockMovement
                        && string.Equals( outOfBlockedStockMovement.StorageLocation, this.SelectedStorageLocation?.Key, StringComparison.Ordinal )
                        && string.Equals( outOfBlockedStockMovement.Status, this.SelectedStatus?.Key, StringComparison.Ordinal )
                        && string.Equals( outOfBlockedStockMovement.StockType, this.SelectedStockType?.Key, StringComparison.Ordinal ) ) {
                        // Blocks until the user answers. OK goes on to the scan view with the
                        // existing movement, and Cancel stays here and leaves it as it is.
                        this.dialog.QueueDialog(
                            DialogType.MessageOKCancel,
                            DialogButtons.OkCancel,
                            null,
                            this.manager.GetString( "ERROR_GOODSMOVEMENT_ALREADY_LOADED" ),
                            new Func<Task>[] {
                                () => {
                                    this.Navigate( "sortScanContainersView" );
                                    return Task.CompletedTask;
                                },
                                () => {
                                    return Task.CompletedTask;
                                }
                            },
                            false
                        ).GetAwaiter().GetResult();
                    }
                    else {
                        // Replaces whatever deliverable the session held; the constructor takes
                        // location, status and stock type in that order.
                        base.session.ScannedDeliverable = new OutOfBlockedStockMovement(
                            this.SelectedStorageLocation?.Key,
                            this.SelectedStatus?.Key,
                            this.SelectedStockType?.Key
                        );
                        this.Navigate( "sortScanContainersView" );
                        await Task.CompletedTask;
                    }
                } );

            } );
        }

        /// <summary>
        /// Each setter stores the value and raises change notification by name on every assignment,
        /// even when the value is unchanged.
        /// </summary>
        public KeyValuePair<string, string>? SelectedStorageLocation {
            get => selectedStorageLocation;
            set {
                this.selectedStorageLocation = value;
                this.OnPropertyChanged( "SelectedStorageLocation" );
            }
        }

        public KeyValuePair<string, string>? SelectedStatus {
            get => selectedStatus;
            set {
                this.selectedStatus = value;
                this.OnPropertyChanged( "SelectedStatus" );
            }
        }

        public KeyValuePair<string, string>? SelectedStockType {
            get => selectedStockType;
            set {
                this.selectedStockType = value;
                this.OnPropertyChanged( "SelectedStockType" );
            }
        }

        public string StorageLocationLabelText {
            get => storageLocationLabelText;
            set {
                this.storageLocationLabelText = value;
                this.OnPropertyChanged( "StorageLocationLabelText" );
            }
        }

        public string ContainerStateLabelText {
            get => containerStateLabelText;
            set {
                this.containerStateLabelText = value;
                this.OnPropertyChanged( "ContainerStateLabelText" );
            }
        }

        public string StockTypeLabelText {
            get => stockTypeLabelText;
            set {
                this.stockTypeLabelText = value;
                this.OnPropertyChanged( "StockTypeLabelText" );
            }
        }

        private KeyValuePair<string, string>? selectedStorageLocation;

        private KeyValuePair<string, string>? selectedStatus;

        private KeyValuePair<string, string>? selectedStockType;

        private string storageLocationLabelText;
        private string containerStateLabelText;
        private string stockTypeLabelText;
    }
}
