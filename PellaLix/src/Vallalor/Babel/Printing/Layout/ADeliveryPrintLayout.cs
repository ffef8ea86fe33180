using System;
using System.Collections;
using System.Collections.Generic;
using Vallalor.Babel.BO;
using Vallalor.Babel.Config;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Printing.Printer;
using Vallalor.Babel.Util;
using PellaLix.Session;
using PellaLix.Session.Service;

namespace Vallalor.Babel.Printing.Layout
{
    /// <summary>
    /// Base of the delivery note layouts. Holds the delivery being printed and the parts every note
    /// shares: the calling card of a rejected delivery, batch terms, container reservation and the
    /// text helpers.
    /// </summary>
    public abstract class ADeliveryPrintLayout : APrintLayout
    {
        /// <summary>
        /// Parameter whose value chooses what is printed for tracked containers: one of the codes
        /// Parameter.PrintContNumbers, PrintBarcodes, PrintContNumbersBatches, PrintBarcodesBatches.
        /// </summary>
        private const string printContainersParameter = "DELIVER_NOTE_PRINT_CONTAINERS";

        protected Delivery delivery;
        protected readonly ISession session;
        protected readonly IBabelSessionService sessionService;
        protected readonly IBabelResourceManager manager;
        protected readonly IBabelConfig babelConfig;
        protected readonly IHardwareType hardwareType;
        protected readonly IPrinter printer;
        protected readonly ILoggingService log;

        protected ADeliveryPrintLayout(ISession session, IBabelSessionService sessionService, IBabelResourceManager manager, IBabelConfig babelConfig,
            IHardwareType hardwareType, IPrinter printer, ILoggingService log)
        {
            this.session = session;
            this.sessionService = sessionService;
            this.manager = manager;
            this.babelConfig = babelConfig;
            this.hardwareType = hardwareType;
            this.printer = printer;
            this.log = log;
        }

        /// <summary>
        /// Name of the user printing the note, as shown under the signature.
        /// </summary>
        protected virtual string PrintedUserName
        {
            get { return session.User.NameFirst + " " + session.User.NameLast; }
        }

        /// <summary>
        /// True when tracked containers are listed by barcode.
        /// </summary>
        protected bool PrintBarcodes
        {
            get
            {
                string value = session.User.GetParameterValue(printContainersParameter);
                return value.Equals(Parameter.PrintBarcodes) || value.Equals(Parameter.PrintBarcodesBatches);
            }
        }

        /// <summary>
        /// True when tracked containers are listed by container number.
        /// </summary>
        protected bool PrintContainerNumbers
        {
            get
            {
                string value = session.User.GetParameterValue(printContainersParameter);
                return value.Equals(Parameter.PrintContNumbers) || value.Equals(Parameter.PrintContNumbersBatches);
            }
        }

        /// <summary>
        /// The calling card printed in place of the items when the delivery was rejected: its title
        /// and the rejection reason in the note's language, wrapped to the line length.
        /// </summary>
        protected virtual void AddCallingCard()
        {
            LineFeed();
            AddLine(new PrintItem(manager.GetString("PRINT_CALLING_CARD", CultureInfo), DefaultFontSize));
            string reason = manager.GetString("PRINT_CALLING_CARD_REASON", CultureInfo) + ": " + delivery.Rejection.GetDescription(CultureInfo.TwoLetterISOLanguageName);
            foreach (string row in CutString2Length(reason, LineLength))
            {
                AddLine(new PrintItem(ReplaceIllegalCharacters(row), DefaultFontSize));
            }
            LineFeed();
        }

        /// <summary>
        /// The label of a batch line: the text of batchKey, or the valuation type for products
        /// valued by split valuation instead of batches.
        /// </summary>
        protected string GetBatchTerm(Product product, string batchKey)
        {
            if (product != null && product.IsSplitValuation)
            {
                return manager.GetString("VALUATION_TYPE", CultureInfo);
            }
            return manager.GetString(batchKey, CultureInfo);
        }

        /// <summary>
        /// A container counts as taken back under reservation unless it is known (online, or found
        /// in the offline store) and free for this delivery: a stock delivery, no lock, or a
        /// customer lock (type 01) on this ship-to party.
        /// </summary>
        protected bool ContainerReturnedUnderReservation(IContainer container)
        {
            bool known = session.BabelIsOnline || sessionService.GetOfflineContainer(container.Barcode) != null;
            bool cleared = delivery.IsStock || delivery.IsStockCC || string.IsNullOrEmpty(container.LockNumber)
                           || (container.LockType == "01" && container.LockNumber == delivery.ShipToParty);
            return !(known && cleared);
        }

        /// <summary>
        /// Sums the delivered quantity of the items per unit (in the note's language). Items with
        /// nothing delivered add no unit, so an empty table means there is nothing to print.
        /// </summary>
        protected Hashtable GetQuantityUnit4Items(List<DeliveryItem> items)
        {
            Hashtable quantityUnit = new Hashtable();
            if (items == null)
            {
                return quantityUnit;
            }

            foreach (DeliveryItem item in items)
            {
                if (item.QuantityDelivered > 0)
                {
                    string unit = item.Product != null ? item.Product.GetUnitDescription(CultureInfo.TwoLetterISOLanguageName) : item.Unit;
                    quantityUnit[unit] = (quantityUnit.ContainsKey(unit) ? (decimal)quantityUnit[unit] : decimal.Zero) + item.QuantityDelivered;
                }
            }
            return quantityUnit;
        }

        /// <summary>
        /// Makes text printable on one line: double quotes become single quotes (printer commands
        /// quote their text), and line breaks and tabs become blanks. Null gives an empty string.
        /// </summary>
        protected string ReplaceIllegalCharacters(string text)
        {
            if (text == null)
            {
                return string.Empty;
            }
            return StringUtil.HandleQuotationMarks(text).Replace('\r', ' ').Replace('\n', ' ').Replace('\t', ' ');
        }

        /// <summary>
        /// Word wrap: rows of at most length characters, words kept whole (a single longer word
        /// gets a row of its own).
        /// </summary>
        protected virtual List<string> CutString2Length(string text, int length)
        {
            List<string> rows = new List<string>();
            string row = string.Empty;
            foreach (string word in text.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (row.Length == 0)
                {
                    row = word;
                }
                else if (row.Length + 1 + word.Length <= length)
                {
                    row += " " + word;
                }
                else
                {
                    rows.Add(row);
                    row = word;
                }
            }
            if (row.Length > 0)
            {
                rows.Add(row);
            }
            return rows;
        }
    }
}
