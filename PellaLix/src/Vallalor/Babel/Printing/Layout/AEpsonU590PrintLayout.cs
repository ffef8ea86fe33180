/*
 * Builds a delivery note as a list of fixed-width text lines, 66 characters wide. FillWithContent
 * picks a header by delivery type. It then adds tables for delivered goods, services, returns and
 * claims plus a signature legend, or a calling card when the delivery has a rejection, and finally
 * splits the result into pages. Every row is assembled in the shared strBuffer: Flush fills it
 * with spaces, InsertAtLineIndex overlays text at a column, and JumpToPos and AddTab pad it. The
 * overridden AddLine commits the buffer as a print item and empties it. So a table row needs Flush
 * before its overlays and AddLine after them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Vallalor.Babel.BO;
using Vallalor.Babel.Config;
using Vallalor.Babel.Util;
using Vallalor.Babel.Interface;

using PellaLix.Session;
using PellaLix.Session.Service;
using Vallalor.Babel.Printing.Printer;

namespace Vallalor.Babel.Printing.Layout;

public abstract class AEpsonU590PrintLayout : ADeliveryPrintLayout
{
    /// <summary>
    /// Table columns: the code goes at column 0, the description at 15 and the quantity near 61.
    /// Text may run up to lineEnd on a line of lineLength characters.
    /// </summary>
    protected const int tableColGaz = 0;
    protected const int tableColCapacity = 6;
    /// <summary>
    /// Quantity column. InsertAtLineIndex needs idx + length &lt;= lineEnd, so a quantity printed
    /// here from this column can be at most 4 characters (61 + 4 = 65); a longer one starts further left.
    /// </summary>
    protected int tableColQuantity = 61;
    /// <summary>
    /// Column where AddPagenumAndDate starts the date on the page line.
    /// </summary>
    protected int tableColDate = 54;
    protected const int tableColDescription = 15;
    /// <summary>
    /// Right limit for text: InsertAtLineIndex rejects text that would end past it, the legend's
    /// right-hand text is aligned to end here, and the separation line has lineEnd - 1 underscores.
    /// </summary>
    protected int lineEnd = 65;
    /// <summary>
    /// AddTab pads the buffer to the next multiple of this width.
    /// </summary>
    protected const int tabLength = 4;
    /// <summary>
    /// When true, pages are neither numbered nor filled to their end; see AddPageInformation and
    /// CheckAndFillSpace.
    /// </summary>
    protected bool continuousPaper = false;

    #region constructors
    public AEpsonU590PrintLayout(ISession session, IBabelSessionService sessionService, IBabelResourceManager manager, IBabelConfig babelConfig, IHardwareType hardwareType, IPrinter printer, Vallalor.Babel.ILoggingService log)
        : base(session, sessionService, manager, babelConfig, hardwareType, printer, log)
    {
        // Flush fills the buffer to this width, and the substrings in InsertAtLineIndex rely on a
        // buffer at least this long.
        lineLength = 66;
    }
    #endregion

    #region IPrintLayout implementation
    public override void FillWithContent(IPrintableContent content)
    {
        // Clears lines from any earlier fill, so one layout object can be filled again.
        RemoveContent();
        SetCountry();

        // The "as" cast yields null for content that is not a Delivery, and that case ends in the
        // ArgumentException below.
        this.delivery = content as Vallalor.Babel.BO.Delivery;
        if (this.delivery == null)
        {
            throw new ArgumentException("delivery cannot be null");
        }
        this.number = delivery.CreationNumber;

        // Each section has its own try/catch: a failing section is logged and skipped, the later
        // sections are still added, and the note prints with that section missing or partly
        // written.
        try
        {
            // "05" gets the cost-center header and "08" the production-order header; every other
            // type gets the customer header.
            switch (delivery.DeliveryType)
            {
                case "05":
                    this.AddHeaderCostCenter();
                    break;

                case "08":
                    this.AddHeaderProductionOrder();
                    break;
                default:
                    this.AddHeader();
                    break;
            }
        }
        catch (Exception e)
        {
            log.Error(this, "PrintLayout.AddHeader:", e, "FillWithContent", 70);
        }

        // delivery items
        if (delivery.Rejection == null)
        {
            // The order of these calls is the order of the sections on paper.
            try
            {
                this.AddDelivered();
            }
            catch (Exception e)
            {
                log.Error(this, "PrintLayout.AddDelivered:", e, "FillWithContent", 81);
            }
            try
            {
                this.AddServices();
            }
            catch (Exception e)
            {
                log.Error(this, "PrintLayout.AddServices:", e, "FillWithContent", 89);
            }
            try
            {
                this.AddReturns();
            }
            catch (Exception e)
            {
                log.Error(this, "PrintLayout.AddEmpties:", e, "FillWithContent", 97);
            }
            try
            {
                this.AddClaims();
            }
            catch (Exception e)
            {
                log.Error(this, "PrintLayout.AddClaims:", e, "FillWithContent", 105);
            }

            try
            {
                this.AddLegend(true);
            }
            catch (Exception e)
            {
                log.Error(this, "PrintLayout.AddLegend:", e, "FillWithContent", 113);
            }
        }
        else
        {
            try
            {
                // A delivery with a rejection gets only the calling card instead of the item
                // tables and the legend.
                this.AddCallingCard();
            }
            catch (Exception e)
            {
                log.Error(this, "PrintLayout.AddCallingCard:", e, "FillWithContent", 124);
            }
        }

        // Must run last, because it walks all lines already added to place the page breaks.
        AddPageInformation(DeliveryDate);
    }
    #endregion

    #region protected methods
    /// <summary>
    /// Appends a localized page label and number (omitted on continuous paper), pads to
    /// tableColDate and appends the date. For example, a label "Page 2" (6 characters) gets 48
    /// spaces so the date starts at column 54. It appends to whatever strBuffer already holds, so
    /// callers start it on an empty buffer.
    /// </summary>
    protected void AddPagenumAndDate(int pageNum, string delDate)
    {
        // Null becomes empty so the append below works.
        if (delDate == null)
        {
            delDate = string.Empty;
        }

        StringBuilder buffer = new StringBuilder();
        if (!continuousPaper)
        {
            buffer.Append(manager.GetString("DELIVERY_NOTE_LEGEND_PAGE", CultureInfo));
            buffer.Append(" ");
            buffer.Append(pageNum.ToString());
            strBuffer.Append(buffer.ToString());
        }
        JumpToPos(tableColDate);
        strBuffer.Append(delDate.ToString());
        this.AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
    }

    /// <summary>
    /// On paged paper, snapshots all lines, clears the list and re-adds them one by one. Whenever
    /// Count reaches a multiple of linesPerPage and lines remain, it inserts a page-number line and
    /// the mini header, and those lines count toward the new page. With linesPerPage 60 and 100
    /// lines, for example, they go in after the 60th line. The modulo needs linesPerPage to be
    /// non-zero. Re-adding goes through the overridden AddLine, so items with empty text are
    /// dropped.
    /// </summary>
    protected void AddPageInformation(string delDate)
    {
        if (!continuousPaper)
        {
            IPrintItem[] itemArray = this.ToArray();
            RemoveContent();
            // Starts at 1 because the header already printed the page-1 line.
            int pageCount = 1;
            for (int j = 0; j < itemArray.Length; j++)
            {
                AddLine(itemArray[j]);

                if ((this.Count % this.linesPerPage == 0) && (j + 1 < itemArray.Length))
                {
                    this.AddPagenumAndDate(++pageCount, delDate);
                    this.AddMiniHeaderLine();
                }
            }
        }
        else
        {
            // Continuous paper gets no page splitting, only linefeedsAtEnd blank lines at the end.
            if (linefeedsAtEnd > 0)
            {
                for (int j = 0; j < linefeedsAtEnd; j++)
                {
                    LineFeed();
                }
            }
        }
    }

    /// <summary>
    /// Repeats the delivery number and the customer name at the top of each continuation page, then
    /// a separation line; AddTab aligns the parts to multiples of tabLength.
    /// </summary>
    protected void AddMiniHeaderLine()
    {
        strBuffer.Append(manager.GetString("DELIVERY_NOTE_HEADER_DELIVERYNUMBER", CultureInfo));
        AddTab();
        strBuffer.Append(StringUtil.CutLeadingZeros(delivery.CreationNumber));
        AddTabs(2);
        CustomerContact customer = delivery.ShipToCustomerContact;
        if (customer != null)
        {
            strBuffer.Append(manager.GetString("DELIVERY_NOTE_HEADER_CUSTOMERNAME", CultureInfo));
            strBuffer.Append(":");
            AddTab();
            strBuffer.Append(customer.Name1);
            this.AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
            AddSeparationLine();
        }
    }

    /// <summary>
    /// Always appends at least one space. A buffer of 10 characters gets 2 spaces (to 12); a buffer
    /// of 12 gets 4 (to 16).
    /// </summary>
    protected void AddTab()
    {
        int count = strBuffer.ToString().Length % tabLength;
        int fillup = tabLength - count;
        for (int i = 0; i < fillup; i++)
        {
            strBuffer.Append(" ");
        }
    }

    protected void AddTabs(int amount)
    {
        for (int i = 0; i < amount; i++)
        {
            AddTab();
        }
    }

    /// <summary>
    /// The committed line has lineEnd - 1 (64) underscores; because AddLine resets strBuffer, any
    /// uncommitted text in it is lost.
    /// </summary>
    protected void AddSeparationLine()
    {
        StringBuilder buffer = new StringBuilder(lineEnd);
        for (int i = 0; i < lineEnd - 1; i++)
        {
            buffer.Append('_');
        }
        this.AddLine(new PrintItem(buffer.ToString(), DefaultFontSize));
    }

    /// <summary>
    /// With replaceIllegal set, a non-empty item is rebuilt with ReplaceIllegalCharacters applied
    /// to its text, keeping its font. Null or empty items go straight to the override, which drops
    /// them.
    /// </summary>
    protected void AddLine(PrintItem item, bool replaceIllegal)
    {
        if (replaceIllegal)
        {
            if ((item != null) && (item.Text.Length > 0))
            {
                string text = ReplaceIllegalCharacters(item.Text);
                this.AddLine(new PrintItem(text, item.FontType));
                return;
            }
        }

        this.AddLine(item);
    }
    #endregion

    #region method overrides
    /// <summary>
    /// Only items with non-empty text are stored, but the buffer is reset in every case, so the
    /// next line always starts fresh. LineFeed in the base class also lands here through virtual
    /// dispatch.
    /// </summary>
    public override void AddLine(IPrintItem item)
    {
        if ((item != null) && (item.Text.Length > 0))
        {
            base.Add(item);
        }
        strBuffer = new StringBuilder();
    }

    /// <summary>
    /// Outbound items form the "BOTTLES" table; SortAndBuildTable turns the snippet into resource
    /// keys.
    /// </summary>
    protected virtual void AddDelivered()
    {
        List<DeliveryItem> items = delivery.GetDeliveryItems(DeliveryItemType.Outbound);
        if (items.Count > 0)
        {
            SortAndBuildTable(items, "BOTTLES");
        }
    }

    protected virtual void AddReturns()
    {
        List<DeliveryItem> items = delivery.GetDeliveryItems(DeliveryItemType.AnyReturn);
        if (items.Count > 0)
        {
            // The snippet forms keys such as "DELIVERY_NOTE_DELIVERY_RETURNS_EMPTY_MESSER" for
            // deliveries where IsGmDelivery is set, and "DELIVERY_NOTE_DELIVERY_RETURNS_MESSER"
            // otherwise.
            SortAndBuildTable(items, delivery.IsGmDelivery ? "RETURNS_EMPTY" : "RETURNS");
        }
    }

    protected void AddClaims()
    {
        List<DeliveryItem> items = delivery.GetDeliveryItems(DeliveryItemType.Claim);
        if (items.Count > 0)
        {
            // Claims on deliveries where IsGmDelivery is set use the "RETURNS_FULL" keys.
            SortAndBuildTable(items, delivery.IsGmDelivery ? "RETURNS_FULL" : "CLAIMS");
        }
    }
    protected void AddServices()
    {
        List<DeliveryItem> items = delivery.GetDeliveryItems(DeliveryItemType.Service);
        if (items.Count > 0)
        {
            SortAndBuildTable(items, "SERVICES");
        }
    }
    #endregion

    #region virtual methods
    /// <summary>
    /// LineFeed leaves a blank line and Flush starts a blank 66-character row. The client text goes
    /// at column 0 and the Messer text is right-aligned to end at lineEnd; for example, a
    /// 20-character message starts at 45. A missing resource string is logged at debug level and
    /// its side stays blank.
    /// </summary>
    protected virtual void AddLegend(bool printClientSignature)
    {
        this.LineFeed();
        this.Flush();

        string clientMessage = manager.GetString("DELIVERY_NOTE_LEGEND_SIGNATURE_CLIENT", CultureInfo);
        string messerMessage = manager.GetString("DELIVERY_NOTE_LEGEND_SIGNATURE_MESSER", CultureInfo);
        if (clientMessage == null)
        {
            log.Debug(this, "[Be.PrintLayout.AddLegend] Client signature message is null");
        }
        else
        {
            InsertAtLineIndex(0, clientMessage);
        }
        if (messerMessage == null)
        {
            log.Debug(this, "[Be.PrintLayout.addLegend] Messer signature message is null");
        }
        else
        {
            InsertAtLineIndex(this.lineEnd - messerMessage.Length, messerMessage);
        }
        this.AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
    }

    /// <summary>
    /// Prints the page-1 line and a separation line, then label/value rows with each value padded
    /// to column 19 by JumpToPos. A label of 19 or more characters is followed directly by its
    /// value. The delivery-number row appears for deliveries that are not new, for blank vouchers,
    /// and for any delivery that has a creation number. The customer block needs a ship-to contact.
    /// </summary>
    protected virtual void AddHeader()
    {
        AddPagenumAndDate(1, DeliveryDate);
        AddSeparationLine();

        log.Debug(this, String.Format("[EpsonU590PrintLayout] {0} = {1}"
                                      , manager.GetString("DELIVERY_NOTE_HEADER_DELIVERYNUMBER", CultureInfo)
                                      , delivery.Number));
        StringUtil.CutLeadingZeros(delivery.SoldToParty);
        if (!(delivery.IsNew) || delivery.IsBlankVoucher || (!delivery.CreationNumber.Equals(string.Empty)))
        {
            strBuffer.Append(manager.GetString("DELIVERY_NOTE_HEADER_DELIVERYNUMBER", CultureInfo));
            JumpToPos(19);
            strBuffer.Append(StringUtil.CutLeadingZeros(delivery.CreationNumber));
            this.AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
        }

        CustomerContact customer = delivery.ShipToCustomerContact;
        if (customer != null)
        {
            strBuffer.Append(manager.GetString("DELIVERY_NOTE_HEADER_CUSTOMERNUMBER", CultureInfo));
            JumpToPos(19);
            strBuffer.Append(StringUtil.CutLeadingZeros(customer.KunNr2));
            strBuffer.Append(" ");
            this.AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);

            strBuffer.Append(manager.GetString("DELIVERY_NOTE_HEADER_CUSTOMERNAME", CultureInfo));
            JumpToPos(19);
            strBuffer.Append(customer.Name1);
            this.AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
            // Continuation rows start with 19 spaces so they align under the name; an empty field
            // still yields a row of spaces, which counts as non-empty text and is kept.
            JumpToPos(19);
            strBuffer.Append(customer.Name2);
            this.AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
            JumpToPos(19);
            strBuffer.Append(customer.Stras);
            this.AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
            JumpToPos(19);
            strBuffer.Append(customer.Pstlz + " " + customer.Ort01);
            this.AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
        }

        if (!delivery.CustomerOrderNumber.Equals(string.Empty))
        {
            strBuffer.Append(manager.GetString("CUSTOMER_ORDER_NUMBER", CultureInfo));
            JumpToPos(19);
            strBuffer.Append(delivery.CustomerOrderNumber);
            this.AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
        }
        if (!delivery.CustomerOrderDate.Equals(string.Empty))
        {
            strBuffer.Append(manager.GetString("CUSTOMER_ORDER_DATE", CultureInfo));
            JumpToPos(19);
            // A date that fails to convert is swallowed, leaving a row with only the label.
            try
            {
                strBuffer.Append(StringUtil.ConvertDate(delivery.CustomerOrderDate));
            }
            catch
            {
            }
            this.AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
        }
        // The plant name and phone come from the session, not from the delivery.
        strBuffer.Append(manager.GetString("DELIVERY_NOTE_LEGEND_PLANT", CultureInfo));
        JumpToPos(19);
        strBuffer.Append(session.Plant.Name1);
        this.AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);

        if (!session.Plant.TelephoneNumber.Equals(string.Empty))
        {
            strBuffer.Append(manager.GetString("DELIVERY_NOTE_PHONE_NUMBER", CultureInfo));
            JumpToPos(19);
            strBuffer.Append(session.Plant.TelephoneNumber);
            this.AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
        }
        AddSeparationLine();
    }

    /// <summary>
    /// Header for delivery type "05": page line, cost-center id and name at column 19, then
    /// separation lines around them.
    /// </summary>
    protected void AddHeaderCostCenter()
    {

        AddPagenumAndDate(1, this.DeliveryDate);
        AddSeparationLine();

        strBuffer.Append(manager.GetString("COSTCENTER_ID", CultureInfo));
        JumpToPos(19);
        strBuffer.Append(delivery.Costcenter.Id);
        this.AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);

        strBuffer.Append(manager.GetString("COSTCENTER", CultureInfo));
        JumpToPos(19);
        strBuffer.Append(delivery.Costcenter.Name);
        this.AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);

        AddSeparationLine();
    }

    /// <summary>
    /// Header for delivery type "08": page line, the production order id at column 19, then a
    /// separation line.
    /// </summary>
    protected void AddHeaderProductionOrder()
    {

        AddPagenumAndDate(1, this.DeliveryDate);
        AddSeparationLine();

        strBuffer.Append(manager.GetString("PRODUCTION_ORDER", CultureInfo));
        JumpToPos(19);
        strBuffer.Append(delivery.ProductionOrder.Id);
        this.AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);

        AddSeparationLine();

    }
    #endregion

    #region protected methods
    /// <summary>
    /// Replaces the buffer with lineLength spaces, giving InsertAtLineIndex a fixed-width line to
    /// overlay; each new table row starts with this call.
    /// </summary>
    protected void Flush()
    {
        strBuffer = new StringBuilder(lineLength);
        for (int i = 0; i < lineLength; i++)
        {
            strBuffer.Append(" ");
        }
    }



    /// <summary>
    /// Overlays str into the current line by splicing the buffer around idx. The guard requires
    /// non-empty text, idx &gt;= 0 and idx + length &lt;= lineEnd; text failing it is silently left
    /// out. For example, a quantity caption longer than 4 characters is not printed at column 61.
    /// The substring calls need a buffer of at least lineLength characters, as Flush leaves it.
    /// </summary>
    protected void InsertAtLineIndex(int idx, string str)
    {
        string left = null;
        string right = null;
        string whole = null;

        try
        {
            if ((str != null) && (idx >= 0) && (idx + str.Length <= lineEnd) && (str.Length > 0))
            {
                whole = strBuffer.ToString();

                if (idx > 0)
                {
                    left = whole.Substring(0, idx - 1);
                    right = whole.Substring(idx, lineLength - idx);

                    strBuffer = new StringBuilder(left);
                    strBuffer.Append(str);
                    strBuffer.Append(right);
                }
                else
                {
                    right = whole.Substring(str.Length - 1, lineLength - str.Length - 1);

                    strBuffer = new StringBuilder(str);
                    strBuffer.Append(right);
                }
            }
            // Runs whether or not str was inserted, keeping each row at lineEnd + 1 (66)
            // characters.
            strBuffer.Length = lineEnd + 1;
        }
        catch (IndexOutOfRangeException ex)
        {
            log.Error(this, ex.Message, ex, "InsertAtLineIndex", 543);
        }

    }

    /// <summary>
    /// Keeps items with a non-zero delivered quantity, plus items that are neither outbound nor
    /// returns even at zero quantity. Items for customer-owned containers go to the client table
    /// and the rest to the Messer table, printed in that order, each with its own "_MESSER" or
    /// "_CLIENT" title key. A null list prints nothing.
    /// </summary>
    protected void SortAndBuildTable(List<DeliveryItem> items, string languageKeySnippet)
    {
        if (items == null)
        {
            return;
        }
        List<DeliveryItem> messerList = new List<DeliveryItem>();
        List<DeliveryItem> clientList = new List<DeliveryItem>();

        foreach (DeliveryItem item in items)
        {
            if (!item.QuantityDelivered.Equals(decimal.Zero) || ((!item.IsOutbound) && (!item.IsReturn)))
            {
                if (item.IsForCustomerOwnedContainers)
                {
                    clientList.Add(item);
                }
                else
                {
                    messerList.Add(item);
                }
            }
        }

        if (messerList.Count > 0)
        {
            // Reserves room for the items plus four lines of table header; batch rows, barcode
            // rows and the totals line are not counted.
            CheckAndFillSpace(messerList.Count + 4);
            this.CreateTableHeader(manager.GetString("DELIVERY_NOTE_DELIVERY_" + languageKeySnippet + "_MESSER", CultureInfo));
            // The first item row is overlaid onto this blank line.
            this.Flush();
            this.FillCategoryTable(messerList);
        }

        if (clientList.Count > 0)
        {
            CheckAndFillSpace(clientList.Count + 4);
            this.CreateTableHeader(manager.GetString("DELIVERY_NOTE_DELIVERY_" + languageKeySnippet + "_CLIENT", CultureInfo));
            this.Flush();
            this.FillCategoryTable(clientList);
        }
    }

    /// <summary>
    /// Writes one row per item: code at column 0, description at 15, quantity at the right edge.
    /// Batch-managed products instead get one row per batch, and barcode rows follow when enabled.
    /// A totals line for cylinders and other goods comes last unless the last item is a service.
    /// Expects a freshly flushed buffer.
    /// </summary>
    protected virtual void FillCategoryTable(List<DeliveryItem> items)
    {
        Product product = null;
        DeliveryItem lastDeliveryItem = null;

        if (items.Count == 0)
        {
            return;
        }

        int bottles = 0;
        int others = 0;

        foreach (DeliveryItem item in items)
        {
            // Fresh per item, so batches never merge across items.
            Hashtable batchHT = new Hashtable();
            product = item.Product;
            //
            // beginning of table row:
            // first column service: product number, otherwise material number
            // second column: product description
            //
            if (item.IsService)
            {
                InsertAtLineIndex(0, product.ProductNumber);
                InsertAtLineIndex(tableColDescription, product.GetProductDescription(CultureInfo.TwoLetterISOLanguageName).Description);
            }
            else
            {
                InsertAtLineIndex(0, item.MatNr);
                InsertAtLineIndex(tableColDescription, item.ProductDescription);
            }
            // decide about quantity splitting by batch
            if (product.IsBatchOrSplitValuation)
            {
                // The item row is committed without a quantity; the quantities follow on one row
                // per batch.
                AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
                Flush();

                // fill the table with the list of batches to the specific quantities
                foreach (IContainer container in item.DeliveredContainer)
                {
                    // Containers that are not IBatchable are left out of the batch rows.
                    IBatchable batchable = container as IBatchable;
                    if (batchable != null)
                    {
                        if (!batchHT.ContainsKey(batchable.BatchNumber))
                        {
                            batchHT.Add(batchable.BatchNumber, new List<IContainer>());
                        }
                        ((List<IContainer>)batchHT[batchable.BatchNumber]).Add(container);
                    }
                }
                foreach (IUntracked untracked in item.Untracked)
                {
                    // Hashtable.Add throws ArgumentException on an existing key. If an untracked
                    // batch number is already in the table, the exception leaves this method and
                    // FillWithContent logs it, ending the section.
                    batchHT.Add(untracked.BatchNumber, untracked.QuantityDelivered);
                }

                // now fill the table with the collected values
                foreach (Object key in batchHT.Keys)
                {
                    // Hashtable does not keep insertion order, so batch rows can print in any
                    // order. For tracked items the amount is the number of containers in the
                    // batch; otherwise it is the stored quantity.
                    List<IContainer> list = new List<IContainer>();
                    decimal amount = default(decimal);
                    string batchNo = key as string;
                    if (item.IsTracked)
                    {
                        list = batchHT[key] as List<IContainer>;
                        amount = list.Count;
                    }
                    else
                    {
                        amount = (decimal)batchHT[key];
                    }
                    // Batches with zero or negative amounts get no row.
                    if (amount > decimal.Zero)
                    {
                        InsertAtLineIndex(tableColDescription, GetBatchTerm(product, "BATCH") + " " + batchNo);
                        InsertAtLineIndex(Math.Min(tableColQuantity, lineEnd - amount.ToString().Length), amount.ToString());
                        AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
                        Flush();
                        if (PrintBarcodes || PrintContainerNumbers)
                        {
                            // Reservation grouping applies only to claims and returns, and only
                            // when the user has the "DELIVER_NOTE_WITH_RESERV" parameter active.
                            AddBarcodes(list, (item.IsClaim || item.IsAnyReturn) && session.User.ParameterActive("DELIVER_NOTE_WITH_RESERV"));
                        }
                    }
                }
            }
            else
            {
                //
                // last column item.Quantitydelivered
                // 
                string quantity = item.QuantityDelivered.ToString();
                // Right-aligns when needed: "12" starts at column 61, while "123456" starts at 65
                // - 6 = 59.
                InsertAtLineIndex(Math.Min(tableColQuantity, lineEnd - quantity.Length), quantity);
                AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
                Flush();
                // attach barcodes from the deliveries item delivered containers list
                if (PrintBarcodes || PrintContainerNumbers)
                {
                    AddBarcodes(item.DeliveredContainer, (item.IsClaim || item.IsAnyReturn) && session.User.ParameterActive("DELIVER_NOTE_WITH_RESERV"));
                }
            }
            // Services are left out of the totals; the (int) cast drops fractions, so 2.5 counts
            // as 2.
            if (!item.IsService)
            {
                if ((product != null) && (product.IsCylinder))
                {
                    bottles += (int)item.QuantityDelivered;
                }
                else
                {
                    others += (int)item.QuantityDelivered;
                }
            }

            lastDeliveryItem = item;
        }
        // The list is non-empty, so lastDeliveryItem is set here; a table whose last item is a
        // service gets no totals line.
        if (lastDeliveryItem.IsService)
        {
            return;
        }
        LineFeed();
        // LineFeed left the buffer empty, so this tab indents the totals by 4 spaces.
        AddTab();
        strBuffer.Append((bottles).ToString() + " ");
        strBuffer.Append(manager.GetString("DELIVERY_NOTE_OVERALL_CYLINDERS", CultureInfo));
        AddTabs(2);
        strBuffer.Append((others).ToString() + " ");
        strBuffer.Append(manager.GetString("DELIVERY_NOTE_OVERALL_OTHER", CultureInfo));
        AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
        Flush();
    }


    /// <summary>
    /// On paged paper, if the current page cannot hold the block plus 4 more lines, it adds blank
    /// lines up to the page end. For example, with linesPerPage 60 and Count 130, 10 lines are
    /// used; a block of 50 gives 10 + 4 + 50 = 64 &gt; 60, so 50 line feeds are added.
    /// </summary>
    protected void CheckAndFillSpace(int linesToAdd)
    {
        if (!continuousPaper)
        {
            var currentPageLines = this.Count % this.linesPerPage;
            if (currentPageLines + 4 + linesToAdd > linesPerPage)
            {
                int linefeedsToAdd = linesPerPage - currentPageLines;
                for (int i = 0; i < linefeedsToAdd; i++)
                {
                    LineFeed();
                }
            }
        }
    }

    /// <summary>
    /// Adds a blank line and a centered title, with Flush before each row. A 20-character title
    /// starts at (66 - 20) / 2 = 23. Then come a caption row and a separation line.
    /// </summary>
    protected void CreateTableHeader(string label)
    {
        LineFeed();
        Flush();
        int idx = ((lineLength - label.Length) / 2);
        InsertAtLineIndex(idx, label);
        AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);

        Flush();
        InsertAtLineIndex(0, manager.GetString("DELIVERY_NOTE_TABLE_GAS", CultureInfo));
        InsertAtLineIndex(tableColDescription, manager.GetString("DELIVERY_NOTE_TABLE_DESCRIPTION", CultureInfo));
        InsertAtLineIndex(tableColQuantity, manager.GetString("DELIVERY_NOTE_TABLE_QUANTITY", CultureInfo));
        AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);

        AddSeparationLine();
    }

    /// <summary>
    /// Returns false and appends nothing when the buffer already reaches the position, so the next
    /// text follows directly. For example, "Customer" (8 characters) gets 11 spaces to reach column
    /// 19.
    /// </summary>
    protected bool JumpToPos(int position)
    {
        int whitespaces = strBuffer.ToString().Length;
        if (whitespaces < position)
        {
            int amount = position - whitespaces;
            for (int i = 0; i < amount; i++)
            {
                strBuffer.Append(" ");
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Prints the plain containers first, then those returned under reservation after a localized
    /// label. When both PrintBarcodes and PrintContainerNumbers are set, barcodes win. Rows are
    /// wrapped to 61 - 15 = 46 characters and start at tableColDescription.
    /// </summary>
    protected void AddBarcodes(List<IContainer> containers, bool withReservation)
    {
        List<IContainer> conts1 = new List<IContainer>();
        List<IContainer> conts2 = new List<IContainer>();
        string allBarcodes;

        if (withReservation)
        {
            foreach (IContainer container in containers)
            {
                if (ContainerReturnedUnderReservation(container))
                {
                    conts2.Add(container);
                }
                else
                {
                    conts1.Add(container);
                }
            }
        }
        else
        {
            // Without reservation handling, conts2 stays empty, so only the first block prints.
            conts1 = containers;
        }

        //Container without reservation
        allBarcodes = PrintBarcodes ? StringUtil.CreateBarcodeList(conts1, false) : StringUtil.CreateContainerNumberList(conts1, false);
        if (!allBarcodes.Equals(string.Empty))
        {
            List<string> barcodeRows = CutString2Length(allBarcodes, this.tableColQuantity - tableColDescription);
            foreach (string row in barcodeRows)
            {
                InsertAtLineIndex(tableColDescription, row);
                AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
                Flush();
            }
        }

        //Container with reservation
        allBarcodes = PrintBarcodes ? StringUtil.CreateBarcodeList(conts2, false) : StringUtil.CreateContainerNumberList(conts2, false);
        if (!allBarcodes.Equals(string.Empty))
        {
            allBarcodes = manager.GetString("DELIVERY_NOTE_ACCEPT_WITH_RESERVATION", CultureInfo) + " " + allBarcodes;
            List<string> barcodeRows = CutString2Length(allBarcodes, this.tableColQuantity - tableColDescription);
            foreach (string row in barcodeRows)
            {
                InsertAtLineIndex(tableColDescription, row);
                AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
                Flush();
            }
        }
    }

    /// <summary>
    /// Greedy word wrap on single spaces; every word is preceded by a space, so each row starts
    /// with one. A row stays within length unless it holds a single word that is longer on its own.
    /// For example, with length 10, "AB CDE FGHIJ" becomes " AB CDE" and " FGHIJ".
    /// </summary>
    protected override List<string> CutString2Length(string text, int length)
    {
        List<string> retVal = new List<string>();

        string[] words = text.Split(new char[] { ' ' });
        string line = string.Empty;
        for (int i = 0; i < words.Length; i++)
        {
            string line2 = line + " " + words[i];
            if (line2.Length <= length)
            {
                line = line2;
            }
            else
            {
                retVal.Add(line);
                line = " " + words[i];
            }
        }
        if (!line.Equals(string.Empty))
        {
            retVal.Add(line);
        }

        return retVal;
    }
    #endregion

    #region properties
    /// <summary>
    /// Write-only; true turns off page numbers, page filling and page splitting, and adds
    /// linefeedsAtEnd blank lines at the end instead.
    /// </summary>
    public bool ContinuousPaper
    {
        set
        {
            continuousPaper = value;
        }
    }
    #endregion

    #region virtual properties
    /// <summary>
    /// Formats DateTime.Now anew on each read; subclasses can override it to print another date.
    /// </summary>
    protected virtual string DeliveryDate
    {
        get
        {
            return StringUtil.GetDateString(DateTime.Now);
        }
    }
    #endregion

}
