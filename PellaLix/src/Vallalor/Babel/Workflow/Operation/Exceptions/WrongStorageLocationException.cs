/*
 * Exception that maps each container to the storage location it should have; the constructor sets
 * the first container, and AddContainer adds more. Message builds one localized line per container
 * from its barcode, its current StorageLoc and the required location, each followed by a blank
 * line.
 */
using BO = Vallalor.Babel.BO;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Interface;
using System;
using System.Collections.Generic;
using System.Text;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class WrongStorageLocationException : Exception
    {
        private Dictionary<BO.IContainer, String> containerDict = new Dictionary<BO.IContainer, string>();
        private readonly IBabelResourceManager manager;


        public WrongStorageLocationException(BO.IContainer container, string requiredStorageLocation, IBabelResourceManager manager)
        {
            containerDict.Add(container, requiredStorageLocation);
            this.manager = manager;
        }

        public override string Message
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                foreach (BO.IContainer container in containerDict.Keys)
                {
                    sb.Append(String.Format(manager.GetString("ERROR_WRONG_STORAGE_LOCATION"), container.Barcode, container.StorageLoc) +
                        " " + String.Format(manager.GetString("REQUESTED_IS"), containerDict[container])).Append("\n").Append("\n");
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// Adding a container that is already present replaces its required location, so each
        /// container appears only once in Message.
        /// </summary>
        public void AddContainer(BO.IContainer container, string requiredStorageLocation)
        {
            if (containerDict.ContainsKey(container))
            {
                containerDict[container] = requiredStorageLocation;
            }
            else
            {
                containerDict.Add(container, requiredStorageLocation);
            }
        }
    }
}
