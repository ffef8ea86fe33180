using System;
using SapWas;
using Vallalor.Babel.Transaction;

namespace Vallalor.Babel.BO
{
    /// <summary>
    /// A message kept in SAP for a container. The message type is "E" for a hard message (an
    /// error) or "I" for an information.
    /// </summary>
    public class ContainerMessage
    {
        public const string TypeError = "E";
        public const string TypeInformation = "I";

        private string containerId = String.Empty;
        private string expiryDate = String.Empty;
        private string messageNumber = String.Empty;
        private string messageText = String.Empty;
        private string messageType = String.Empty;

        public ContainerMessage()
        {
        }

        public ContainerMessage(ZMCT_S_CONT_MSG_SOAP message)
        {
            this.ContainerId = message.CONTAINERID;
            this.ExpiryDate = message.EXPIRYDATE;
            this.MessageNumber = message.MESSAGENUMBER;
            this.MessageText = message.MESSAGETEXT;
            this.MessageType = message.MESSAGETYPE;
        }

        public string ContainerId
        {
            get { return containerId; }
            set { containerId = value ?? String.Empty; }
        }

        public string ExpiryDate
        {
            get { return expiryDate; }
            set { expiryDate = value ?? String.Empty; }
        }

        /// <summary>
        /// Empty for a new message until SAP has given it a number.
        /// </summary>
        public string MessageNumber
        {
            get { return messageNumber; }
            set { messageNumber = value ?? String.Empty; }
        }

        public string MessageText
        {
            get { return messageText; }
            set { messageText = value ?? String.Empty; }
        }

        public string MessageType
        {
            get { return messageType; }
            set { messageType = value ?? String.Empty; }
        }

        /// <summary>
        /// True for a hard message; the message type decides for every transaction alike.
        /// </summary>
        public bool IsError(Transactions transaction)
        {
            return TypeError.Equals(messageType);
        }

        /// <summary>
        /// True for an information message; the message type decides for every transaction alike.
        /// </summary>
        public bool IsInformation(Transactions transaction)
        {
            return TypeInformation.Equals(messageType);
        }
    }
}
