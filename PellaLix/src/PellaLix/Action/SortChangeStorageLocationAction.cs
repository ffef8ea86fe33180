/*
 * Lets the user pick a source and a target storage location and turns them into a
 * ChangeStoreLocMovement in the session before moving to the container scan view.
 * ChildActionPerform sets the label texts on the main thread, calls base.InitStorageLocations()
 * and then preselects the first entry of StorageLocation for both pickers. The two KeyValuePair
 * properties hold the selection and ignore incomplete pairs. ChangeStorageLocationClicked checks
 * that both are chosen, then, inside a spinner task, sets the sorting title and either offers to
 * reuse an identical pending movement or replaces it with a new one.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Vallalor.Babel.BO;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Vallalor.Babel.Workflow.Operation;
using Vallalor.Babel.Workflow.Command;
using Vallalor.Babel.Workflow;
using Vallalor.Babel.Interface;



namespace PellaLix.Action
{
    /// <summary>
    /// Screen for moving containers between two storage locations. It stores a
    /// ChangeStoreLocMovement in the session and continues to the container scan view.
    /// </summary>
    public class SortChangeStorageLocationAction : ASortChangeOutBlocked
    {
        /// <summary>
        /// Used only in ChildActionPerform, to run the screen setup on the main thread.
        /// </summary>
        private readonly IUIDispatcherService uIDispatcher;

        /// <summary>
        /// Starts as a pair of empty strings, so the click handler rejects the input until a
        /// location has been chosen.
        /// </summary>
        private KeyValuePair<string, string> storageLocationFrom = new KeyValuePair<string, string>(string.Empty, string.Empty);
        public KeyValuePair<string, string> StorageLocationFrom
        {
            get
            {
                return storageLocationFrom;
            }
            set
            {
                // Pairs with an empty key or value are ignored, so once set, a selection never
                // returns to empty. Both Key and Value are therefore either set or empty.
                if (!string.IsNullOrEmpty(value.Key) && !string.IsNullOrEmpty(value.Value))
                {
                    storageLocationFrom = value;
                    OnPropertyChanged(nameof(StorageLocationFrom));
                }
            }
        }

        /// <summary>
        /// Same rules as StorageLocationFrom. The click handler checks only that each one is set,
        /// so equal From and To still produce a movement.
        /// </summary>
        private KeyValuePair<string, string> storageLocationTo = new KeyValuePair<string, string>(string.Empty, string.Empty);
        public KeyValuePair<string, string> StorageLocationTo
        {
            get
            {
                return storageLocationTo;
            }
            set
            {
                // Key is what goes into the title and the movement. Value is only tested for
                // emptiness in this class.
                if (!string.IsNullOrEmpty(value.Key) && !string.IsNullOrEmpty(value.Value))
                {
                    storageLocationTo = value;
                    OnPropertyChanged(nameof(StorageLocationTo));
                }
            }
        }

        private string fromStLocLabelText;
        public string FromStLocLabelText
        {
            get
            {
                return fromStLocLabelText;
            }
            set
            {
                fromStLocLabelText = value;
                OnPropertyChanged(nameof(FromStLocLabelText));
            }
        }

        private string toStLocLabelText;
        public string ToStLocLabelText
        {
            get
            {
                return toStLocLabelText;
            }
            set
            {
                toStLocLabelText = value;
                OnPropertyChanged(nameof(ToStLocLabelText));
            }
        }

        /// <summary>
        /// Also takes the dispatcher service. The manager, session and dialog members used below
        /// are not declared here and are reached through the base class.
        /// </summary>
        [Inject]
        public SortChangeStorageLocationAction(ActionConfig actionConfig, IUIDispatcherService uIDispatcher) : base(actionConfig)
        {
            this.uIDispatcher = uIDispatcher;
        }

        protected override void ChildActionPerform()
        {            
            // Not awaited: ChildActionPerform returns before the labels and default locations are
            // set on the main thread.
            uIDispatcher.BeginInvokeOnMainThreadAsync(async () =>
            {
                NavigationActionText = manager.GetString("MOVE_TO_STORAGE_LOCATION");
                FromStLocLabelText = manager.GetString("FROM");
                ToStLocLabelText = manager.GetString("TO");

                // Runs before the check below, which reads StorageLocation.
                base.InitStorageLocations();

                // Both pickers default to the first location, so From and To start out equal.
                if (StorageLocation != null && StorageLocation.Any())
                {
                    // If the first pair has an empty Key or Value, the setters ignore it and both
                    // selections stay empty.
                    StorageLocationFrom = StorageLocation.FirstOrDefault();
                    StorageLocationTo = StorageLocation.FirstOrDefault();
                }

                await Task.CompletedTask;
            });
        }


        public async void ChangeStorageLocationClicked()
        {
            await ExecuteProtected("ChangeStorageLocation", async () =>
            {
                // Checking only Value is enough, because the setters keep Key and Value set or
                // empty together.
                if (string.IsNullOrEmpty(StorageLocationFrom.Value))
                {
                    // A missing From shows a WARNING while a missing To shows an ERROR. Both
                    // return without touching the session.
                    await dialog.QueueDialog(IDialogService.DialogType.WARNING, null,
                        String.Format(manager.GetString("ERROR_MISSING_MANDATORY_DATA"), manager.GetString("FROM")));
                    return;
                }

                if (string.IsNullOrEmpty(StorageLocationTo.Value))
                {
                    await dialog.QueueDialog(IDialogService.DialogType.ERROR, null,
                        String.Format(manager.GetString("ERROR_MISSING_MANDATORY_DATA"), manager.GetString("TO")));
                    return;
                }

                // The timeout passed here is 300 * 1200 = 360000.
                await base.dialog.ShowSpinnerAndRunTaskAsync(async () =>
                {
                    // The title shows the Key of each location.
                    session.SortingTitle = string.Format(manager.GetString("SORT_TITLE_MOVE_TO_STLOC"), StorageLocationFrom.Key, StorageLocationTo.Key);

                    // The prompt appears only when the pending deliverable is a
                    // ChangeStoreLocMovement with the same From and To keys. For example, with A
                    // to B pending and A to C selected, To differs, so the code falls through and
                    // A to C replaces the pending movement.
                    if (session.ScannedDeliverable != null && session.ScannedDeliverable is ChangeStoreLocMovement)
                    {
                        if ((session.ScannedDeliverable as ChangeStoreLocMovement).From.Equals(StorageLocationFrom.Key))
                        {
                            if ((session.ScannedDeliverable as ChangeStoreLocMovement).To.Equals(StorageLocationTo.Key))
                            {
                                // Yes goes to the scan view and keeps the pending movement. No
                                // does nothing, so the user stays on this screen. In both cases no
                                // new movement is created.
                                await dialog.QueueDialog(IDialogService.DialogType.INFO_YES_NO, IDialogService.DialogButtons.YES_NO,
                                null,
                                manager.GetString("ERROR_GOODSMOVEMENT_ALREADY_LOADED"),
                                    [
                                        async () =>
                                        {
                                            Navigate("sortScanContainersView");
                                            await Task.CompletedTask;
                                        },
                                        async () =>
                                        {
                                            await Task.CompletedTask;
                                        }
                                    ]);
                                return;
                            }
                        }
                    }

                    // The new movement is built from the keys and replaces any deliverable in the
                    // session.
                    session.ScannedDeliverable = new ChangeStoreLocMovement(StorageLocationFrom.Key, StorageLocationTo.Key);
                    // Navigation happens after the session is updated, so the scan view finds the
                    // new movement.
                    Navigate("sortScanContainersView");
                    await Task.CompletedTask;

                }, timeoutMilliseconds: (300 * 1200));

            });
        }
    }
}
