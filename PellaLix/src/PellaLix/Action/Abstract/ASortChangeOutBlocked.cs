/*
 * Keeps a bindable list of storage-location number and description pairs for sorting screens,
 * built from the session plant. InitStorageLocations rebuilds the list when no plant is cached
 * yet, when the session plant no longer equals the cached clone, or when InitStorageLocation is
 * true.
 */
using Autofac;
using BabelGlobalUtil;
using PellaLix.Data.Objects;
using BabelGlobalInterface;
using BabelGlobalInterface.Interface;
using Vallalor.Babel;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using System.Collections.ObjectModel;
using MvvmHelpers;

namespace PellaLix.Action.Abstract {
    public abstract class ASortChangeOutBlocked : ASortCommonAction {

        private Plant plant;
        private bool initStorageLocation = false;

        public ObservableCollection<KeyValuePair<string, string>> StorageLocation {
            get;
            set;
        } = new ObservableCollection<KeyValuePair<string, string>>();

        public ASortChangeOutBlocked(ActionConfig actionConfig) : base(actionConfig) { }

        protected override void InitStorageLocations() {
            if (plant == null || !plant.Equals(session.Plant) || InitStorageLocation) {
                // A clone is cached so that later changes to the session plant make Equals fail on
                // the next call and trigger a rebuild.
                plant = (Plant)session.Plant.Clone();
                // Clearing first keeps a rebuild from duplicating entries.
                ResetStorageLocations();

                
                foreach (var storagelocation in session.Plant.StorageLocations) {
                    AddStorageLocation(storagelocation.Number, storagelocation.Description);
                }
            }
        }

        private void AddStorageLocation(string number, string description) {
            StorageLocation.Add(new KeyValuePair<string, string>(number, description));
        }

        private void ResetStorageLocations()
        {
            StorageLocation.Clear();
        }

        /// <summary>
        /// The setter never resets itself, so while it stays true every call rebuilds the list.
        /// </summary>
        public bool InitStorageLocation {
            get => initStorageLocation;
            set {
                initStorageLocation = value;
                OnPropertyChanged("InitStorageLocation");
            }
        }
}
}
