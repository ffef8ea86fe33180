/*
 * Keeps the list of delivery pictures for a view and reports the picture count back to whoever
 * opened it. Perform sets the texts and button states; TasksOnInitialization loads the last
 * pictures for the image manager's DeliveryNumber on a worker thread, but only while
 * NeedToLoadImages is set, and clears that flag afterwards. AddImage and RemoveSelectedImages
 * change ImagesList and then call NotifyCount, which passes ImagesList.Count to updatePage.
 * OnNavigatedTo fills updatePage from the callback registry, using the id found under the
 * "callbackId" navigation parameter.
 */
using System;
using System.Linq;
using Vallalor.Babel.ImageManager;
using Vallalor.Babel.Util;
using Vallalor.Babel.Data;
using PellaLix.Action.Abstract;
using PellaLix.Data.Objects;
using BabelGlobalInterface.Interface;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Collections.ObjectModel;


namespace PellaLix.Action
{

    public class DeliveryTakeCylinderPictureAction : AAction, INavigationAware
    {
        /// <summary>
        /// Lazy, so the image manager is resolved on the first access to Value, which happens
        /// during the first load.
        /// </summary>
        private Lazy<IImageManager> imageManager;
        private readonly ICallbackRegistry callback;
        /// <summary>
        /// This stays null until OnNavigatedTo consumes a callback; until then NotifyCount has no
        /// effect.
        /// </summary>
        private Action<int> updatePage;

        /// <summary>
        /// SelectedImages is separate from ImagesList; RemoveSelectedImages removes its items from
        /// ImagesList and then empties it.
        /// </summary>
        public ObservableCollection<ImageData> SelectedImages { get; set; } = new ObservableCollection<ImageData>();

        string deliveryTakePictureButtonText;
        public string DeliveryTakePictureButtonText
        {
            get => deliveryTakePictureButtonText;
            set
            {
                deliveryTakePictureButtonText = value;
                OnPropertyChanged("DeliveryTakePictureButtonText");
            }
        }

        string deliveryDeletePictureButtonText;
        public string DeliveryDeletePictureButtonText
        {
            get => deliveryDeletePictureButtonText;
            set
            {
                deliveryDeletePictureButtonText = value;
                OnPropertyChanged("DeliveryDeletePictureButtonText");
            }
        }

        bool enableRemovePickture;
        public bool EnableRemovePickture
        {
            get => enableRemovePickture;
            set
            {
                enableRemovePickture = value;
                OnPropertyChanged("EnableRemovePickture");
            }
        }

        ObservableCollection<ImageData> imagesList = new ObservableCollection<ImageData>();
        public ObservableCollection<ImageData> ImagesList
        {
            get => imagesList;
            set
            {
                imagesList = value;
                OnPropertyChanged("ImagesList");
            }
        }

        bool enableTakePickture = true;
        public bool EnableTakePickture
        {
            get => enableTakePickture;
            set
            {
                // Unlike the other setters, this one raises no change notification when the value
                // is unchanged.
                if (enableTakePickture == value) return;
                enableTakePickture = value;
                OnPropertyChanged("EnableTakePickture");
            }
        }

        string noPickturesMessage;
        public string NoPickturesMessage
        {
            get => noPickturesMessage;
            set
            {
                noPickturesMessage = value;
                OnPropertyChanged("NoPickturesMessage");
            }
        }

        string noPicktures;
        public string NoPicktures
        {
            get => noPicktures;
            set
            {
                noPicktures = value;
                OnPropertyChanged("NoPicktures");
            }
        }
      
        [Inject]
        public DeliveryTakeCylinderPictureAction(ActionConfig actionConfig, Lazy<IImageManager> imageManager, ICallbackRegistry callback) : base(actionConfig)
        {
            this.imageManager = imageManager;
            this.callback = callback;
        }

        public override void Perform()
        {   
            requiresTasksOnInitialization = true;
            NavigationActionText = manager.GetString("DELIVERY_TAKE_PICTURE_MAIN_DELIVERY");
            DeliveryTakePictureButtonText = manager.GetString("DELIVERY_TAKE_PICTURE");
            DeliveryDeletePictureButtonText = manager.GetString("DELIVERY_DELETE_PICTURE");
            NoPicktures = manager.GetString("DELIVERY_NO_PICTURE");
            NoPickturesMessage = manager.GetString("DELIVERY_NO_PICTURE_MESSAGE");
            EnableRemovePickture = false;
            EnableTakePickture = true;
        }

        protected override async Task TasksOnInitialization()
        {
            await LoadLastPicturesAsync();
        }

        private async Task LoadLastPicturesAsync()
        {
            if (!imageManager.Value.NeedToLoadImages)
            {
                return;
            }

            try
            {
                // Loading runs on a thread-pool thread; the result is assigned to ImagesList after
                // the await.
                var images = await Task.Run(() =>
                    imageManager.Value.LoadLastPictures(imageManager.Value.DeliveryNumber)
                );

                // The collection is replaced as a whole, which raises one ImagesList change
                // notification instead of one per added item.
                ImagesList = new ObservableCollection<ImageData>(images);

                NotifyCount();
            }
            catch (Exception ex)
            {
                log.Error(this, "LoadLastPictures failed", ex);
            }
            finally
            {
                // This is in finally, so a failed load is not tried again on the next
                // initialization.
                imageManager.Value.NeedToLoadImages = false;
            }
        }

     
        public void AddImage(ImageData newImage)
        {
            ImagesList.Add(newImage);
            NotifyCount();
        }
        public void RemoveSelectedImages()
        {
            // The loop runs over a copy, so it is unaffected if SelectedImages changes while items
            // leave ImagesList; a selected image that is not in ImagesList is skipped, because
            // Remove just returns false.
            foreach (var image in SelectedImages.ToList())
            {
                ImagesList.Remove(image);
            }
            SelectedImages.Clear();
            NotifyCount();
        }

        private void NotifyCount()
        {
            try
            {
                // Exceptions thrown by the callback are logged and swallowed, so an add or remove
                // still completes.
                updatePage?.Invoke(ImagesList.Count);
            }
            catch (Exception ex)
            {
                log.Error(this, "NotifyCount failed", ex);
            }
        }

        public void OnNavigatedTo(IDictionary<string, object> parameters)
        {
            if (parameters.TryGetValue("callbackId", out var idObj))
            {
                // A non-string id, or an id the registry cannot supply, leaves updatePage as it
                // was.
                var id = idObj as string;



                if (id != null && callback.TryConsume<int>(id, out var cb))
                {
                    updatePage = cb;
                    // The current count is pushed straight away, so the receiver starts out in
                    // sync.
                    NotifyCount();
                }
            }
        }
    }
}
