/*
 * Stores, renames, loads and deletes delivery photos as JPEG files in one directory, and rotates
 * or watermarks image bytes with Android bitmaps. File names follow delivery_<number>_<index>.jpg.
 * The number comes from DeliveryNumber and the index from an in-memory counter clamped to 0..10,
 * so ImageFilePath reflects both at the moment it is read. The directory is resolved and created
 * in the constructor and cached in imagesDir for ImageFilePath and GenerateImagePath, while the
 * bulk file methods look the directory up again on each call. Most failures are logged and
 * swallowed; GetFilesAsByteArrays and SaveImage log and rethrow, and Reset returns the counter,
 * load flag and number to their starting values.
 */
using Vallalor.Babel.Data;
using Vallalor.Babel.ImageManager;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Graphics;
using Android.Media;
using Vallalor.Babel.Util;
using System.IO.Abstractions;

namespace Vallalor.Babel.Droid.Images.Cylinder;

public class AndroidImageCylinderManager : IImageManager
{
    // Lazy-injected instances
    private readonly Lazy<IFileSystem> fileSystem;
    private readonly ILoggingService log;
    /// <summary>
    /// Supplies the photo directory; the constructor and each bulk file method ask it through
    /// GetImageCylinderDirectory.
    /// </summary>
    private readonly Lazy<IPathUtil> androidPath;

    /// <summary>
    /// Starts true and is set back to true by Reset; this class stores the flag but never reads it.
    /// </summary>
    public bool NeedToLoadImages { get; set; } = true;

    [Inject]
    public AndroidImageCylinderManager(
        Lazy<IFileSystem> fileSystem,
        ILoggingService log,
        Lazy<IPathUtil> path)
    {
        this.fileSystem = fileSystem;
        this.log = log;
        this.androidPath = path;

        // Runs during construction and forces both lazy dependencies at once. If it fails, the
        // error is only logged and imagesDir stays null or empty, which makes ImageFilePath throw
        // later.
        CreateImageDirectory();
    }

    // Instance-based fields
    private string? deliveryNumber;
    /// <summary>
    /// Index written into the next file name; the increment and decrement methods keep it within
    /// 0..max_images, and Reset sets it to zero.
    /// </summary>
    private int currentImageCount;
    private string imagesDir;
    /// <summary>
    /// Upper bound for currentImageCount, and the count of indices that LoadLastPictures probes,
    /// starting at 0.
    /// </summary>
    private const int max_images = 10;
    /// <summary>
    /// Matches delivery_&lt;text without underscore&gt;_&lt;digits&gt;.jpg for any delivery number;
    /// group 1 holds the number and group 2 the index, which UpdateImageFileNames keeps when
    /// renaming.
    /// </summary>
    private static readonly Regex regexNewImageFile = new Regex(@"delivery_([^_]+)_(\d+)\.jpg");

    // Properties
    public string DeliveryNumber
    {
        // Reads as an empty string instead of null before a number is set or after Reset.
        get => deliveryNumber ?? string.Empty;
        set
        {
            // Null and empty values are rejected here, so the field becomes null again only
            // through Reset.
            if (string.IsNullOrEmpty(value))
            {
                throw new ArgumentException("Delivery number cannot be null or empty.", nameof(value));
            }
            deliveryNumber = value;
        }
    }

    // Compute the current image file path
    public string ImageFilePath
    {
        get
        {
            // imagesDir is filled only by CreateImageDirectory in the constructor, so this throws
            // when that step failed.
            if (string.IsNullOrEmpty(imagesDir))
            {
                throw new InvalidOperationException("Images directory is not set.");
            }

            // Use fileSystem to combine paths
            var path = fileSystem.Value.Path;
            // For example, with DeliveryNumber D42 and the counter at 3 this yields
            // delivery_D42_3.jpg inside imagesDir; before any number is set, the number part
            // becomes unknown.
            return path.Combine(
                imagesDir,
                $"delivery_{deliveryNumber ?? "unknown"}_{currentImageCount}.jpg"
            );
        }
    }

    // Methods

    public void IncreaseImageCounter()
    {
        // Clamps at max_images, so calls made at 10 leave the counter unchanged and IsMaxImages
        // stays true.
        if (currentImageCount < max_images)
        {
            currentImageCount++;
        }
    }

    public void DecreaseImageCounter()
    {
        // Clamps at zero so the index never goes negative.
        if (currentImageCount > 0)
        {
            currentImageCount--;
        }
    }

    /// <summary>
    /// True only when the counter sits exactly at the bound, which the clamp keeps it from passing.
    /// </summary>
    public bool IsMaxImages() => currentImageCount == max_images;
    private void CreateImageDirectory()
    {
        try
        {
            // Get directory from IPathUtil
            imagesDir = androidPath.Value.GetImageCylinderDirectory();
            // An empty result is turned into an exception so the existence check below never runs
            // with a blank path; the catch then logs it.
            if (string.IsNullOrEmpty(imagesDir))
            {
                throw new InvalidOperationException("Could not get a valid path from androidPath.GetImageCylinderDirectory().");
            }

            // Use injected fileSystem
            if (!fileSystem.Value.Directory.Exists(imagesDir))
            {
                fileSystem.Value.Directory.CreateDirectory(imagesDir);
            }
        }
        catch (Exception ex)
        {
            // Swallowed so construction still succeeds; only the log records that imagesDir is
            // unusable.
            log.Error(this, "CreateImageDirectory: Failed to create or access directory.", ex, nameof(CreateImageDirectory));
        }
    }

    public Dictionary<string, byte[]> GetFilesAsByteArrays(string deliveryNumber)
    {
        var fileDataList = new Dictionary<string, byte[]>();
        // Built on each call from the given number, so for D42 it matches delivery_D42_0.jpg but
        // not delivery_D43_0.jpg.
        var pattern = @"delivery_" + deliveryNumber + @"_(\d+)\.jpg";
        var regex = new Regex(pattern);

        try
        {
            // Use androidPath.GetImageCylinderDirectory()
            var imageDir = androidPath.Value.GetImageCylinderDirectory();
            // Use fileSystem.Value.Directory
            if (fileSystem.Value.Directory.Exists(imageDir))
            {
                // Every file in the folder is listed and filtered by name, so files that do not
                // match are not read.
                var files = fileSystem.Value.Directory.GetFiles(imageDir);
                foreach (var file in files)
                {
                    // Use fileSystem.Value.Path to get the file name
                    var fileName = fileSystem.Value.Path.GetFileName(file);
                    if (regex.IsMatch(fileName))
                    {
                        try
                        {
                            // Use fileSystem.Value.File
                            var fileData = fileSystem.Value.File.ReadAllBytes(file);
                            // Keyed by bare file name, which is unique within one directory, so
                            // Add meets no duplicate key here.
                            fileDataList.Add(fileName, fileData);
                        }
                        catch (Exception ex)
                        {
                            // One unreadable file is logged and skipped; the other matching files
                            // are still returned.
                            log.Error(this, $"GetFilesAsByteArrays: Error reading file {file}", ex, nameof(GetFilesAsByteArrays));
                        }
                    }
                }
            }
        }
        catch (Exception ex)
        {
            log.Error(this, "GetFilesAsByteArrays: General exception.", ex, nameof(GetFilesAsByteArrays));
            // Failures outside the per-file reads, such as listing the directory, reach the caller
            // after logging, while a missing directory simply yields an empty dictionary.
            throw;
        }

        return fileDataList;
    }

    /// <summary>
    /// Renames every delivery photo in the folder, whatever number it carries now, to use
    /// newDeliveryNumber while keeping its index.
    /// </summary>
    public void UpdateImageFileNames(string newDeliveryNumber)
    {
        try
        {
            // androidPath
            var imageFolderPath = androidPath.Value.GetImageCylinderDirectory();

            if (!fileSystem.Value.Directory.Exists(imageFolderPath))
            {
                return;
            }

            var files = fileSystem.Value.Directory.GetFiles(imageFolderPath);

            foreach (var file in files)
            {
                var oldFileName = fileSystem.Value.Path.GetFileName(file);
                // The static readonly regex
                var match = regexNewImageFile.Match(oldFileName);

                if (match.Success)
                {
                    // Group 2 is the index, so delivery_A12_3.jpg becomes delivery_B7_3.jpg when
                    // the new number is B7.
                    var imageNumber = match.Groups[2].Value;
                    var newFileName = $"delivery_{newDeliveryNumber}_{imageNumber}.jpg";
                    var newFilePath = fileSystem.Value.Path.Combine(imageFolderPath, newFileName);

                    try
                    {
                        // Each rename is tried on its own, so a failure is logged and the loop
                        // moves on to the next file.
                        fileSystem.Value.File.Move(file, newFilePath);
                    }
                    catch (Exception ex)
                    {
                        log.Error(this, $"UpdateImageFileNames: Could not rename {file} to {newFilePath}.", ex, nameof(UpdateImageFileNames));
                    }
                }
            }
        }
        catch (Exception ex)
        {
            log.Error(this, "UpdateImageFileNames: General exception.", ex, nameof(UpdateImageFileNames));
        }
    }

    public void DeleteImageFiles(DeletionMode deletionMode)
    {
        try
        {
            // androidPath
            var imageFolderPath = androidPath.Value.GetImageCylinderDirectory();

            if (fileSystem.Value.Directory.Exists(imageFolderPath))
            {
                var files = fileSystem.Value.Directory.GetFiles(imageFolderPath);
                // The pattern is needed only for the selective mode; in DeleteAllImages mode every
                // file is deleted whatever its name.
                var regex = (deletionMode != DeletionMode.DeleteAllImages) ? regexNewImageFile : null;

                foreach (var file in files)
                {
                    try
                    {
                        var fileName = fileSystem.Value.Path.GetFileName(file);

                        if (deletionMode == DeletionMode.DeleteAllImages)
                        {
                            // Delete everything
                            fileSystem.Value.File.Delete(file);
                        }
                        else if (regex != null && regex.IsMatch(fileName))
                        {
                            // Only delete "new" images if we're in "just new images" mode
                            fileSystem.Value.File.Delete(file);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Per-file failures are logged so the remaining files are still deleted.
                        log.Error(this, $"DeleteImageFiles: Could not delete file {file}.", ex, nameof(DeleteImageFiles));
                    }
                }
            }
        }
        catch (Exception ex)
        {
            log.Error(this, "DeleteImageFiles: General exception.", ex, nameof(DeleteImageFiles));
        }
    }

    /// <summary>
    /// Deletes the given path without checking its name, and logs a failure instead of throwing.
    /// </summary>
    public void DeleteImageFile(string imageFilePath)
    {
        try
        {
            // Use the injected fileSystem
            fileSystem.Value.File.Delete(imageFilePath);
        }
        catch (Exception ex)
        {
            log.Error(
                this,
                $"DeleteImageFile: Could not delete file {imageFilePath}.",
                ex,
                nameof(DeleteImageFile)
            );
        }
    }

    /// <summary>
    /// Returns the input bytes unchanged when they cannot be decoded or need no rotation, new JPEG
    /// bytes when a rotation was applied, and null when an exception occurs.
    /// </summary>
    public byte[]? RotateImage(string imagePath, byte[] imageData)
    {
        try
        {
            // 1) Decode the original image
            using var originalBitmap = BitmapFactory.DecodeByteArray(imageData, 0, imageData.Length);
            if (originalBitmap is null)
            {
                log.Debug(this, $"RotateImage: Failed to decode image data from {imagePath}", null, nameof(RotateImage));
                return imageData; // Return unrotated if decode fails
            }

            // 2) Look up the EXIF orientation
            using var exif = new ExifInterface(imagePath);
            // The orientation is read from the file at imagePath, not from imageData, so both must
            // refer to the same photo; a missing tag counts as normal.
            int orientation = exif.GetAttributeInt(ExifInterface.TagOrientation, (int)Orientation.Normal);
            int rotationDegrees = ExifToDegrees(orientation);

            // If there's no rotation needed, return the original
            if (rotationDegrees == 0)
            {
                return imageData;
            }

            // 3) Create a new transformation matrix
            using var matrix = new Matrix();
            matrix.PreRotate(rotationDegrees);

            // 4) Create a new Bitmap with the rotation applied
            using var rotatedBitmap = Bitmap.CreateBitmap(
                originalBitmap,
                0, 0,
                originalBitmap.Width,
                originalBitmap.Height,
                matrix,
                true
            );

            // 5) Compress the rotated bitmap to a byte array
            using var byteStream = new MemoryStream();
            // Adjust the quality as needed (100 = no compression, highest quality)
            rotatedBitmap.Compress(Bitmap.CompressFormat.Jpeg, 100, byteStream);

            // Return the rotated image
            return byteStream.ToArray();
        }
        catch (Exception ex)
        {
            // After logging, execution falls through to the null return below.
            log.Error(this, $"RotateImage: Error rotating image {imagePath}.", ex, nameof(RotateImage));
        }

        // If anything fails, return null
        return null;
    }

    /// <summary>
    /// Maps EXIF orientation values to clockwise degrees: 6 gives 90, 3 gives 180 and 8 gives 270,
    /// while mirrored or unknown values give 0 and leave the image unrotated.
    /// </summary>
    private int ExifToDegrees(int exifOrientation) =>
        exifOrientation switch
        {
            6 => 90,     // Rotated 90 degrees clockwise
            3 => 180,    // Upside down
            8 => 270,    // 90 degrees counterclockwise
            _ => 0       // Normal/other cases (no rotation)
        };

    /// <summary>
    /// Returns new JPEG bytes with the text drawn near the top-left corner, or null on any failure,
    /// including the argument checks below, since they throw inside the try.
    /// </summary>
    public byte[]? AddWatermark(byte[] originalImageBytes, string watermarkText)
    {
        try
        {
            if (originalImageBytes == null || originalImageBytes.Length == 0)
            {
                throw new ArgumentException("Original image bytes cannot be null or empty.", nameof(originalImageBytes));
            }

            if (string.IsNullOrEmpty(watermarkText))
            {
                throw new ArgumentException("Watermark text cannot be null or empty.", nameof(watermarkText));
            }

            // Decoded bitmaps can be immutable, so a mutable ARGB_8888 copy is made for the Canvas
            // to draw on; the using blocks dispose both bitmaps.
            using (var originalBitmap = BitmapFactory.DecodeByteArray(originalImageBytes, 0, originalImageBytes.Length)
                                  ?? throw new InvalidOperationException("Failed to decode the original image."))
            using (var bitmapWithWatermark = originalBitmap.Copy(Bitmap.Config.Argb8888, true)
                                         ?? throw new InvalidOperationException("Failed to create a writable copy of the image."))
            {
                // The paint is red at alpha 128, about half opaque, with a fixed 240-pixel text
                // size whatever the image size.
                using (var canvas = new Canvas(bitmapWithWatermark))
                using (var paint = new Paint
                {
                    AntiAlias = true,
                    Color = Android.Graphics.Color.Red,
                    TextSize = 240,
                    Alpha = 128
                })
                {
                    var bounds = new Rect();
                    paint.GetTextBounds(watermarkText, 0, watermarkText.Length, bounds);

                    float x = 20;
                    // DrawText positions by baseline, so a baseline at text height plus 20 puts
                    // the top of the glyphs about 20 pixels below the edge; a bounds height of 170
                    // gives a baseline at 190.
                    float y = bounds.Height() + 20;

                    canvas.DrawText(watermarkText, x, y, paint);
                }

                using (var byteStream = new MemoryStream())
                {
                    // Compress signals failure by returning false, which is turned into an
                    // exception so the catch returns null.
                    if (!bitmapWithWatermark.Compress(Bitmap.CompressFormat.Jpeg, 100, byteStream))
                    {
                        throw new InvalidOperationException("Failed to compress the bitmap with watermark.");
                    }

                    return byteStream.ToArray();
                }
            }
        }
        catch (Exception ex)
        {
            log.Error(this, "AddWatermark: Error adding watermark.", ex, nameof(AddWatermark));
            return null;
        }
    }

    /// <summary>
    /// Writes to the counter-based ImageFilePath when fileName is empty, otherwise to fileName
    /// inside imagesDir; the counter is not advanced here, so callers move it themselves.
    /// </summary>
    public void SaveImage(byte[] imageData, string fileName)
    {
        // Checked before the try, so this argument error reaches the caller without being logged.
        if (imageData == null || imageData.Length == 0)
        {
            throw new ArgumentException("Image data is null or empty.", nameof(imageData));
        }

        try
        {
            // Both branches depend on imagesDir from the constructor: ImageFilePath throws when it
            // is unset, and GenerateImagePath returns an empty path instead.
            var imagePath = string.IsNullOrEmpty(fileName)
                            ? ImageFilePath
                            : GenerateImagePath(fileName);

            // Use fileSystem
            fileSystem.Value.File.WriteAllBytes(imagePath, imageData);
        }
        catch (Exception ex)
        {
            // Write failures are logged and rethrown so the caller knows the image was not saved.
            log.Error(this, $"SaveImage: Error saving image to {fileName}.", ex, nameof(SaveImage));
            throw;
        }
    }

    /// <summary>
    /// Combines fileName with imagesDir, returning an empty string instead of throwing when either
    /// is blank.
    /// </summary>
    private string GenerateImagePath(string fileName)
    {
        try
        {
            // Validate that fileName and imagesDir are properly set
            if (string.IsNullOrEmpty(fileName) || string.IsNullOrEmpty(imagesDir))
            {
                throw new ArgumentException($"GenerateImagePath: invalid fileName='{fileName}' or imagesDir='{imagesDir}'.");
            }

            // Use injected fileSystem's Path
            var path = fileSystem.Value.Path;
            return path.Combine(imagesDir, fileName);
        }
        catch (Exception ex)
        {
            log.Error(this, "GenerateImagePath: Error generating path.", ex, nameof(GenerateImagePath));
            return string.Empty;
        }
    }

    /// <summary>
    /// Probes indices 0 to max_images minus 1 by exact name instead of listing the folder, so
    /// results come in index order and missing indices are skipped.
    /// </summary>
    public List<ImageData> LoadLastPictures(string deliveryNumber)
    {
        var loadedImages = new List<ImageData>();
        // An empty number returns an empty list without touching the file system.
        if (string.IsNullOrEmpty(deliveryNumber))
        {
            return loadedImages;
        }

        try
        {
            // androidPath
            var imageFolderPath = androidPath.Value.GetImageCylinderDirectory();

            if (!fileSystem.Value.Directory.Exists(imageFolderPath))
            {
                // Thrown inside the try, so a missing folder is only logged and an empty list is
                // returned.
                throw new DirectoryNotFoundException($"Directory {imageFolderPath} does not exist.");
            }

            for (int i = 0; i < max_images; i++)
            {
                var imageFileName = $"delivery_{deliveryNumber}_{i}.jpg";
                var imageFilePath = fileSystem.Value.Path.Combine(imageFolderPath, imageFileName);

                if (fileSystem.Value.File.Exists(imageFilePath))
                {
                    try
                    {
                        var imageData = fileSystem.Value.File.ReadAllBytes(imageFilePath);
                        // Zero-length files are left out of the result.
                        if (imageData.Length > 0)
                        {
                            loadedImages.Add(new ImageData(imageData, imageFilePath));
                        }
                    }
                    catch (Exception ex)
                    {
                        log.Error(
                            this,
                            $"LoadLastPictures: Could not read file {imageFilePath}.",
                            ex,
                            nameof(LoadLastPictures)
                        );
                    }
                }
            }
        }
        catch (Exception ex)
        {
            log.Error(this, "LoadLastPictures: General exception.", ex, nameof(LoadLastPictures));
        }

        return loadedImages;
    }

    /// <summary>
    /// deliveryNumber is cleared directly, bypassing the setter's non-empty rule, so DeliveryNumber
    /// reads empty and ImageFilePath uses unknown until a new number is set.
    /// </summary>
    public void Reset()
    {
        currentImageCount = 0;
        NeedToLoadImages = true;
        deliveryNumber = null;
    }
}
