using System;
using Autofac;
using BabelGlobalUtil;
using Vallalor.Babel.BO.Persistence;
using Vallalor.Babel.Persistence;

namespace Vallalor.Babel.BO
{
    /// <summary>
    /// Creates container ids for containers made on the device while offline. An id is the prefix
    /// "OT", the offline ticket number and a running number, 16 characters in all, so it never
    /// looks like an id that SAP gave.
    /// </summary>
    public class ContainerIdCreator : APersistentObject, IUndoObject
    {
        private const string idPrefix = "OT";
        private const int idLength = 16;

        private string offlineTicketNumber = string.Empty;
        private string lastCreatedContainerId = string.Empty;
        private string undoLastCreatedContainerId;
        private object undoIdentifier = new object();

        public ContainerIdCreator()
        {
        }

        public ContainerIdCreator(string offlineTicketNumber)
        {
            this.offlineTicketNumber = offlineTicketNumber;
        }

        public string OfflineTicketNumber
        {
            get { return offlineTicketNumber; }
            set { offlineTicketNumber = value ?? string.Empty; }
        }

        /// <summary>
        /// The id handed out last; empty until the first id is created.
        /// </summary>
        public string LastCreatedContainerId
        {
            get { return lastCreatedContainerId; }
            set { lastCreatedContainerId = value ?? string.Empty; }
        }

        private string Prefix
        {
            get { return idPrefix + offlineTicketNumber; }
        }

        /// <summary>
        /// Counts on from the last created id and returns the new one.
        /// </summary>
        public string Run2NextId()
        {
            long next = 1;
            if (IsCreatedContainerID(lastCreatedContainerId))
            {
                next = long.Parse(lastCreatedContainerId.Substring(Prefix.Length)) + 1;
            }

            Add2UndoTransaction();
            lastCreatedContainerId = Prefix + next.ToString().PadLeft(idLength - Prefix.Length, '0');
            return lastCreatedContainerId;
        }

        /// <summary>
        /// True if the id has the form this creator gives its ids.
        /// </summary>
        public bool IsCreatedContainerID(string containerId)
        {
            if (containerId == null || containerId.Length != idLength || !containerId.StartsWith(Prefix, StringComparison.Ordinal))
            {
                return false;
            }

            foreach (char c in containerId.Substring(Prefix.Length))
            {
                if (!char.IsDigit(c))
                {
                    return false;
                }
            }
            return true;
        }

        public override object GetIdentifier()
        {
            return this.GetType().ToString() + "#" + offlineTicketNumber;
        }

        #region Undo Methods
        public void Add2UndoTransaction()
        {
            IPersistenceConnection persistenceConnection = DIRegistration.Container.Resolve<IPersistenceConnection>();
            if (persistenceConnection.UndoTransactionRunning)
            {
                persistenceConnection.AddUndoObject(this, this.OfflineTicketNumber);
            }
        }

        public void CloneUndoData()
        {
            undoLastCreatedContainerId = lastCreatedContainerId;
        }

        public void DeleteUndoData()
        {
            undoLastCreatedContainerId = null;
        }

        public void PerformUndo()
        {
            LastCreatedContainerId = undoLastCreatedContainerId;
        }

        public int UndoIdentifier
        {
            get { return undoIdentifier.GetHashCode(); }
        }
        #endregion
    }
}
