/*
 * Resets the session's offline ticket, and first drops its stored data when dbAction is set. In
 * that case the persistence store is backed up, then the offline ticket is deleted. If an image
 * manager was supplied, images are backed up, all image files deleted and the manager reset. The
 * session service reset and a debug log entry follow in every successful call.
 */
using PellaLix.Session.Service;
using Vallalor.Babel;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.ImageManager;
using Vallalor.Babel.Interface;

namespace Vallalor.Babel.Workflow.Operation
{
    public class DropOfflineTicketOperation
    {
        private IImagesBackupManager imagesBackupManager;
        private IImageManager imageManager;
        private ILoggingService log;
        private IPersistenceConnection persistenceConnection;
        private IBabelSessionService sessionService;

        public DropOfflineTicketOperation(
            IImagesBackupManager imagesBackupManager,
            IImageManager imageManager,
            ILoggingService log,
            IPersistenceConnection persistenceConnection,
            IBabelSessionService sessionService)
        {
            this.imagesBackupManager = imagesBackupManager;
            this.imageManager = imageManager;
            this.log = log;
            this.persistenceConnection = persistenceConnection;
            this.sessionService = sessionService;
        }

        public void Operate(Vallalor.Babel.BO.OfflineTicket ot, bool dbAction)
        {
            try
            {
                // Drop the ticket & images only if the DB action is requested.
                if (dbAction)
                {
                    // Save a backup.
                    this.persistenceConnection.Backup();
                    // Backup comes first, so if the backup throws, the stored ticket is not
                    // deleted.
                    this.persistenceConnection.DeleteOfflineTicket();
                    // Image backup and deletion run only when an image manager was supplied.
                    if (this.imageManager != null)
                    {
                        this.imagesBackupManager.Backup();
                        this.imageManager.DeleteImageFiles(DeletionMode.AllImages);
                        this.imageManager.Reset();
                    }
                }
                // Runs whether or not dbAction is set, and any exception from the steps above
                // propagates unchanged.
                this.sessionService.ResetOfflineTicket();
                this.log.Debug(this, "Offline ticket reset");
            }
            catch
            {
                throw;
            }
        }
    }
}
