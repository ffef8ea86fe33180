/*
 * Wraps one BAPIRET2 return record from the SAP web service and exposes its fields as properties.
 * Both data constructors end up with a SapWas.BAPIRET2 and check its message class and number, so
 * the rest of the class deals with one record type. For a lock or not-found message, the
 * constructors rewrite the message text from the resource manager. HasError and SetError translate
 * ErrorType values to message numbers within a caller-given message class. The static letter
 * properties give the TYPE codes that IsError and IsInfo compare against.
 */
using System;

using Vallalor.Babel.Transaction;
using Vallalor.Babel.Interface;

namespace Vallalor.Babel.Session
{
	public class ReturnParam
	{
        #region Constructors and Destructors
        public ReturnParam(SapWas.BAPIRET2 ret, IBabelResourceManager manager)
		{
            // The manager must be stored before the switch, because both Format methods read it to
            // look up their texts.
            this.manager = manager;
            switch (ret.ID)
            {
                // A lock message is recognised only by class ZMCT_MESSAGE together with number
                // 016. A record with class ZMCT and number 016 keeps its text.
                case MessageWAS:
                    if (ret.NUMBER == containerLockedBySession)
                        FormatObjectLockedMessage(ret);
                    break;
                    
                // Number 001 under class ZMCT becomes the localized not-found text. The same
                // number under ZMCT_MESSAGE is left as sent.
                case MessageR3:
                    if (ret.NUMBER == "001")
                        FormatObjectNotFoundMessage(ret);
                    break;
            }

			// ret is assigned after the text has been rewritten, so Message returns the localized
			// text rather than the one from the service.
			this.ret = ret;
		}

        /// <summary>
        /// Accepts the record type of the second service proxy by copying all of its fields into a
        /// new SapWas.BAPIRET2. After that, the same lock and not-found rules run on the copy.
        /// </summary>
        public ReturnParam(SapWasOriginSOAP.BAPIRET2 ret, IBabelResourceManager manager)
        {
            this.manager = manager;
            // The target record has to exist before the field copies below. Any field added to
            // BAPIRET2 must also be copied here, or it stays at its default.
            this.ret = new SapWas.BAPIRET2();
            this.ret.FIELD = ret.FIELD;
            this.ret.ID = ret.ID;
            this.ret.LOG_MSG_NO = ret.LOG_MSG_NO;
            this.ret.LOG_NO = ret.LOG_NO;
            this.ret.MESSAGE = ret.MESSAGE;
            this.ret.MESSAGE_V1 = ret.MESSAGE_V1;
            this.ret.MESSAGE_V2 = ret.MESSAGE_V2;
            this.ret.MESSAGE_V3 = ret.MESSAGE_V3;
            this.ret.MESSAGE_V4 = ret.MESSAGE_V4;
            this.ret.NUMBER = ret.NUMBER;
            this.ret.PARAMETER = ret.PARAMETER;
            this.ret.ROW = ret.ROW;
            this.ret.SYSTEM = ret.SYSTEM;
            this.ret.TYPE = ret.TYPE;
            // The switch runs on the copy, so the formatted text lands in the record that this
            // object keeps.
            switch (this.ret.ID)
            {
                case MessageWAS:
                    if (this.ret.NUMBER == containerLockedBySession)
                        FormatObjectLockedMessage(this.ret);
                    break;
                    
                case MessageR3:
                    if (this.ret.NUMBER == "001")
                        FormatObjectNotFoundMessage(this.ret);
                    break;
            }
        }

        /// <summary>
        /// Starts with an empty record and no resource manager. SetError, the Type, Number and
        /// Message setters and the getters all work without it.
        /// </summary>
        public ReturnParam()
		{
            ret = new SapWas.BAPIRET2();
		}
		#endregion

        #region Fields
        private SapWas.BAPIRET2 ret;
        /// <summary>
        /// Message class for which number 016 triggers the localized lock text in the constructors.
        /// </summary>
        public const string MessageWAS = "ZMCT_MESSAGE";
        /// <summary>
        /// Message class for which number 001 triggers the localized not-found text in the
        /// constructors.
        /// </summary>
        public const string MessageR3 = "ZMCT";
        public const string MessageAG = "AG";
        private IBabelResourceManager manager;
		#endregion

		#region Operations
		/// <summary>
		/// One-letter TYPE codes, exposed through the static properties and compared in IsError and
		/// IsInfo.
		/// </summary>
		private static string error = "E";
		private static string info = "I";
		private static string abort = "A";
		private static string warn = "W";
		private static string success = "S";

        /// <summary>
        /// Message numbers within a message class. Several values repeat:
        /// sessionTimestampNotUpdatable and objectNotFound are both 001, so HasError answers true
        /// for both types on the same record. GetObjectTypeString also reuses these constants only
        /// for their values, as object-type codes.
        /// </summary>
        private const string sessionNotExists = "069";
        private const string sessionTimestampNotUpdatable = "001";
        private const string userAlreadyRunsASession = "002";
        private const string connectionNotPossible = "003";
        private const string sessionDataNotValid = "004";
        private const string userNotExists = "005";
        private const string userNotUpdatable = "006";
        private const string wrongPasswd = "007";
        private const string objectNotLoadable = "008";
        private const string objectNotRemovable = "009";
        private const string parameterNotExists = "010";
        private const string objectNotRestorable = "011";
        private const string containerNotFoundForId = "012";
        private const string containerNotFoundForBarcode = "013";
        private const string enterIdOrBarcode = "014";
        private const string invalidType = "015";
        private const string containerLockedBySession = "016";
        private const string loginToPlantNotAllowed = "131";
        private const string legacyMappingBC = "030";
        private const string legacyMappingID = "058";
        private const string legacyMappingManufData = "071";
        private const string legacyMappingProduct = "080";
        private const string legacyMappingCustomer = "081";

        private const string objectNotFound = "001";
        private const string invalidUserPlant = "018";

		public static string Error
		{
			get 
			{ 
				return error; 
			}
		}

		public static string Info
		{
			get 
			{ 
				return info; 
			}
		}

        /// <summary>
        /// The comparison is called on the constant, so a null Type gives false instead of
        /// throwing.
        /// </summary>
        public bool IsInfo
        {
            get
            {
                return info.Equals(Type);
            }
        }

		public static string Abort
		{
			get 
			{ 
				return abort; 
			}
		}

		public static string Warn
		{
			get 
			{ 
				return warn; 
			}
		}

		public static string Success
		{
			get 
			{ 
				return success; 
			}
		}

		/// <summary>
		/// The setter writes straight into the wrapped record, so a later IsError or IsInfo sees
		/// the new letter.
		/// </summary>
		public string Type
		{
			get 
			{ 
				return ret.TYPE; 
			}
			set	
			{ 
				ret.TYPE = value; 
			}
		}

        /// <summary>
        /// Read-only because the message class is set only by the constructors or by SetError.
        /// </summary>
        public string Id
        {
            get
            {
                return ret.ID; 
            }
        }

        public string Number
        {
            get
            {
                return ret.NUMBER;
            }
            set
            {
                ret.NUMBER = value;
            }
        }

		public string Message
		{
			get 
			{ 
				return ret.MESSAGE; 
			}
			set
			{ 
				ret.MESSAGE = value; 
			}
		}

		public string LogNo
		{
			get 
			{ 
				return ret.LOG_NO; 
			}
		}

		public string LogMessageNo
		{
			get 
			{ 
				return ret.LOG_MSG_NO; 
			}
		}

		public string MessageV1
		{
			get 
			{ 
				return ret.MESSAGE_V1; 
			}
		}

		public string MessageV2
		{
			get 
			{ 
				return ret.MESSAGE_V2; 
			}
		}

		public string MessageV3
		{
			get 
			{ 
				return ret.MESSAGE_V3; 
			}
		}

		public string MessageV4
		{
			get 
			{ 
				return ret.MESSAGE_V4; 
			}
		}

		public string Parameter
		{
			get 
			{ 
				return ret.PARAMETER; 
			}
		}
		public string Field
		{
			get 
			{ 
				return ret.FIELD; 
			}
		}

		public int Row
		{
			get 
			{ 
				return ret.ROW; 
			}
		}

		public string System
		{
			get 
			{ 
				return ret.SYSTEM; 
			}
		}

        /// <summary>
        /// As with IsInfo, a null Type gives false; only the exact letter E counts as an error.
        /// </summary>
        public bool IsError
        {
            get
            {
                return error.Equals(Type);
            }
        }

        /// <summary>
        /// Gives true only when Id equals messageId and Number equals the number mapped to type.
        /// For example, Id ZMCT_MESSAGE with Number 016 gives true for ContainerLocked with
        /// ZMCT_MESSAGE, but false with ZMCT. Once Id matches, Number must be non-null, because
        /// Equals is called on it.
        /// </summary>
        public bool HasError(ErrorType type, string messageId)
        {
            if (Id != null && Id.Equals(messageId))
            {
                switch (type)
                {
                    case ErrorType.ConnectionNotPossible:
                        return Number.Equals(connectionNotPossible);

                    case ErrorType.ContainerNotFoundForBarcode:
                        return Number.Equals(containerNotFoundForBarcode);

                    case ErrorType.ContainerNotFoundForId:
                        return Number.Equals(containerNotFoundForId);

                    case ErrorType.EnterIdOrBarcode:
                        return Number.Equals(enterIdOrBarcode);
  

                    case ErrorType.InvalidType:
                        return Number.Equals(invalidType);

                    case ErrorType.ObjectNotLoadable:
                        return Number.Equals(objectNotLoadable);

                    case ErrorType.ObjectNotRemovable:
                        return Number.Equals(objectNotRemovable);

                    case ErrorType.ObjectNotRestorable:
                        return Number.Equals(objectNotRestorable);

                    case ErrorType.ParameterNotExists:
                        return Number.Equals(parameterNotExists);

                    case ErrorType.SessionDataNotValid:
                        return Number.Equals(sessionDataNotValid);

                    case ErrorType.SessionNotExists:
                        return Number.Equals(sessionNotExists);

                    case ErrorType.SessionTimestampNotUpdatable:
                        return Number.Equals(sessionTimestampNotUpdatable);

                    case ErrorType.UserAlreadyRunsASession:
                        return Number.Equals(userAlreadyRunsASession);

                    case ErrorType.UserNotExists:
                        return Number.Equals(userNotExists);

                    case ErrorType.UserNotUpdatable:
                        return Number.Equals(userNotUpdatable);

                    case ErrorType.WrongPasswd:
                        return Number.Equals(wrongPasswd);

                    case ErrorType.ContainerLocked:
                        return Number.Equals(containerLockedBySession);

                    case ErrorType.LegacyMappingBC:
                        return Number.Equals(legacyMappingBC);

                    case ErrorType.LegacyMappingID:
                        return Number.Equals(legacyMappingID);

                    case ErrorType.LegacyMappingManufData:
                        return Number.Equals(legacyMappingManufData);

                    case ErrorType.LegacyMappingProduct:
                        return Number.Equals(legacyMappingProduct);

                    case ErrorType.LegacyMappingCustomer:
                        return Number.Equals(legacyMappingCustomer);

                    case ErrorType.ObjectNotFound:
                        return Number.Equals(objectNotFound);

                    case ErrorType.InvalidUserPlant:
                        return Number.Equals(invalidUserPlant);

                    case ErrorType.LoginToPlantNotAllowed:
                        return Number.Equals(loginToPlantNotAllowed);
                        

                    // ErrorType values with no case here give false even when the message class
                    // matches.
                    default:
                        return false;
                }
            }
            // A null Id, or one that differs from messageId, gives false whatever the number.
            return false;
        }

        /// <summary>
        /// Sets the message class and the number so that HasError with the same type and class
        /// answers true afterwards. Type and Message are left unchanged, and the lock and not-found
        /// texts are not applied.
        /// </summary>
        public void SetError(ErrorType error, string messageId)
        {
            // Written to the record directly because Id has no setter; this happens even when
            // error has no case below.
            ret.ID = messageId;
            // The LegacyMapping types, InvalidUserPlant and LoginToPlantNotAllowed have no case
            // here, so Number keeps its previous value. HasError can check for these types, but
            // SetError cannot produce them.
            switch (error)
            {
                case ErrorType.ConnectionNotPossible:
                    Number = connectionNotPossible;
                    break;

                case ErrorType.ContainerNotFoundForBarcode:
                    Number = containerNotFoundForBarcode;
                    break;

                case ErrorType.ContainerNotFoundForId:
                    Number = containerNotFoundForId;
                    break;

                case ErrorType.EnterIdOrBarcode:
                    Number = enterIdOrBarcode;
                    break;
  

                case ErrorType.InvalidType:
                    Number = invalidType;
                    break;

                case ErrorType.ObjectNotLoadable:
                    Number = objectNotLoadable;
                    break;

                case ErrorType.ObjectNotRemovable:
                    Number = objectNotRemovable;
                    break;

                case ErrorType.ObjectNotRestorable:
                    Number = objectNotRestorable;
                    break;

                case ErrorType.ParameterNotExists:
                    Number = parameterNotExists;
                    break;

                case ErrorType.SessionDataNotValid:
                    Number = sessionDataNotValid;
                    break;

                case ErrorType.SessionNotExists:
                    Number = sessionNotExists;
                    break;

                case ErrorType.SessionTimestampNotUpdatable:
                    Number = sessionTimestampNotUpdatable;
                    break;

                case ErrorType.UserAlreadyRunsASession:
                    Number = userAlreadyRunsASession;
                    break;

                case ErrorType.UserNotExists:
                    Number = userNotExists;
                    break;

                case ErrorType.UserNotUpdatable:
                    Number = userNotUpdatable;
                    break;

                case ErrorType.WrongPasswd:
                    Number = wrongPasswd;
                    break;

                case ErrorType.ContainerLocked:
                    Number = containerLockedBySession;
                    break;

                case ErrorType.ObjectNotFound:
                    Number = objectNotFound;
                    break;
            }
        }

        /// <summary>
        /// Fills the lock text with three arguments in order: the localized object-type name from
        /// MESSAGE_V2, then MESSAGE_V1, then MESSAGE_V3. The resource string must not use
        /// placeholders beyond index 2.
        /// </summary>
        private void FormatObjectLockedMessage(SapWas.BAPIRET2 ret)
        {
            ret.MESSAGE = string.Format(manager.GetString("ERROR_OBJECT_LOCKED"), GetObjectTypeString(ret.MESSAGE_V2), ret.MESSAGE_V1, ret.MESSAGE_V3);
        }

        /// <summary>
        /// Uses the same argument order as the lock text, but with the ERROR_OBJECT_NOT_FOUND
        /// resource.
        /// </summary>
        private void FormatObjectNotFoundMessage(SapWas.BAPIRET2 ret)
        {
            ret.MESSAGE = string.Format(manager.GetString("ERROR_OBJECT_NOT_FOUND"), GetObjectTypeString(ret.MESSAGE_V2), ret.MESSAGE_V1, ret.MESSAGE_V3);
        }
        /// <summary>
        /// Maps a three-digit object-type code, as carried in MESSAGE_V2, to a localized object
        /// name. For example, 004 matches sessionDataNotValid and gives OBJECT_DELIVERY. C# rejects
        /// duplicate case labels, so another constant with an existing value, such as
        /// objectNotFound next to 001, will not compile here.
        /// </summary>
        private string GetObjectTypeString(string objectType)
        {
            string result = string.Empty;

            switch (objectType)
            {
                case "001":
                    result = manager.GetString("CONTAINER");
                    break;
                case sessionDataNotValid:
                    result = manager.GetString("OBJECT_DELIVERY");
                    break;
                case userNotExists:
                    result = manager.GetString("OBJECT_DELIVERY_ITEM");
                    break;
                case containerNotFoundForBarcode:
                    result = manager.GetString("OBJECT_FILLSTATION");
                    break;
                case objectNotRemovable:
                    result = manager.GetString("OBJECT_INVENTORY");
                    break;
                case parameterNotExists:
                    result = manager.GetString("OBJECT_INVENTORY_ITEM");
                    break;
                case objectNotRestorable:
                    result = manager.GetString("OBJECT_MAT_DOC");
                    break;
                case containerNotFoundForId:
                    result = manager.GetString("OBJECT_MAT_DOC_ITEM");
                    break;
                case wrongPasswd:
                    result = manager.GetString("OBJECT_PO");
                    break;
                case objectNotLoadable:
                    result = manager.GetString("OBJECT_PO_ITEM");
                    break;
                case enterIdOrBarcode:
                    result = manager.GetString("OBJECT_PROCESS_ORDER");
                    break;
                case userAlreadyRunsASession:
                    result = manager.GetString("OBJECT_SD_ORDER");
                    break;
                case connectionNotPossible:
                    result = manager.GetString("OBJECT_SD_ORDER_ITEM");
                    break;
                case invalidType:
                    result = manager.GetString("OBJECT_SEP_PROCESS");
                    break;
                case userNotUpdatable:
                    result = manager.GetString("OBJECT_TRANSPORT");
                    break;
 

                // Unknown or null codes return an empty string, so the formatted message shows no
                // object name.
                default:
                    break;
            }
            return result;
        }
    
		#endregion
	}
}
