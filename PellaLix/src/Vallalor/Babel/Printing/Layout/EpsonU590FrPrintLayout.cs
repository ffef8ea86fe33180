/*
 * Builds the French delivery note as fixed-column text rows. FillWithContent clears earlier
 * content and requires a Delivery. It then adds the header, the goods table, services, claims and
 * the signature legend; when the delivery has a rejection it adds only the calling card and
 * legend. Page information always comes last. Each section runs in its own try/catch, so a failing
 * section is logged and the rest of the note still prints. Rows are built in the inherited
 * strBuffer with InsertAtLineIndex, JumpToPos and Append, then handed to AddLine. The goods table
 * pairs each delivered item with its returned empty, is split into two container categories and
 * ends with per-kind totals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Util;
using PellaLix.Session;
using System.Globalization;
using PellaLix.Session.Service;

namespace Vallalor.Babel.Printing.Layout
{
    /// <summary>
    /// Overrides the header, legend, delivered-goods and category-table steps of
    /// AEpsonU590PrintLayout; services, claims, calling card and page information come from the
    /// base class.
    /// </summary>
    public class EpsonU590FrPrintLayout : AEpsonU590PrintLayout
    {
        /// <summary>
        /// Column where the combined table puts the delivered quantity. The returned quantity sits
        /// at tableColQuantity, which the constructor sets to 57, so the delivered figure has ten
        /// columns before the next one starts.
        /// </summary>
        private const int tableColQuantityCombined = 47;
        /// <summary>
        /// Descriptions start at column 15, so cutting them to 31 characters fills columns 15 to 45
        /// and keeps them clear of the delivered quantity at column 47.
        /// </summary>
        private const int maxMaterialTextLength = 31;

        #region Constructor

        /// <summary>
        /// Takes its arguments in a different order from the base constructor and reorders them in
        /// the base call.
        /// </summary>
        public EpsonU590FrPrintLayout(ISession session, IBabelResourceManager manager, Vallalor.Babel.Config.IBabelConfig babelConfig, IHardwareType hardwareType, IBabelSessionService sessionService, Vallalor.Babel.Printing.Printer.IPrinter printer, Vallalor.Babel.ILoggingService logging)
            : base(session, sessionService, manager, babelConfig, hardwareType, printer, logging)
        {
            // Page and column settings for this layout: 55 lines per page, quantity column at 57
            // (also the returned column of the combined table) and date column at 48.
            this.linesPerPage = 55;
            this.tableColQuantity = 57;
            this.tableColDate = 48;
        }

        #endregion

        public override void FillWithContent(IPrintableContent content)
        {
            // Clearing first means a reused layout object starts from an empty note instead of
            // appending to the previous one.
            this.RemoveContent();
            this.SetCountry();

            // The as-cast gives null both for null content and for content that is not a Delivery,
            // so either case throws ArgumentException before anything is printed.
            this.delivery = content as Delivery;
            if (this.delivery == null)
            {
                throw new ArgumentException("delivery cannot be null");
            }

            // number holds CreationNumber, the same value the header prints with its leading zeros
            // cut.
            this.number = delivery.CreationNumber;

            try
            {
                switch (delivery.DeliveryType)
                {
                    case "05":  // CostCenter
                        this.AddHeaderCostCenter();
                        break;
                    case "08":  // Production order
                        this.AddHeaderProductionOrder();
                        break;
                    default:
                        this.AddHeader();
                        break;
                }
            }
            catch (Exception e)
            {
                log.Error(this, "PrintLayout.AddHeader:", e, "FillWithContent", 58);
            }

            // A delivery without a rejection prints the full note. Each of the four sections below
            // has its own try/catch, so a failure in AddServices, for example, still lets claims
            // and the signature legend print.
            if (delivery.Rejection == null)
            {
                try
                {
                    this.AddDelivered();
                }
                catch (Exception e)
                {
                    log.Error(this, "PrintLayout.AddDelivered:", e, "FillWithContent", 69);
                }
                try
                {
                    this.AddServices();
                }
                catch (Exception e)
                {
                    log.Error(this, "PrintLayout.AddServices:", e, "FillWithContent", 77);
                }
                try
                {
                    this.AddClaims();
                }
                catch (Exception e)
                {
                    log.Error(this, "PrintLayout.AddClaims:", e, "FillWithContent", 85);
                }
                try
                {
                    // true adds the client signature caption beside the Fenvovan one.
                    this.AddLegend(true);
                }
                catch (Exception e)
                {
                    log.Error(this, "PrintLayout.AddLegend:", e, "FillWithContent", 93);
                }
            }
            else
            {
                try
                {
                    // Calling card and legend share one try block, so the legend is skipped if
                    // AddCallingCard throws. The legend here leaves out the client signature
                    // caption.
                    this.AddCallingCard();
                    this.AddLegend(false);
                }
                catch (Exception e)
                {
                    log.Error(this, "PrintLayout.AddCallingCard:", e, "FillWithContent", 105);
                }
            }

            // Runs outside every try block, so page information is added even when earlier
            // sections failed; it is dated with DeliveryDate, which is the current time.
            this.AddPageInformation(this.DeliveryDate);
        }

        #region Content

        protected override void AddDelivered()
        {
            // Outbound items form the delivered list and items of any return type form the
            // returned list. Both lists feed the combined tables instead of two separate tables.
            List<DeliveryItem> delivered = delivery.GetDeliveryItems(DeliveryItemType.Outbound);
            List<DeliveryItem> returned = delivery.GetDeliveryItems(DeliveryItemType.AnyReturn);

            if (delivered.Count > 0 || returned.Count > 0)
            {
                // "BOTTLES" completes the table label keys, which become
                // DELIVERY_NOTE_DELIVERY_BOTTLES_FENVOVAN and
                // DELIVERY_NOTE_DELIVERY_BOTTLES_CLIENT.
                this.SortAndBuildCombinedTable(delivered, returned, "BOTTLES");
            }
        }

        #endregion

        //**
        //**  French version of the delivery note - uses a different header and footer, as well as a different table style!!!!!
        //**

        #region Header

        protected override void AddHeader()
        {
            // The header always starts as page 1, dated with DeliveryDate, followed by a
            // separator.
            this.AddPagenumAndDate(1, this.DeliveryDate);
            this.AddSeparationLine();

            // The log shows delivery.Number, while the printed number below is CreationNumber.
            this.log.Debug(this, string.Format(
                "[EpsonU590FRPrintLayout] {0} = {1}",
                this.manager.GetString("DELIVERY_NOTE_HEADER_DELIVERYNUMBER", this.CultureInfo),
                this.delivery.Number), null, "AddHeader", 135);

            string soldToParty = StringUtil.CutLeadingZeros(this.delivery.SoldToParty) == null ? string.Empty : null;

            // The number row is printed for an existing delivery, for a blank voucher, or for any
            // delivery with a non-empty CreationNumber, so CreationNumber must not be null here.
            // Labels occupy columns 0 to 18 and values start at column 19.
            if (!this.delivery.IsNew || this.delivery.IsBlankVoucher || !this.delivery.CreationNumber.Equals(string.Empty))
            {
                this.strBuffer.Append(this.manager.GetString("DELIVERY_NOTE_HEADER_DELIVERYNUMBER", this.CultureInfo));
                this.JumpToPos(19);
                this.strBuffer.Append(StringUtil.CutLeadingZeros(this.delivery.CreationNumber));
                this.strBuffer.Append(" ");
            }

            // No AddLine runs between the number row and this label, so when the number was
            // printed the plant label continues on the same row. When JumpToPos(19) returns false,
            // a single space is appended so the label and the plant name stay apart.
            this.strBuffer.Append(this.manager.GetString("DELIVERY_NOTE_LEGEND_PLANT", this.CultureInfo));
            if (!this.JumpToPos(19))
            {
                this.strBuffer.Append(" ");
            }
            this.strBuffer.Append(this.session.Plant.Name1);

            this.AddLine(new PrintItem(this.strBuffer.ToString(), this.DefaultFontSize), true);

            // The order number is shown only for a delivery that is neither new nor a blank
            // voucher.
            if (!this.delivery.IsNew && !this.delivery.IsBlankVoucher)
            {
                this.strBuffer.Append(this.manager.GetString("DELIVERY_NOTE_HEADER_ORDERNUMBER", this.CultureInfo));
                this.JumpToPos(19);
                this.strBuffer.Append(StringUtil.CutLeadingZeros(this.delivery.OrderNumber));
                this.AddLine(new PrintItem(this.strBuffer.ToString(), this.DefaultFontSize), true);
            }

            // The address block comes from the ship-to contact. Its three continuation rows have
            // no label and start at column 19, under the name. With no contact the whole block is
            // skipped.
            CustomerContact soldToCustomer = this.delivery.ShipToCustomerContact;

            if (soldToCustomer != null)
            {
                this.strBuffer.Append(manager.GetString("DELIVERY_NOTE_HEADER_CUSTOMERNAME", this.CultureInfo));
                this.JumpToPos(19);
                this.strBuffer.Append(soldToCustomer.Name1);
                this.AddLine(new PrintItem(this.strBuffer.ToString(), this.DefaultFontSize), true);

                this.JumpToPos(19);
                this.strBuffer.Append(soldToCustomer.Name2);
                this.AddLine(new PrintItem(this.strBuffer.ToString(), this.DefaultFontSize), true);

                this.JumpToPos(19);
                this.strBuffer.Append(soldToCustomer.Stras);
                this.AddLine(new PrintItem(this.strBuffer.ToString(), this.DefaultFontSize), true);

                this.JumpToPos(19);
                this.strBuffer.Append(soldToCustomer.Pstlz + " " + soldToCustomer.Ort01);
                this.AddLine(new PrintItem(this.strBuffer.ToString(), this.DefaultFontSize), true);
            }

            // The customer-number row is always printed; with no contact it shows only the label.
            this.strBuffer.Append(this.manager.GetString("DELIVERY_NOTE_HEADER_CUSTOMERNUMBER", this.CultureInfo));
            this.JumpToPos(19);
            this.strBuffer.Append(soldToCustomer == null ? string.Empty : StringUtil.CutLeadingZeros(soldToCustomer.KunNr2));
            this.strBuffer.Append(" ");
            this.AddLine(new PrintItem(this.strBuffer.ToString(), this.DefaultFontSize), true);

            // CustomerOrderNumber and CustomerOrderDate are compared with Equals, so both must be
            // non-null. An empty value hides its row.
            if (!this.delivery.CustomerOrderNumber.Equals(string.Empty))
            {
                this.strBuffer.Append(this.manager.GetString("CUSTOMER_ORDER_NUMBER", this.CultureInfo));
                this.JumpToPos(19);
                this.strBuffer.Append(this.delivery.CustomerOrderNumber);
                this.AddLine(new PrintItem(this.strBuffer.ToString(), this.DefaultFontSize), true);
            }

            if (!this.delivery.CustomerOrderDate.Equals(string.Empty))
            {
                this.strBuffer.Append(this.manager.GetString("CUSTOMER_ORDER_DATE", this.CultureInfo));
                this.JumpToPos(19);
                // If ConvertDate throws, the error is discarded and the row is printed with its
                // label only.
                try
                {
                    this.strBuffer.Append(StringUtil.ConvertDate(this.delivery.CustomerOrderDate));
                }
                catch
                {
                }
                this.AddLine(new PrintItem(this.strBuffer.ToString(), this.DefaultFontSize), true);
            }

            // Claims add the order reason as text resolved by sessionService for the note's
            // culture.
            if (delivery.IsClaim)
            {
                this.strBuffer.Append(manager.GetString("ORDER_REASON", CultureInfo));
                this.JumpToPos(19);
                this.strBuffer.Append(this.sessionService.GetOrderReasonText(delivery.OrderReason, CultureInfo));
                this.AddLine(new PrintItem(this.strBuffer.ToString(), this.DefaultFontSize), true);
            }

            this.AddSeparationLine();
        }

        #endregion

        #region Footer

        protected override void AddLegend(bool printClientSignature)
        {
            // Five empty rows separate the preceding content from the signature captions.
            this.LineFeed();
            this.LineFeed();
            this.LineFeed();
            this.LineFeed();
            this.LineFeed();
            this.Flush();
            // Both captions share one row. The client caption goes at column 0 and the Fenvovan
            // caption is right-aligned to end at lineEnd; with lineEnd 60, for example, a
            // 20-character caption starts at index 40. A null caption is logged at debug level and
            // left out.
            string clientSignatureMessage = this.manager.GetString("DELIVERY_NOTE_LEGEND_SIGNATURE_CLIENT", this.CultureInfo);
            string fenvovanSignatureMessage = this.manager.GetString("DELIVERY_NOTE_LEGEND_SIGNATURE_FENVOVAN", this.CultureInfo);
            if (printClientSignature)
            {
                if (clientSignatureMessage == null)
                {
                    this.log.Debug(this, "[Be.PrintLayout.AddLegend] Client signature message is null", null, "AddLegend", 256);
                }
                else
                {
                    InsertAtLineIndex(0, clientSignatureMessage);
                }
            }
            if (fenvovanSignatureMessage == null)
            {
                this.log.Debug(this, "[Be.PrintLayout.addLegend] Fenvovan signature message is null", null, "AddLegend", 265);
            }
            else
            {
                InsertAtLineIndex(this.lineEnd - fenvovanSignatureMessage.Length, fenvovanSignatureMessage);
            }
            this.AddLine(new PrintItem(this.strBuffer.ToString(), this.DefaultFontSize), true);

            // The user name goes on the next row, right-aligned the same way. PrintedUserName cuts
            // the first name to an initial when the full name would reach lineEnd.
            this.Flush();
            string userName = this.PrintedUserName;
            InsertAtLineIndex(this.lineEnd - userName.Length, userName);
            this.AddLine(new PrintItem(this.strBuffer.ToString(), this.DefaultFontSize), true);
        }
        #endregion

        /**
       * The following method sorts the delivered and returned items into
       * material categories and prints a combined table for each.
       */
        private void SortAndBuildCombinedTable(List<DeliveryItem> delivered, List<DeliveryItem> returned, string languageKeySnippet)
        {
            // A null list ends the method silently, and nothing is printed for either category.
            if (delivered == null || returned == null)
            {
                return;
            }

            /* Sort List into material categories */
            List<DeliveryItem> deliveredBackingBottles = new List<DeliveryItem>();
            List<DeliveryItem> returnedBackingBottles = new List<DeliveryItem>();
            List<DeliveryItem> deliveredCustomerOwnedBottles = new List<DeliveryItem>();
            List<DeliveryItem> returnedCustomerOwnedBottles = new List<DeliveryItem>();

            // Zero-quantity items are dropped when they are outbound or returns; zero-quantity
            // items of other kinds still reach the table. The remaining items are split by
            // IsForCustomerOwnedContainers: customer-owned ones go to the _CLIENT table and all
            // others to the _FENVOVAN table.
            foreach (DeliveryItem item in delivered)
            {
                if (item.QuantityDelivered == 0 && (item.IsOutbound || item.IsReturn))
                {
                    continue;
                }
                if (item.IsForCustomerOwnedContainers)
                {
                    deliveredCustomerOwnedBottles.Add(item);
                }
                else
                {
                    deliveredBackingBottles.Add(item);
                }
            }

            foreach (DeliveryItem item in returned)
            {
                // Returned items use the same filter, but test IsAnyDeliver instead of IsOutbound.
                if (item.QuantityDelivered == 0 && (item.IsAnyDeliver || item.IsReturn))
                {
                    continue;
                }
                if (item.IsForCustomerOwnedContainers)
                {
                    returnedCustomerOwnedBottles.Add(item);
                }
                else
                {
                    returnedBackingBottles.Add(item);
                }
            }

            if (deliveredBackingBottles.Count > 0 || returnedBackingBottles.Count > 0)
            {
                // Requests room for one row per delivered item plus the four rows
                // CreateCombinedTableHeader adds: line feed, title, column headings and separator.
                // Three delivered items therefore ask for 7 rows.
                this.CheckAndFillSpace(deliveredBackingBottles.Count + 4);
                this.CreateCombinedTableHeader(this.manager.GetString("DELIVERY_NOTE_DELIVERY_" + languageKeySnippet + "_FENVOVAN", this.CultureInfo));
                this.Flush();
                this.FillCombinedCategoryTable(deliveredBackingBottles, returnedBackingBottles);
            }

            // Customer-owned containers get their own table with its own totals, printed after the
            // other category.
            if (deliveredCustomerOwnedBottles.Count > 0 || returnedCustomerOwnedBottles.Count > 0)
            {
                this.CheckAndFillSpace(deliveredCustomerOwnedBottles.Count + 4);
                this.CreateCombinedTableHeader(this.manager.GetString("DELIVERY_NOTE_DELIVERY_" + languageKeySnippet + "_CLIENT", this.CultureInfo));
                this.Flush();
                this.FillCombinedCategoryTable(deliveredCustomerOwnedBottles, returnedCustomerOwnedBottles);
            }
        }

        private void CreateCombinedTableHeader(string label)
        {
            this.LineFeed();
            this.Flush();
            // Centres the title on lineLength with integer division; a line of 64 and a
            // 21-character label give (64 - 21) / 2 = 21.
            int pos = (lineLength - label.Length) / 2;
            this.InsertAtLineIndex(pos, label);
            this.AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);

            this.Flush();
            // Column headings sit at 0, 15, 47 and tableColQuantity (57), the same positions the
            // rows of FillCombinedCategoryTable use.
            this.InsertAtLineIndex(0, this.manager.GetString("DELIVERY_NOTE_TABLE_GAS", CultureInfo));
            this.InsertAtLineIndex(15, this.manager.GetString("DELIVERY_NOTE_TABLE_DESCRIPTION", CultureInfo));
            this.InsertAtLineIndex(tableColQuantityCombined, this.manager.GetString("DELIVERY_NOTE_QTY_DELIVERED", CultureInfo));
            this.InsertAtLineIndex(tableColQuantity, this.manager.GetString("DELIVERY_NOTE_QTY_RETURNED", CultureInfo));

            this.AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
            this.AddSeparationLine();
        }

        /// <summary>
        /// Prints one row per item, sorted by the user's DeliveryDeliver list settings, with batch
        /// and claim-label sub-rows, then counts per product kind. An empty list returns before any
        /// output, which also guarantees lastItem is set when the totals are reached.
        /// </summary>
        protected override void FillCategoryTable(List<DeliveryItem> items)
        {
            if (items.Count == 0)
            {
                return;
            }

            items = this.SortItemList(items, ProductListTransaction.DeliveryDeliver);

            int cyl = 0;
            int bun = 0;
            int pal = 0;
            int other = 0;
            decimal content = 0;

            Product product = null;
            DeliveryItem lastItem = null;

            foreach (DeliveryItem item in items)
            {
                var deliveredBatches = new Hashtable();
                product = item.Product;

                // Service items print the product number and the product's description in the
                // note's two-letter language. Other items print their own material number and
                // description. Both descriptions are cut to 31 characters.
                if (item.IsService)
                {
                    this.InsertAtLineIndex(0, product.ProductNumber);
                    this.InsertAtLineIndex(15, CutProductDescription(product.GetProductDescription(CultureInfo.TwoLetterISOLanguageName).Description));
                }
                else
                {
                    this.InsertAtLineIndex(0, item.MatNr);
                    this.InsertAtLineIndex(15, CutProductDescription(item.ProductDescription));
                }

                // Batch or split-valued products print the item row with no quantity, then one row
                // per batch number holding that batch's count.
                if (product.IsBatchOrSplitValuation)
                {
                    this.AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
                    this.Flush();

                    #region Tracked
                    // Each batchable delivered container counts one. This loop must run before the
                    // untracked loop, because the (int) unboxing here works only while every
                    // stored value is still an int.
                    foreach (IContainer container in item.DeliveredContainer)
                    {
                        if (container is IBatchable)
                        {
                            IBatchable batchable = (IBatchable)container;
                            if (deliveredBatches.ContainsKey(batchable.BatchNumber))
                            {
                                deliveredBatches[batchable.BatchNumber] = (int)deliveredBatches[batchable.BatchNumber] + 1;
                            }
                            else
                            {
                                deliveredBatches.Add(batchable.BatchNumber, 1);
                            }
                        }
                    }
                    #endregion

                    #region Untracked
                    // Untracked entries add their QuantityDelivered. Convert.ToDecimal accepts
                    // both the int counts from the loop above and stored untracked quantities, so
                    // two containers of batch A plus an untracked A of 3 give 5.
                    foreach (IUntracked untracked in item.Untracked)
                    {
                        // the size of an untracked is not used to detect the number of containers
                        if (deliveredBatches.ContainsKey(untracked.BatchNumber))
                        {
                            deliveredBatches[untracked.BatchNumber] = Convert.ToDecimal(deliveredBatches[untracked.BatchNumber]) + Convert.ToDecimal(untracked.QuantityDelivered);
                        }
                        else
                        {
                            deliveredBatches.Add(untracked.BatchNumber, untracked.QuantityDelivered);
                        }
                    }
                    #endregion

                    // Batch rows come out in Hashtable enumeration order, which does not follow
                    // insertion order. Quantities pass through Quantity2String to drop trailing
                    // decimal zeros.
                    foreach (object batch in deliveredBatches.Keys)
                    {
                        InsertAtLineIndex(15, this.GetBatchTerm(product, "BATCH") + " " + batch);
                        InsertAtLineIndex(this.tableColQuantity, this.Quantity2String(deliveredBatches[batch].ToString()));

                        AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
                        this.Flush();
                    }
                }
                else
                {
                    InsertAtLineIndex(this.tableColQuantity, this.Quantity2String(item.QuantityDelivered));
                    AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
                    this.Flush();
                }

                // Claim-label rows appear only for claim items, and only when the user's
                // credentials allow the ClaimLabel transaction. The label list built from the
                // batchable containers is wrapped to 57 - 15 - 2 = 40 characters per row, and each
                // piece starts at column 16.
                if (item.IsClaim && this.session.User.Credentials.IsValidTransaction(Vallalor.Babel.Transaction.Transactions.ClaimLabel))
                {
                    List<IBatchable> batchables = new List<IBatchable>();
                    foreach (IContainer container in item.DeliveredContainer)
                    {
                        if (container is IBatchable)
                        {
                            batchables.Add((IBatchable)container);
                        }
                    }

                    string claimTagLine = StringUtil.CreateClaimLabelList(batchables, false);

                    if (!claimTagLine.Equals(string.Empty))
                    {
                        foreach (string part in this.CutString2Length(claimTagLine, this.tableColQuantity - 15 - 2))
                        {
                            InsertAtLineIndex(16, part);
                            AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
                            this.Flush();
                        }
                    }
                }

                // Non-service items add to the totals by product kind, checked in the order
                // cylinder, bundle, pallet, then ice bin or generic. Anything else adds its
                // decimal quantity to content. The int casts drop fractions, so 2.5 cylinders
                // count as 2.
                if (!item.IsService && product != null)
                {
                    if (product.IsCylinder)
                    {
                        cyl += (int)item.QuantityDelivered;
                    }
                    else if (product.IsBundle)
                    {
                        bun += (int)item.QuantityDelivered;
                    }
                    else if (product.IsPallet)
                    {
                        pal += (int)item.QuantityDelivered;
                    }
                    else if (product.IsIceBin || product.IsGeneric)
                    {
                        other += (int)item.QuantityDelivered;
                    }
                    else
                    {
                        content += item.QuantityDelivered;
                    }
                }
                lastItem = item;
            }

            // Totals are skipped whenever the last item in sorted order is a service, even if
            // earlier items were goods.
            if (lastItem.IsService) return;

            LineFeed();
            this.AddTab();
            // The totals row is labelled with DELIVERY_NOTE_CLAIMS_LABEL and always lists
            // cylinders, bundles and pallets, zeros included.
            this.strBuffer.Append(this.manager.GetString("DELIVERY_NOTE_CLAIMS_LABEL", this.CultureInfo) + ": ");
            this.strBuffer.Append(cyl.ToString() + " ");
            this.strBuffer.Append(this.manager.GetString("DELIVERY_NOTE_OVERALL_CYLINDERS", this.CultureInfo) + "  ");
            this.strBuffer.Append(bun.ToString() + " ");
            this.strBuffer.Append(this.manager.GetString("DELIVERY_NOTE_OVERALL_BUNDLES", this.CultureInfo) + "  ");
            this.strBuffer.Append(pal.ToString() + " ");
            this.strBuffer.Append(this.manager.GetString("DELIVERY_NOTE_OVERALL_PALLETS", this.CultureInfo));
            this.AddLine(new PrintItem(this.strBuffer.ToString(), DefaultFontSize), true);
            // A second row, indented three tabs, appears only when other items or content are
            // non-zero, and it lists just the non-zero ones.
            if (other > 0 || content > 0)
            {
                this.AddTab();
                this.AddTab();
                this.AddTab();
                if (other > 0)
                {
                    this.strBuffer.Append(other.ToString() + " ");
                    this.strBuffer.Append(this.manager.GetString("DELIVERY_NOTE_OVERALL_OTHERS", this.CultureInfo) + "  ");
                }
                if (content > 0)
                {
                    this.strBuffer.Append(this.Quantity2String(content) + " ");
                    this.strBuffer.Append(this.manager.GetString("DELIVERY_NOTE_OVERALL_CONTENT", this.CultureInfo) + "  ");
                }
                this.AddLine(new PrintItem(this.strBuffer.ToString(), DefaultFontSize), true);
            }
            this.Flush();
        }

        /// <summary>
        /// Prints the combined delivered and returned rows for one container category. Each
        /// delivered item is paired with a return of its empty material, and both quantities share
        /// one row. Returns left unpaired get their own rows showing 0 delivered. Delivered and
        /// empties totals follow unless lastItem is a service.
        /// </summary>
        private void FillCombinedCategoryTable(List<DeliveryItem> delivered, List<DeliveryItem> returned)
        {
            if (delivered.Count == 0 && returned.Count == 0)
            {
                return;
            }

            // Delivered items use the DeliveryDeliver sort settings and returns use the
            // DeliveryReturn ones. When no comparer applies, SortItemList hands back the caller's
            // own list, so the removals below also shrink the list the caller passed in.
            delivered = this.SortItemList(delivered, ProductListTransaction.DeliveryDeliver);
            returned = this.SortItemList(returned, ProductListTransaction.DeliveryReturn);

            // Delivered quantities
            int deliveredCyl = 0;
            int deliveredBun = 0;
            int deliveredPal = 0;
            int deliveredOther = 0;
            decimal deliveredContent = 0;

            // Returned quantities
            int returnedCyl = 0;
            int returnedBun = 0;
            int returnedPal = 0;
            int returnedOther = 0;
            decimal returnedContent = 0;
            decimal returnedQty;
            Product product = null;
            DeliveryItem lastItem = null;

            foreach (DeliveryItem item in delivered)
            {
                var deliveredBatches = new Hashtable();
                product = item.Product;
                // Removing the match stops it from appearing again among the unpaired returns, so
                // a second delivered item of the same material can only pair with another return.
                // For example, if full material F maps to empty E, a returned E of 4 shows 4 in
                // the returned column of F's row.
                DeliveryItem correspondingItem = this.GetCorrespondingItem(item, returned);
                returnedQty = 0;
                if (correspondingItem != null)
                {
                    returned.Remove(correspondingItem);
                    returnedQty = correspondingItem.QuantityDelivered;
                }

                this.InsertAtLineIndex(0, item.MatNr);
                this.InsertAtLineIndex(15, CutProductDescription(item.ProductDescription));

                // For batch-managed products the item row shows only the returned quantity. The
                // delivered count is split across the batch rows under it at column 47, with
                // tracked and untracked counting done as in FillCategoryTable.
                if (product.IsBatchOrSplitValuation)
                {
                    this.InsertAtLineIndex(this.tableColQuantity, returnedQty.ToString());
                    AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
                    this.Flush();

                    #region Tracked
                    foreach (IContainer container in item.DeliveredContainer)
                    {
                        if (container is IBatchable)
                        {
                            IBatchable batchable = (IBatchable)container;
                            if (deliveredBatches.ContainsKey(batchable.BatchNumber))
                            {
                                deliveredBatches[batchable.BatchNumber] = (int)deliveredBatches[batchable.BatchNumber] + 1;
                            }
                            else
                            {
                                deliveredBatches.Add(batchable.BatchNumber, 1);
                            }
                        }
                    }
                    #endregion

                    #region Untracked
                    foreach (IUntracked untracked in item.Untracked)
                    {
                        // the size of an untracked is not used to detect the number of containers
                        if (deliveredBatches.ContainsKey(untracked.BatchNumber))
                        {
                            deliveredBatches[untracked.BatchNumber] = Convert.ToDecimal(deliveredBatches[untracked.BatchNumber]) + Convert.ToDecimal(untracked.QuantityDelivered);
                        }
                        else
                        {
                            deliveredBatches.Add(untracked.BatchNumber, untracked.QuantityDelivered);
                        }
                    }
                    #endregion

                    foreach (object batch in deliveredBatches.Keys)
                    {
                        InsertAtLineIndex(15, this.GetBatchTerm(product, "BATCH") + " " + batch);
                        InsertAtLineIndex(tableColQuantityCombined, this.Quantity2String(deliveredBatches[batch].ToString()));

                        AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
                        this.Flush();
                    }
                }
                else
                {
                    // Non-batch items put delivered at 47 and returned at 57 on one row, showing a
                    // returned 0 when no match was found.
                    this.InsertAtLineIndex(tableColQuantityCombined, this.Quantity2String(item.QuantityDelivered));
                    this.InsertAtLineIndex(this.tableColQuantity, this.Quantity2String(returnedQty));
                    AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
                    this.Flush();
                }
                // The paired return is counted into the returned totals together with the item.
                this.UpdateCompleteQuantitites(item, correspondingItem,
                    ref deliveredCyl, ref deliveredBun, ref deliveredPal, ref deliveredOther, ref deliveredContent,
                    ref returnedCyl, ref returnedBun, ref returnedPal, ref returnedOther, ref returnedContent);
                lastItem = item;
            }

            // Returns that have no delivered partner; their delivered column shows 0.
            foreach (DeliveryItem item in returned)
            {
                product = item.Product;
                returnedQty = 0;

                this.InsertAtLineIndex(0, item.MatNr);
                this.InsertAtLineIndex(15, CutProductDescription(item.ProductDescription));
                this.InsertAtLineIndex(tableColQuantityCombined, this.Quantity2String(returnedQty));
                this.InsertAtLineIndex(this.tableColQuantity, this.Quantity2String(item.QuantityDelivered));
                AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize), true);
                this.Flush();

                // Passing null means only the return's own flags decide which totals it joins.
                this.UpdateCompleteQuantitites(item, null,
                    ref deliveredCyl, ref deliveredBun, ref deliveredPal, ref deliveredOther, ref deliveredContent,
                    ref returnedCyl, ref returnedBun, ref returnedPal, ref returnedOther, ref returnedContent);

                if (lastItem == null) lastItem = item;   // in this case, the delivered list was empty and only returns happened on this delivery
            }

            // lastItem is never null here: the early return guarantees one list has items, and
            // both loops set it.
            if (lastItem.IsService) return;

            LineFeed();
            this.AddTab();
            // Two total blocks follow, delivered first and then empties, each laid out like the
            // totals in FillCategoryTable.
            this.strBuffer.Append(this.manager.GetString("DELIVERY_NOTE_DELIVERED_LABEL", this.CultureInfo) + ": ");
            this.strBuffer.Append(deliveredCyl.ToString() + " ");
            this.strBuffer.Append(this.manager.GetString("DELIVERY_NOTE_OVERALL_CYLINDERS", this.CultureInfo) + "  ");
            this.strBuffer.Append(deliveredBun.ToString() + " ");
            this.strBuffer.Append(this.manager.GetString("DELIVERY_NOTE_OVERALL_BUNDLES", this.CultureInfo) + "  ");
            this.strBuffer.Append(deliveredPal.ToString() + " ");
            this.strBuffer.Append(this.manager.GetString("DELIVERY_NOTE_OVERALL_PALLETS", this.CultureInfo));
            this.AddLine(new PrintItem(this.strBuffer.ToString(), DefaultFontSize), true);
            if (deliveredOther > 0 || deliveredContent > 0)
            {
                this.AddTab();
                this.AddTab();
                this.AddTab();
                if (deliveredOther > 0)
                {
                    this.strBuffer.Append(deliveredOther.ToString() + " ");
                    this.strBuffer.Append(this.manager.GetString("DELIVERY_NOTE_OVERALL_OTHERS", this.CultureInfo) + "  ");
                }
                if (deliveredContent > 0)
                {
                    this.strBuffer.Append(this.Quantity2String(deliveredContent) + " ");
                    this.strBuffer.Append(this.manager.GetString("DELIVERY_NOTE_OVERALL_CONTENT", this.CultureInfo) + "  ");
                }
                this.AddLine(new PrintItem(this.strBuffer.ToString(), DefaultFontSize), true);
            }
            this.Flush();
            LineFeed();
            this.AddTab();
            this.strBuffer.Append(this.manager.GetString("DELIVERY_NOTE_EMPTIES_LABEL", this.CultureInfo) + ": ");
            this.strBuffer.Append(returnedCyl.ToString() + " ");
            this.strBuffer.Append(this.manager.GetString("DELIVERY_NOTE_OVERALL_CYLINDERS", this.CultureInfo) + "  ");
            this.strBuffer.Append(returnedBun.ToString() + " ");
            this.strBuffer.Append(this.manager.GetString("DELIVERY_NOTE_OVERALL_BUNDLES", this.CultureInfo) + "  ");
            this.strBuffer.Append(returnedPal.ToString() + " ");
            this.strBuffer.Append(this.manager.GetString("DELIVERY_NOTE_OVERALL_PALLETS", this.CultureInfo));
            this.AddLine(new PrintItem(this.strBuffer.ToString(), DefaultFontSize), true);
            if (returnedOther > 0 || returnedContent > 0)
            {
                this.AddTab();
                this.AddTab();
                this.AddTab();
                if (returnedOther > 0)
                {
                    this.strBuffer.Append(returnedOther.ToString() + " ");
                    this.strBuffer.Append(this.manager.GetString("DELIVERY_NOTE_OVERALL_OTHERS", this.CultureInfo) + "  ");
                }
                if (returnedContent > 0)
                {
                    this.strBuffer.Append(this.Quantity2String(returnedContent) + " ");
                    this.strBuffer.Append(this.manager.GetString("DELIVERY_NOTE_OVERALL_CONTENT", this.CultureInfo) + "  ");
                }
                this.AddLine(new PrintItem(this.strBuffer.ToString(), DefaultFontSize), true);
            }
            this.Flush();
        }

        private DeliveryItem GetCorrespondingItem(DeliveryItem item, List<DeliveryItem> items)
        {
            // ProductMapper.GetEmpty gives the empty-container material for the item. A null or
            // empty answer falls back to the item's own material number, so a returned item of the
            // same material matches. The first match in list order wins.
            string searchMatNr = this.session.ProductMapper.GetEmpty(item.MatNr);
            if (searchMatNr == null || searchMatNr.Equals(string.Empty))
            {
                searchMatNr = item.MatNr;
            }
            foreach (DeliveryItem temp in items)
            {
                if (temp.MatNr.Equals(searchMatNr))
                {
                    return temp;
                }
            }
            return null;
        }

        /// <summary>
        /// Services are ignored. The item joins the delivered totals if IsOutbound and the returned
        /// totals if IsAnyReturn, so an item with both flags counts in both. The paired return is
        /// added to the returned totals whatever its own flags, classified by its own product. Kind
        /// order and int truncation match FillCategoryTable.
        /// </summary>
        private void UpdateCompleteQuantitites(DeliveryItem item, DeliveryItem correspondingItem,
                                               ref int cylQuantity, ref int bunQuantity, ref int palQuantity, ref int otherQuantity, ref decimal contentQuantity,
                                               ref int cylRetQty, ref int bunRetQty, ref int palRetQty, ref int otherRetQty, ref decimal contentRetQty)
        {
            if (!item.IsService)
            {
                if (item.IsOutbound && item.Product != null)
                {
                    if (item.Product.IsCylinder)
                    {
                        cylQuantity += (int)item.QuantityDelivered;
                    }
                    else if (item.Product.IsBundle)
                    {
                        bunQuantity += (int)item.QuantityDelivered;
                    }
                    else if (item.Product.IsPallet)
                    {
                        palQuantity += (int)item.QuantityDelivered;
                    }
                    else if (item.Product.IsIceBin || item.Product.IsGeneric)
                    {
                        otherQuantity += (int)item.QuantityDelivered;
                    }
                    else
                    {
                        contentQuantity += item.QuantityDelivered;
                    }
                }
                if (item.IsAnyReturn && item.Product != null)
                {
                    if (item.Product.IsCylinder)
                    {
                        cylRetQty += (int)item.QuantityDelivered;
                    }
                    else if (item.Product.IsBundle)
                    {
                        bunRetQty += (int)item.QuantityDelivered;
                    }
                    else if (item.Product.IsPallet)
                    {
                        palRetQty += (int)item.QuantityDelivered;
                    }
                    else if (item.Product.IsIceBin || item.Product.IsGeneric)
                    {
                        otherRetQty += (int)item.QuantityDelivered;
                    }
                    else
                    {
                        contentRetQty += item.QuantityDelivered;
                    }
                }
                if (correspondingItem != null && correspondingItem.Product != null)
                {
                    if (correspondingItem.Product.IsCylinder)
                    {
                        cylRetQty += (int)correspondingItem.QuantityDelivered;
                    }
                    else if (correspondingItem.Product.IsBundle)
                    {
                        bunRetQty += (int)correspondingItem.QuantityDelivered;
                    }
                    else if (correspondingItem.Product.IsPallet)
                    {
                        palRetQty += (int)correspondingItem.QuantityDelivered;
                    }
                    else if (correspondingItem.Product.IsIceBin || correspondingItem.Product.IsGeneric)
                    {
                        otherRetQty += (int)correspondingItem.QuantityDelivered;
                    }
                    else
                    {
                        contentRetQty += correspondingItem.QuantityDelivered;
                    }
                }
            }
        }

        private string Quantity2String(decimal qty)
        {
            // Formats with decimal.ToString in the current culture before trimming.
            return Quantity2String(qty.ToString());
        }

        private string Quantity2String(string qty)
        {
            string temp = qty;
            // Trims only when the string contains the current culture's decimal separator, so
            // '100' stays '100' while '2.500' becomes '2.5' and '3.000' becomes '3'. A string that
            // uses a different separator is returned unchanged.
            if (temp.IndexOf(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0]) >= 0)
            {
                temp = temp.TrimEnd('0');
                temp = temp.TrimEnd(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator[0]);
            }
            return temp;
        }

        private string CutProductDescription(string description)
        {
            // A null description throws on Equals. An empty description stays empty, and longer
            // text keeps its first 31 characters.
            if (description.Equals(string.Empty))
            {
                return string.Empty;
            }
            else
            {
                return description.Substring(0, description.Length > maxMaterialTextLength ? maxMaterialTextLength : description.Length);
            }
        }

        private List<DeliveryItem> SortItemList(List<DeliveryItem> items, ProductListTransaction transaction)
        {
            // Sorting goes through a List<IProductItem> because the comparer is typed on
            // IProductItem; the sorted copy is cast back to DeliveryItem. Without a config or
            // comparer the input list itself is returned. List.Sort is not stable, so items the
            // comparer treats as equal may change order.
            List<DeliveryItem> sortedItems = new List<DeliveryItem>();

            ProductListConfig config = this.session.User.GetProductListConfig(transaction);
            if (config != null)
            {
                System.Collections.Generic.IComparer<IProductItem> comparer = ProductItemComparerFactory.GetComparer(config.SortingTypeInt);
                if (comparer != null)
                {
                    List<IProductItem> sortItems = new List<IProductItem>();
                    foreach (DeliveryItem item in items)
                    {
                        sortItems.Add(item);
                    }

                    sortItems.Sort(comparer);

                    foreach (IProductItem productItem in sortItems)
                    {
                        sortedItems.Add(productItem as DeliveryItem);
                    }
                    return sortedItems;
                }
                return items;
            }
            return items;
        }

        #region Properties

        protected override string PrintedUserName
        {
            get
            {
                // The full name is the first name plus the last name in upper case. When that
                // reaches lineEnd and there is a first name, the first name is cut to its initial
                // and a dot, which keeps more names inside the row AddLegend right-aligns against
                // lineEnd.
                string deliveryDriver = this.session.User.NameFirst + " " + this.session.User.NameLast.ToUpper();

                if (deliveryDriver.Length >= this.lineEnd && this.session.User.NameFirst.Length > 0)
                {
                    deliveryDriver = this.session.User.NameFirst.Substring(0, 1) + ". " + this.session.User.NameLast.ToUpper();
                }
                return deliveryDriver;
            }
        }

        protected override string DeliveryDate
        {
            get
            {
                // Returns the current time formatted by StringUtil, not a date stored on the
                // delivery, so a reprint carries the time of printing.
                return StringUtil.GetDateTimeString(DateTime.Now);
            }
        }
        #endregion
    }
}
