using Vallalor.Babel.Data;
using Vallalor.Babel.ImageManager;
using Vallalor.Babel.Util;
using System.IO.Abstractions;

namespace Vallalor.Babel.Windows.Images.Cylinder;

/// <summary>
/// Not in use at the moment. Image Cylinder Manager stub for Windows platforms
/// </summary>
/// <seealso cref="Vallalor.Babel.ImageManager.IImageManager" />
public class WindowsImageCylinderManager : IImageManager {

  /// <summary>
  /// Gets or sets the delivery number.
  /// </summary>
  /// <value>
  /// The delivery number.
  /// </value>
  /// <exception cref="System.NotImplementedException"></exception>
  public string DeliveryNumber {
    // Every property accessor of this manager throws NotImplementedException.
    get {
      throw new System.NotImplementedException();
    }
    set {
      throw new System.NotImplementedException();
    }
  }

  /// <summary>
  /// Gets or sets a value indicating whether [need to load images].
  /// </summary>
  /// <value>
  ///   <c>true</c> if [need to load images]; otherwise, <c>false</c>.
  /// </value>
  /// <exception cref="System.NotImplementedException"></exception>
  public bool NeedToLoadImages {
    get {
      throw new System.NotImplementedException();
    }
    set {
      throw new System.NotImplementedException();
    }
  }

  /// <summary>
  /// Gets the image file path.
  /// </summary>
  /// <value>
  /// The image file path.
  /// </value>
  /// <exception cref="System.NotImplementedException"></exception>
  public string ImageFilePath {
    get {
      throw new System.NotImplementedException();
    }
  }

  /// <summary>
  /// Initializes a new instance of the <see cref="WindowsImageCylinderManager"/> class.
  /// </summary>
  /// <param name="fileSystem">The file system.</param>
  [InjectAttribute]
  public WindowsImageCylinderManager(IFileSystem fileSystem) { }

  /// <summary>
  /// Gets the files as byte arrays.
  /// </summary>
  /// <param name="deliveryNumber">The delivery number.</param>
  /// <returns>A dictionary with the file name and the byte[] of each picture</returns>
  public Dictionary<string, byte[]> GetFilesAsByteArrays(string deliveryNumber) {
    // Returns an empty dictionary rather than null. AddWatermark, LoadLastPictures and RotateImage
    // return null.
    return new Dictionary<string, byte[]>();
  }

  /// <summary>
  /// Updates the image file names.
  /// </summary>
  /// <param name="deliveryNumber">The delivery number.</param>
  public void UpdateImageFileNames(string deliveryNumber) { }

  /// <summary>
  /// Deletes the image file.
  /// </summary>
  /// <param name="deletionMode">The deletion mode.</param>
  public void DeleteImageFiles(DeletionMode deletionMode) { }

  /// <summary>
  /// Deletes the image file.
  /// </summary>
  /// <param name="imageFilePath">The image file path.</param>
  public void DeleteImageFile(string imageFilePath) { }

  /// <summary>
  /// Saves the image.
  /// </summary>
  /// <param name="image">The image.</param>
  /// <param name="fileName">Name of the file.</param>
  public void SaveImage(byte[] image, string fileName = null) { }

  /// <summary>
  /// Adds the watermark to the image
  /// </summary>
  /// <param name="originalImageBytes">The original image bytes.</param>
  /// <param name="watermarkText">The watermark text.</param>
  /// <returns>The image as byte array with the watermark</returns>
  public byte[] AddWatermark(byte[] originalImageBytes, string watermarkText) {
    return null;
  }

  /// <summary>
  /// Loads the last pictures.
  /// </summary>
  /// <param name="deliveryNumber">The delivery number.</param>
  /// <returns>A list of image data</returns>
  public List<ImageData> LoadLastPictures(string deliveryNumber) {

    return null;
  }

  /// <summary>
  /// Rotates the image.
  /// </summary>
  /// <param name="imagePath">The image path.</param>
  /// <param name="imageData">The image data.</param>
  /// <returns>an image as byte array</returns>
  public byte[] RotateImage(string imagePath, byte[] imageData) {
    return null;
  }

  /// <summary>
  /// Increases the image counter.
  /// </summary>
  public void IncreaseImageCounter() { }

  /// <summary>
  /// Decreases the image counter.
  /// </summary>
  public void DecreaseImageCounter() { }

  /// <summary>
  /// Determines whether [is maximum images].
  /// </summary>
  /// <returns>
  ///   <c>true</c> if [is maximum images]; otherwise, <c>false</c>.
  /// </returns>
  public bool IsMaxImages() {
    // Always false, so the image limit is never reached.
    return false;
  }

  /// <summary>
  /// Resets this instance.
  /// </summary>
  public void Reset() { }
}
