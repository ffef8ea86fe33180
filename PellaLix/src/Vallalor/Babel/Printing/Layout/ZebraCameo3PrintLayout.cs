/*
 * Turns a Delivery into fixed-width text lines for printing. Each line is built in a shared
 * 44-character buffer of spaces (strBuffer) and then handed to AddLine. InsertAtLineIndex writes
 * text into that buffer at a column and cuts it off with ".." when it would run past lineEnd.
 * AddLine and LineFeed both reset the buffer, so every printed line starts blank. FillWithContent
 * fixes the section order: a header chosen by delivery type, then delivered goods, services,
 * empties, claims and the signature legend, or only a calling card for a rejected delivery.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Vallalor.Babel.BO;
using Vallalor.Babel.Config;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Printing.Printer;
using Vallalor.Babel.Util;
using PellaLix.Session.Service;
using PellaLix.Session;
using PellaLix.Session.Util;

namespace Vallalor.Babel.Printing.Layout
{
    /// <summary>
    /// PrintLayout tailored for Zebra Cameo 3. The delivery note is rendered to text
    /// lines of max 43 characters in length
    /// </summary>
    public class ZebraCameo3PrintLayout : ADeliveryPrintLayout
    {
        private const int lineStart = 0;
        /// <summary>
        /// An insert needs an index below this value, and a string is shortened so that idx plus
        /// its length is at most this. The buffer is cut back to lineEnd + 1 = 44 characters after
        /// every insert.
        /// </summary>
        private const int lineEnd = 43;
        /// <summary>
        /// Column arguments for the item rows. A positive index writes from idx - 1, so BodyRow2,
        /// BodyRow3, BodyRow4 and BodyRow5 put text at columns 7, 19, 21 and 35.
        /// </summary>
        private const int BodyRow2 = 8;

        private const int BodyRow3 = 20;
        private const int BodyRow4 = 22;
        private const int BodyRow5 = 36;
        private const int LegendSpacerLength = 5;
        /// <summary>
        /// Appended to text that is cut short. A string of this length or shorter is dropped
        /// instead of trimmed.
        /// </summary>
        private const string TrimmingString = "..";

        public ZebraCameo3PrintLayout(ISession session, IBabelSessionService sessionService, IBabelResourceManager manager,
            IBabelConfig babelConfig, IHardwareType hardwareType, ILanguages languages, IPrinter printer, ILoggingService logging) 
            : base(session, sessionService, manager, babelConfig, hardwareType, printer, logging)
        {
            // Sets the culture used for every resource lookup and for the language of the product
            // descriptions below.
            this.CultureInfo = languages.ActualCultureInfo;
            lineLength = 44;
            // Must run after lineLength is set, because it sizes the buffer from lineLength and
            // the first insert reads up to index 43 of it.
            Flush();
        }

        public override void FillWithContent(IPrintableContent content)
        {
            // Runs before the type check, so it also runs when the call then throws.
            RemoveContent();
            delivery = content as Delivery;

            if (delivery == null)
            {
                // Null content and content that is not a Delivery both end here, since the as-cast
                // yields null for either.
                throw new ArgumentException("delivery cannot be null");
            }

            number = delivery.CreationNumber;

            try
            {
                // Picks the header from the delivery type code. "05" prints only the cost centre
                // lines, "08" only the production order line, and any other value the full
                // customer header.
                switch (delivery.DeliveryType)
                {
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
            catch (Exception ex)
            {
                // A failing header is logged, and the body is still rendered.
                log.Error(this, "[PrintLayout.FillWithDelivery]AddHeader", ex);
            }

            // A delivery with a rejection gets no item sections or legend, only the calling card.
            if (delivery.Rejection == null)
            {
                // Each section has its own try, so an exception in one is logged and the next
                // section still runs. The order of these blocks is the printed order.
                try
                {
                    AddDelivered();
                }
                catch (Exception ex)
                {
                    log.Error(this, "[PrintLayout.FillWithDelivery]AddDelivered", ex);
                }
                try
                {
                    AddServices();
                }
                catch (Exception ex)
                {
                    log.Error(this, "[PrintLayout.FillWithDelivery]AddServices", ex);
                }
                try
                {
                    AddEmpties();
                }
                catch (Exception ex)
                {
                    log.Error(this, "[PrintLayout.FillWithDelivery]AddEmpties", ex);
                }
                try
                {
                    AddClaims();
                }
                catch (Exception ex)
                {
                    log.Error(this, "[PrintLayout.FillWithDelivery]AddClaims", ex);
                }

                try
                {
                    AddLegend();
                }
                catch (Exception ex)
                {
                    log.Error(this, "[PrintLayout.FillWithDelivery]AddLegend", ex);
                }
            }
            else
            {
                // Not wrapped in a try, so exceptions from the calling card reach the caller of
                // FillWithContent.
                AddCallingCard();
            }
        }

        /// <summary>
        /// Inserting a string into the string builder at a given position. If str is to long,
        /// it will be trimmed at the end so the total length equals lineEnd
        /// </summary>
        /// <param name="str">string to be inserted, is string too long it will be trimmed</param>
        /// <param name="idx">position at where str is to be inserted</param>
        protected void InsertAtLineIndex(int idx, string str)
        {
            string strLeft = null;
            string strRight = null;
            string strWhole = null;

            try
            {
                // Null text, empty text or an index outside 0..42 inserts nothing; the buffer is
                // only re-cut to 44 characters below. Right-aligned callers pass lineEnd - length,
                // so a value longer than 43 characters gives a negative index and is left out.
                if (str != null && idx >= 0 && idx < lineEnd && str.Length > 0)
                {
                    // Text that would run past lineEnd is shortened so that idx plus its length
                    // equals lineEnd.
                    if ((idx + str.Length) > lineEnd)
                    {
                        // When there is no room for the marker (idx 42), or the text has two
                        // characters or fewer, nothing is written and the line keeps its current
                        // content.
                        if (((idx + TrimmingString.Length) > lineEnd) || (str.Length <= TrimmingString.Length))
                        {
                            strBuffer.Length = lineEnd + 1;
                            return;
                        }
                        // Keeps lineEnd - idx - 2 characters and adds "..". For idx 20 and a
                        // 30-character string, 21 characters are kept, and the 23-character result
                        // is written over columns 19 to 41.
                        str = str.Substring(0, (lineEnd - idx) - TrimmingString.Length) + TrimmingString;
                    }

                    // The current line is read back so that text already placed elsewhere on it
                    // survives the splice.
                    strWhole = strBuffer.ToString();

                    // The splice overwrites instead of inserting. The buffer keeps its first idx -
                    // 1 characters, then str, then its old content after the overwritten span, and
                    // is cut at lineEnd + 1.
                    if (idx > 0)
                    {
                        strLeft = strWhole.Substring(0, idx - 1);
                        // Worked example for a right-aligned value: a 6-character number at idx 37
                        // keeps old columns 0 to 35, fills 36 to 41 and keeps old columns 42 and
                        // 43. Values therefore end two columns before the buffer end. The read up
                        // to index 43 relies on the buffer being 44 characters long.
                        strRight = strWhole.Substring(idx - 1 + str.Length, lineLength - idx + 1 - str.Length);
                        strBuffer = new StringBuilder(strLeft);
                        strBuffer.Append(str);
                        strBuffer.Append(strRight);
                    }
                    else
                    {
                        // At index 0 the text starts at column 0, as it does for idx 1. Here the
                        // old content is taken from column len - 1 onward and its last character
                        // is dropped, so the result is still 44 characters.
                        strRight = strWhole.Substring(str.Length - 1, lineLength - str.Length);
                        strBuffer = new StringBuilder(str);
                        strBuffer.Append(strRight);
                    }
                }
                // Holds the buffer at 44 characters on every path through the try, including the
                // cases where nothing was inserted.
                strBuffer.Length = lineEnd + 1;
            }
            catch (IndexOutOfRangeException ex)
            {
                log.Error(this, "index out of range", ex);
            }
        }

        /// <summary>
        /// Inserting a string into the string builder at the beginning of the line. 
        /// </summary>
        /// <param name="str">string</param>
        protected void InsertAtLineIndex(string str)
        {
            // Left-aligned form; the text starts at column 0.
            InsertAtLineIndex(lineStart, str);
        }

        protected void AddHeader()
        {
            log.Debug(this, $"[ZebraCameo3PrintLayout] {manager.GetString("DELIVERY_NOTE_HEADER_DELIVERYNUMBER", CultureInfo)} = {delivery.Number}");

            InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_HEADER_LABEL", CultureInfo));
            AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
            LineFeed();

            InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_HEADER_DELIVERYNUMBER", CultureInfo) + ":");
            // Label on the left and value right-aligned by passing lineEnd minus its length. Both
            // go into the same buffer before AddLine prints them as one line; the header lines
            // below follow this pattern.
            InsertAtLineIndex(lineEnd - delivery.CreationNumber.Length, delivery.CreationNumber);
            AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

            InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_HEADER_DEPARTMENTNUMBER", CultureInfo) + ":");
            var aux = delivery.ShipToCustomerContact;
            // A null KunNr2 is replaced by a single space before it is shortened and
            // right-aligned.
            string department = aux.KunNr2 != null ? aux.KunNr2 : " ";
            InsertAtLineIndex(lineEnd - StringUtil.CutLeadingZeros(department).Length, StringUtil.CutLeadingZeros(department));
            AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

            InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_HEADER_CUSTOMERNUMBER", CultureInfo) + ":");
            // Uses SoldToParty unless it is null or empty, then falls back to ShipToParty.
            var customer = delivery.SoldToParty != null && delivery.SoldToParty != string.Empty ? delivery.SoldToParty : delivery.ShipToParty;
            InsertAtLineIndex(lineEnd - StringUtil.CutLeadingZeros(customer).Length, StringUtil.CutLeadingZeros(customer));
            AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

            InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_HEADER_ORDERNUMBER", CultureInfo) + ":");
            InsertAtLineIndex(lineEnd - StringUtil.CutLeadingZeros(delivery.OrderNumber).Length, StringUtil.CutLeadingZeros(delivery.OrderNumber));
            AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

            InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_HEADER_SHIPMENTPOINT", CultureInfo) + ":");
            // The shipment point is the plant name from the session, not a value from the
            // delivery.
            InsertAtLineIndex(lineEnd - session.Plant.Name1.Length, session.Plant.Name1);
            AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

            LineFeed();

            InsertAtLineIndex(manager.GetString("CUSTOMERDETAILS_LABEL_NAME", CultureInfo) + ":");
            AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

            
            // Name1 and Name2 each get their own left-aligned line. A null or empty name still
            // prints an all-space line, because AddLine receives the 44-character buffer.
            InsertAtLineIndex(aux.Name1);
            AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
            InsertAtLineIndex(aux.Name2);
            AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
            
            LineFeed();
            InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_HEADER_CUSTOMERCITY", CultureInfo) + ":");
            AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

            InsertAtLineIndex(aux.Stras);
            // Only the Stras line and the Pstlz plus Ort01 line pass through HandleQuotationMarks
            // before printing.
            AddLine(new PrintItem(StringUtil.HandleQuotationMarks(strBuffer.ToString()), DefaultFontSize));

            InsertAtLineIndex(aux.Pstlz + " " + aux.Ort01);
            AddLine(new PrintItem(StringUtil.HandleQuotationMarks(strBuffer.ToString()), DefaultFontSize));
            LineFeed();

            InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_HEADER_DATE", CultureInfo) + ":");
            // The date comes from the clock at rendering time, not from the delivery.
            string dateString = StringUtil.GetDateString(DateTime.Now);
            InsertAtLineIndex(lineEnd - dateString.Length, dateString);
            AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
        }

        protected void AddHeaderCostcenter()
        {
            InsertAtLineIndex(manager.GetString("COSTCENTER_ID", CultureInfo) + ":");
            // Cost centre header: the id and the name are right-aligned, each on its own line. A
            // null Costcenter throws, and FillWithContent logs the exception.
            InsertAtLineIndex(lineEnd - delivery.Costcenter.Id.Length, delivery.Costcenter.Id);
            AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

            InsertAtLineIndex(manager.GetString("COSTCENTER", CultureInfo) + ":");
            InsertAtLineIndex(lineEnd - delivery.Costcenter.Name.Length, delivery.Costcenter.Name);
            AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
        }

        protected void AddHeaderProductionOrder()
        {
            InsertAtLineIndex(manager.GetString("PRODUCTION_ORDER", CultureInfo) + ":");
            // A single line with the production order id right-aligned.
            InsertAtLineIndex(lineEnd - delivery.ProductionOrder.Id.Length, delivery.ProductionOrder.Id);
            AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
        }

        /// <summary>
        /// including some basic indentation rules a category body is build up line by line
        /// </summary>
        /// <param name="items">a list of delivery items under the category</param>
        private void AddCategory(List<DeliveryItem> items, string label, Hashtable quantityUnit)
        {
            // Item number of the last item whose block was printed. A later item with the same
            // number is skipped, which only catches repeats that follow each other directly.
            int hashvalue = 0;

            string itemNo;
            string matNo;
            string descText;
            string matNr;

            // The batch prefix is read without CultureInfo, unlike the other resource strings
            // here.
            string batchstring = manager.GetString("PRINT_CN");

            if (items != null)
            {
                LineFeed();
                foreach (string unit in quantityUnit.Keys)
                {
                    // Whole quantities drop their decimal part, so 12.00 prints as "12" while 2.5
                    // stays "2.5". One summary line is printed per unit key, in the form quantity,
                    // unit, label.
                    string number = Decimal.Truncate((Decimal)quantityUnit[unit]) == (Decimal)quantityUnit[unit] ? Decimal.Truncate((Decimal)quantityUnit[unit]).ToString() : ((Decimal)quantityUnit[unit]).ToString();
                    InsertAtLineIndex(number + " " + unit + " " + label);
                    AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
                }
                LineFeed();
            }

            // Each item yields a block: a row with item number, material and quantity, then a
            // description row, then batch or container rows.
            foreach (DeliveryItem item in items)
            {
                int itemHashvalue = 0;
                try
                {
                    // An item number that is not an integer leaves itemHashvalue at 0, and the
                    // check below then skips the item entirely. An item numbered "0" is skipped
                    // the same way.
                    itemHashvalue = int.Parse(item.ItemNumber);
                }
                catch
                {
                    log.Debug(this, $"[PrintLayout.AddCategory]item.PosNo {item.ItemNumber} not an integer");
                }

                if (itemHashvalue != 0)
                {
                    if (!item.IsTracked)
                    {
                        // Untracked items print only when their number differs from the last
                        // printed one and their delivered quantity is above zero.
                        if (itemHashvalue != hashvalue && item.QuantityDelivered > 0)
                        {
                            hashvalue = itemHashvalue;

                            itemNo = StringUtil.FillLeadingZeros(item.ItemNumber, 6);
                            // The formatted item number starts at column 0; the material follows
                            // at BodyRow2, column 7.
                            InsertAtLineIndex(itemNo);

                            matNr = item.MatNr;
                            if (matNr != null && !matNr.Equals(""))
                            {
                                matNo = matNr;
                                // The material starts at column 7. Text longer than 12 characters
                                // reaches column 19, where the quantity insert that follows
                                // overwrites it.
                                InsertAtLineIndex(BodyRow2, matNo);
                            }
                            else
                            {
                                matNo = manager.GetString("DELIVERY_NOTE_UNKNOWN", CultureInfo);
                                InsertAtLineIndex(BodyRow2, matNo);
                            }
                            // The quantity in parentheses is written last, so it replaces any long
                            // material text it overlaps.
                            InsertAtLineIndex(BodyRow3, "(" + item.QuantityDelivered.ToString() + ")");
                            AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

                            // AND NOW THE FOLLOWING ROWS......

                            descText = item.Product.GetProductDescription(CultureInfo.TwoLetterISOLanguageName).Description;
                            // The description row starts at column 7 and is trimmed with ".." at
                            // the line end.
                            InsertAtLineIndex(BodyRow2, descText);
                            AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

                            // Batch-valued untracked items list each untracked part with its batch
                            // number at column 21 and its own quantity at column 35.
                            if (item.Product.IsBatchOrSplitValuation)
                            {
                                foreach (IUntracked untracked in item.Untracked)
                                {
                                    InsertAtLineIndex(BodyRow4, batchstring + " " + untracked.BatchNumber);
                                    InsertAtLineIndex(BodyRow5, "(" + untracked.QuantityDelivered.ToString() + ")");
                                    AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
                                }
                            }
                        }
                    }
                    else
                    {
                        // Tracked items: containers are sorted into filled, printed normally, and
                        // reserved, printed under an accept-with-reservation heading.
                        List<IContainer> filled = new List<IContainer>();
                        List<IContainer> reserved = new List<IContainer>();

                        for (int i = 0; i < item.DeliveredContainerCount; i++)
                        {
                            IContainer container = item.GetDeliveredContainer(i);

                            // Only returns and claims can be reserved, and only while the user has
                            // DELIVER_NOTE_WITH_RESERV active. Every other container goes to
                            // filled.
                            if (item.IsAnyReturn || item.IsClaim)
                            {
                                if (session.User.ParameterActive("DELIVER_NOTE_WITH_RESERV"))
                                {
                                    bool b1 = session.BabelIsOnline;
                                    // b3 holds when online, or when offline and the container is
                                    // found locally by its barcode.
                                    bool b2 = (!b1 && (sessionService.GetOfflineContainer(container.Barcode) != null));
                                    bool b3 = (b1 || b2);

                                    // b7 holds for a stock delivery of either kind, for a
                                    // container with no lock number, or for lock type "01" with a
                                    // lock number equal to the ship-to party.
                                    bool b4 = (delivery.IsStock || delivery.IsStockCC);
                                    bool b5 = (String.IsNullOrEmpty(container.LockNumber));
                                    bool b6 = ((container.LockType == "01") && (container.LockNumber == delivery.ShipToParty));
                                    bool b7 = (b4 || b5 || b6);

                                    // Both must hold for filled. For example, offline with a
                                    // barcode that is not found locally makes b3 false and puts
                                    // the container into reserved.
                                    if (b3 && b7)
                                    {
                                        filled.Add(container);
                                    }
                                    else
                                    {
                                        reserved.Add(container);
                                    }
                                }
                                else
                                {
                                    filled.Add(container);
                                }
                            }
                            else
                            {
                                filled.Add(container);
                            }
                        }

                        // The block is printed once per item number, and only when the item has at
                        // least one container. An item with no containers leaves hashvalue
                        // unchanged. The parse cannot fail here, since a non-integer number gave
                        // itemHashvalue 0 above.
                        if (int.Parse(item.ItemNumber) != hashvalue)
                        {
                            if (filled != null)
                            {
                                if ((filled.Count > 0) || (reserved.Count > 0))
                                {
                                    hashvalue = int.Parse(item.ItemNumber);

                                    itemNo = StringUtil.FillLeadingZeros(hashvalue.ToString(), 6);
                                    InsertAtLineIndex(itemNo);

                                    string mnr;
                                    // Claims and returns show MatNr, and other items show the
                                    // product number. An empty value falls back to MatNr, and to
                                    // the unknown text when both are empty.
                                    if (item.IsClaim || item.IsReturn)
                                    {
                                        mnr = item.MatNr;
                                    }
                                    else
                                    {
                                        mnr = item.Product.ProductNumber;
                                    }

                                    if (string.IsNullOrEmpty(mnr))
                                    {
                                        mnr = item.MatNr;
                                    }

                                    if (mnr != null && !mnr.Equals(string.Empty))
                                    {
                                        matNo = mnr;
                                        InsertAtLineIndex(BodyRow2, matNo);
                                    }
                                    else
                                    {
                                        matNo = manager.GetString("DELIVERY_NOTE_UNKNOWN", CultureInfo);
                                        InsertAtLineIndex(BodyRow2, matNo);
                                    }

                                    // As above, the quantity overwrites material text that runs
                                    // past column 18.
                                    InsertAtLineIndex(BodyRow3, "(" + item.QuantityDelivered.ToString() + ")");
                                    AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

                                    // AND NOW THE FOLLOWING ROWS......

                                    descText = item.Product.GetProductDescription(CultureInfo.TwoLetterISOLanguageName).Description;
                                    InsertAtLineIndex(BodyRow2, descText);
                                    AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

                                    bool isFull;
                                    // One row per filled container, built by
                                    // PrintUtil.GetPrintLine and placed at column 7.
                                    for (int i = 0; i < filled.Count; i++)
                                    {
                                        matNo = null;
                                        isFull = filled[i].IsFull;
                                        if (!isFull)
                                        {
                                            matNo = filled[i].MatNrEmpty;
                                        }
                                        else
                                        {
                                            matNo = filled[i].MatNrFull;
                                        }

                                        InsertAtLineIndex(BodyRow2, Vallalor.Babel.Util.PrintUtil.GetPrintLine(filled[i]));
                                        AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

                                        IBatchable batchable = filled[i] as IBatchable;
                                        // A batch row is printed only for a full container that
                                        // implements IBatchable and has a non-empty batch number.
                                        if (batchable != null && !batchable.BatchNumber.Equals(string.Empty) && isFull)
                                        {
                                            InsertAtLineIndex(BodyRow4, batchstring + " " + batchable.BatchNumber);
                                            AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
                                        }
                                    }

                                    // Reserved containers follow the filled ones under their own
                                    // heading, with the same row and batch rules.
                                    if (reserved.Count > 0)
                                    {
                                        InsertAtLineIndex(BodyRow2, manager.GetString("DELIVERY_NOTE_ACCEPT_WITH_RESERVATION", CultureInfo));
                                        AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
                                        foreach (IContainer container in reserved)
                                        {
                                            matNo = null;
                                            bool ifull = container.IsFull;
                                            if (!ifull)
                                            {
                                                matNo = container.MatNrEmpty;
                                            }
                                            else
                                            {
                                                matNo = container.MatNrFull;
                                            }

                                            InsertAtLineIndex(BodyRow2, Vallalor.Babel.Util.PrintUtil.GetPrintLine(container));
                                            AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

                                            IBatchable batchable = container as IBatchable;
                                            if (batchable != null && !batchable.BatchNumber.Equals(string.Empty) && ifull)
                                            {
                                                InsertAtLineIndex(BodyRow4, batchstring + " " + batchable.BatchNumber);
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
        }

        protected void AddDelivered()
        {
            // Outbound items form the delivered section; GetQuantityUnit4Items supplies the
            // per-unit totals for the summary lines.
            List<DeliveryItem> deliveryItems = delivery.GetDeliveryItems(DeliveryItemType.Outbound);
            Hashtable quantityUnit = GetQuantityUnit4Items(deliveryItems);
            // The section is left out when there are no items or no units. Exceptions from
            // AddCategory are logged, and rendering continues.
            if (deliveryItems != null && quantityUnit.Count > 0)
            {
                try
                {
                    AddCategory(deliveryItems, manager.GetString("DELIVERY_NOTE_DELIVERED_LABEL", CultureInfo), quantityUnit);
                }
                catch (Exception ex)
                {
                    log.Error(this, "ignored exception", ex);
                }
            }
        }

        protected void AddServices()
        {
            List<DeliveryItem> deliveryItems = delivery.GetDeliveryItems(DeliveryItemType.Service);
            Hashtable quantityUnit = GetQuantityUnit4Items(deliveryItems);
            // The services section is skipped when there are no items or no units; its heading
            // follows a blank line.
            if (deliveryItems != null && quantityUnit.Count > 0)
            {
                LineFeed();
                InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_SERVICES_LABEL", CultureInfo));
                AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

                try
                {
                    foreach (DeliveryItem item in deliveryItems)
                    {
                        // The blank line comes before the number check, so an item numbered "0"
                        // still leaves an empty line but prints no rows.
                        LineFeed();
                        if (!item.ItemNumber.Equals("0"))
                        {
                            InsertAtLineIndex(lineStart, StringUtil.FillLeadingZeros(item.ItemNumber, 6));
                            InsertAtLineIndex(BodyRow2, item.MatNr);

                            InsertAtLineIndex(BodyRow3, "(" + item.QuantityDelivered.ToString() + ")");
                            AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));

                            // Service items take the description from the product in the culture's
                            // language; other items use the item's own ProductDescription.
                            if (item.IsService)
                            {
                                InsertAtLineIndex(BodyRow2, item.Product.GetProductDescription(CultureInfo.TwoLetterISOLanguageName).Description);
                            }
                            else
                            {
                                InsertAtLineIndex(BodyRow2, item.ProductDescription);
                            }

                            AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
                        }
                    }
                }
                catch (Exception ex)
                {
                    // One failing item ends the loop, so the service items after it are not
                    // printed.
                    log.Error(this, "ZebraCameo3PrintLayout - AddServices", ex);
                }
            }
        }

        protected void AddEmpties()
        {
            // Empties cover all return items and use the GM label when the delivery is a GM
            // delivery.
            List<DeliveryItem> deliveryItems = delivery.GetDeliveryItems(DeliveryItemType.AnyReturn);
            Hashtable quantityUnit = GetQuantityUnit4Items(deliveryItems);
            if (deliveryItems != null && quantityUnit.Count > 0)
            {
                try
                {
                    // Only NullReferenceException is handled below; other exceptions pass to the
                    // handler in FillWithContent.
                    AddCategory(deliveryItems, manager.GetString(delivery.IsGmDelivery ? "DELIVERY_NOTE_EMPTIES_LABEL_GM" : "DELIVERY_NOTE_EMPTIES_LABEL", CultureInfo), quantityUnit);
                }
                catch (NullReferenceException ex)
                {
                    log.Error(this, "ZebraCameo3PrintLayout - AddEmpties", ex);
                }
            }
        }

        protected void AddClaims()
        {
            List<DeliveryItem> deliveryItems = delivery.GetDeliveryItems(DeliveryItemType.Claim);
            Hashtable quantityUnit = GetQuantityUnit4Items(deliveryItems);
            if (deliveryItems != null && quantityUnit.Count > 0)
            {
                try
                {
                    // Same rules as AddEmpties, applied to claim items.
                    AddCategory(deliveryItems, manager.GetString(delivery.IsGmDelivery ? "DELIVERY_NOTE_CLAIMS_LABEL_GM" : "DELIVERY_NOTE_CLAIMS_LABEL", CultureInfo), quantityUnit);
                }
                catch (NullReferenceException ex)
                {
                    log.Error(this, "ZebraCameo3PrintLayout - AddClaims", ex);
                }
            }
        }

        protected void AddLegend()
        {
            try
            {
                // Five blank lines leave room for a signature above the line.
                for (int i = 0; i < LegendSpacerLength; i++)
                {
                    LineFeed();
                }

                string signature = manager.GetString("DELIVERY_NOTE_LEGEND_SIGNATURE", CultureInfo);
                string underscores = string.Empty;
                // Builds the 33-character signature line.
                for (int i = 0; i < 33; i++)
                {
                    underscores += "_";
                }

                // Centred on column 21: idx = 21 - 16 = 5, so the underscores fill columns 4 to
                // 36.
                InsertAtLineIndex(21 - (underscores.Length / 2), underscores);
                AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
                // The signature label is centred the same way; a 10-character label gets idx 16
                // and fills columns 15 to 24.
                InsertAtLineIndex(21 - (signature.Length / 2), signature);
                AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
                LineFeed();

                // Legend lines start at column 0 and are trimmed to the line width.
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

                InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_LEGEND_FENVOVAN", CultureInfo));
                AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
            }
            catch (NullReferenceException ex)
            {
                log.Error(this, "ZebraCameo3PrintLayout - AddLegend", ex);
            }
        }

        private void Flush()
        {
            // Creates a fresh buffer of lineLength spaces. The splice in InsertAtLineIndex reads
            // up to index 43, so it needs this full width.
            strBuffer = new StringBuilder(lineLength);
            for (int i = 0; i < lineLength; i++)
            {
                strBuffer.Append(" ");
            }
        }
        
        public override void AddLine(IPrintItem item)
        {
            // Lines are passed on only when their text is non-empty. Because the buffer is always
            // 44 characters, blank rows still get through.
            if (item != null && item.Text.Length > 0)
            {
                base.AddLine(item);
            }
            // The buffer is reset after every call, so each line starts from spaces.
            Flush();
        }

        protected override void LineFeed()
        {
            // Resets the buffer so that a partly built line is discarded.
            base.LineFeed();
            Flush();
        }
    }
}
