/*
 * Builds a new Delivery from header input, makes it the session's selected delivery, and resolves
 * its two customer roles through the session service. In the main overload, isSoldToCustomer
 * decides how the entered customer number is used. It is either the sold-to party, whose IsWe
 * contacts become ship-to candidates, or the ship-to party, whose IsAg contacts become sold-to
 * candidates. Candidates must match the delivery's VkOrg, VtWeg and Spart. One candidate is taken
 * directly, and several go to a select dialog. Lookup failures and a cancelled choice end in
 * ActionAbortedException. After both parties are set, storage location data and the default
 * customer text are loaded. The other two overloads only fill a few header fields.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Vallalor.Babel;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using System.Threading.Tasks;
using PellaLix.Session;
using PellaLix.Session.Service;
using BabelGlobalUtil.Util;
using Vallalor.Babel.Config;
using Vallalor.Babel.Exceptions;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using Vallalor.Babel.Workflow.Operation.Exceptions;
using BabelGlobalInterface.Interface;

namespace Vallalor.Babel.Workflow.Operation
{
	public class CreateDeliveryOperation
	{
		private IDialogService dialog;

		private IBabelResourceManager manager;

		private ISession session;

		/// <summary>
		/// Upper-cased two-letter language code of the culture current at construction, for example
		/// "de" becomes "DE". It is only passed to GetDefaultCustomerText.
		/// </summary>
		string uppercasedISOLanguageName;

		IBabelSessionService sessionService;

		public CreateDeliveryOperation(
			ISession session,
			IDialogService dialog,
			IBabelResourceManager manager,
			ILanguages languages,
			IBabelSessionService sessionService)
		{
			this.dialog = dialog;
			this.manager = manager;
			this.session = session;
			// The culture is read once here, so a later language change does not reach this
			// instance.
			this.uppercasedISOLanguageName =
				languages.ActualCultureInfo.TwoLetterISOLanguageName.ToUpper();
			this.sessionService = sessionService;
		}

		/// <summary>
		/// customerNo arrives in external format and is converted with
		/// ConvertCustomerNumberToInternalFormat before any lookup. Each failure leaves through an
		/// exception, never through a return value.
		/// </summary>
		public void Operate(bool isSoldToCustomer,
			string customerNo,
			string plant,
			string salesOrganisation,
			string distributionChannel,
			string division,
			string deliveryType,
			string salesGroup,
			string customerPoNumber,
			string customerPoDate,
			bool isFreeOfCharge,
			string vehicleId,
			string driverId,
			string driverName)
		{
			var delivery = new Delivery();

			var contacts = new List<IMultipleChoiceItem>();

			CustomerContact defaultContact = null;

			// With no logged-in user the method returns before touching the session, so
			// SelectedDelivery keeps its previous value.
			if (session.User == null)
			{
				return;
			}

			//Hack für SAP
			delivery.Number = ".";

			delivery.DeliveryType = deliveryType;
			delivery.Spart = division;
			delivery.VStel = plant;
			// An empty channel becomes "01". Because of this, VtWeg is never empty afterwards, and
			// the contact filters below always compare it.
			delivery.VtWeg = distributionChannel.Equals(string.Empty) ? "01" : distributionChannel;
			delivery.VkOrg = salesOrganisation;
			delivery.VkBur = salesGroup;
			delivery.BuKrs = this.session.User.CompanyCode;
			delivery.CustomerOrderNumber = customerPoNumber;
			delivery.CustomerOrderDate = customerPoDate;
			delivery.UpdateFlag = "I";
			delivery.IsFreeOfCharge = isFreeOfCharge;
			delivery.TransportVehicleId = vehicleId;
			delivery.TransportDriverId = driverId;
			delivery.TransportDriverName = driverName;

			//Kunde nimmt Leergut-Lieferung raus	
			if (deliveryType.Equals("09"))
			{
				// Type "09" is stored as type "01" with IsBlankVoucher set, so every GetCustomer
				// call below receives "01".
				delivery.DeliveryType = "01";
				delivery.IsBlankVoucher = true;
			}

			// Assigned before any lookup, so when a later step throws, the session already holds
			// this partly filled delivery.
			this.session.SelectedDelivery = delivery;

			if (isSoldToCustomer)
			{
				string customerNoInternalFormat = Vallalor.Babel.Util.StringUtil.ConvertCustomerNumberToInternalFormat(customerNo);

				delivery.SoldToParty = customerNoInternalFormat;

				try
				{
					delivery.SoldToCustomer = this.sessionService.GetCustomer(
						delivery.SoldToParty,
						delivery.Spart,
						delivery.DeliveryType);
					// A null customer is turned into InvalidCustomerNumberException, which the
					// catch below converts to ActionAbortedException.
					if (delivery.SoldToCustomer == null)
					{
						throw new InvalidCustomerNumberException(delivery.SoldToParty);
					}
					delivery.SoldToCustomer.BlockCheck();
					// Passes when the customer's Vkbur is empty or equals the user's VkBur, or
					// when the user holds OnlineDeliveryCreateForAllCustomers. Otherwise the error
					// dialog is awaited synchronously and the action aborts.
					if (delivery.SoldToCustomer != null && !delivery.SoldToCustomer.Vkbur.Equals(string.Empty) 
						&& !delivery.SoldToCustomer.Vkbur.Equals(session.User.VkBur) 
						&& !session.User.Credentials.IsValidTransaction(Transactions.OnlineDeliveryCreateForAllCustomers))
					{
						dialog.QueueDialog(
							BabelGlobalInterface.Interface.IDialogService.DialogType.Error,
							null,
							string.Format(
								manager.GetString("ERROR_CUSTOMER_WRONG_VKBUR"),
								Vallalor.Babel.Util.StringUtil.CutLeadingZeros(delivery.SoldToCustomer.KunNr),
								delivery.SoldToCustomer.Vkbur,
                                session.User.VkBur))
								.GetAwaiter()
								.GetResult();

						throw new ActionAbortedException();
					}
				}
				catch (InvalidCustomerNumberException)
				{
					throw new ActionAbortedException();
				}
				catch (WasConnectionErrorException)
				{
					throw new ActionAbortedException();
				}

				if (delivery.SoldToCustomer == null)
				{
					throw new InvalidCustomerNumberException(manager.GetString("ERROR_NO_SOLD_TO_PARTY"));
				}

				// Keeps only IsWe contacts. VkOrg, VtWeg and Spart must each equal the delivery's
				// value, but an empty delivery value matches anything. Example: delivery VkOrg ""
				// and Spart "10" lets a contact with VkOrg "X" and Spart "10" through, while Spart
				// "20" is skipped.
				foreach (var contact in delivery.SoldToCustomer.Contacts)
				{
					if (!contact.IsWe)
					{
						continue;
					}

					if (contact.VkOrg != delivery.VkOrg && !delivery.VkOrg.Equals(string.Empty))
					{
						continue;
					}

					if (contact.VtWeg != delivery.VtWeg && !delivery.VtWeg.Equals(string.Empty))
					{
						continue;
					}

					if (contact.Spart != delivery.Spart && !delivery.Spart.Equals(string.Empty))
					{
						continue;
					}

					contacts.Add(contact);

					// A contact whose KunNr2 differs from its own KunNr and equals the entered
					// number becomes the default and replaces any earlier pick. IsDefaultPartner
					// only fills a default that is still empty.
					if (!contact.KunNr2.Equals(contact.KunNr) && contact.KunNr2.Equals(customerNoInternalFormat))
					{
						defaultContact = contact;
					}

					if (defaultContact == null && contact.IsDefaultPartner)
					{
						defaultContact = contact;
					}
				}

				// This exception is outside any try, so it reaches the caller as
				// InvalidCustomerNumberException rather than ActionAbortedException.
				if (contacts.Count == 0)
				{
					throw new InvalidCustomerNumberException(manager.GetString("ERROR_NO_SHIP_TO_PARTY"));
				}
				else if (contacts.Count == 1)
				{
					// A single candidate is used without a dialog. Its Spart also replaces the
					// delivery's division for the lookup and everything after it.
					delivery.ShipToParty = Vallalor.Babel.Util.StringUtil.ConvertCustomerNumberToInternalFormat((contacts[0] as CustomerContact).KunNr2);
					delivery.Spart = (contacts[0] as CustomerContact).Spart;

					try
					{
						delivery.ShipToCustomer =
                            this.sessionService.GetCustomer(
								delivery.ShipToParty,
								delivery.Spart,
								delivery.DeliveryType);
					}
					catch (InvalidCustomerNumberException)
					{
						throw new ActionAbortedException();
					}
					catch (WasConnectionErrorException)
					{
						throw new ActionAbortedException();
					}
				}
				else
				{
					// Sorting happens before the button texts are built, so button i corresponds
					// to contacts[i] in the closures below.
					contacts.Sort(new MultipleChoiceItemSortAscending());

					if (defaultContact == null)
					{
						defaultContact = (contacts[0] as CustomerContact);
					}

					string[] buttonTexts = BabelGlobalUtil.StringUtil.GetMultipleChoiceTexts(contacts);

					IMultipleChoiceItem selectedItem = null;

					// Each button's action captures its index and stores that contact in
					// selectedItem, which is read once the dialog has completed.
					Func<Task>[] actions = buttonTexts.Select<string, Func<Task>>(
						(buttonText, index) =>
						{
							return async () =>
							{
								selectedItem = contacts[index];
								await Task.CompletedTask;
							};
						}
					).ToArray();

					// Blocks until the select dialog completes. If no button action ran,
					// selectedItem stays null and the else branch aborts.
					dialog.QueueDialog(
							IDialogService.DialogType.Select,
							null,
							manager.GetString("DIALOG_SELECT_SHIP_TO_PARTY"),
							buttonTexts,
							actions,
							true).GetAwaiter().GetResult();

					if (selectedItem != null)
					{
						delivery.ShipToParty = Vallalor.Babel.Util.StringUtil.ConvertCustomerNumberToInternalFormat((selectedItem as CustomerContact).KunNr2);
						delivery.Spart = (selectedItem as CustomerContact).Spart;

						try
						{
							delivery.ShipToCustomer =
                                this.sessionService.GetCustomer(
									delivery.ShipToParty,
									delivery.Spart,
									delivery.DeliveryType);
						}
						catch (InvalidCustomerNumberException)
						{
							throw new ActionAbortedException();
						}
						catch (WasConnectionErrorException)
						{
							throw new ActionAbortedException();
						}
					}
					else
					{
						throw new ActionAbortedException();
					}
				}
			}
			else
			{
				// Ship-to path: the entered number is the ship-to party, and the sold-to party is
				// chosen from its contacts.
				string customerNoInternalFormat = Vallalor.Babel.Util.StringUtil.ConvertCustomerNumberToInternalFormat(customerNo);

				delivery.ShipToParty = customerNoInternalFormat;

				try
				{
					delivery.ShipToCustomer = sessionService.GetCustomer(
						delivery.ShipToParty,
						delivery.Spart,
						delivery.DeliveryType);
				}
				catch (InvalidCustomerNumberException)
				{
					throw new ActionAbortedException();
				}
				catch (WasConnectionErrorException)
				{
					throw new ActionAbortedException();
				}

				if (delivery.ShipToCustomer == null)
				{
					throw new InvalidCustomerNumberException(manager.GetString("ERROR_NO_SHIP_TO_PARTY"));
				}

				// Same filter as the sold-to path, but it keeps IsAg contacts, and here the last
				// IsDefaultPartner contact wins.
				foreach (var contact in delivery.ShipToCustomer.Contacts)
				{
					if (!contact.IsAg)
					{
						continue;
					}

					if (contact.VkOrg != delivery.VkOrg && !delivery.VkOrg.Equals(string.Empty))
					{
						continue;
					}

					if (contact.VtWeg != delivery.VtWeg && !delivery.VtWeg.Equals(string.Empty))
					{
						continue;
					}

					if (contact.Spart != delivery.Spart && !delivery.Spart.Equals(string.Empty))
					{
						continue;
					}

					contacts.Add(contact);

					if (contact.IsDefaultPartner)
					{
						defaultContact = contact;
					}
				}

				// No matching IsAg contact: thrown outside any try, so it reaches the caller
				// unconverted.
				if (contacts.Count == 0)
				{
					throw new InvalidCustomerNumberException(manager.GetString("ERROR_NO_SOLD_TO_PARTY"));
				}
				else if (contacts.Count == 1)
				{
					delivery.SoldToParty = Vallalor.Babel.Util.StringUtil.ConvertCustomerNumberToInternalFormat((contacts[0] as CustomerContact).KunNr2);
					delivery.Spart = (contacts[0] as CustomerContact).Spart;

					try
					{
						delivery.SoldToCustomer = sessionService.GetCustomer(
							delivery.SoldToParty,
							delivery.Spart,
							delivery.DeliveryType);
						// BlockCheck runs inside the try, so only the two caught exception types
						// it might raise become ActionAbortedException.
						delivery.SoldToCustomer.BlockCheck();
					}
					catch (InvalidCustomerNumberException)
					{
						throw new ActionAbortedException();
					}
					catch (WasConnectionErrorException)
					{
						throw new ActionAbortedException();
					}
				}
				else
				{
					contacts.Sort(new MultipleChoiceItemSortAscending());

					if (defaultContact == null)
					{
						defaultContact = (contacts[0] as CustomerContact);
					}

                    string[] buttonTexts = BabelGlobalUtil.StringUtil.GetMultipleChoiceTexts(contacts);

                    IMultipleChoiceItem selectedItem = null;

                    Func<Task>[] actions = buttonTexts.Select<string, Func<Task>>(
                        (buttonText, index) =>
                        {
                            return async () =>
                            {
                                selectedItem = contacts[index];
                                await Task.CompletedTask; 
                            };
                        }
                    ).ToArray();

                    dialog.QueueDialog(
							IDialogService.DialogType.Select,
							null,
							manager.GetString("DIALOG_SELECT_SOLD_TO_PARTY"),
							buttonTexts,
							actions,
							false).GetAwaiter().GetResult();

					if (selectedItem != null)
					{
						try
						{
							// The number conversion and the Spart copy sit inside the try, but
							// only the two listed exception types are converted.
							delivery.SoldToParty = Vallalor.Babel.Util.StringUtil.ConvertCustomerNumberToInternalFormat((selectedItem as CustomerContact).KunNr2);
							delivery.Spart = (selectedItem as CustomerContact).Spart;
							delivery.SoldToCustomer = sessionService.GetCustomer(
								delivery.SoldToParty,
								delivery.Spart,
								delivery.DeliveryType);
							delivery.SoldToCustomer.BlockCheck();
						}
						catch (InvalidCustomerNumberException)
						{
							throw new ActionAbortedException();
						}
						catch (WasConnectionErrorException)
						{
							throw new ActionAbortedException();
						}
					}
					else
					{
						throw new ActionAbortedException();
					}
				}
			}

			// The catch-all below turns any failure in storage location or text loading into
			// ActionAbortedException.
			try
			{

				delivery.StLocDeterminator = sessionService.GetStLocData(delivery);

				if (delivery.IsNew)
				{
					string soldToPartyNo = string.Empty;

					string shipToPartyNo = string.Empty;

					// A missing party is passed as an empty string rather than null.
					if (delivery.ShipToCustomer != null)
					{
						shipToPartyNo = delivery.ShipToCustomer.KunNr;
					}

					if (delivery.SoldToCustomer != null)
					{
						soldToPartyNo = delivery.SoldToCustomer.KunNr;
					}

					var customerText = sessionService.GetDefaultCustomerText(
						soldToPartyNo,
						shipToPartyNo,
						uppercasedISOLanguageName,
						delivery.Spart);

					// The same text object is attached to both customers, so a change through one
					// is seen through the other.
					if (customerText != null)
					{
						if (delivery.ShipToCustomer != null)
						{
							delivery.ShipToCustomer.DefaultCustomerText = customerText;
						}

						if (delivery.SoldToCustomer != null)
						{
							delivery.SoldToCustomer.DefaultCustomerText = customerText;
						}
					}

					delivery.HeaderText = null;
				}
			}
			catch
			{
				throw new ActionAbortedException();
			}
		}

		/// <summary>
		/// For Delivery Typs 05 (Costcenter)
		/// </summary>
		public void Operate(Costcenter costcenter, string customerPoNumber)
		{
			// No customer lookup or dialog happens here. The delivery gets only type, cost center,
			// company code and PO number before it becomes the session's selection.
			if (session.User == null)
			{
				return;
			}

			var delivery = new Delivery();

			//Hack für SAP
			delivery.Number = ".";

			delivery.DeliveryType = "05";
			delivery.Costcenter = costcenter;
			delivery.BuKrs = session.User.CompanyCode;
			delivery.CustomerOrderNumber = customerPoNumber;

			this.session.SelectedDelivery = delivery;
		}

		/// <summary>
		/// Same pattern as the cost center overload, with type "08" and a production order instead
		/// of a cost center.
		/// </summary>
		public void Operate(ProductionOrder productionOrder, string customerPoNumber)
		{
			if (session.User == null)
			{
				return;
			}

			var delivery = new Delivery();

			//Hack für SAP
			delivery.Number = ".";

			delivery.DeliveryType = "08";
			delivery.ProductionOrder = productionOrder;
			delivery.BuKrs = session.User.CompanyCode;
			delivery.CustomerOrderNumber = customerPoNumber;

			session.SelectedDelivery = delivery;
		}
	}
}
