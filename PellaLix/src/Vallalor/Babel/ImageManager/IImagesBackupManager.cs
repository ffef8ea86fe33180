namespace Vallalor.Babel.ImageManager
{
    /// <summary>
    /// Copies the local cylinder images to the backup folder before they are dropped.
    /// </summary>
    public interface IImagesBackupManager
    {
        public void Backup();
    }
}
