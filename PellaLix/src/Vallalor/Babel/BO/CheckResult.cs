using System;
using SapWas;

namespace Vallalor.Babel.BO
{
    /// <summary>
    /// The checks SAP ran on a container. Flags are "X" (or a code) when set and empty when not.
    /// The retest values are above zero while the test date is valid and zero or less once it has
    /// expired. A new check result has no flag set and no retest due.
    /// </summary>
    public class CheckResult
    {
        private string bestBeforeExpiredFlag = String.Empty;
        private string deliveryNumber = String.Empty;
        private string incompleteFlag = String.Empty;
        private string invalidCustomerFlag = String.Empty;
        private string itemNumber = String.Empty;
        private string offlineFlag = String.Empty;
        private string pickingNumber = String.Empty;
        private string pickingType = String.Empty;
        private string tempBarcodeFlag = String.Empty;
        private string tempContFlag = String.Empty;
        private int retest = 1;
        private int retestFilling = 1;
        private int retestMdm = 1;
        private int retestSto = 1;

        public CheckResult()
        {
        }

        public CheckResult(ZMCT_S_CHECKRESULT result)
        {
            this.BestBeforeExpiredFlag = result.BESTBEFOREEXPIREDFLAG;
            this.DeliveryNumber = result.DELIVERYNUMBER;
            this.IncompleteFlag = result.INCOMPLETEFLAG;
            this.InvalidCustomerFlag = result.INVALIDCUSTOMERFLAG;
            this.ItemNumber = result.ITEMNUMBER;
            this.OfflineFlag = result.OFFLINEFLAG;
            this.PickingNumber = result.PICKINGNUMBER;
            this.PickingType = result.PICKINGTYPE;
            this.TempBarcodeFlag = result.TEMPBARCODEFLAG;
            this.TempContFlag = result.TEMPCONTFLAG;
            this.retest = result.RETEST;
            this.retestFilling = result.RETESTFILLING;
            this.retestMdm = result.RETESTMDM;
            this.retestSto = result.RETESTSTO;
        }

        public string BestBeforeExpiredFlag
        {
            get { return bestBeforeExpiredFlag; }
            set { bestBeforeExpiredFlag = value ?? String.Empty; }
        }

        /// <summary>
        /// The document the container is picked for; for an inventory (picking type "010") this
        /// is the physical inventory number.
        /// </summary>
        public string DeliveryNumber
        {
            get { return deliveryNumber; }
            set { deliveryNumber = value ?? String.Empty; }
        }

        public string IncompleteFlag
        {
            get { return incompleteFlag; }
            set { incompleteFlag = value ?? String.Empty; }
        }

        public string InvalidCustomerFlag
        {
            get { return invalidCustomerFlag; }
            set { invalidCustomerFlag = value ?? String.Empty; }
        }

        public string ItemNumber
        {
            get { return itemNumber; }
            set { itemNumber = value ?? String.Empty; }
        }

        public string OfflineFlag
        {
            get { return offlineFlag; }
            set { offlineFlag = value ?? String.Empty; }
        }

        public string PickingNumber
        {
            get { return pickingNumber; }
            set { pickingNumber = value ?? String.Empty; }
        }

        public string PickingType
        {
            get { return pickingType; }
            set { pickingType = value ?? String.Empty; }
        }

        public string TempBarcodeFlag
        {
            get { return tempBarcodeFlag; }
            set { tempBarcodeFlag = value ?? String.Empty; }
        }

        /// <summary>
        /// "X" for a temporary container, "M" for one to be mapped onto an existing container.
        /// </summary>
        public string TempContFlag
        {
            get { return tempContFlag; }
            set { tempContFlag = value ?? String.Empty; }
        }

        public int Retest
        {
            get { return retest; }
            set { retest = value; }
        }

        public int RetestFilling
        {
            get { return retestFilling; }
            set { retestFilling = value; }
        }

        public int RetestMdm
        {
            get { return retestMdm; }
            set { retestMdm = value; }
        }

        public int RetestSto
        {
            get { return retestSto; }
            set { retestSto = value; }
        }
    }
}
