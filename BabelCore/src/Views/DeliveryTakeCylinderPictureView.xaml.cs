using System.Windows.Input;
using PellaLix.Action;
using BabelGlobalInterface.Interface;
using Vallalor.Babel.Util;
using Prism.Events;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Autofac;
using BabelGlobalUtil;
using Vallalor.Babel.Data;
using Vallalor.Babel.ImageManager;

namespace Vallalor.Babel.Views;

public partial class DeliveryTakeCylinderPictureView : ABaseContentPage
{
    private readonly DeliveryTakeCylinderPictureAction action;
    private ObservableCollection<ImageData> observedImages;

    [Inject]
    public DeliveryTakeCylinderPictureView(DeliveryTakeCylinderPictureAction action,
        IKeyboardHelper keyboardHelper,
        IKeyListener keyListener,
        IKeyboardFocusPolicyProvider keyboardPolicyProvider,
        IEventAggregator eventAggregator)
        : base(action, keyboardHelper, keyboardPolicyProvider, keyListener, eventAggregator)
    {
        // The grid shows the action's pictures wrapped for display; it follows ImagesList.
        Images = new ObservableCollection<ImageItemVm>();
        InitializeComponent();
        BindingContext = action;
        this.action = action;
        action.PropertyChanged += OnActionPropertyChanged;
        SubscribeImagesList();
    }

    public ObservableCollection<ImageItemVm> Images { get; }

    private void OnActionPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        if (e.PropertyName == nameof(DeliveryTakeCylinderPictureAction.ImagesList))
        {
            SubscribeImagesList();
        }
    }

    /// <summary>
    /// The action replaces ImagesList when it loads the stored pictures and adds to it when one is
    /// taken, so both the property and the collection are followed.
    /// </summary>
    private void SubscribeImagesList()
    {
        if (observedImages != null)
        {
            observedImages.CollectionChanged -= OnImagesListChanged;
        }

        observedImages = action.ImagesList;
        if (observedImages != null)
        {
            observedImages.CollectionChanged += OnImagesListChanged;
        }

        RefreshImages();
    }

    private void OnImagesListChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        RefreshImages();
    }

    private void RefreshImages()
    {
        Dispatcher.Dispatch(() =>
        {
            Images.Clear();
            if (observedImages != null)
            {
                foreach (var image in observedImages)
                {
                    Images.Add(new ImageItemVm(image));
                }
            }
        });
    }

    private void OnImagesSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        action.SelectedImages.Clear();
        foreach (var item in e.CurrentSelection.OfType<ImageItemVm>())
        {
            action.SelectedImages.Add(item.Model);
        }
        action.EnableRemovePickture = action.SelectedImages.Count > 0;
    }

    /// <summary>
    /// Takes a photo with the device camera, stores it under the image manager's next file name
    /// and hands it to the action. Taking stops once the manager reports the picture limit.
    /// </summary>
    private async void OnTakePictureClicked(object sender, EventArgs e)
    {
        var imageManager = DIRegistration.Container.Resolve<IImageManager>();
        if (imageManager.IsMaxImages())
        {
            action.EnableTakePickture = false;
            return;
        }

        var photo = await MediaPicker.Default.CapturePhotoAsync();
        if (photo == null)
        {
            return;
        }

        byte[] data;
        using (Stream stream = await photo.OpenReadAsync())
        using (var memoryStream = new MemoryStream())
        {
            await stream.CopyToAsync(memoryStream);
            data = memoryStream.ToArray();
        }

        string fileName = imageManager.ImageFilePath;
        data = imageManager.RotateImage(photo.FullPath, data) ?? data;
        try
        {
            imageManager.SaveImage(data);
        }
        catch (Exception)
        {
            // The manager logged the failure; the photo is not listed, so it can be taken again.
            return;
        }
        imageManager.IncreaseImageCounter();
        action.AddImage(new ImageData(data, fileName));
        action.EnableTakePickture = !imageManager.IsMaxImages();
    }

    /// <summary>
    /// Deletes the selected picture files, then lets the action drop them from its list.
    /// </summary>
    private void OnDeletePictureClicked(object sender, EventArgs e)
    {
        var imageManager = DIRegistration.Container.Resolve<IImageManager>();
        foreach (var image in action.SelectedImages)
        {
            imageManager.DeleteImageFile(image.FileName);
            imageManager.DecreaseImageCounter();
        }

        action.RemoveSelectedImages();
        imagesView.SelectedItems.Clear();
        action.EnableRemovePickture = false;
        action.EnableTakePickture = !imageManager.IsMaxImages();
    }
}
