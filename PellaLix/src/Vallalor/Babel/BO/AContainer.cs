/*
 * Wraps one ZMCT_CONTAINDATA record as a container business object and exposes its fields as
 * string properties. Each setter stores null as an empty string and raises PropertyChanged only
 * when the stored value differs. Product references, the check result, messages, picking and
 * delivery numbers are kept beside the record, and the empty product can be looked up lazily when
 * an unknown-product flag is set. Identity, equality and hashing all come from the barcode. The
 * delivery number takes part in undo: its setter registers the container with the persistence
 * connection, and CloneUndoData, PerformUndo and DeleteUndoData save, restore and drop that one
 * value.
 */
using System;
using System.Collections.Generic;
using SapWas;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.BO.Persistence;
using Autofac;

namespace Vallalor.Babel.BO
{
    /// <summary>
    /// Base representation of a container.
	/// </summary>
	public class AContainer : ABoObject, IContainer, Vallalor.Babel.Persistence.IUndoObject
	{
        #region Members

        /// <summary>
        /// The record that every data-backed property reads and writes. Both constructors create a
        /// new instance, so the object passed to the copying constructor is never written to by
        /// this container.
        /// </summary>
        private ZMCT_CONTAINDATA containerData;

        // Container type constants
        public const string ContainerTypeBundle = "02";
        /// <summary>
        /// Two-character container type codes. TypeOfContainer compares ContainerType against them,
        /// and any other code, including the untracked one, maps to ContainerType.None.
        /// </summary>
        public const string ContainerTypeCylinder = "01";
        public const string ContainerTypeIceBin = "04";
        public const string ContainerTypePallet = "03";
        public const string ContainerTypeGeneric = "05";
        public const string ContainerTypeUntracked = "99";

        // Fill state constants
        public const string Full = "02";
        /// <summary>
        /// Status codes. IsFull is true only for the Full code, so an empty or unexpected status
        /// reads as not full and GetStatusString reports it as empty.
        /// </summary>
        public const string Empty = "01";

        // Lock type constants
        public const string LockTypeCustomer = "01";
        /// <summary>
        /// Lock type codes. In this class they are only declared; LockType stores whatever string
        /// it is given without checking it against them.
        /// </summary>
        public const string LockTypeVendor = "02";
        public const string LockTypeSep = "03";
        public const string LockTypeCostcenterProdOrder = "04";

        /// <summary>
        /// These numbers live outside containerData, so they are not part of the record returned by
        /// ContainerData and are not copied by the record-based constructor.
        /// </summary>
        private string pickingNumber = string.Empty;
        private string deliveryNumber = string.Empty;
        private string itemNumber = string.Empty;
        
        //zero empty and full products by default
        private Product emptyProduct;
        /// <summary>
        /// Set through FullProduct, which also keeps MatNrFull in step with the product number.
        /// </summary>
        private Product fullProduct;
        /// <summary>
        /// Each real change of EmptyProduct overwrites this with the product that was current just
        /// before it, so it holds the value before the latest change. InitialEmptyProduct falls
        /// back to EmptyProduct while this is null.
        /// </summary>
        private Product initialEmptyProduct;
        /// <summary>
        /// Works like initialEmptyProduct for the full product. A null assignment to FullProduct
        /// leaves it untouched.
        /// </summary>
        private Product initialFullProduct;
        /// <summary>
        /// Validation outcome for the container content. IsTempCont reads its TempContFlag,
        /// AllowsContainerStateChange reads its Retest value, and the CustomerNumber setter clears
        /// its InvalidCustomerFlag.
        /// </summary>
        private CheckResult checkResult;
        /// <summary>
        /// Messages gathered for the container. HasErrorMessage and HasInformationMessage scan them
        /// in insertion order for a given transaction.
        /// </summary>
        private List<ContainerMessage> messages;

        /// <summary>
        /// A non-empty value means the empty product is unknown. The value is passed to
        /// Product.GetUnknownProduct when EmptyProduct is resolved lazily.
        /// </summary>
        private string hasUnknownProduct = string.Empty;
        /// <summary>
        /// Dirty flag. Setters raise it, and nothing in this class clears it.
        /// </summary>
        private bool propertyChanged = false;
        private bool bookSapGoodsReceipt = false;

        /// <summary>
        /// May stay null. The LastMovement getter hides that by returning a placeholder.
        /// </summary>
        private ContainerMovement lastMovement;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        public AContainer(ZMCT_CONTAINDATA containerData)
        {
            // Uses a new record instead of the argument, so later setter calls do not change the
            // caller's object.
            this.containerData = new ZMCT_CONTAINDATA();
            this.checkResult = new CheckResult();
            
            // Fields are copied directly instead of through the property setters. PropertyChanged
            // therefore stays false after construction, and a null field in the source stays null
            // instead of becoming an empty string.
            this.containerData.MANDT = containerData.MANDT;
            this.containerData.CONTAINERID = containerData.CONTAINERID;
            this.containerData.BARCODE = containerData.BARCODE;
            this.containerData.CONTAINERNUMB = containerData.CONTAINERNUMB;

            this.containerData.MATNR_EMPTY = containerData.MATNR_EMPTY;
            this.containerData.MATNR_FULL = containerData.MATNR_FULL;
            this.containerData.COMPANYCODE = containerData.COMPANYCODE;
            this.containerData.CUSTOMERNUMBER = containerData.CUSTOMERNUMBER;

            this.containerData.STATUS = containerData.STATUS;
            this.containerData.PLANT = containerData.PLANT;
            this.containerData.STORAGELOC = containerData.STORAGELOC;
            this.containerData.STOCKTYPE = containerData.STOCKTYPE;

            this.containerData.LABELDATE = containerData.LABELDATE;
            this.containerData.LABELNUMBER = containerData.LABELNUMBER;

            this.containerData.ERNAM = containerData.ERNAM;
            this.containerData.ERTYPE = containerData.ERTYPE;
            this.containerData.ERDAT = containerData.ERDAT;

            this.containerData.AEDAT = containerData.AEDAT;
            this.containerData.AENAM = containerData.AENAM;
            this.containerData.AETYPE = containerData.AETYPE;

            this.containerData.DELETIONFLAG = containerData.DELETIONFLAG;

            this.containerData.LOCKUSER = containerData.LOCKUSER;
            this.containerData.LOCKUSERTYPE = containerData.LOCKUSERTYPE;
            this.containerData.LOCKNUMBER = containerData.LOCKNUMBER;
            this.containerData.LOCKTYPE = containerData.LOCKTYPE;

            this.containerData.AUFNR = containerData.AUFNR;
            this.containerData.POSNR = containerData.POSNR;
            this.containerData.INVENTORYMISSED = containerData.INVENTORYMISSED;
            this.containerData.ORIGINCODE = containerData.ORIGINCODE;
            this.containerData.CUSTDEPTID = containerData.CUSTDEPTID;
            this.containerData.LASTMOVEMENTNR = containerData.LASTMOVEMENTNR;
            this.containerData.CONTAINERTYPE = containerData.CONTAINERTYPE;

            // Also starts with an empty message list, so AddMessage and the message scans work on
            // a new container.
            this.CheckResult = new CheckResult();
            this.messages = new List<ContainerMessage>();
        }
        
        /// <summary>
        /// Default constructor initializes for example all strings 
        /// to string.Empty instead of null.
        /// </summary>
        public AContainer()
        {
            // The check result and message list are created before the setters run, because the
            // CustomerNumber setter writes into checkResult.
            this.CheckResult = new CheckResult();
            this.checkResult = new CheckResult();
            this.containerData = new ZMCT_CONTAINDATA();
            this.messages = new List<ContainerMessage>();

            // These assignments go through the setters. If a field of the new record starts as
            // anything other than an empty string, the setter stores the empty string and raises
            // PropertyChanged.
            Mandt = string.Empty;
            ContainerId = string.Empty;
            Barcode = string.Empty;
            ContainerNumb = string.Empty;
            
            MatNrEmpty = string.Empty;
            MatNrFull = string.Empty;
            CompanyCode = string.Empty;
            CustomerNumber = string.Empty;
         
            Status = string.Empty;
            this.Plant = string.Empty;
            StorageLoc = string.Empty;
            StockType = string.Empty;
            
            LabelDate = string.Empty;
            LabelNumber = string.Empty;
            
            ErNam = string.Empty;
            ErType = string.Empty;
            ErDat = string.Empty;

            AeDat = string.Empty;
            AeNam = string.Empty;
            AeType = string.Empty;
            
            DeletionFlag = string.Empty;
            
            LockUser = string.Empty;
            LockUserType = string.Empty;
            LockNumber = string.Empty;
            LockType = string.Empty;
            
            AufNr = string.Empty;
            PosNr = string.Empty;
            InventoryMissed = string.Empty;
            OriginCode = string.Empty;
            CustDeptId = string.Empty;
            LastMovementNr = string.Empty;
        }

        #endregion

        #region Basic methods

        /// <summary>
        /// Only the Full code gives the FULL text. Every other status, including the empty string,
        /// gives the EMPTY text.
        /// </summary>
        public string GetStatusString()
        {
            if (Status.Equals(Full))
            {
                return manager.GetString("FULL");
            }
            else
            {
                return manager.GetString("EMPTY");
            } 
        }

        public string GetNameString()
        {
            // These are exact type comparisons, not is-checks, so a class derived from Cylinder,
            // for example, falls through to base.ToString().
            if (this.GetType() == typeof(Bundle))
                return manager.GetString("BUNDLE");
            else if (this.GetType() == typeof(Cylinder))
                return manager.GetString("CYLINDER");
            else if (this.GetType() == typeof(Pallet))
                return manager.GetString("PALLET");
            else if (this.GetType() == typeof(IceBin))
                return manager.GetString("ICEBIN");
            else if (this.GetType() == typeof(GenericContainer))
                return manager.GetString("GENERIC_CONTAINER");
            else
                return base.ToString();

        }

        /// <summary>
        /// Codes 1 to 5 are turned into localized texts. Any other value is returned unchanged, so
        /// a stock type of "7" returns "7" and an empty one returns an empty string.
        /// </summary>
        public string GetStockTypeString()
        {
            switch(StockType)
            {
                case "1":
                    return manager.GetString("STOCKTYPE_WAREHOUSE");
                case "2":
                    return manager.GetString("STOCKTYPE_QUALITY_INSPECTION");
                case "3":
                    return manager.GetString("STOCKTYPE_BLOCKED");
                case "4":
                    return manager.GetString("STOCKTYPE_CLAIMED");
                case "5":
                    return manager.GetString("STOCKTYPE_CONSIGNMENT");
            }
            return this.StockType;
        }

        public void AddMessage(ContainerMessage message)
        {
            // Appends without checking for duplicates, so the same message can be added and
            // counted more than once.
            Messages.Add(message);
        }

        /// <summary>
        /// Returns true if one of the messages is an error message and not 
        /// marked as suppressed.
        /// </summary>
        /// <returns>true|false</returns>
        public virtual bool HasErrorMessage(Transactions transaction)
        {
            // Stops at the first message that counts as an error for the given transaction. An
            // empty list returns false. Because Messages is virtual, an override changes which
            // list is scanned.
            foreach(ContainerMessage message in Messages)
            {
                if(message.IsError(transaction))
                {
                    return true;
                }
            }

            return false;
        }        
        
        public bool HasInformationMessage(Transactions transaction)
        {
            // Same scan as HasErrorMessage, testing IsInformation instead of IsError. With no
            // messages it returns false.
            foreach (ContainerMessage message in Messages)
            {
                if (message.IsInformation(transaction))
                {
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// Runs four checks in order and returns false at the first that fails. The empty-container
        /// checks read FullProduct and checkResult, so both must be set before calling. Example: an
        /// empty container whose FullProduct is configurable is refused even when the user is
        /// allowed to change its state.
        /// </summary>
        public bool AllowsContainerStateChange()
        {
            // do not allow container state changes
            // if ...
            // - user is not allowed
            if (!session.User.IsAllowedToChangeContainerState(IsFull))
            {
                // The user permission is checked with the current fill state, so the same user may
                // be allowed to change an empty container and refused for a full one.
                return false;
            }

            // Batch, split-valuation and configurable full products are checked only for empty
            // containers. A full container skips this step.
            if (!IsFull)
            {
                // - or if empty and has variations
                if (FullProduct.IsBatchOrSplitValuation || FullProduct.IsConfigurable)
                    return false;
            }
            
            // - or if empty and has expired retest
            if(this.checkResult.Retest <= 0 && 
				!this.IsFull &&
                this.session.User.Credentials.IsValidTransaction(Transactions.AlertExpiredTestDate) && 
                this.session.User.GetParameterValue("ALERT_EXPIRED_TEST_DATE").Equals("E"))
            {
                // Reached only when all four conditions hold. Example: Retest 0, container empty,
                // the AlertExpiredTestDate transaction valid for the user, and parameter
                // ALERT_EXPIRED_TEST_DATE equal to "E". Any other parameter value, or a positive
                // Retest, lets the change through.
                return false;
            }
            
            // Reached when no check refused the change.
            return true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Responsible for JAXB mapping between BDL and SapWAS.
        /// </summary>
        virtual public ZMCT_CONTAINDATA ContainerData
        {
            // Returns the live record, not a copy. Changes made through it skip the setters, so
            // they neither replace nulls nor raise PropertyChanged.
            get { return this.containerData; }
        }

        /// <summary>
        /// Constant value of every container: 100
        /// </summary>
        public string Mandt
        {
            get { return containerData.MANDT; }
            // Every string setter in this class follows this pattern. A different value is stored
            // and raises PropertyChanged. An equal value does nothing. Null is stored as an empty
            // string and always raises PropertyChanged, because the null test short-circuits the
            // comparison, even when the field is already empty.
            set {
                if (value == null || !value.Equals(containerData.MANDT))
                {
                    containerData.MANDT = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// An id that SAP uses.
        /// </summary>
        public string ContainerId
        {
            get { return containerData.CONTAINERID; }
            set {
                if (value == null || !value.Equals(containerData.CONTAINERID))
                {
                    containerData.CONTAINERID = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Max: 20 digits
        /// </summary>
        public string Barcode
        {
            get { return containerData.BARCODE; }
            set {
                if (value == null || !value.Equals(containerData.BARCODE))
                {
                    containerData.BARCODE = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Max: 10 digits / chars (barcode may be up to 20 chars),
        /// but can be set to any kind of user string
        /// </summary>
        public string ContainerNumb
        {
            get { return containerData.CONTAINERNUMB; }
            set {
                if (value == null || !value.Equals(containerData.CONTAINERNUMB))
                {
                    containerData.CONTAINERNUMB = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Max: 5 chars
        /// </summary>
        virtual public string MatNrEmpty
        {
            get 
            {
                // When the unknown-product flag is set and no empty material number is stored yet,
                // reading EmptyProduct runs the lookup. That lookup writes MATNR_EMPTY through the
                // setter, so the return below sees the filled number. The discard assignment
                // exists only for this side effect.
                if( HasUnknownProductBool &&
                    containerData.MATNR_EMPTY.Equals(string.Empty))
                {
                    _ = EmptyProduct;
                }
                // Outside that case, the stored number is returned as is, with no lookup.
                return containerData.MATNR_EMPTY; 
            }
            set 
            {
                if (value == null || !value.Equals(containerData.MATNR_EMPTY))
                {
                    containerData.MATNR_EMPTY = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Max: 5 chars
        /// </summary>
        virtual public string MatNrFull
        {
            get
            {
                // Unlike MatNrEmpty, this getter never triggers a product lookup.
                return containerData.MATNR_FULL;
            }
            set
            {
                if (value == null || !value.Equals(containerData.MATNR_FULL))
                {
                    containerData.MATNR_FULL = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Has the form 1000#P2219 - CompanyCode#ProductNumber
        /// 
        /// Needed by EF to retrieve full product from session
        /// </summary>
        public string MatNrEmptyOid
        {
            get
            {
                // Goes through the MatNrEmpty getter, so building this key can trigger the
                // unknown-product lookup and raise PropertyChanged.
                return CompanyCode + "#" + MatNrEmpty;
            }
        }

        /// <summary>
        /// Has the form 1000#P2219 - CompanyCode#ProductNumber
        /// 
        /// Needed by EF to retrieve full product from session.
        /// </summary>
        public string MatNrFullOid
        {
            get
            {
                // The key joins CompanyCode and MatNrFull with "#". If MatNrFull is empty, the
                // result ends in "#".
                return CompanyCode + "#" + MatNrFull;
            }
        }

        /// <summary>
        /// Max: 4 chars
        /// </summary>
        public string CompanyCode
        {
            get { return containerData.COMPANYCODE; }
            set {
                if (value == null || !value.Equals(containerData.COMPANYCODE))
                {
                    containerData.COMPANYCODE = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Max: 2 chars
        /// </summary>
        virtual public string ContainerType
        {
            // TypeOfContainer interprets this value. It is also passed to
            // Product.GetUnknownProduct when the empty product is resolved.
            get { return containerData.CONTAINERTYPE; }
            set {
                if (value == null || !value.Equals(containerData.CONTAINERTYPE))
                {
                    containerData.CONTAINERTYPE = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Max: 10 chars
        /// </summary>
        public string CustomerNumber
        {
            get { return containerData.CUSTOMERNUMBER; }
            set {
                if (value == null || !value.Equals(containerData.CUSTOMERNUMBER))
                {
                    containerData.CUSTOMERNUMBER = value != null ? value : string.Empty;
                    PropertyChanged = true;
                    // Clearing the flag on every real change keeps an earlier invalid-customer
                    // result from sticking to the new customer number.
                    checkResult.InvalidCustomerFlag = string.Empty;
                }
            }
        }

        /// <summary>
        /// Max: 2 chars
        /// </summary>
        virtual public string Status
        {
            get { return containerData.STATUS; }
            set {
                if (value == null || !value.Equals(containerData.STATUS))
                {
                    containerData.STATUS = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Max: 4 chars
        /// </summary>
        public string Plant
        {
            get { return containerData.PLANT; }
            set {
                if (value == null || !value.Equals(containerData.PLANT))
                {
                    containerData.PLANT = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Max: 4 chars
        /// </summary>
        public string StorageLoc
        {
            get { return containerData.STORAGELOC; }
            set {
                if (value == null || !value.Equals(containerData.STORAGELOC))
                {
                    containerData.STORAGELOC = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Get the associated storage location
        ///	text of a container.
        /// </summary>
        virtual public string StorageLocText
        {
            get
            {
                // Looked up again on every read with the current session and StorageLoc; the text
                // is not cached.
                return StorageLocation.GetStLocText(this.session, StorageLoc);
            }
        }

        /// <summary>
        /// Holds the stock type of the container. The valid values are as follow:
        /// - 1 = Warehouse
        /// - 2 = QM-inspection stock
        /// - 3 = Blocked stock
        /// - 4 = Claimed stock
        /// - 5 = Consignment
        ///
        /// Max: 1 char
        /// </summary>
        virtual public string StockType
        {
            get { return containerData.STOCKTYPE; }
            set {
                if (value == null || !value.Equals(containerData.STOCKTYPE))
                {
                    containerData.STOCKTYPE = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        
        /// <summary>
        /// Max: 10 chars
        /// </summary>
        public string LabelDate
        {
            get { return containerData.LABELDATE; }
            set {
                if (value == null || !value.Equals(containerData.LABELDATE))
                {
                    containerData.LABELDATE = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Max: 10 chars
        /// </summary>
        public string LabelNumber
        {
            get { return containerData.LABELNUMBER; }
            set {
                if (value == null || !value.Equals(containerData.LABELNUMBER))
                {
                    containerData.LABELNUMBER = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        
        /// <summary>
        /// Max: 12 chars
        /// </summary>
        public string ErNam
        {
            get { return containerData.ERNAM; }
            set {
                if (value == null || !value.Equals(containerData.ERNAM))
                {
                    containerData.ERNAM = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Max: 2 chars
        /// </summary>
        public string ErType
        {
            get { return containerData.ERTYPE; }
            set {
                if (value == null || !value.Equals(containerData.ERTYPE))
                {
                    containerData.ERTYPE = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Max: 10 chars
        /// </summary>
        public string ErDat
        {
            get { return containerData.ERDAT; }
            set {
                if (value == null || !value.Equals(containerData.ERDAT))
                {
                    containerData.ERDAT = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Max: 12 chars
        /// </summary>
        public string AeNam
        {
            get { return containerData.AENAM; }
            set {
                if (value == null || !value.Equals(containerData.AENAM))
                {
                    containerData.AENAM = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Max: 2 chars
        /// </summary>
        public string AeType
        {
            get { return containerData.AETYPE; }
            set {
                if (value == null || !value.Equals(containerData.AETYPE))
                {
                    containerData.AETYPE = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Max: 10 chars
        /// </summary>
        public string AeDat
        {
            get { return containerData.AEDAT; }
            set {
                if (value == null || !value.Equals(containerData.AEDAT))
                {
                    containerData.AEDAT = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Max: 10 chars
        /// </summary>
        public string DeletionFlag
        {
            get { return containerData.DELETIONFLAG; }
            set {
                if (value == null || !value.Equals(containerData.DELETIONFLAG))
                {
                    containerData.DELETIONFLAG = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Max: 12 chars
        /// </summary>
        virtual public string LockUser
        {
            get { return containerData.LOCKUSER; }
            set {
                if (value == null || !value.Equals(containerData.LOCKUSER))
                {
                    containerData.LOCKUSER = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Max: 2 chars
        /// </summary>
        virtual public string LockUserType
        {
            get { return containerData.LOCKUSERTYPE; }
            set {
                if (value == null || !value.Equals(containerData.LOCKUSERTYPE))
                {
                    containerData.LOCKUSERTYPE = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Type of order or customer number that locked the container (01, 02 or 03)
        /// </summary>
        virtual public string LockType
        {
            get { return containerData.LOCKTYPE; }
            set
            {
                if (value == null || !value.Equals(containerData.LOCKTYPE))
                {
                    containerData.LOCKTYPE = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        
        /// <summary>
        /// Max: 12 chars
        /// </summary>
        virtual public string LockNumber
        {
            get { return containerData.LOCKNUMBER; }
            set
            {
                if (value == null || !value.Equals(containerData.LOCKNUMBER))
                {
                    containerData.LOCKNUMBER = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Max: 12 chars
        /// </summary>
        public string AufNr
        {
            get { return containerData.AUFNR; }
            set
            {
                if (value == null || !value.Equals(containerData.AUFNR))
                {
                    containerData.AUFNR = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }
        
        /// <summary>
        /// Max: 10 chars
        /// </summary>
        public string PosNr
        {
            get { return containerData.POSNR; }
            set
            {
                if (value == null || !value.Equals(containerData.POSNR))
                {
                    containerData.POSNR = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Max: 1 char
        /// </summary>
        public string InventoryMissed
        {
            get { return containerData.INVENTORYMISSED; }
            set
            {
                if (value == null || !value.Equals(containerData.INVENTORYMISSED))
                {
                    containerData.INVENTORYMISSED = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Max: 2 chars
        /// </summary>
        public string OriginCode
        {
            get { return containerData.ORIGINCODE; }
            set
            {
                if (value == null || !value.Equals(containerData.ORIGINCODE))
                {
                    containerData.ORIGINCODE = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Max: 10 chars
        /// </summary>
        public string CustDeptId
        {
            get { return containerData.CUSTDEPTID; }
            set
            {
                if (value == null || !value.Equals(containerData.CUSTDEPTID))
                {
                    containerData.CUSTDEPTID = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

        /// <summary>
        /// Max: 10 chars
        /// </summary>
        public string LastMovementNr
        {
            get { return containerData.LASTMOVEMENTNR; }
            set
            {
                if (value == null || !value.Equals(containerData.LASTMOVEMENTNR))
                {
                    containerData.LASTMOVEMENTNR = value != null ? value : string.Empty;
                    PropertyChanged = true;
                }
            }
        }

		/// <summary>
		/// Max: 12 chars
		/// </summary>
		public string PickingNumber
		{
			get { return pickingNumber; }
			set
			{
				if (value == null || !value.Equals(pickingNumber))
				{
					pickingNumber = value != null ? value : string.Empty;
					PropertyChanged = true;
				}
			}
		}

		/// <summary>
		/// Max: 10 chars
		/// </summary>
		public string DeliveryNumber
		{
			get { return deliveryNumber; }
			set
			{
				if (value == null || !value.Equals(deliveryNumber))
				{
                    // Registration happens before the assignment, while the container still holds
                    // the previous number. DeliveryNumber is the only property here that takes
                    // part in undo.
                    Add2UndoTransaction();
					// A non-empty value here makes Delivered true.
					deliveryNumber = value != null ? value : string.Empty;
					PropertyChanged = true;
				}
			}
		}

        /// <summary>
        /// In cases where the content of the container has been validated against the
        /// products stored in SAP, then FullProduct and EmptyProduct hold the
        /// full and empty products of the container
        /// </summary>
        virtual public Product FullProduct
        {
            get
            {
                return fullProduct;
            }
            set
            {
                // Clearing the product also clears MatNrFull. initialFullProduct keeps its old
                // value in this branch.
                if (value == null)
                {
                    MatNrFull = string.Empty;
                    fullProduct = value;
                    return;
                }

                // Compared with Product.Equals, so assigning an equal product changes nothing.
                // Otherwise the old product is kept as initialFullProduct before the new one and
                // its number are stored.
                if (!value.Equals(fullProduct))
                {
                    initialFullProduct = fullProduct;
                    fullProduct = value;
                    MatNrFull = fullProduct.ProductNumber;
                }
            }
        }

        /// <summary>
        /// In cases where the content of the container has been validated against the
        /// products stored in SAP, then FullProduct and EmptyProduct hold the
        /// full and empty products of the container
        /// </summary>
        virtual public Product EmptyProduct
        {
            get
            {
                //retrieve unknown product
                if (HasUnknownProductBool &&
                    emptyProduct == null)
                {
                    // Runs only when the unknown flag is set and no product is cached. If the
                    // lookup returns null, the getter returns null and tries again on the next
                    // read. A found product also sets MatNrEmpty, which raises PropertyChanged if
                    // the number differs.
                    emptyProduct = Product.GetUnknownProduct(session, sessionService, manager, this.containerData.CONTAINERTYPE, hasUnknownProduct);
                    if( emptyProduct != null)
                    {
                        MatNrEmpty = emptyProduct.ProductNumber;
                    }
                }
                return emptyProduct;
            }
            set
            {
                if (value == null)
                {
                    // Clears MatNrEmpty as well. hasUnknownProduct is left as it is, so a later
                    // read may run the unknown-product lookup again.
                    MatNrEmpty = string.Empty;
                    emptyProduct = value;
                    return;
                }

                if (!value.Equals(emptyProduct))
                {
                    initialEmptyProduct = emptyProduct;
                    emptyProduct = value;
                    MatNrEmpty = emptyProduct.ProductNumber;
                    // Writes the field directly instead of using HasUnknownProduct, so this step
                    // alone never raises PropertyChanged. The MatNrEmpty assignment above may
                    // still raise it.
                    hasUnknownProduct = value.UnknownProductFlag;
                }
            }
        }

        /// <summary>
        /// In cases where the content of the container has been validated against the
        /// products stored in SAP, then CheckResult hold the check result for container content 
        /// </summary>
        virtual public CheckResult CheckResult
        {
            get { return checkResult; }
            // Replaces the whole object. The CustomerNumber setter and IsTempCont then work on the
            // new instance.
            set { checkResult = value; }
        }


        /// <summary>
        /// Flags whether a property of the container has been changed.
        /// </summary>
        public bool PropertyChanged
        {
            get { return propertyChanged; }
            set { propertyChanged = value; }
        }

		/// <summary>
		/// Read-only value to check if container was already delivered.
		/// </summary>
		public bool Delivered
		{
			// True as soon as the delivery number is non-empty; no other state is checked.
			get { return !deliveryNumber.Equals(string.Empty); }
		}

        /// <summary>
        /// Returns true if the product type matches full product.
        /// </summary>
        /// <returns>true if the product type matches full product.</returns>
        virtual public Boolean IsFull
		{
            // Exact comparison with the Full code, so an empty status reads as not full.
            get { return containerData.STATUS.Equals(AContainer.Full); }
            set { 
                // The container is marked changed only when the status switches between the two
                // codes. Example: with STATUS empty, setting IsFull to true stores "02" but leaves
                // PropertyChanged as it was.
                if(value)
                {
                    if (containerData.STATUS == AContainer.Empty) 
                    {
                        PropertyChanged = true;
                    }
                    containerData.STATUS = AContainer.Full; 
                }
                else 
                { 
                    if(containerData.STATUS == AContainer.Full)
                    {
                        PropertyChanged = true;
                    }
                    containerData.STATUS = AContainer.Empty; 
                } 
            }
		}

		/// <summary>
		/// Returns true if the container to be empty.
		/// </summary>
		/// <returns>true if the container to be empty.</returns>
        virtual public bool IsEmpty
        {
            // Defined as the negation of IsFull, so any status other than the Full code counts as
            // empty.
            get { return !IsFull; }
            set { IsFull = !value; }
        }

        /// <summary>
        /// Returns true if the container has a customer number the
        /// container is belongning to.
        /// </summary>
        /// <returns>true if the container has a customer number.</returns>
        public bool IsCustomerOwned
        {
            // Ownership depends only on whether CustomerNumber is non-empty; its value is not
            // validated.
            get { return !CustomerNumber.Equals(string.Empty); }
        }

        /// <summary>
        /// Returns true if the container is considered to be a temporary one.
        /// </summary>
        /// <returns>true if the container is temporary.</returns>
        virtual public bool IsTempCont
        {
            // Only the exact flag "X" marks a temporary container; any other value, including
            // lower-case "x", does not.
            get { return checkResult.TempContFlag.Equals("X"); }
        }

		/// <summary>
		/// Returns all existing messages of a transaction on the container.
		/// </summary>
		/// <returns>All container messages.</returns>
		virtual public List<ContainerMessage> Messages
        {
            get { return this.messages; }
        }

		/// <summary>
		/// Returns a type of container.
		/// </summary>
		/// <returns>Type og container</returns>
		virtual public ContainerType TypeOfContainer
		{
			get
			{
                // Example: ContainerType "03" gives Pallet. The untracked code "99" and any
                // unknown or empty code give None.
                switch(ContainerType)
				{
                    case ContainerTypeCylinder:
                        return BO.ContainerType.Cylinder;
			
                    case ContainerTypeBundle:
                        return BO.ContainerType.Bundle;

                    case ContainerTypePallet:
                        return BO.ContainerType.Pallet;

                    case ContainerTypeIceBin:
                        return BO.ContainerType.IceBin;

                    case ContainerTypeGeneric:
                        return BO.ContainerType.Generic;

                    default:
                        return BO.ContainerType.None;
				}
			}
        }

        public string HasUnknownProduct
        {
            get { return hasUnknownProduct; }
            set
            {
                // Raises PropertyChanged only when the flag really changes. Any non-empty value
                // enables the lazy lookup in EmptyProduct.
                if (!value.Equals(hasUnknownProduct))
                {
                    hasUnknownProduct = value;
                    PropertyChanged = true;
                }
            }
        }

        private bool HasUnknownProductBool
        {
            // Any non-empty flag counts as true, whatever its content.
            get { return !hasUnknownProduct.Equals(string.Empty); }
        }

        public bool BookSapGoodsReceipt
        {
            get { return bookSapGoodsReceipt; }
            set { bookSapGoodsReceipt = value; }
        }

        public Product InitialFullProduct
        {
            get { 
                // Returns the product that was current before the latest change, or FullProduct
                // itself if none was recorded.
                if(initialFullProduct != null) 
                { 
                    return initialFullProduct; 
                } 
                return FullProduct; 
            }
        }

        public Product InitialEmptyProduct
        {
            get { 
                if(initialEmptyProduct != null) 
                { 
                    return initialEmptyProduct; 
                } 
                // The fallback goes through the EmptyProduct getter, so it can trigger the
                // unknown-product lookup.
                return EmptyProduct;
            }
        }

        public ContainerMovement LastMovement
        {
            get { 
                    // Reading before a movement is set gives a new ContainerMovement each time.
                    // That placeholder is not stored, so changes to it do not show up on later
                    // reads.
                    if(lastMovement == null)
                    {
                        return new ContainerMovement();
                    }
                    else
                    {
                        return lastMovement;
                    }
                  }
            set { lastMovement = value; }
        }

        public string StockTypeDescription
        {
            get
            {
                // Description from StringUtil, unlike GetStockTypeString, which uses the localized
                // texts for codes 1 to 5.
                return StringUtil.GetStocktypeDescription(containerData.STOCKTYPE);
            }
        }

        #endregion

        #region Helping functions

        /// <summary>
        /// Container with known products can be used for selling 
        /// unknwon products.Therefore the filling status of the containers must match.
        /// </summary>
        /// <param name="product">product copntained in container</param>
        /// <returns>true if there is a conflict, false otherwise</returns>
        public bool IsOwnershipMismatch(Product product)
        {
            // Null and configurable products never conflict. Otherwise ownership must match.
            // Example: a customer-owned product in a container with an empty CustomerNumber gives
            // true.
            if(product != null &&
               !product.IsConfigurable)
            {
                return !product.IsCustomerOwned.Equals(IsCustomerOwned); 
            }
            return false;
        }
    #endregion

    #region Data Access Context Container methods

    public object GetIdentifier()
    {
        // The barcode is the identity used by Equals and GetHashCode.
        return Barcode;
    }

    /// <summary>
    /// Any two AContainer instances with equal barcodes are equal, even when they are of different
    /// derived types such as a Cylinder and a Pallet.
    /// </summary>
    public override bool Equals(object obj)
    {
        // First check whether the object to compare to is null.

            if(obj == null || !(obj is AContainer)) return false;

            // Now we juste use the ID because it's the only property to compare
            // the products. If we use more properties we will reduce the
            // overall performance.
            return GetIdentifier().Equals((obj as AContainer).GetIdentifier());
        }

        /// <summary>
	    /// Function to get a hash code. Must be implemented because we override
	    /// the equals method.
	    /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            // Hashes the same barcode value that Equals compares, so equal containers get equal
            // hash codes. A null barcode hashes to 0.
            object id = GetIdentifier();
            return id != null ? id.GetHashCode() : 0;
        }

        #endregion
        #region Undo Methods
        public void Add2UndoTransaction()
        {
            // The connection is resolved from the global Autofac container on every call.
            IPersistenceConnection persistenceConnection = BabelGlobalUtil.DIRegistration.Container.Resolve<IPersistenceConnection>();

            // Outside a running undo transaction, the call does nothing. Inside one, the container
            // is handed over under its barcode.
            if (persistenceConnection.UndoTransactionRunning)
            {
                persistenceConnection.AddUndoObject(this, this.Barcode);
            }
        }
        /// <summary>
        /// Saves only DeliveryNumber; no other property takes part in undo.
        /// </summary>
        public virtual void CloneUndoData()
        {
            undoDeliveryNumber = DeliveryNumber;
        }

        public virtual void DeleteUndoData()
        {
            // Drops the saved value, so a later PerformUndo would assign null, which the setter
            // stores as an empty string.
            undoDeliveryNumber = null;
        }
        public virtual void PerformUndo()
        {
            // Restores through the setter, so it calls Add2UndoTransaction again and raises
            // PropertyChanged if the number differs.
            DeliveryNumber = undoDeliveryNumber;
        }

        private string undoDeliveryNumber;
        #endregion

        /// <summary>
        /// Each instance gets its own object, so UndoIdentifier does not follow Equals. Two
        /// containers with the same barcode still have separate undo identifiers.
        /// </summary>
        private object undoIdentifier = new object();

        public int UndoIdentifier
        {
            get { return undoIdentifier.GetHashCode(); }
        }
    }
}
