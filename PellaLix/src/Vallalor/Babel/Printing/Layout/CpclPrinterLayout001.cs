/*
 * Builds a delivery-note printout for a CPCL printer from a Delivery, as lines of a 42-character
 * width. FillWithContent casts the content to Delivery and stores it in the shared delivery field.
 * It then picks a header by delivery type. If the delivery has no rejection, it adds the
 * delivered, services, empties and claims blocks and the legend; otherwise it adds a calling card.
 * Free text and trailing line feeds follow. Each block's exceptions are caught and logged in
 * FillWithContent, so one failing block does not stop the rest. The Add methods read delivery, so
 * FillWithContent must set it before any of them run.
 */
using System;
using PellaLix.Session;
using PellaLix.Session.Service;
using Vallalor.Babel.BO;
using Vallalor.Babel.Config;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Printing.ESign;
using Vallalor.Babel.Printing.Printer;
using Vallalor.Babel.Util;

namespace Vallalor.Babel.Printing.Layout {
	/// <summary>
	/// PrintLayout for CPCL Printer
	/// </summary>
	public class CpclPrinterLayout001 : ACpclPrintLayout {
		#region Constants

		/// <summary>
		/// Column offsets passed to InsertAtLineIndex for item lines. The position number starts at
		/// the line start and is given width 6, so column 7 holds the material number or
		/// description and column 19 holds the delivered quantity. Columns 21 and 35 hold the batch
		/// text and the per-batch quantity.
		/// </summary>
		private const int BodyRow2 = 7;
		private const int BodyRow3 = 19;
		private const int BodyRow4 = 21;
		private const int BodyRow5 = 35;

		/// <summary>
		/// Number of blank line feeds that AddLegend emits before the signature rule.
		/// </summary>
		private const int LegendSpacerLength = 5;

		#endregion

		#region ICpclPrintLayout Members


		#region constructor

		/// <summary>
		/// constructor initialising a PrintLayout for a CPCL printer
		/// </summary>
		/// <param name="eSignFactory"></param>
		/// <param name="session"></param>
		/// <param name="sessionService"></param>
		/// <param name="manager"></param>
		/// <param name="babelConfig"></param>
		/// <param name="hardwareType"></param>
		/// <param name="printer"></param>
		/// <param name="logging"></param>
		public CpclPrinterLayout001(IESignFactory eSignFactory, ISession session, IBabelSessionService sessionService,
									IBabelResourceManager manager, IBabelConfig babelConfig, IHardwareType hardwareType, IPrinter printer, ILoggingService logging)
			: base(eSignFactory, session, sessionService, manager, babelConfig, hardwareType, printer, logging) {
			// Printable characters per line. AddLegend uses it to size and centre the signature
			// rule.
			lineLength = 42;

			// 4 linefeeds at the end as printouts are truncated otherwise
			linefeedsAtEnd = 4;

			// The two field values above are already assigned when Flush runs.
			Flush();
		}

		#endregion

		#region public Members

		/// <summary>
		///  fills the data into the layout of the hardware
		/// </summary>
		/// <param name="content">delivery to be filled with</param>
		override public void FillWithContent(IPrintableContent content) {
			// The base class handles the content before the cast. Because the cast uses "as",
			// content that is not a Delivery gives null and also raises the ArgumentException
			// below.
			base.FillWithContent(content);

			delivery = content as Delivery;
			if(delivery == null) {
				throw new ArgumentException("delivery cannot be null");
			}
			// create full barcode
			number = delivery.CreationNumber;

			// create header of delivery note
			try {
				// Delivery type "05" gets only the cost-center header and "08" gets only the
				// production-order header. Any other value gets the full customer header from
				// AddHeader.
				switch(delivery.DeliveryType) {
					case "05":
						AddHeaderCostcenter();
						break;
					case "08":
						AddHeaderProductionOrder();
						break;
					default:
						AddHeader();
						break;
				}

			}
			catch(Exception ex) {
				log.Error(this, "[PrintLayout.FillWithDelivery]AddHeader", ex);
			}
			// A delivery without a rejection prints all item blocks and the legend. A rejected
			// delivery prints only the calling card. AddCallingCard and AddFreeText are not
			// wrapped in try/catch, so their exceptions reach the caller.
			if(delivery.Rejection == null) {
				// create delivered block of delivery note
				try {
					AddDelivered();
				}
				catch(Exception ex) {
					log.Error(this, "[PrintLayout.FillWithDelivery]AddDelivered", ex);
				}

				// create services block of delivery note
				try {
					AddServices();
				}
				catch(Exception ex) {
					log.Error(this, "[PrintLayout.FillWithDelivery]AddServices", ex);
				}

				// create empties block of delivery note
				try {
					AddEmpties();
				}
				catch(Exception ex) {
					log.Error(this, "[PrintLayout.FillWithDelivery]AddEmpties", ex);
				}

				// create claims block of delivery note
				try {
					AddClaims();
				}
				catch(Exception ex) {
					log.Error(this, "[PrintLayout.FillWithDelivery]AddClaims", ex);
				}

				// create legend block of delivery note
				try {
					AddLegend();
				}
				catch(Exception ex) {
					log.Error(this, "[PrintLayout.FillWithDelivery]AddLegend", ex);
				}
			}
			else {
				AddCallingCard();
			}
			AddFreeText();

			// Appends linefeedsAtEnd empty lines, which is 4 as set in the constructor.
			for(int i = 0; i < linefeedsAtEnd; i++) {
				LineFeed();
			}

		}

		#endregion

		#region protected Members

		/// <summary>
		/// creates the header of a delivery note
		/// </summary>
		protected void AddHeader() {
			// Only the delivery number is logged at debug level; nothing is printed by this call.
			log.Debug(this, string.Format("[CpclPrinterLayout001] {0} = {1}", manager.GetString("DELIVERY_NOTE_HEADER_DELIVERYNUMBER", CultureInfo), delivery.Number));
			// add header

			InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_HEADER_LABEL", CultureInfo));
			AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
			LineFeed();

			InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_HEADER_DELIVERYNUMBER", CultureInfo) + ":");
			// The printed delivery number is CreationNumber, not the Number value logged above.
			string deliverynumber = ReplaceIllegalCharacters(delivery.CreationNumber);
			InsertRightAlignedText(deliverynumber);
			AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

			InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_HEADER_DEPARTMENTNUMBER", CultureInfo) + ":");
			CustomerContact customerContact = delivery.ShipToCustomerContact;
			// A null KunNr2 prints a single space, so the label line still appears with an empty
			// value.
			string deptnumber = customerContact.KunNr2 != null ? StringUtil.CutLeadingZeros(customerContact.KunNr2) : " ";
			InsertRightAlignedText(deptnumber);
			AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

			InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_HEADER_CUSTOMERNUMBER", CultureInfo) + ":");
			// SoldToParty is preferred. When it is null or empty, ShipToParty is printed instead,
			// with leading zeros cut in either case.
			string custnumber = (delivery.SoldToParty != null) && (delivery.SoldToParty != "") ? StringUtil.CutLeadingZeros(delivery.SoldToParty) : StringUtil.CutLeadingZeros(delivery.ShipToParty);
			InsertRightAlignedText(custnumber);
			AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

			InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_HEADER_ORDERNUMBER", CultureInfo) + ":");
			string ordernumber = StringUtil.CutLeadingZeros(delivery.OrderNumber);
			InsertRightAlignedText(ordernumber);
			AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

			InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_HEADER_SHIPMENTPOINT", CultureInfo) + ":");
			// The shipment point comes from the session's plant, not from the delivery.
			string shipmentpoint = ReplaceIllegalCharacters(session.Plant.Name1);
			InsertRightAlignedText(shipmentpoint);
			AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
			LineFeed();

			InsertAtLineIndex(manager.GetString("CUSTOMERDETAILS_LABEL_NAME", CultureInfo) + ":");
			AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

			InsertAtLineIndex(customerContact.Name1);
			AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

			InsertAtLineIndex(customerContact.Name2);
			AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
			LineFeed();

			InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_HEADER_CUSTOMERCITY", CultureInfo) + ":");
			AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

			InsertAtLineIndex(customerContact.Stras);
			AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

			// Postal code and city share one line, separated by a space.
			InsertAtLineIndex(customerContact.Pstlz + " " + customerContact.Ort01);
			AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

			LineFeed();

			InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_HEADER_DATE", CultureInfo) + ":");
			// The printed date is the time of printing, not a date stored on the delivery.
			string datetime = StringUtil.GetDateString(DateTime.Now);
			InsertRightAlignedText(datetime);
			AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
		}
		protected void AddHeaderCostcenter() {
			InsertAtLineIndex(manager.GetString("COSTCENTER_ID", CultureInfo) + ":");
			// The cost-center id is printed as is, while the name below passes through
			// ReplaceIllegalCharacters.
			InsertRightAlignedText(delivery.Costcenter.Id);
			AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

			InsertAtLineIndex(manager.GetString("COSTCENTER", CultureInfo) + ":");
			string costcenter = ReplaceIllegalCharacters(delivery.Costcenter.Name);
			InsertRightAlignedText(costcenter);
			AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
		}
		protected void AddHeaderProductionOrder() {
			InsertAtLineIndex(manager.GetString("PRODUCTION_ORDER", CultureInfo) + ":");
			string prodOrder = ReplaceIllegalCharacters(delivery.ProductionOrder.Id);
			InsertRightAlignedText(prodOrder);
			AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
		}

		/// <summary>
		/// create a delivery notes Category (DELIVERED/SERVICE/EMPTIES/CLAIMS) block
		/// </summary>
		/// <param name="items">A list of delivery items</param>
		/// <param name="label">the label of the block</param>
		/// <param name="quantityUnit">quantity + unit of the Category</param>
		private void AddCategory(System.Collections.Generic.List<DeliveryItem> items, string label, System.Collections.Hashtable quantityUnit) {

			// Holds the position number of the last item whose heading lines were printed. A
			// following item with the same position number gets no second heading. It is updated
			// only when a heading is actually printed.
			int lastPosNo = 0;
			if(items != null) {
				LineFeed();

				//print the quantities
				foreach(string unit in quantityUnit.Keys) {
					string quantity;

					// Whole quantities print without decimals. For example, 3.0 prints as "3",
					// while 2.5 fails the equality test and prints as "2.5".
					if(Decimal.Truncate((Decimal)quantityUnit[unit]) == (Decimal)quantityUnit[unit]) {
						quantity = Decimal.Truncate((Decimal)quantityUnit[unit]).ToString();
					}
					else {
						quantity = ((decimal)quantityUnit[unit]).ToString();
					}

					// One summary line per unit, for example "4 BTL" followed by the block label,
					// where BTL is any unit key in the table.
					InsertAtLineIndex(quantity + " " + unit + " " + label);
					AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
				}
				LineFeed();
			}

			// Each item is printed either as an untracked item with optional batch lines, or as a
			// tracked item listing its containers.
			foreach(DeliveryItem item in items) {
				int posno = 0;
				try {
					// If ItemNumber does not parse, posno stays 0 and the item is skipped below.
					// Only a debug message is logged.
					posno = int.Parse(item.ItemNumber);
				}
				catch {
					log.Debug(this, string.Format("[PrintLayout.AddCategory]item.PosNo {0} not an integer", item.ItemNumber));
				}

				// Items with position number 0 are not printed at all.
				if(posno != 0) {
					// For untracked products print the batch number
					if(!item.IsTracked) {
						// Untracked items need a delivered quantity above zero. They also need a
						// position number different from the previous printed item.
						if(posno != lastPosNo && item.QuantityDelivered > 0) {
							lastPosNo = posno;
							InsertAtLineIndex(StringUtil.FillLeadingZeros(item.ItemNumber, 6));
							if(item.MatNr != null && !item.MatNr.Equals("")) {
								InsertAtLineIndex(BodyRow2, item.MatNr);
							}
							else {
								InsertAtLineIndex(BodyRow2, ReplaceIllegalCharacters(manager.GetString("DELIVERY_NOTE_UNKNOWN", CultureInfo)));
							}
							InsertAtLineIndex(BodyRow3, "(" + (item.QuantityDelivered).ToString() + ")");
							AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
							InsertAtLineIndex(BodyRow2, ReplaceIllegalCharacters(item.Product.GetProductDescription(CultureInfo.TwoLetterISOLanguageName).Description));
							AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
							// For batch or split-valued products, each untracked entry gets its
							// own line: the batch term and batch number at column 21, and that
							// entry's quantity at column 35.
							if(item.Product.IsBatchOrSplitValuation) {
								foreach(IUntracked u in item.Untracked) {
									InsertAtLineIndex(BodyRow4, GetBatchTerm(item.Product, "PRINT_CN") + " " + u.BatchNumber);
									InsertAtLineIndex(BodyRow5, "(" + u.QuantityDelivered.ToString() + ")");
									AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
								}
							}
						}
					}
					else {
						var deliveredContainers = new System.Collections.Generic.List<IContainer>();
						var reservationContainers = new System.Collections.Generic.List<IContainer>();

						// Sorts each delivered container into the normal list or the reservation
						// list. A container goes to reservations only when both hold: the item is
						// a return or claim with the user parameter DELIVER_NOTE_WITH_RESERV
						// active, and it is not both online and cleared. For example, a return
						// container while offline with no offline record is listed under
						// reservation. On a stock delivery while online, it stays in the delivered
						// list.
						for(var outerCount = 0; outerCount < item.DeliveredContainerCount; outerCount++) {
							var container = item.GetDeliveredContainer(outerCount);

							var showAsMarked = (item.IsAnyReturn || item.IsClaim) &&
												session.User.ParameterActive("DELIVER_NOTE_WITH_RESERV");
							var isOnline = session.BabelIsOnline ||
											sessionService.GetOfflineContainer(container.Barcode) != null;
							// A container counts as cleared on stock deliveries, when it has no
							// lock number, or when its lock type is "01" and its lock number
							// equals the ship-to party.
							var cleared = (delivery.IsStock || delivery.IsStockCC) || string.IsNullOrEmpty(container.LockNumber)
											|| ((container.LockType == "01") && (container.LockNumber == delivery.ShipToParty));


							(showAsMarked && !(isOnline && cleared)
								? reservationContainers
								: deliveredContainers).Add(container);
						}

						// Unlike the untracked path, the position number is parsed again here with
						// int.Parse rather than the guarded posno value. An item whose containers
						// all landed in no list prints nothing.
						if(int.Parse(item.ItemNumber) != lastPosNo && deliveredContainers != null) {
							if((deliveredContainers.Count > 0) || (reservationContainers.Count > 0)) {
								lastPosNo = int.Parse(item.ItemNumber);

								InsertAtLineIndex(StringUtil.FillLeadingZeros(lastPosNo.ToString(), 6));

								string itemMatNr;
								// Claims and returns show the item's MatNr, and other items show
								// the product number. An empty product number falls back to MatNr.
								// If both are empty, the localized unknown label is printed.
								if(item.IsClaim || item.IsReturn) {
									itemMatNr = item.MatNr;
								}
								else {
									itemMatNr = item.Product.ProductNumber;
								}
								if(string.IsNullOrEmpty(itemMatNr)) {
									itemMatNr = item.MatNr;
								}
								if((itemMatNr != null) && !itemMatNr.Equals(string.Empty)) {
									InsertAtLineIndex(BodyRow2, itemMatNr);
								}
								else {
									InsertAtLineIndex(BodyRow2, ReplaceIllegalCharacters(manager.GetString("DELIVERY_NOTE_UNKNOWN", CultureInfo)));
								}

								InsertAtLineIndex(BodyRow3, "(" + item.QuantityDelivered.ToString() + ")");
								AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

								InsertAtLineIndex(BodyRow2, ReplaceIllegalCharacters(item.Product.GetProductDescription(CultureInfo.TwoLetterISOLanguageName).Description));
								AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

								// Each delivered container gets one line from
								// PrintUtil.GetPrintLine. A batch line at column 21 follows only
								// when the container is IBatchable, has a non-empty batch number
								// and is full.
								for(var bottom = 0; bottom < deliveredContainers.Count; bottom++) {
									InsertAtLineIndex(BodyRow2, PrintUtil.GetPrintLine(deliveredContainers[bottom]));
									AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

									var batchContainer = deliveredContainers[bottom] as IBatchable;
									if(batchContainer != null && !batchContainer.BatchNumber.Equals(string.Empty) &&
										deliveredContainers[bottom].IsFull) {
										InsertAtLineIndex(BodyRow4,
															GetBatchTerm(deliveredContainers[bottom].FullProduct, "PRINT_CN") + " " +
															batchContainer.BatchNumber);
										AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
									}
								}

								// Reserved containers follow under their own localized heading and
								// use the same line and batch format as the delivered ones.
								if(reservationContainers.Count > 0) {
									// add line stating reserved items are below
									InsertAtLineIndex(BodyRow2,
														ReplaceIllegalCharacters(manager.GetString("DELIVERY_NOTE_ACCEPT_WITH_RESERVATION", CultureInfo)));
									AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

									foreach(var container in reservationContainers) {
										InsertAtLineIndex(BodyRow2, PrintUtil.GetPrintLine(container));
										AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

										var batchContainer = container as IBatchable;
										if(batchContainer != null && !batchContainer.BatchNumber.Equals(string.Empty) &&
											container.IsFull) {
											InsertAtLineIndex(BodyRow4,
																GetBatchTerm(container.FullProduct, "PRINT_CN") + " " +
																batchContainer.BatchNumber);
											AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
										}
									}
								}
							}
						}

					}
				}
			}

		}

		/// <summary>
		/// add delivered block to the delivery note
		/// </summary>
		protected void AddDelivered() {
			System.Collections.Generic.List<DeliveryItem> deliveredItems = delivery.GetDeliveryItems(DeliveryItemType.Outbound);
			System.Collections.Hashtable deliveredQU = GetQuantityUnit4Items(deliveredItems);
			// The block is skipped when the unit table from GetQuantityUnit4Items is empty, so a
			// block with no quantities prints no header.
			if((deliveredItems != null) && (deliveredQU.Count > 0)) {
				try {
					// Exceptions from AddCategory are logged here and do not reach the catch in
					// FillWithContent.
					AddCategory(deliveredItems, manager.GetString("DELIVERY_NOTE_DELIVERED_LABEL", CultureInfo), deliveredQU);
				}
				catch(Exception ex) {
					log.Error(this, "ignored exception", ex);
				}
			}
		}

		/// <summary>
		/// add services block to the delivery note
		/// </summary>
		protected void AddServices() {
			System.Collections.Generic.List<DeliveryItem> serviceItems = delivery.GetDeliveryItems(DeliveryItemType.Service);
			System.Collections.Hashtable serviceQU = GetQuantityUnit4Items(serviceItems);
			if((serviceItems != null) && (serviceQU.Count > 0)) {
				// Services print their own heading instead of per-unit summary lines as in
				// AddCategory.
				LineFeed();
				InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_SERVICES_LABEL", CultureInfo));
				AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

				try {
					foreach(DeliveryItem item in serviceItems) {
						LineFeed();
						// Items numbered "0" print nothing, but the line feed above is still
						// emitted for them.
						if(!item.ItemNumber.Equals("0")) {
							InsertAtLineIndex(StringUtil.FillLeadingZeros(item.ItemNumber, 6));
							InsertAtLineIndex(BodyRow2, item.MatNr);
							InsertAtLineIndex(BodyRow3, "(" + (item.QuantityDelivered).ToString() + ")");
							AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

							// Service items take the product's description in the culture's
							// two-letter language. Other items use the item's own
							// ProductDescription.
							if(item.IsService) {
								InsertAtLineIndex(BodyRow2, ReplaceIllegalCharacters(item.Product.GetProductDescription(CultureInfo.TwoLetterISOLanguageName).Description));
							}
							else {
								InsertAtLineIndex(BodyRow2, ReplaceIllegalCharacters(item.ProductDescription));
							}

							AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
						}
					}
				}
				catch(Exception ex) {
					log.Error(this, "ZebraCameo3PrintLayout - AddServices", ex);
				}
			}

		}

		/// <summary>
		/// add empties block to the delivery note
		/// </summary>
		protected void AddEmpties() {
			System.Collections.Generic.List<DeliveryItem> emptiesItems = delivery.GetDeliveryItems(DeliveryItemType.AnyReturn);
			System.Collections.Hashtable emptiesQU = GetQuantityUnit4Items(emptiesItems);
			if((emptiesItems != null) && (emptiesQU.Count > 0)) {
				try {
					// GM deliveries use a separate label key. Only NullReferenceException is
					// caught here, so other exceptions from AddCategory propagate to the catch in
					// FillWithContent.
					AddCategory(emptiesItems, manager.GetString(delivery.IsGmDelivery ? "DELIVERY_NOTE_EMPTIES_LABEL_GM" : "DELIVERY_NOTE_EMPTIES_LABEL", CultureInfo), emptiesQU);
				}
				catch(NullReferenceException ex) {
					log.Error(this, "ZebraCameo3PrintLayout - AddEmpties", ex);
				}
			}
		}

		/// <summary>
		/// add claims block to the delivery note
		/// </summary>
		protected void AddClaims() {
			System.Collections.Generic.List<DeliveryItem> claimItems = delivery.GetDeliveryItems(DeliveryItemType.Claim);
			System.Collections.Hashtable claimQU = GetQuantityUnit4Items(claimItems);
			if((claimItems != null) && (claimQU.Count > 0)) {
				try {
					// Same label and exception handling as AddEmpties, using the claim item type
					// and claim label keys.
					AddCategory(claimItems, manager.GetString(delivery.IsGmDelivery ? "DELIVERY_NOTE_CLAIMS_LABEL_GM" : "DELIVERY_NOTE_CLAIMS_LABEL", CultureInfo), claimQU);
				}
				catch(NullReferenceException ex) {
					log.Error(this, "ZebraCameo3PrintLayout - AddClaims", ex);
				}
			}
		}

		/// <summary>
		/// add legend block to the delivery note
		/// </summary>
		protected void AddLegend() {
			try {
				for(int i = 0; i < LegendSpacerLength; i++) {
					LineFeed();
				}
				string signatureLabel = ReplaceIllegalCharacters(manager.GetString("DELIVERY_NOTE_LEGEND_SIGNATURE", CultureInfo));
				string spacer = string.Empty;
				// Builds a rule of lineLength minus 9 underscores, which is 33 for a 42-character
				// line.
				for(int i = 0; i < lineLength - 9; i++) {
					spacer = spacer + "_";
				}

				// Centres the rule: 42 / 2 - 33 / 2 = 21 - 16 = 5, so it starts at column 5.
				InsertAtLineIndex((lineLength / 2) - (spacer.Length / 2), spacer);
				AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

				// Centres the signature label the same way. For example, a 10-character label
				// starts at 21 - 5 = 16.
				InsertAtLineIndex((lineLength / 2) - (signatureLabel.Length / 2), signatureLabel);
				AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

				LineFeed();
				// The legend lines below print each localized text at the line start, one per
				// line, in a fixed order.
				InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_LEGEND_BARCODE", CultureInfo));
				AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

				InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_LEGEND_BARCODEDESC", CultureInfo));
				AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

				InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_LEGEND_CYLNUMBER", CultureInfo));
				AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

				InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_LEGEND_CHARGENUMBER", CultureInfo));
				AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

				InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_LEGEND_CUSTOMER", CultureInfo));
				AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

				InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_LEGEND_MESSER", CultureInfo));
				AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
			}
			catch(NullReferenceException ex) {
				log.Error(this, "ZebraCameo3PrintLayout - AddLegend", ex);
			}
		}
		#endregion
		#endregion

	}
}
