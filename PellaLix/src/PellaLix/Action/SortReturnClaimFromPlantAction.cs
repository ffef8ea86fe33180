/*
 * Starts a sorting run for claims returned from another plant. The user enters a plant code, which
 * is upper-cased, looked up and then checked against the session's own plant and the user's
 * company code. After that, a ClaimsP2PMovement becomes the session deliverable and the container
 * scan view opens. If a movement for the same plant is already loaded, the user decides whether to
 * continue with it. ChildActionPerform only sets texts, and the storage location hook has an empty
 * body.
 */
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using Vallalor.Babel.BO;
using Vallalor.Babel.Util;
using BabelGlobalInterface.Interface;
using System;
using System.Text;
using System.Threading.Tasks;
using static BabelGlobalInterface.Interface.IDialogService;

namespace PellaLix.Action {
    public class SortReturnClaimFromPlantAction : ASortCommonAction{
        [Inject]
        public SortReturnClaimFromPlantAction( ActionConfig actionConfig) : base( actionConfig ) {
            showSpinnerOnPerformTasksInit = false;
        }

        protected override void ChildActionPerform()
        {
            this.NavigationActionText = this.manager.GetString("SORT_RETURN_CLAIMS_FROM");
            this.PlantLabelText = this.manager.GetString("PLANT");
        }

        protected override void InitStorageLocations()
        {
            //keine Lagerorte
        }


        /// <summary>
        /// Being async void, callers fire and forget; errors are left to ExecuteProtected.
        /// </summary>
        public async void ReturmClaimFromPlantClicked() {
            await base.ExecuteProtected( "ReturnClaimFromPlant", async () => {
                
                // Empty input shows a message naming the plant field and returns before the input
                // is cleared or the spinner runs.
                if ( string.IsNullOrEmpty(this.PlantFrom)) {
                    await this.dialog.QueueDialog( DialogType.MessageOK, null, string.Format( this.manager.GetString( "ERROR_MISSING_MANDATORY_DATA" ), this.manager.GetString("PLANT") ), null, null, false );
                    return;
                }

                // Upper-cased once here, so the lookup, the title and the plant comparison all use
                // the same code; for example, "ab01" becomes "AB01".
                PlantFrom = PlantFrom.ToUpper();
                                                
                await this.dialog.ShowSpinnerAndRunTaskAsync(async () => {
                    Plant plant = null;
                    plant = sessionService.GetPlant(PlantFrom);

                    // An unknown plant ends the run here without any message from this method.
                    if (plant == null) {
                        return;
                    }

                    // The source plant must differ from the current plant. Its company code must
                    // also match the user's; if it does not, the not-found text shows the plant
                    // label, the entered code and the user's company code.
                    if (plant.Werks.Equals(this.session.Plant.Werks)) {
                        this.dialog.QueueDialog( DialogType.MessageOK, null, this.manager.GetString( "ERROR_START_END_PLANT_SAME" ), null, null, false ).GetAwaiter().GetResult();
                        return;
                    }

                    if (!plant.CompanyCode.Equals(session.User.CompanyCode)) {
                        this.dialog.QueueDialog( DialogType.MessageOK, null, string.Format(this.manager.GetString( "ERROR_OBJECT_NOT_FOUND" ), this.manager.GetString("PLANT") , PlantFrom, session.User.CompanyCode ), null, null, false ).GetAwaiter().GetResult();
                        return;
                    }

                    base.session.SortingTitle = string.Format( this.manager.GetString( "SORT_TITLE_RETURN_CLAIMS" ),  this.PlantFrom);

                    // Counts as already loaded only when the deliverable is a ClaimsP2PMovement
                    // whose Plant equals the upper-cased code under case-sensitive Equals. OK
                    // continues to the scan view with it, and Cancel stays here.
                    if (base.session.ScannedDeliverable != null && base.session.ScannedDeliverable is ClaimsP2PMovement && (base.session.ScannedDeliverable as ClaimsP2PMovement).Plant.Equals(PlantFrom)) {
                        this.dialog.QueueDialog(
                            DialogType.MessageOKCancel, DialogButtons.OkCancel, null, this.manager.GetString( "ERROR_GOODSMOVEMENT_ALREADY_LOADED" ), new Func<Task>[] {
                                async () => {
                                    this.Navigate( "sortScanContainersView" );
                                    await Task.CompletedTask;
                                },
                                async () => {
                                    await Task.CompletedTask;
                                }
                            }, false ).GetAwaiter().GetResult();
                    }
                    else {
                        
                            // Any other deliverable, including a claims movement for another
                            // plant, is replaced.
                            base.session.ScannedDeliverable = new ClaimsP2PMovement(PlantFrom);
                        
                        this.Navigate( "sortScanContainersView" );
                        await Task.CompletedTask;
                    }

                } );

                // Clears the input after the spinner task, also after its early returns, so the
                // field starts empty on the next attempt.
                PlantFrom = string.Empty;
            });
        }

        /// <summary>
        /// The setter raises change notification, so clearing the value after a run also reaches
        /// its bindings.
        /// </summary>
        public string PlantFrom {
            get {
                return this.plantFrom;
            }
            set {
                this.plantFrom = value;
                base.OnPropertyChanged( "PlantFrom" );
            }
        }

        public string PlantLabelText {
            get {
                return this.plantLabelText;
            }
            set {
                this.plantLabelText = value;
                base.OnPropertyChanged( "PlantLabelText" );
            }
        }

        private string plantFrom;

        private string plantLabelText;
    }
}
