using Vallalor.Babel.Data;
using Vallalor.Babel.Process;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Json;
using System.Reflection.PortableExecutable;

namespace Vallalor.Babel.ImageManager
{
    /// <summary>
    /// DeletionMode selects which local delivery images DeleteImageFiles removes.
    /// </summary>
    public enum DeletionMode
    {
        AllImages,            // Delete all files
        OnlyNewDeliveriesImages   // Do not delete Temporary Pictures
    }

    /// <summary>
    /// Per-delivery photo store, with a counter that caps pictures per delivery.
    /// </summary>
    public interface IImageManager
    {
        //folder for temporary info
        public string DeliveryNumber { get; set; }
        //make available the delivery pictures to be sent to the screen in order to show them
        public Dictionary<string, byte[]> GetFilesAsByteArrays(string  deliveryNumber);
        // update image file names. When in EquipmentSetScreen the proccess is started the files are being named. When completing the proccess the images will be upadted
        public void UpdateImageFileNames(string deliveryNumber);
        // Delete all images from local storage and delivery Information 
        public void DeleteImageFiles(DeletionMode deletionMode);
        // Delete one image from local storage and delivery Information  
        public void DeleteImageFile(string imageFilePath);
        /// <summary>
        /// Set when the screen has to reload images from storage.
        /// </summary>
        public bool NeedToLoadImages { get; set; }
        //save an image from the screen to a temporary delivery Information 
        public void SaveImage(byte[] image, string fileName = null);
        // Adds a watermark to the original image 
        byte[] AddWatermark(byte[] originalImageBytes, string watermarkText);
        //Makes available the images taken during a proccess per user(device)
        public List<ImageData> LoadLastPictures(string deliveryNumber);
        //Makes available the prefix name of the image for naming proccess
        public string ImageFilePath { get; }
        // Rotates an image
        public byte[] RotateImage(string imagePath, byte[] imageData);
        // Increases de image counter 
        public void IncreaseImageCounter();
        // Dicreases de image counter 
        public void DecreaseImageCounter();
        // Returns if the maximum number of pictures per delivery was  reached
        public bool IsMaxImages();
        // Sets the pictures limit to zero
        public void Reset();
    }
}
