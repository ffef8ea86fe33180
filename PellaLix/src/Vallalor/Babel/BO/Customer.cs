/*
 * Holds one customer's master record and its partner contacts, and checks whether the customer is
 * blocked for orders or deliveries. Block codes are turned into localized text through the
 * inherited manager, and a code that is not one of the known constants is kept as it is.
 * BlockCheck builds a message from the order and delivery block codes, shows it as an error dialog
 * and waits for it. It then throws InvalidCustomerNumberException when either block is marked
 * active. Contacts live in a dictionary keyed by partner function and partner number, which the
 * lookup methods at the end query.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic;
using Vallalor.Babel.BO;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using Autofac;
using BabelGlobalInterface.Interface;
using BabelGlobalUtil;

namespace Vallalor.Babel.BO
{
	public class Customer : ABoObject
	{
		/// <summary>
		/// Used by BlockCheck to show block messages; either passed in by the caller or resolved
		/// from the Autofac container.
		/// </summary>
		private readonly IDialogService dialog;
		
		//===============================================================
		//####################################
		// fields
		//####################################
		private SapWas.ZMCT_S_CUSTOMERDATA customer;
		
		//===============================================================
		//####################################
		//####################################
		// SAP CONSTANTS
		//####################################
		//####################################
		private const string AufSdOverallBlock        = "01";
		private const string AufSdAllFreeOfCharge     = "02";
		private const string AufSdOnlyCashSale        = "03";
		private const string AufSdSalsaDefaultCust    = "DF";
		
		/// <summary>
		/// Known billing block codes; FakSdDescription shows any other FakSd value as the raw code.
		/// </summary>
		private const string FakSdCalculationMissing  = "01";
		private const string FakSdComplConfirmMissing = "02";
		private const string FakSdPricesIncomplete    = "03";
		private const string FakSdCheckTermsOfPaymt   = "04";
		private const string FakSdChecktermsOfDlv     = "05";
		private const string FakSdCheckCreditMemo     = "08";
		private const string FakSdCheckDebitMemo      = "09";
		
		/// <summary>
		/// Known delivery block codes; "01" and "90" both map to the credit limit text in
		/// LifSdDescription.
		/// </summary>
		private const string LifSdCreditLimit         = "01";
		private const string LifSdPoliticalReasons    = "02";
		private const string LifSdBottleneckMaterial  = "03";
		private const string LifSdExportPapersMissing = "04";
		private const string LifSdCheckFreeOfChDlv    = "05";
		private const string LifSdNoPrinting          = "06";
		private const string LifSdChangeInQuantity    = "07";
		private const string LifSdKanbanDelivery      = "08";
		private const string LifSdJitDelivery         = "09";
		private const string LifSdCreditLimit2        = "90";
		private const string LifSdOverallBlockPort    = "91";
		private const string LifSdCustomerMasterAdj   = "92";
		
		/// <summary>
		/// IsFenvovanPlantCustomer compares KTOKD exactly against this account group.
		/// </summary>
		private const string CustomerAccountGroupFenvovanPlant = "PLDE";
		
		//===============================================================
		//####################################
		// fields
		//####################################
		private Dictionary<string, CustomerContact> contacts = new Dictionary<string, CustomerContact>();
		private List<OfflineContainer> offlineContainer = new List<OfflineContainer>();
		private CustomerText defaultCustomerText;

		//===============================================================
		//####################################
		//####################################
		// constructor
		//####################################
		//####################################
		public Customer(SapWas.ZMCT_S_CUSTOMERDATA customer, IDialogService dialog)
		{
			this.customer = customer;
			this.dialog = dialog;
		}

		//===============================================================
		//####################################
		//####################################
		// constructor
		//####################################
		//####################################
		public Customer()
		{
			this.customer = new SapWas.ZMCT_S_CUSTOMERDATA();
			// Resolves the dialog service from the global container, so DIRegistration.Container
			// must be built before this constructor runs.
			dialog = DIRegistration.Container.Resolve<IDialogService>();
		}
		
		//===============================================================
		//####################################
		//####################################
		// porperties
		//####################################
		//####################################
		public string AufSd
		{
		    get { return customer.AUFSD; }
		    set { customer.AUFSD = value; }
		}
		
		public string CasSd
		{
		    get { return customer.CASSD; }
		    set { customer.CASSD = value; }
		}
		
		public string FakSd
		{
		    get { return customer.FAKSD; }
		    set { customer.FAKSD = value; }
		}
		
		public string KunNr
		{
		    get { return customer.KUNNR; }
		    set { customer.KUNNR = value; }
		}
		
		public string LiefSd
		{
		    get { return customer.LIFSD; }
		    set { customer.LIFSD = value; }
		}
		
		public string Sperr
		{
		    get { return customer.SPERR; }
		    set { customer.SPERR = value; }
		}

		public virtual string Vkbur
		{
			get { return customer.VKBUR; }
		}
					
		public string KtoKd
		{
		    get { return customer.KTOKD; }
		    set { customer.KTOKD = value; }
		}
		
		//===============================================================
		//####################################
		//####################################
		// porperties
		//####################################
		//####################################
		public virtual System.Collections.Generic.ICollection<BO.CustomerContact> Contacts
		{
		    // Values of the dictionary keyed by CustomerContact.GetDictionaryId, that is partner
		    // function, "#" and partner number; each key holds at most one contact.
		    get { return contacts.Values; }
		}
		
		public virtual string AufsdActive
		{
		    get { return customer.AUFSD_ACTIVE; }
		    set { customer.AUFSD_ACTIVE = value; }
		}
		
		public string LifsdActive
		{
		    get { return customer.LIFSD_ACTIVE; }
		    set { customer.LIFSD_ACTIVE = value; }
		}
		
		public System.Collections.Generic.List<OfflineContainer> OfflineContainer
		{
		    get { return offlineContainer; }
		}
		
		//===============================================================
		//####################################
		//####################################
		// porperties
		//####################################
		//####################################
		public string AufSdTypeDescription
		{
		    get 
		    { 
		    	// Starts from the raw code, so an unknown or empty code comes back unchanged: "01"
		    	// becomes the overall block text, while "XY" stays "XY".
		    	string aufSdTypeDescription = AufSd;

		    	switch (AufSd)
		    	{
		    	    case AufSdOverallBlock: 	aufSdTypeDescription = manager.GetString("CUST_BLOCK_AUFSD_OVERALL"); break;
					case AufSdAllFreeOfCharge: 	aufSdTypeDescription = manager.GetString("CUST_BLOCK_AUFSD_FREE_OF_CHARGE"); break;
					case AufSdOnlyCashSale: 	aufSdTypeDescription = manager.GetString("CUST_BLOCK_AUFSD_ONLY_CASH_SALE"); break;
					case AufSdSalsaDefaultCust:	aufSdTypeDescription = manager.GetString("CUST_BLOCK_AUFSD_SALSA_DEFAULT"); break;
				}
		    	
		    	return aufSdTypeDescription;
		    }
		}
		
		public string FakSdDescription
		{
		    get 
		    {
		    	// Same pattern as AufSdTypeDescription; an unlisted code such as "06" is returned
		    	// as it is, since no constant covers it.
		    	string fakSdDescription = FakSd;
		        
		        switch (FakSd)
		    	{
		    	    case FakSdCalculationMissing:  fakSdDescription = manager.GetString("CUST_BLOCK_FAKSD_CALC_MISSING"); break;
					case FakSdComplConfirmMissing: fakSdDescription = manager.GetString("CUST_BLOCK_FAKSD_COMPL_CONFIRM_MISSING"); break;
					case FakSdPricesIncomplete: 	 fakSdDescription = manager.GetString("CUST_BLOCK_FAKSD_PRICES_INCOMPLETE"); break;
					case FakSdCheckTermsOfPaymt:   fakSdDescription = manager.GetString("CUST_BLOCK_FAKSD_CHECK_TERMS_PAY"); break;
					case FakSdChecktermsOfDlv:     fakSdDescription = manager.GetString("CUST_BLOCK_FAKSD_CHECK_TERMS_DLV"); break;
					case FakSdCheckCreditMemo:     fakSdDescription = manager.GetString("CUST_BLOCK_FAKSD_CREDIT_MEMO"); break;
					case FakSdCheckDebitMemo:      fakSdDescription = manager.GetString("CUST_BLOCK_FAKSD_DEBIT_MEMO"); break;
				}
		        
				return fakSdDescription; 
			}
		}
		
		public string LifSdDescription
		{
		    get 
		    { 
		    	string lifSdDescription = LiefSd;
		    	
		        switch (LiefSd)
		    	{
		    	    // Two codes share one text: both "01" and "90" give the credit limit
		    	    // description.
		    	    case LifSdCreditLimit:    
		    	    case LifSdCreditLimit2:       lifSdDescription = manager.GetString("CUST_BLOCK_LIFSD_CREDIT_LIMIT"); break;
					case LifSdPoliticalReasons:   lifSdDescription = manager.GetString("CUST_BLOCK_LIFSD_POLITICAL"); break;
					case LifSdBottleneckMaterial: lifSdDescription = manager.GetString("CUST_BLOCK_LIFSD_BOTTLENECK"); break;
					case LifSdExportPapersMissing:lifSdDescription = manager.GetString("CUST_BLOCK_LIFSD_EXPORT_PAPERS"); break;
					case LifSdCheckFreeOfChDlv:   lifSdDescription = manager.GetString("CUST_BLOCK_LIFSD_FREE_OF_CH"); break;
					case LifSdNoPrinting:         lifSdDescription = manager.GetString("CUST_BLOCK_LIFSD_NO_PRINTING"); break;
					case LifSdChangeInQuantity:   lifSdDescription = manager.GetString("CUST_BLOCK_LIFSD_CHANGE_QUANTITY"); break;
					case LifSdKanbanDelivery:     lifSdDescription = manager.GetString("CUST_BLOCK_LIFSD_KANBAN"); break;
					case LifSdJitDelivery:        lifSdDescription = manager.GetString("CUST_BLOCK_LIFSD_JIT"); break;
					case LifSdOverallBlockPort:   lifSdDescription = manager.GetString("CUST_BLOCK_LIFSD_OVERALL"); break;
					case LifSdCustomerMasterAdj:  lifSdDescription = manager.GetString("CUST_BLOCK_LIFSD_CUSTOMER_MASTER"); break;
				}
		        
				return lifSdDescription; 
			}
		}

		public bool IsFenvovanPlantCustomer
		{
		    get 
		    { 
		    	return customer.KTOKD.Equals(CustomerAccountGroupFenvovanPlant);			    	
		    }
		}

		public virtual CustomerText DefaultCustomerText
		{
		    get { return defaultCustomerText; }
		    set { defaultCustomerText = value; }
		}

		//===============================================================
		//####################################
		//####################################
		// methods
		//####################################
		//####################################
		public virtual void BlockCheck()
		{
			// True when either active flag is non-empty; both flags must be empty for the check to
			// finish without an exception. This holds even when no block code is set: then no
			// dialog is shown, but the exception is still thrown.
			bool throwInvalidCustomerException = !(AufsdActive.Equals(string.Empty) && LifsdActive.Equals(string.Empty));

			StringBuilder dialotContent = new StringBuilder();
			
			// Each block code that is set adds one line naming the customer number and the block
			// description, and a newline separates the second line from the first.
			if (!AufSd.Equals(string.Empty))
			{
				dialotContent.Append(string.Format(manager.GetString("CUST_BLOCK_AUFSD"), KunNr, AufSdTypeDescription));
			}			
			
			if (!LiefSd.Equals(string.Empty))
			{
				if (dialotContent.Length > 0)
				{
					dialotContent.Append("\n");
				}
				
				dialotContent.Append(string.Format(manager.GetString("CUST_BLOCK_LIFSD"), KunNr, LifSdDescription));
			}
			
			// For example, AufSd "01" with both active flags empty shows the overall block line
			// plus the warning and returns normally; the same code with AufsdActive set shows only
			// the block line and then throws.
			if (dialotContent.Length > 0)
			{
				// The warning text is added only when the check will not throw.
				if(!throwInvalidCustomerException)
				{
					dialotContent.Append("\n").Append("\n").Append(manager.GetString("DIALOG_CUSTOMER_BLOCK_WARNING"));
				}
				
				// Blocks the calling thread until the queued dialog's task completes, so the
				// message is dealt with before any exception below.
				dialog.QueueDialog(IDialogService.DialogType.ERROR, null, dialotContent.ToString(), null, null, false).GetAwaiter().GetResult();
			}

			if(throwInvalidCustomerException)
			{
				// The exception carries an empty message; the dialog above is where the user sees
				// the reason.
				throw new InvalidCustomerNumberException(string.Empty);
			}
		}
		
		//===============================================================
		//####################################
		//####################################
		// methods
		//####################################
		//####################################
		public bool HasShipToParty(string shipTo)
		{
			// Only ship-to contacts, stored under partner function WE, are checked.
			string contactId = CustomerContact.GetDictionaryId("WE", shipTo); 
			
			return contacts.ContainsKey(contactId);
		}
		
		public bool AllowsExtraload(string shipTo, bool isSoldTo)
		{
			// isSoldTo selects the AG contact instead of the WE one; a missing contact gives false
			// rather than an exception.
			string contactId = CustomerContact.GetDictionaryId(isSoldTo ? "AG" : "WE", shipTo);
			
			return contacts.ContainsKey(contactId) && contacts[contactId].AllowsExtraload;
		}
		
		public void AllowsContainerDelivery(IContainer container, string shipTo)
		{
			string contactId = CustomerContact.GetDictionaryId("WE", shipTo);
			
			// When no ship-to contact matches, no restriction applies; otherwise the contact's
			// check may throw if it rejects the container.
			if(contacts.ContainsKey(contactId))
			{
				contacts[contactId].AllowsContainerDelivery(container);
			}
		}
		
		public void AddContact(CustomerContact cc)
		{
			string id = cc.DictionaryId;
			
			// A second contact with the same function and number is ignored, so the first one
			// added stays.
			if(!contacts.ContainsKey(id))
			{
				contacts.Add(id, cc);
			}
		}

		public virtual CustomerContact GetContact(string ParVw, string KunNr2)
		{
			// Returns null when no contact is stored under this function and number, so callers
			// must check the result.
			string dictIdSoldto = CustomerContact.GetDictionaryId(ParVw, KunNr2);

			if (contacts.ContainsKey(dictIdSoldto))
			{
				return contacts[dictIdSoldto];
			}

			return null;
		}
	}
}
