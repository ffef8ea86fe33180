/*
 * Builds a German delivery note for a CPCL printer from a Delivery. FillWithContent resets the
 * page state and adds, in order: the logo and barcode, a header chosen by delivery type, either
 * the item tables by category or a calling card when the delivery has a rejection, then free text,
 * the e-signature and signature lines. Every AddLine call adds that line's height to lineCount.
 * When lineCount reaches linesPerPage, CheckLineCount opens a new page through AddPageNumbering.
 * That adds a cut mark, a continuation barcode and a numbered header. Page-number texts are
 * written only at the end by CompletePageNumbering, once the total page count is known, and
 * CompletePage then pads the last page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using PellaLix.Session;
using PellaLix.Session.Service;
using Vallalor.Babel.BO;
using Vallalor.Babel.Config;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Printing.ESign;
using Vallalor.Babel.Printing.Printer;
using Vallalor.Babel.Printing.Printer.Type;
using Vallalor.Babel.Util;

namespace Vallalor.Babel.Printing.Layout
{
    /// <summary>
    /// Delivery Note Print Layout, German version
    /// </summary>
    public class CpclPrintLayoutDe : ACpclPrintLayout
    {
        /// <summary>
        /// Number of linefeeds to append after the visible printed content
        /// </summary>
        private const int linefeedCustomer = 3;

        #region BarcodeLayout
        /// <summary>
        /// Height given to the delivery-number barcode item on the first page and on continuation
        /// pages.
        /// </summary>
        private const int barcodeHeight = 80;

        /// <summary>
        /// Vertical offset of the first-page barcode. It is also added to lineCount in full, so the
        /// first page starts with this much space already used even when no barcode is printed.
        /// </summary>
        private const int barcode_vOffset = 168;

        /// <summary>
        /// Smaller vertical offset for the barcode repeated at the top of each continuation page,
        /// added to lineCount when that barcode is printed.
        /// </summary>
        private const int barcode_vOffsetContinued = 113;

        /// <summary>
        /// maximum length of a line of barcodes
        /// </summary>
        private const int barcodeLineLength = 42;
        #endregion

        #region TabulatorLayout
        /// <summary>
        /// Character columns at which text starts: header values at 24, descriptions and summaries
        /// at 11, batch lines at 11 and barcode lines at 13.
        /// </summary>
        private const int tabHeader = 24, tabDescription = 11, tabBatch = 11, tabBarcode = 13, tabSummary = 12;
        #endregion

        #region PageFillLayout
        /// <summary>
        /// Captured once per FillWithContent, so every page footer shows the same date, not the
        /// time each page was laid out.
        /// </summary>
        private string deliveryDate;

        /// <summary>
        /// Captured together with deliveryDate and used with it in every page-number text.
        /// </summary>
        private string deliveryTime;

        /// <summary>
        /// Vertical space used on the current page, in the same units as the barcode offsets and
        /// the printer line feeds. It goes back to zero only in CheckLineCount when a page is full.
        /// </summary>
        private int lineCount;

        /// <summary>
        /// Count of numbered page headers added so far. It is the total shown after the slash in
        /// every page-number text.
        /// </summary>
        private int pageCount;

        /// <summary>
        /// Set only by CompletePage, so the padding line feeds that fill the last page don't open
        /// another numbered page.
        /// </summary>
        private bool pageCompletionOngoing;
        #endregion

        #region CutLayout
        /// <summary>
        /// string to draw the cut mark
        /// </summary>
        private const string CutMark = "____";
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="CpclPrintLayoutDe"/> class.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="manager">The manager.</param>
        /// <param name="babelConfig">The babel config.</param>
        /// <param name="hardwareType">Type of the hardware.</param>
        /// <param name="printer">The printer.</param>
        /// <param name="log">The log.</param>
        public CpclPrintLayoutDe(IESignFactory eSignFactory, ISession session, IBabelSessionService sessionService, IBabelResourceManager manager, IBabelConfig babelConfig, IHardwareType hardwareType, IPrinter printer, ILoggingService log)
            : base(eSignFactory, session, sessionService, manager, babelConfig, hardwareType, printer, log)
        {
            // Maximum characters per line, also used by CompletePageNumbering to decide whether
            // the company name fits.
            this.lineLength = 60;

            // Horizontal offset used for the delivery-number barcode items.
            this.hOffset = 50;

            this.linefeedsAtEnd = 2;

            // Page height in lineCount units. CheckLineCount starts a new page once lineCount
            // reaches this value.
            this.linesPerPage = 2283;

            // Flushes the line buffer before any content is built.
            this.Flush();
        }

        /// <summary>
        /// Fills the layout with content.
        /// </summary>
        /// <param name="content">The content.</param>
        public override void FillWithContent(IPrintableContent content)
        {
            // The base fill runs first. If the content is not a Delivery, the exception below is
            // thrown after it has already run.
            base.FillWithContent(content);

            // Page state is reset on every fill, so one instance can lay out several deliveries
            // one after another.
            this.lineCount = 0;

            this.pageCount = 0;

            this.pageCompletionOngoing = false;

            // Date and time are taken from the local clock at fill time, not from the delivery.
            this.deliveryDate = StringUtil.GetDateString(DateTime.Now);

            this.deliveryTime = StringUtil.GetTimeString(DateTime.Now);

            // The 'as' cast yields null for any content that is not a Delivery, so the exception
            // covers wrong types as well as null.
            this.delivery = content as Delivery;
            if (this.delivery == null)
            {
                throw new ArgumentException("delivery cannot be null");
            }

            // The creation number is both the barcode text and the number printed in each page
            // header. An empty number suppresses every barcode.
            this.number = delivery.CreationNumber;

            this.log.Debug(this, string.Format("[CpclPrinterLayoutDe] {0} = {1}", manager.GetString("DELIVERY_NOTE_HEADER_DELIVERYNUMBER", CultureInfo), number));

            //Add logo and barcode
            this.Add(new PrintItem(fenvovanLogo, fenvovanLogoSize, fenvovanLogo_hOffset, number.Equals(string.Empty) ? barcode_vOffset : 0));
            // When there is no number, the logo itself is placed at barcode_vOffset; otherwise the
            // logo sits at 0 and the barcode takes that offset. Either way lineCount below is
            // advanced by the same amount.
            if (!number.Equals(string.Empty))
            {
                this.Add(new PrintItem(number, barcodeHeight, hOffset, barcode_vOffset));
            }
            // Added directly rather than through AddLine, so this space does not trigger the
            // page-full check.
            this.lineCount += barcode_vOffset;

            //page numbering for page one
            this.AddPageNumbering(true);
            #region AddHeader
            // Each section below has its own catch, so a failing section is logged and skipped
            // while the rest of the note is still printed.
            try
            {
                // Type "05" gets the cost-center header and "08" the production-order header;
                // every other value, including an unknown one, gets the standard shipment header.
                switch (this.delivery.DeliveryType)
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
                this.LineFeed();
            }
            catch (Exception exc)
            {
                this.log.Error(this, "PrintLayout.AddHeader:", exc);
            }
            #endregion

            // A delivery without a rejection prints its item tables. A rejected one prints only
            // the calling card, and the signature below then omits the customer part.
            if (this.delivery.Rejection == null)
            {
                #region AddDelivered
                try
                {
                    // Each category prints nothing when it has no items, so empty categories leave
                    // no heading or summary.
                    this.AddDelivered();
                }
                catch (Exception exc)
                {
                    this.log.Error(this, "PrintLayout.AddDelivered:", exc);
                }
                #endregion

                #region AddEmpties
                try
                {
                    this.AddReturns();
                }
                catch (Exception exc)
                {
                    this.log.Error(this, "PrintLayout.AddEmpties:", exc);
                }
                #endregion

                #region AddClaims
                try
                {
                    this.AddClaims();
                }
                catch (Exception exc)
                {
                    this.log.Error(this, "PrintLayout.AddClaims:", exc);
                }
                #endregion

                #region AddServices
                try
                {
                    this.AddServices();
                }
                catch (Exception exc)
                {
                    this.log.Error(this, "PrintLayout.AddServices:", exc);
                }
                #endregion
            }
            else
            {
                #region AddCallingCard
                try
                {
                    this.AddCallingCard();
                }
                catch (Exception exc)
                {
                    this.log.Error(this, "PrintLayout.AddCallingCard:", exc);
                }
                #endregion
            }

            #region AddComment
            // Unlike the sections around it, this call has no catch, so an exception here leaves
            // FillWithContent before the signatures and page completion.
            this.AddFreeText();
            #endregion

            #region AddESignature
            try
            {
                // linefeedCustomer (3) is passed as the number of line feeds for the image block.
                this.AddESignatureImage(linefeedCustomer, false);
            }
            catch (Exception exc)
            {
                this.log.Error(this, "PrintLayout.AddESignature :", exc);
            }
            #endregion AddeSignature

            #region AddSignature
            try
            {
                // true only when there is no rejection. That adds the customer signature line and
                // label on the right next to the company one.
                this.AddSignature(this.delivery.Rejection == null);
            }
            catch (Exception exc)
            {
                this.log.Error(this, "PrintLayout.AddSignature:", exc);
            }
            #endregion

            //complete page numbering and page
            this.CompletePageNumbering();
            // Must follow CompletePageNumbering. Its padding then runs with pageCompletionOngoing
            // set, so no further page headers are created after the page count has been written
            // into the existing ones.
            this.CompletePage();
        }

        /// <summary>
        /// Adds the line.
        /// </summary>
        /// <param name="item">The item.</param>
        public override void AddLine(IPrintItem item)
        {
            // Height is counted before the line is handed to the base class. NORMAL_NORMAL and
            // SMALL_NORMAL lines count as LineFeedNormal; every other font counts as LineFeedHuge.
            this.lineCount += item.FontType.Equals(FontType.NORMAL_NORMAL) || item.FontType.Equals(FontType.SMALL_NORMAL) ? CpclPrinter.LineFeedNormal : CpclPrinter.LineFeedHuge;
            base.AddLine(item);
            // Checked after adding, so the line that crosses the limit still lands on the current
            // page and the next line begins the new one.
            this.CheckLineCount();
        }

        /// <summary>
        /// Checks the line count.
        /// </summary>
        private void CheckLineCount()
        {
            // Example: with 2283 per page, a line bringing lineCount from 2270 to 2290 resets it
            // to 0. The 7 units over the limit are not carried to the next page.
            if (this.lineCount >= this.linesPerPage)
            {
                //Reset line counter
                this.lineCount = 0;
                //add additional page numbering
                if (!this.pageCompletionOngoing)
                {
                    // The counter is reset before this call. AddPageNumbering itself goes through
                    // AddLine, so its nested checks start from zero and cannot trigger another
                    // page break.
                    this.AddPageNumbering(false);
                }
            }
        }

        /// <summary>
        /// Adds the page numbering.
        /// </summary>
        /// <param name="firstPage">if set to <c>true</c> [first page].</param>
        private void AddPageNumbering(bool firstPage)
        {
            // Incremented before any output, so the first call makes page 1. The final value is
            // the total used in every page-number text.
            this.pageCount++;

            //cut mark for page >= 1
            if (!firstPage)
            {
                // Continuation pages start with a cut mark at the left and right edge of one line,
                // framed by two blank feeds on each side. Then comes a repeated barcode whose
                // offset is added to lineCount directly.
                this.LineFeed();
                this.LineFeed();
                InsertAtLineIndex(0, CutMark, false);
                InsertRightAlignedText(CutMark);
                this.AddLine();
                this.LineFeed();
                this.LineFeed();
                if (!this.number.Equals(string.Empty))
                {
                    this.Add(new PrintItem(number, barcodeHeight, hOffset, barcode_vOffsetContinued));
                    lineCount += barcode_vOffsetContinued;
                }
            }

            //empty line
            this.AddLine(new PrintItem(string.Empty, FontType.NORMAL_NORMAL, true));
            this.LineFeed();
            //delivery note number
            InsertAtLineIndex(this.manager.GetString("DELIVERY_NOTE_HEADER_LABEL", CultureInfo) + " " + number);
            this.AddLine(new PrintItem(this.strBuffer.ToString(), FontType.BOLD_NORMAL));
            this.LineFeed();
            //additional empty lines after the first page
            if (!firstPage)
            {
                this.LineFeed();
                this.LineFeed();
            }
        }

        /// <summary>
        /// Completes the page numbering.
        /// </summary>
        private void CompletePageNumbering()
        {
            // Counts the page-number items in order of Items, so the n-th one found is labeled
            // page n.
            int currentPage = 0;

            //add the short name of the company if it has enough space below the delivery note number
            string printedCompanyName = this.PrintedCompanyName;
            // The company name is put into the line buffer only if it is non-empty and no longer
            // than lineLength (60). Each page-number text is then built on that buffer with the
            // date, time and page right-aligned.
            if (!printedCompanyName.Equals(string.Empty) && printedCompanyName.Length <= this.lineLength)
            {
                InsertAtLineIndex(printedCompanyName);
            }

            foreach (PrintItem item in this.Items)
            {
                if (item.IsPageNumber)
                {
                    currentPage++;
                    // Example: with pageCount 3, the three page-number items get 1/3, 2/3 and 3/3
                    // after the date, time and page label.
                    InsertRightAlignedText(this.deliveryDate + ", " + this.deliveryTime + ", " + manager.GetString("DELIVERY_NOTE_LEGEND_PAGE", CultureInfo) + " " + currentPage.ToString() + "/" + this.pageCount.ToString());
                    item.Text = this.strBuffer.ToString();
                }
            }

            this.Flush();
        }

        /// <summary>
        /// Completes the page content
        /// </summary>
        private void CompletePage()
        {
            this.pageCompletionOngoing = true;
            //Fill missing lines
            while (this.lineCount != 0)
            {
                this.LineFeed();
            }
            //Empty lines for signatures, few for a single page, more for several pages
            int numberOfLinefeeds = this.pageCount == 1 ? 2 : 6;
            for (int i = 0; i < numberOfLinefeeds; i++)
            {
                this.LineFeed();
            }
        }

        /// <summary>
        /// Add header for return delivery with cost center.
        /// </summary>
        private void AddHeaderCostCenter()
        {
            //Plant
            InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_LEGEND_PLANT", CultureInfo));
            // Header values start at column tabHeader so they line up under each other after the
            // labels. Plant code and name are taken from the session, not the delivery.
            InsertAtLineIndex(tabHeader, this.session.Plant.Werks + " " + this.session.Plant.Name1, true);
            this.AddLine();
            //cost center id
            InsertAtLineIndex(manager.GetString("COSTCENTER_ID", CultureInfo) + ":");
            // Cost center id and name come from delivery.Costcenter, read without a null check on
            // this branch.
            InsertAtLineIndex(tabHeader, this.delivery.Costcenter.Id, true);
            this.AddLine();
            //cost center name
            InsertAtLineIndex(manager.GetString("COSTCENTER", CultureInfo) + ":");
            InsertAtLineIndex(tabHeader, this.delivery.Costcenter.Name, true);
            this.AddLine();
        }

        /// <summary>
        /// Add header for return delivery with production order.
        /// </summary>
        private void AddHeaderProductionOrder()
        {
            //Plant
            InsertAtLineIndex(manager.GetString("DELIVERY_NOTE_LEGEND_PLANT", CultureInfo));
            InsertAtLineIndex(tabHeader, this.session.Plant.Werks + " " + this.session.Plant.Name1, true);
            this.AddLine();
            //production order id
            InsertAtLineIndex(manager.GetString("PRODUCTION_ORDER", CultureInfo) + ":");
            // Production order id comes from delivery.ProductionOrder, read without a null check
            // on this branch.
            InsertAtLineIndex(tabHeader, this.delivery.ProductionOrder.Id, true);
            this.AddLine();
        }

        /// <summary>
        /// Standard header: shipment point from the session plant, order number and ship-to party
        /// with leading zeros cut, then a blank line and the ship-to contact block.
        /// </summary>
        private void AddHeader()
        {
            //shipment point
            InsertAtLineIndex(this.manager.GetString("DELIVERY_NOTE_HEADER_SHIPMENTPOINT", CultureInfo) + ":");
            InsertAtLineIndex(tabHeader, this.session.Plant.Werks + " " + this.session.Plant.Name1, true);
            this.AddLine();
            //order / project number
            InsertAtLineIndex(this.manager.GetString("DELIVERY_NOTE_HEADER_ORDERNUMBER", CultureInfo) + ":");
            InsertAtLineIndex(tabHeader, StringUtil.CutLeadingZeros(this.delivery.OrderNumber), true);
            this.AddLine();
            // third party number, necessary for shipment service delivery notes, without company addresses and abbreviation
            InsertAtLineIndex(this.manager.GetString("DELIVERY_NOTE_HEADER_SHIPTO_PARTY", CultureInfo) + ":");
            InsertAtLineIndex(tabHeader, StringUtil.CutLeadingZeros(this.delivery.ShipToParty), true);
            this.AddLine();

            this.LineFeed();

            // The contact block is skipped entirely when there is no ship-to contact. Name2 is
            // printed only when it is not empty, and all lines are indented at tabHeader.
            CustomerContact contact = this.delivery.ShipToCustomerContact;
            if (contact != null)
            {
                //customer contact names
                InsertAtLineIndex(tabHeader, contact.Name1, true);
                this.AddLine();
                if (!contact.Name2.Equals(string.Empty))
                {
                    InsertAtLineIndex(tabHeader, contact.Name2, true);
                    this.AddLine();
                }
                //customer contact address
                InsertAtLineIndex(tabHeader, contact.Stras, true);
                this.AddLine();
                InsertAtLineIndex(tabHeader, contact.Pstlz + " " + contact.Ort01, true);
                this.AddLine();
            }
        }

        /// <summary>
        /// Add all delivered items
        /// </summary>
        private void AddDelivered()
        {
            // Only outbound items belong in the delivered table.
            List<DeliveryItem> items = this.delivery.GetDeliveryItems(DeliveryItemType.Outbound);
            if (items.Count > 0)
            {
                this.AddCategoryTable(items, manager.GetString("DELIVERY_NOTE_DELIVERED", CultureInfo));
            }
        }

        /// <summary>
        /// Adds all claimed/returned items
        /// </summary>
        private void AddReturns()
        {
            // AnyReturn items form the returned table, separate from the Claim items printed by
            // AddClaims.
            List<DeliveryItem> items = this.delivery.GetDeliveryItems(DeliveryItemType.AnyReturn);
            if (items.Count > 0)
            {
                this.AddCategoryTable(items, manager.GetString("DELIVERY_NOTE_RETURNED", CultureInfo));
            }
        }

        /// <summary>
        /// Adds all claimed/returned items
        /// </summary>
        private void AddClaims()
        {
            List<DeliveryItem> items = this.delivery.GetDeliveryItems(DeliveryItemType.Claim);
            if (items.Count > 0)
            {
                // The claim table gets the full-return heading for a delivery with IsGmDelivery
                // set, otherwise the claimed heading.
                this.AddCategoryTable(items, this.delivery.IsGmDelivery ? manager.GetString("DELIVERY_NOTE_RETURNED_FULL", CultureInfo) : manager.GetString("DELIVERY_NOTE_CLAIMED", CultureInfo));
            }
        }

        /// <summary>
        /// Adds all services
        /// </summary>
        private void AddServices()
        {
            List<DeliveryItem> items = this.delivery.GetDeliveryItems(DeliveryItemType.Service);
            if (items.Count > 0)
            {
                this.AddCategoryTable(items, manager.GetString("DELIVERY_NOTE_SERVICES", CultureInfo));
            }
        }

        /// <summary>
        /// Prints one category: a bold heading, the column header and one block per item. It ends
        /// with a summary of all quantities added to totalSum.
        /// </summary>
        private void AddCategoryTable(List<DeliveryItem> items, string label)
        {
            //sum for each category/label
            decimal totalSum = 0;
            this.LineFeed();
            this.LineFeed();
            InsertAtLineIndex(label + ":");
            this.AddLine(new PrintItem(this.strBuffer.ToString(), FontType.BOLD_NORMAL));
            this.LineFeed();
            this.AddTableHeader();
            foreach (DeliveryItem item in items)
            {
                // Items whose actual, ordered and delivered quantities are all zero are skipped
                // and add nothing to the total.
                if (item.QuantityActual == 0 && item.QuantityOrdered == 0 && item.QuantityDelivered == 0)
                {
                    continue;
                }
                //containers by material and batch
                Hashtable batchList = new Hashtable();
                //material and total sum
                Product product = item.Product;
                string sumString = string.Empty;

                // Product number at the left and a description in the culture's two-letter
                // language at tabDescription. For batch products this is printed as a line of its
                // own, with no quantity.
                InsertAtLineIndex(product.ProductNumber);
                InsertAtLineIndex(tabDescription, product.GetProductDescription(this.CultureInfo.TwoLetterISOLanguageName).Description, true);
                if (product.IsBatchOrSplitValuation)
                {
                    this.AddLine();
                    //setup lists of containers by materials and batch
                    foreach (IContainer container in item.DeliveredContainer)
                    {
                        // Only containers implementing IBatchable are grouped. Each batch number
                        // maps to a list of its containers.
                        IBatchable batchContainer = container as IBatchable;
                        if (batchContainer != null)
                        {
                            if (!batchList.ContainsKey(batchContainer.BatchNumber))
                            {
                                batchList.Add(batchContainer.BatchNumber, new List<IContainer>());
                            }
                            (batchList[batchContainer.BatchNumber] as List<IContainer>).Add(container);
                        }
                    }
                    foreach (IUntracked pack in item.Untracked)
                    {
                        // Untracked packs map their batch number to a decimal quantity.
                        // Hashtable.Add throws on a key already present, so a repeated batch
                        // number ends this category in the caller's catch.
                        batchList.Add(pack.BatchNumber, pack.QuantityDelivered);
                    }

                    // Hashtable does not keep insertion order, so the batch lines of one item may
                    // print in any order.
                    foreach (object batch in batchList.Keys)
                    {
                        List<IContainer> containers = new List<IContainer>();
                        decimal sum = 0;
                        string batchNumber = batch as string;
                        //calculate sum of numbers
                        if (item.IsTracked)
                        {
                            containers = batchList[batch] as List<IContainer>;
                            sum = containers.Count;
                        }
                        else
                        {
                            sum = (decimal)batchList[batch];
                        }
                        // Batches with a zero or negative sum print nothing and add nothing to
                        // totalSum.
                        if (sum > 0)
                        {
                            totalSum += sum;
                            //display batch
                            InsertAtLineIndex(tabBatch, GetBatchTerm(product, (product.IsFood || product.IsPharma) ? "DELIVERY_NOTE_LOT" : "DELIVERY_NOTE_CHB") + " " + batchNumber, true);
                            sumString = this.QuantityToString(sum);
                            InsertRightAlignedText(sumString);
                            this.AddLine();
                            //add barcodes for tracked items:  delivery, claims, empties
                            if (item.IsTracked)
                            {
                                if (this.PrintBarcodes || this.PrintContainerNumbers)
                                {
                                    // The reservation split applies only to claims and returns
                                    // when the user parameter is active. Claim labels are
                                    // requested only for claims whose delivery requires them for
                                    // this user.
                                    this.AddBarcodes(containers, (item.IsClaim || item.IsAnyReturn) && this.session.User.ParameterActive("DELIVER_NOTE_WITH_RESERV"), item.IsClaim && this.delivery.RequiresClaimLabel(this.session.User));
                                }
                            }
                        }
                    }
                }
                else //print out one item line for items with quantities
                {
                    // Items without batch handling print one line with the delivered quantity
                    // right-aligned on the same buffer as number and description.
                    totalSum += item.QuantityDelivered;
                    InsertRightAlignedText(this.QuantityToString(item.QuantityDelivered));
                    // Uses DefaultFontSize, so AddLine counts its height by that font.
                    this.AddLine(new PrintItem(this.strBuffer.ToString(), DefaultFontSize));
                    //always add barcodes for tracked items:  delivery, claims, empties
                    if (item.IsTracked)
                    {
                        if (this.PrintBarcodes || this.PrintContainerNumbers)
                        {
                            this.AddBarcodes(item.DeliveredContainer, (item.IsClaim || item.IsAnyReturn) && this.session.User.ParameterActive("DELIVER_NOTE_WITH_RESERV"), item.IsClaim && this.delivery.RequiresClaimLabel(this.session.User));
                        }
                    }
                }
                // A blank line separates each printed item from the next.
                this.LineFeed();
            }
            //make a table summary, e.g. "delivered 1234"
            this.AddSummary(label, totalSum);
        }

        /// <summary>
        /// Adds the Table Column headers.
        /// </summary>
        private void AddTableHeader()
        {
            // Column titles are set at the same positions as the item lines: material at the left,
            // description at tabDescription, quantity right-aligned, in italics.
            InsertAtLineIndex(manager.GetString("MATERIAL", CultureInfo));
            InsertAtLineIndex(tabDescription, manager.GetString("DELIVERY_NOTE_DESCRIPTION", CultureInfo), true);
            InsertRightAlignedText(manager.GetString("DELIVERY_NOTE_TABLE_QUANTITY", CultureInfo));
            this.AddLine(new PrintItem(this.strBuffer.ToString(), FontType.ITALIC_NORMAL));
            this.LineFeed();
        }

        /// <summary>
        /// Adds the summary for the table, e. g. "Delivered 1234".
        /// </summary>
        /// <param name="label">The label.</param>
        /// <param name="quantity">The number or quantity.</param>
        private void AddSummary(string label, decimal quantity)
        {
            this.LineFeed();
            // Example: with a delivered label and total 12, this prints the label followed by the
            // summary word and a colon at tabDescription, with 12 at the right.
            InsertAtLineIndex(tabDescription, label + " " + manager.GetString("DELIVERY_NOTE_SUMMARY", CultureInfo) + ":", true);
            InsertRightAlignedText(this.QuantityToString(quantity));
            this.AddLine();
        }

        /// <summary>
        /// Adds the barcodes of tracked containers.
        /// </summary>
        /// <param name="containers">The delivered containers.</param>
        /// <param name="withReservation">Indicates whether the barcodes are to be added within the block of containers with or without reservation.</param>
        /// <param name="claimLabel">If true, include a claim label</param>
        private void AddBarcodes(List<IContainer> containers, bool withReservation, bool claimLabel)
        {
            List<IContainer> reserved = new List<IContainer>();//containers not returned under reservation
            List<IContainer> returnedContainer = new List<IContainer>();//containers returned under reservation
            string barcodesAsString;

            // With reservation, each container goes to exactly one of the two lists. Without it,
            // reserved refers to the same list that was passed in and returnedContainer stays
            // empty.
            if (withReservation)
            {
                foreach (IContainer container in containers)
                {
                    if (this.ContainerReturnedUnderReservation(container))
                    {
                        returnedContainer.Add(container);
                    }
                    else
                    {
                        reserved.Add(container);
                    }
                }
            }
            else
            {
                reserved = containers;
            }

            #region Deliverd Note
            // PrintBarcodes selects barcode text; otherwise container numbers are listed. Only
            // this first block passes claimLabel.
            barcodesAsString = this.PrintBarcodes ? StringUtil.CreateBarcodeList(reserved, false, claimLabel) : StringUtil.CreateContainerNumberList(reserved, false);
            if (!barcodesAsString.Equals(string.Empty))
            {
                // The list is split into pieces of at most barcodeLineLength (42) characters, each
                // printed at column tabBarcode.
                foreach (string lineOfBarcodes in CutString2Length(barcodesAsString, barcodeLineLength))
                {
                    InsertAtLineIndex(tabBarcode, lineOfBarcodes, true);
                    this.AddLine();
                }
            }
            #endregion

            #region Container with Reservation
            barcodesAsString = this.PrintBarcodes ? StringUtil.CreateBarcodeList(returnedContainer, false) : StringUtil.CreateContainerNumberList(returnedContainer, false);
            if (!barcodesAsString.Equals(string.Empty))
            {
                // Containers returned under reservation get the reservation text in front of them
                // before the same line splitting, so the text shares the first 42-character line.
                barcodesAsString = manager.GetString("DELIVERY_NOTE_ACCEPT_WITH_RESERVATION", CultureInfo) + " " + barcodesAsString;
                foreach (string lineOfBarcodes in CutString2Length(barcodesAsString, barcodeLineLength))
                {
                    InsertAtLineIndex(tabBarcode, lineOfBarcodes, true);
                    this.AddLine();
                }
            }
            #endregion
        }

        /// <summary>
        /// Adds the signature line depending on bool flag
        /// </summary>
        /// <param name="customer">true: customer copy, false: business copy</param>
        private void AddSignature(bool customer)
        {
            // The company signature line always sits at the left edge. The customer line at the
            // right is added only for the customer copy.
            InsertAtLineIndex(0, signatureLine, false);
            if (customer)
            {
                InsertRightAlignedText(this.signatureLine);
            }
            this.AddLine();

            // Labels under the lines follow the same rule: the company label always, the client
            // label on the right only when customer is true.
            InsertAtLineIndex(this.manager.GetString("DELIVERY_NOTE_SIGNATURE_FENVOVAN", CultureInfo));
            if (customer)
            {
                InsertRightAlignedText(this.manager.GetString("DELIVERY_NOTE_SIGNATURE_CLIENT", CultureInfo));
            }
            this.AddLine();
        }
    }
}
