/*
 * Represents one container movement record and turns its two-digit movement type code into flags
 * and a localized label. The object either wraps a record supplied by the caller or builds a fresh
 * one with every string field empty and a zero amount. The Is* properties compare MOVEMENTTYPE
 * against the code constants. MovementTypeDescription maps the same codes to resource keys read
 * through the inherited manager, and falls back to the raw code when no text comes back. Only a
 * few of the record's fields are exposed, all read-only.
 */
using System;
using System.Text;
using Vallalor.Babel.BO;
using Vallalor.Babel.Util;
using BabelGlobalUtil;
using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.BO
{
	public class ContainerMovement : ABoObject
	{
		//##################################
		// string constants
		//##################################
		// movement types
		private const String MvtTypePick 					= "01";
		/// <summary>
		/// Deliver, Return and Claim are the only public codes; every other movement type code is
		/// private to this class.
		/// </summary>
		public const String MvtTypeDeliver					= "02";
		public const String MvtTypeReturn 					= "03";
		public const String MvtTypeClaim 					= "04";
		private const String MvtTypeScrap 					= "05";
		private const String MvtTypeCrossborderOut 			= "06";
		private const String MvtTypeCrossborderIn			= "07";
		private const String MvtTypeSort					= "08";
		private const String MvtTypeReceive					= "09";
		private const String MvtTypeFill					= "10";
		private const String MvtTypeInventory				= "11";
		private const String MvtTypeUnpick					= "12";
		private const String MvtTypeBundle					= "13";
		private const String MvtTypeDebundle				= "14";
		private const String MvtTypePalletise				= "15";
		private const String MvtTypeDepalletise				= "16";
		private const String MvtTypeCorrect					= "17";
		private const String MvtTypeAnalysisPassed			= "18";
		private const String MvtTypeAnalysisDowngrade		= "19";
		private const String MvtTypeAnalysisScrapgas		= "20";
		private const String MvtTypeAnalysisScrapAll		= "21";
		private const string MvtTypeTest					= "22";
		private const string MvtTypeCalibration				= "23";
		private const string MvtTypeCreateOrder				= "24";
		private const string MvtTypeOfflineLockChange		= "25";
		private const string MvtTypeInventoryMissed			= "26";
		private const string MvtTypeIcebinContentReduction	= "27";
		private const string MvtTypeReprintBatchLabels      = "28";
		/// <summary>
		/// Each code has a matching case in MovementTypeDescription; a new code needs both a
		/// constant and a case, or its label falls back to the raw code.
		/// </summary>
		private const string MvtTypeExternalTest			= "29";
		
		//===============================================================
		//####################################
		//####################################
		// fields
		//####################################
		//####################################
		private SapWas.ZMCT_MOVEMENT movement = new SapWas.ZMCT_MOVEMENT();
		
		//===============================================================
		//####################################
		//####################################
		// constructor
		//####################################
		//####################################
		public ContainerMovement(SapWas.ZMCT_MOVEMENT movement)
		{
			// Replaces the record created by the field initializer, so from here on the object
			// reads the caller's record.
			this.movement = movement;
		}
		
		//===============================================================
		//####################################
		//####################################
		// constructor
		//####################################
		//####################################
		public ContainerMovement()
		{
			// Sets every string field to empty so the Is* properties can call Equals on
			// MOVEMENTTYPE without meeting null, and so every getter on a new movement returns
			// empty text rather than null.
			movement.AGGREGATIONID = string.Empty;
			movement.AMOUNT = new decimal(0.0);
			movement.ANALYSENUMBER = string.Empty;
			movement.BARCODE = string.Empty;
			movement.BATCHNUMBER = string.Empty;
			movement.CLAIMLABEL = string.Empty;
			movement.COMPANYCODE = string.Empty;
			movement.CONTAINERID = string.Empty;
			movement.CONTENTMATNR = string.Empty;
			movement.CORRECTIONREASON = string.Empty;
			movement.CORRECTIONTYPE = string.Empty;
			movement.CUSTDEPTID = string.Empty;
			movement.CUSTOMERNUMBER = string.Empty;
			movement.DELIVEREDTO = string.Empty;
			movement.DELIVERYDATE = string.Empty;
			movement.DELIVERYITEM = string.Empty;
			movement.DELIVERYNUMBER = string.Empty;
			movement.ENDPLANT = string.Empty;
			movement.FILLSTATION = string.Empty;
			movement.INTERNALBATCH = string.Empty;
			movement.INVENTORYITEM = string.Empty;
			movement.INVENTORYNUMBER = string.Empty;
			movement.MANDT = string.Empty;
			movement.MATDOCNUMBER = string.Empty;
			movement.MATNR = string.Empty;
			movement.MATNR_EMPTY = string.Empty;
			movement.MATNR_FULL = string.Empty;
			movement.MOVEMENTDATE = string.Empty;
			movement.MOVEMENTNUMBER = string.Empty;
			movement.MOVEMENTSTATUS = string.Empty;
			movement.MOVEMENTTIME = string.Empty;
			movement.MOVEMENTTYPE = string.Empty;
			movement.MOVEMENTUSER = string.Empty;
			movement.MOVEMENTUSERTYPE = string.Empty;
			movement.ORDERITEM = string.Empty;
			movement.ORDERNUMBER = string.Empty;
			movement.ORDERREASON = string.Empty;
			movement.SEPITEM = string.Empty;
			movement.SEPPROCESS = string.Empty;
			movement.STARTPLANT = string.Empty;
			movement.STATUS = string.Empty;
			movement.STOCKTYPE = string.Empty;
			movement.STORAGELOCATION = string.Empty;
			movement.TOURNUMBER = string.Empty;
			movement.UNIT = string.Empty;
			movement.VENDORNUMBER = string.Empty;
		}
	
		//===============================================================
		//####################################
		//####################################
		// properties
		//####################################
		//####################################
		public string MovementType
		{ 
		    get { return movement.MOVEMENTTYPE; }
		}
		
		public string OrderNumber
		{ 
		    get { return movement.ORDERNUMBER; }
		}
		
		public string MovementNumber
		{ 
		    get { return movement.MOVEMENTNUMBER; }
		}
		
		public string MovementDate
		{ 
		    get { return movement.MOVEMENTDATE; }
		}
		
		public string InternalBatchNumber
		{ 
		    get { return movement.INTERNALBATCH; }
		}
		
		public bool IsReceiveMovement
		{ 
		    // Each Is* property calls Equals on MOVEMENTTYPE directly, so a record passed to the
		    // other constructor must carry a non-null type. For example, type "09" makes
		    // IsReceiveMovement true and every other flag false, and an empty type makes all flags
		    // false.
		    get { return movement.MOVEMENTTYPE.Equals(MvtTypeReceive); }
		}
		
		public bool IsFillingMovement
		{ 
		    get { return movement.MOVEMENTTYPE.Equals(MvtTypeFill); }
		}

		public bool IsCrossBorderInMovement
		{
			get { return movement.MOVEMENTTYPE.Equals(MvtTypeCrossborderIn); }
		}
		
		public bool IsDeliverMovement
		{ 
		    get { return movement.MOVEMENTTYPE.Equals(MvtTypeDeliver); }
		}
		
		public bool IsPalletiseMovement
		{ 
		    get { return movement.MOVEMENTTYPE.Equals(MvtTypePalletise); }
		}
		
		public bool IsDePalletiseMovement
		{ 
		    get { return movement.MOVEMENTTYPE.Equals(MvtTypeDepalletise); }
		}
		
		public string MovementTypeDescription
		{ 
		    get 
		    { 
		    	// Starts empty so that an unmatched code reaches the fallback below.
		    	string movementTypeDescription = String.Empty;

		    	// Codes outside the constants match no case and leave the description empty.
		    	switch (movement.MOVEMENTTYPE)
		    	{
		    	    // Each case looks up a resource key through the inherited manager. The keys do
		    	    // not always echo the constant names: code "07" uses
		    	    // MOVEMENT_TYPE_CROSSBORDER_INBOUND and code "27" uses
		    	    // MOVEMENT_TYPE_REDUCE_QUANTITY.
		    	    case MvtTypePick: 					movementTypeDescription = manager.GetString("MOVEMENT_TYPE_PICK"); break;
					case MvtTypeDeliver: 				movementTypeDescription = manager.GetString("MOVEMENT_TYPE_DELIVER"); break;
					case MvtTypeReturn: 				movementTypeDescription = manager.GetString("MOVEMENT_TYPE_RETURN"); break;
					case MvtTypeClaim: 					movementTypeDescription = manager.GetString("MOVEMENT_TYPE_CLAIM"); break;
					case MvtTypeScrap: 					movementTypeDescription = manager.GetString("MOVEMENT_TYPE_SCRAP"); break;
					case MvtTypeCrossborderOut: 		movementTypeDescription = manager.GetString("MOVEMENT_TYPE_CROSSBORDER_OUT"); break;
					case MvtTypeCrossborderIn: 			movementTypeDescription = manager.GetString("MOVEMENT_TYPE_CROSSBORDER_INBOUND"); break;
					case MvtTypeSort: 					movementTypeDescription = manager.GetString("MOVEMENT_TYPE_SORT"); break;
					case MvtTypeReceive: 				movementTypeDescription = manager.GetString("MOVEMENT_TYPE_RECEIVE"); break;
					case MvtTypeFill: 					movementTypeDescription = manager.GetString("MOVEMENT_TYPE_FILL"); break;
					case MvtTypeInventory: 				movementTypeDescription = manager.GetString("MOVEMENT_TYPE_INVENTORY"); break;
					case MvtTypeUnpick: 				movementTypeDescription = manager.GetString("MOVEMENT_TYPE_UNPICK"); break;
					case MvtTypeBundle: 				movementTypeDescription = manager.GetString("MOVEMENT_TYPE_BUNDLE"); break;
					case MvtTypeDebundle: 				movementTypeDescription = manager.GetString("MOVEMENT_TYPE_DEBUNDLE"); break;
					case MvtTypePalletise: 				movementTypeDescription = manager.GetString("MOVEMENT_TYPE_PALLETISE"); break;
					case MvtTypeDepalletise: 			movementTypeDescription = manager.GetString("MOVEMENT_TYPE_DEPALLETISE"); break;
					case MvtTypeCorrect: 				movementTypeDescription = manager.GetString("MOVEMENT_TYPE_CORRECT"); break;
					case MvtTypeAnalysisPassed: 		movementTypeDescription = manager.GetString("MOVEMENT_TYPE_ANALYSIS_PASSED"); break;
					case MvtTypeAnalysisDowngrade: 		movementTypeDescription = manager.GetString("MOVEMENT_TYPE_ANALYSIS_DOWNGRADE"); break;
					case MvtTypeAnalysisScrapgas: 		movementTypeDescription = manager.GetString("MOVEMENT_TYPE_ANALYSIS_SCRAP_GAS"); break;
					case MvtTypeAnalysisScrapAll: 		movementTypeDescription = manager.GetString("MOVEMENT_TYPE_ANALYSIS_SCRAP_ALL"); break;
					case MvtTypeTest:                   movementTypeDescription = manager.GetString("MOVEMENT_TYPE_TEST"); break;
                    case MvtTypeCalibration:            movementTypeDescription = manager.GetString("MOVEMENT_TYPE_CALIBRATION"); break;
                    case MvtTypeCreateOrder:            movementTypeDescription = manager.GetString("MOVEMENT_TYPE_CREATE_ORDER"); break;
                    case MvtTypeOfflineLockChange:      movementTypeDescription = manager.GetString("MOVEMENT_TYPE_OFFLINE_LOCK_CHANGE"); break;
                    case MvtTypeInventoryMissed:        movementTypeDescription = manager.GetString("MOVEMENT_TYPE_INVENTORY_MISSED"); break;
					case MvtTypeIcebinContentReduction:	movementTypeDescription = manager.GetString("MOVEMENT_TYPE_REDUCE_QUANTITY"); break;
					case MvtTypeReprintBatchLabels:		movementTypeDescription = manager.GetString("MOVEMENT_TYPE_REPRINT_BATCH_LABELS"); break;
					case MvtTypeExternalTest:		    movementTypeDescription = manager.GetString("MOVEMENT_TYPE_EXTERNAL_TEST"); break;
				}
		    	
		    	// Covers both an unknown code and a lookup that gives null or empty text. Type
		    	// "09" returns the receive text when the resource has one, while an unlisted type
		    	// such as "99" returns "99" itself.
		    	if ((movementTypeDescription != null) && (!String.Empty.Equals(movementTypeDescription)))
		    	{
		    		return movementTypeDescription;	
		    	}
		    	else
		    	{
		    		return movement.MOVEMENTTYPE;
		    	}		    	
		    }
		}

		public string Endplant
		{
		    get { return movement.ENDPLANT; }
		}
	}
}
