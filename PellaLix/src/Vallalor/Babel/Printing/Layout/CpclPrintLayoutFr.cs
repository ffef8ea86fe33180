using System;
using System.Collections.Generic;
using Vallalor.Babel.BO;
using Vallalor.Babel.Config;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Printing.ESign;
using Vallalor.Babel.Printing.Printer;
using Vallalor.Babel.Util;
using PellaLix.Session;
using PellaLix.Session.Service;

namespace Vallalor.Babel.Printing.Layout
{
    /// <summary>
    /// Delivery Note Print Layout for CPCL printers, French version. It is also the layout for
    /// printer types without a layout of their own. The note holds the header, one table per item
    /// kind (delivered, returned, claimed, services) with the containers under each item, the
    /// summaries, the free text and the signatures.
    /// </summary>
    public class CpclPrintLayoutFr : ACpclPrintLayout
    {
        private const int barcodeHeight = 80;
        private const int barcode_vOffset = 100;

        /// <summary>
        /// Column starts in characters within the 60-character line.
        /// </summary>
        private const int tabHeader = 24, tabDescription = 11, tabContainer = 13, tabBatch = 15;

        /// <summary>
        /// The quantity column starts at tabQuantity, and a quantity is right-aligned to end before
        /// tabQuantityEnd. With printUnits the unit follows after one blank.
        /// </summary>
        protected int tabQuantity = 56;
        protected int tabQuantityEnd = 60;
        protected bool printUnits = false;
        /// <summary>
        /// Whether the summaries also show the delivered content (gas quantities).
        /// </summary>
        protected bool printSummaryContent = true;

        public CpclPrintLayoutFr(IESignFactory eSignFactory, ISession session, IBabelResourceManager manager, IBabelConfig babelConfig, IHardwareType hardwareType, IBabelSessionService sessionService, IPrinter printer, ILoggingService logging)
            : base(eSignFactory, session, sessionService, manager, babelConfig, hardwareType, printer, logging)
        {
            this.lineLength = 60;
            this.hOffset = 50;
            this.linefeedsAtEnd = 4;
            this.Flush();
        }

        public override void FillWithContent(IPrintableContent content)
        {
            base.FillWithContent(content);

            this.delivery = content as Delivery;
            if (this.delivery == null)
            {
                throw new ArgumentException("delivery cannot be null");
            }
            this.number = delivery.CreationNumber;

            // The delivery number as barcode; the file printer writes text lines only.
            if (!this.number.Equals(string.Empty))
            {
                this.Add(new PrintItem(this.number, barcodeHeight, hOffset, barcode_vOffset));
            }

            // Each section has its own try, so a failure is logged and the rest still prints.
            try
            {
                this.AddHeader(false, false);
            }
            catch (Exception exc)
            {
                this.log.Error(this, "PrintLayout.AddHeader:", exc);
            }

            if (this.delivery.Rejection == null)
            {
                try
                {
                    this.AddItemTable(DeliveryItemType.Outbound, "DELIVERY_NOTE_DELIVERED_LABEL");
                    this.AddItemTable(DeliveryItemType.AnyReturn, this.delivery.IsGmDelivery ? "DELIVERY_NOTE_EMPTIES_LABEL_GM" : "DELIVERY_NOTE_EMPTIES_LABEL");
                    this.AddItemTable(DeliveryItemType.Claim, this.delivery.IsGmDelivery ? "DELIVERY_NOTE_CLAIMS_LABEL_GM" : "DELIVERY_NOTE_CLAIMS_LABEL");
                    this.AddItemTable(DeliveryItemType.Service, "DELIVERY_NOTE_SERVICES_LABEL");
                }
                catch (Exception exc)
                {
                    this.log.Error(this, "PrintLayout.AddItems:", exc);
                }
                try
                {
                    this.AddSummaries(false);
                }
                catch (Exception exc)
                {
                    this.log.Error(this, "PrintLayout.AddSummaries:", exc);
                }
            }
            else
            {
                try
                {
                    this.AddCallingCard();
                }
                catch (Exception exc)
                {
                    this.log.Error(this, "PrintLayout.AddCallingCard:", exc);
                }
            }

            this.AddFreeText();

            try
            {
                this.AddESignatureImage(2, false);
            }
            catch (Exception exc)
            {
                this.log.Error(this, "PrintLayout.AddESignature:", exc);
            }

            try
            {
                this.AddSignature(this.delivery.Rejection == null, false, true, false);
            }
            catch (Exception exc)
            {
                this.log.Error(this, "PrintLayout.AddSignature:", exc);
            }

            for (int i = 0; i < this.linefeedsAtEnd; i++)
            {
                this.LineFeed();
            }
        }

        /// <summary>
        /// Note number, company info, shipment point (with its address if plantAddress), date, the
        /// driver if userInfo, the order and the customer. Cost center ("05") and production order
        /// ("08") deliveries show those in place of order and customer.
        /// </summary>
        protected virtual void AddHeader(bool plantAddress, bool userInfo)
        {
            InsertAtLineIndex(this.manager.GetString("DELIVERY_NOTE_HEADER_LABEL", CultureInfo) + " " + StringUtil.CutLeadingZeros(this.number));
            this.AddLine(new PrintItem(this.strBuffer.ToString(), FontType.BOLD_NORMAL));
            this.LineFeed();

            this.AddCompanyInfoLines(CompanyCodeSpecificTextUtil.instance.GetText(TextId.CompanyName, true));

            InsertAtLineIndex(this.manager.GetString("DELIVERY_NOTE_HEADER_SHIPMENTPOINT", CultureInfo) + ":");
            InsertAtLineIndex(tabHeader, this.session.Plant.Werks + " " + this.session.Plant.Name1, true);
            this.AddLine();
            if (plantAddress)
            {
                InsertAtLineIndex(tabHeader, this.session.Plant.Stras, true);
                this.AddLine();
                InsertAtLineIndex(tabHeader, this.session.Plant.Pstlz + " " + this.session.Plant.Ort01, true);
                this.AddLine();
            }

            InsertAtLineIndex(this.manager.GetString("DELIVERY_NOTE_HEADER_DATE", CultureInfo) + ":");
            InsertAtLineIndex(tabHeader, StringUtil.GetDateString(DateTime.Now) + " " + StringUtil.GetTimeString(DateTime.Now));
            this.AddLine();

            if (userInfo)
            {
                InsertAtLineIndex(this.manager.GetString("DRIVER_NAME", CultureInfo) + ":");
                InsertAtLineIndex(tabHeader, this.PrintedUserName, true);
                this.AddLine();
            }
            this.LineFeed();

            switch (this.delivery.DeliveryType)
            {
                case "05":
                    InsertAtLineIndex(this.manager.GetString("COSTCENTER_ID", CultureInfo) + ":");
                    InsertAtLineIndex(tabHeader, this.delivery.Costcenter.Id, true);
                    this.AddLine();
                    InsertAtLineIndex(this.manager.GetString("COSTCENTER", CultureInfo) + ":");
                    InsertAtLineIndex(tabHeader, this.delivery.Costcenter.Name, true);
                    this.AddLine();
                    return;
                case "08":
                    InsertAtLineIndex(this.manager.GetString("PRODUCTION_ORDER", CultureInfo) + ":");
                    InsertAtLineIndex(tabHeader, this.delivery.ProductionOrder.Id, true);
                    this.AddLine();
                    return;
            }

            InsertAtLineIndex(this.manager.GetString("DELIVERY_NOTE_HEADER_ORDERNUMBER", CultureInfo) + ":");
            InsertAtLineIndex(tabHeader, StringUtil.CutLeadingZeros(this.delivery.OrderNumber), true);
            this.AddLine();

            // The sold-to party is shown, or the ship-to party when there is none.
            string customerNumber = string.IsNullOrEmpty(this.delivery.SoldToParty) ? this.delivery.ShipToParty : this.delivery.SoldToParty;
            InsertAtLineIndex(this.manager.GetString("DELIVERY_NOTE_HEADER_CUSTOMERNUMBER", CultureInfo) + ":");
            InsertAtLineIndex(tabHeader, StringUtil.CutLeadingZeros(customerNumber), true);
            this.AddLine();

            CustomerContact contact = this.delivery.ShipToCustomerContact;
            if (contact != null)
            {
                InsertAtLineIndex(this.manager.GetString("DELIVERY_NOTE_HEADER_CUSTOMERNAME", CultureInfo) + ":");
                InsertAtLineIndex(tabHeader, contact.Name1, true);
                this.AddLine();
                if (!string.IsNullOrEmpty(contact.Name2))
                {
                    InsertAtLineIndex(tabHeader, contact.Name2, true);
                    this.AddLine();
                }
                InsertAtLineIndex(tabHeader, contact.Stras, true);
                this.AddLine();
                InsertAtLineIndex(tabHeader, contact.Pstlz + " " + contact.Ort01, true);
                this.AddLine();
            }
        }

        /// <summary>
        /// One line per line of the company text, at the header column. The first line shares the
        /// line buffer, so a label written before the call stands in front of it.
        /// </summary>
        protected virtual void AddCompanyInfoLines(string companyText)
        {
            if (string.IsNullOrEmpty(companyText))
            {
                return;
            }
            foreach (string line in companyText.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                InsertAtLineIndex(tabHeader, line, true);
                this.AddLine();
            }
            this.LineFeed();
        }

        /// <summary>
        /// Totals of cylinders, bundles, pallets and other goods per item kind. With
        /// adrInfo4Empties the transport note for returned empties follows.
        /// </summary>
        protected virtual void AddSummaries(bool adrInfo4Empties)
        {
            this.LineFeed();
            this.AddSummary(this.delivery.GetDeliveryItems(DeliveryItemType.Outbound), "DELIVERY_NOTE_DELIVERED_LABEL");
            List<DeliveryItem> returns = this.delivery.GetDeliveryItems(DeliveryItemType.AnyReturn);
            this.AddSummary(returns, "DELIVERY_NOTE_EMPTIES_LABEL");
            this.AddSummary(this.delivery.GetDeliveryItems(DeliveryItemType.Claim), "DELIVERY_NOTE_CLAIMS_LABEL");

            if (adrInfo4Empties && returns.Count > 0)
            {
                this.LineFeed();
                foreach (string row in CutString2Length(this.manager.GetString("DELIVERY_NOTE_ADR_EMPTIES", CultureInfo), this.lineLength))
                {
                    InsertAtLineIndex(0, row, true);
                    this.AddLine();
                }
            }
        }

        /// <summary>
        /// Signature lines of the company (left) and, if customer, of the customer (right), with
        /// the user's name under the company's if userSignature. With footer the company's footer
        /// text is printed, after the signatures if footerLast, else before them.
        /// </summary>
        protected virtual void AddSignature(bool customer, bool footer, bool footerLast, bool userSignature)
        {
            if (footer && !footerLast)
            {
                this.AddFooter();
            }

            this.LineFeed();
            this.LineFeed();
            InsertAtLineIndex(0, this.signatureLine, false);
            if (customer)
            {
                InsertRightAlignedText(this.signatureLine);
            }
            this.AddLine();

            InsertAtLineIndex(this.manager.GetString("DELIVERY_NOTE_LEGEND_SIGNATURE_FENVOVAN", CultureInfo));
            if (customer)
            {
                InsertRightAlignedText(this.manager.GetString("DELIVERY_NOTE_LEGEND_SIGNATURE_CLIENT", CultureInfo));
            }
            this.AddLine();

            if (userSignature)
            {
                InsertAtLineIndex(0, this.PrintedUserName, true);
                this.AddLine();
            }

            if (footer && footerLast)
            {
                this.AddFooter();
            }
        }

        private void AddFooter()
        {
            string footerText = CompanyCodeSpecificTextUtil.instance.GetText(TextId.PrintFooter, true);
            if (string.IsNullOrEmpty(footerText))
            {
                return;
            }
            this.LineFeed();
            foreach (string line in footerText.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                InsertAtLineIndex(0, line, true);
                this.AddLine();
            }
        }

        /// <summary>
        /// Table of one item kind: a title, the column header, and per item its material,
        /// description and quantity, then its batches and containers. Items with nothing delivered
        /// are left out, and nothing is printed when no item is left.
        /// </summary>
        private void AddItemTable(DeliveryItemType itemType, string labelKey)
        {
            List<DeliveryItem> items = this.delivery.GetDeliveryItems(itemType).FindAll(i => i.QuantityDelivered != 0 || i.DeliveredContainerCount > 0);
            if (items.Count == 0)
            {
                return;
            }

            this.LineFeed();
            InsertAtLineIndex(this.manager.GetString(labelKey, CultureInfo) + ":");
            this.AddLine(new PrintItem(this.strBuffer.ToString(), FontType.BOLD_NORMAL));
            InsertAtLineIndex(this.manager.GetString("MATERIAL", CultureInfo));
            InsertAtLineIndex(tabDescription, this.manager.GetString("DELIVERY_NOTE_DESCRIPTION", CultureInfo), true);
            InsertAtLineIndex(this.tabQuantity, this.manager.GetString("DELIVERY_NOTE_TABLE_QUANTITY", CultureInfo));
            this.AddLine(new PrintItem(this.strBuffer.ToString(), FontType.ITALIC_NORMAL));

            foreach (DeliveryItem item in items)
            {
                Product product = item.Product;
                string unit = product != null ? product.GetUnitDescription(CultureInfo.TwoLetterISOLanguageName) : item.Unit;
                string description = product != null ? product.GetProductDescription(CultureInfo.TwoLetterISOLanguageName).Description : string.Empty;

                InsertAtLineIndex(StringUtil.CutLeadingZeros(item.MatNr));
                // The description ends before the quantity column.
                if (description != null && description.Length > this.tabQuantity - tabDescription - 1)
                {
                    description = description.Substring(0, this.tabQuantity - tabDescription - 1);
                }
                InsertAtLineIndex(tabDescription, description, true);
                this.InsertQuantity(item.QuantityDelivered, unit);
                this.AddLine();

                if (!item.IsTracked && product != null && product.IsBatchOrSplitValuation)
                {
                    foreach (IUntracked untracked in item.Untracked)
                    {
                        InsertAtLineIndex(tabBatch, GetBatchTerm(product, "PRINT_CN") + " " + untracked.BatchNumber, true);
                        this.InsertQuantity(untracked.QuantityDelivered, unit);
                        this.AddLine();
                    }
                }

                if (item.IsTracked)
                {
                    this.AddContainers(item.DeliveredContainer, (item.IsClaim || item.IsAnyReturn) && this.session.User.ParameterActive("DELIVER_NOTE_WITH_RESERV"));
                }
            }
        }

        /// <summary>
        /// One line per container (container number and barcode), with its batch on the next line
        /// when it is full. With withReservation, containers taken back under reservation follow
        /// under their own heading.
        /// </summary>
        private void AddContainers(List<IContainer> containers, bool withReservation)
        {
            List<IContainer> reserved = new List<IContainer>();
            foreach (IContainer container in containers)
            {
                if (withReservation && this.ContainerReturnedUnderReservation(container))
                {
                    reserved.Add(container);
                }
                else
                {
                    this.AddContainer(container);
                }
            }

            if (reserved.Count > 0)
            {
                InsertAtLineIndex(tabContainer, this.manager.GetString("DELIVERY_NOTE_ACCEPT_WITH_RESERVATION", CultureInfo), true);
                this.AddLine();
                foreach (IContainer container in reserved)
                {
                    this.AddContainer(container);
                }
            }
        }

        private void AddContainer(IContainer container)
        {
            InsertAtLineIndex(tabContainer, PrintUtil.GetPrintLine(container), true);
            this.AddLine();

            IBatchable batchable = container as IBatchable;
            if (batchable != null && container.IsFull && !string.IsNullOrEmpty(batchable.BatchNumber))
            {
                InsertAtLineIndex(tabBatch, GetBatchTerm(container.FullProduct, "PRINT_CN") + " " + batchable.BatchNumber, true);
                this.AddLine();
            }
        }

        private void InsertQuantity(decimal quantity, string unit)
        {
            string quantityText = this.QuantityToString(quantity);
            InsertAtLineIndex(Math.Max(this.tabQuantity, this.tabQuantityEnd - quantityText.Length), quantityText);
            if (this.printUnits)
            {
                InsertAtLineIndex(this.tabQuantityEnd + 1, unit, true);
            }
        }

        /// <summary>
        /// One summary line "label: n cylinders  n bundles  n pallets" for the items of a kind
        /// (services are not counted), and a second line for other goods and, if
        /// printSummaryContent, the content, when there are any.
        /// </summary>
        private void AddSummary(List<DeliveryItem> items, string labelKey)
        {
            int cylinders = 0, bundles = 0, pallets = 0, others = 0;
            decimal content = 0;
            foreach (DeliveryItem item in items)
            {
                if (item.IsService || item.Product == null)
                {
                    continue;
                }
                if (item.Product.IsCylinder)
                {
                    cylinders += (int)item.QuantityDelivered;
                }
                else if (item.Product.IsBundle)
                {
                    bundles += (int)item.QuantityDelivered;
                }
                else if (item.Product.IsPallet)
                {
                    pallets += (int)item.QuantityDelivered;
                }
                else if (item.Product.IsIceBin || item.Product.IsGeneric)
                {
                    others += (int)item.QuantityDelivered;
                }
                else
                {
                    content += item.QuantityDelivered;
                }
            }
            if (cylinders == 0 && bundles == 0 && pallets == 0 && others == 0 && content == 0)
            {
                return;
            }

            InsertAtLineIndex(this.manager.GetString(labelKey, CultureInfo) + ": "
                              + cylinders + " " + this.manager.GetString("DELIVERY_NOTE_OVERALL_CYLINDERS", CultureInfo) + "  "
                              + bundles + " " + this.manager.GetString("DELIVERY_NOTE_OVERALL_BUNDLES", CultureInfo) + "  "
                              + pallets + " " + this.manager.GetString("DELIVERY_NOTE_OVERALL_PALLETS", CultureInfo));
            this.AddLine();

            string otherGoods = string.Empty;
            if (others > 0)
            {
                otherGoods = others + " " + this.manager.GetString("DELIVERY_NOTE_OVERALL_OTHERS", CultureInfo) + "  ";
            }
            if (this.printSummaryContent && content > 0)
            {
                otherGoods += this.QuantityToString(content) + " " + this.manager.GetString("DELIVERY_NOTE_OVERALL_CONTENT", CultureInfo);
            }
            if (otherGoods.Length > 0)
            {
                InsertAtLineIndex(tabDescription, otherGoods);
                this.AddLine();
            }
        }
    }
}
