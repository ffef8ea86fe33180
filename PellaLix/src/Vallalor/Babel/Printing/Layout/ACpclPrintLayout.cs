using System;
using System.Text;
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
    /// Base of the delivery notes for CPCL printers. A line is built in strBuffer, which Flush fills
    /// with lineLength blanks: texts are written over it at character columns, and AddLine hands
    /// the buffer over as one print line and starts a fresh one.
    /// </summary>
    public abstract class ACpclPrintLayout : ADeliveryPrintLayout
    {
        protected readonly IESignFactory eSignFactory;

        /// <summary>
        /// Company logo drawn at the top of the note. No logo graphic is shipped, so it is an empty
        /// 0 x 0 graphic.
        /// </summary>
        protected string fenvovanLogo = string.Empty;
        protected GraphicsSize fenvovanLogoSize = new GraphicsSize(0, 0);
        protected int fenvovanLogo_hOffset = 0;

        /// <summary>
        /// Line to sign on. Two of them, one left and one right-aligned, fit on a 60 column line.
        /// </summary>
        protected string signatureLine = new string('_', 25);

        protected ACpclPrintLayout(IESignFactory eSignFactory, ISession session, IBabelSessionService sessionService, IBabelResourceManager manager, IBabelConfig babelConfig,
            IHardwareType hardwareType, IPrinter printer, ILoggingService log)
            : base(session, sessionService, manager, babelConfig, hardwareType, printer, log)
        {
            this.eSignFactory = eSignFactory;
        }

        /// <summary>
        /// Starts a new note: clears the content, takes the country from the culture and resets the
        /// line buffer. Subclasses add the delivery after calling this.
        /// </summary>
        public override void FillWithContent(IPrintableContent content)
        {
            RemoveContent();
            SetCountry();
            Flush();
        }

        /// <summary>
        /// Adds the item, also one with empty text, and starts a new line buffer.
        /// </summary>
        public override void AddLine(IPrintItem item)
        {
            base.AddLine(item);
            Flush();
        }

        /// <summary>
        /// Adds the line built in the buffer in the default font.
        /// </summary>
        protected void AddLine()
        {
            AddLine(new PrintItem(strBuffer.ToString(), DefaultFontSize));
        }

        /// <summary>
        /// Fills the buffer with lineLength blanks.
        /// </summary>
        protected void Flush()
        {
            strBuffer = new StringBuilder(new string(' ', lineLength));
        }

        /// <summary>
        /// Writes str over the buffer from column idx on. Text beyond the line end is cut off; null,
        /// empty text or a column outside the line writes nothing.
        /// </summary>
        protected void InsertAtLineIndex(int idx, string str, bool replaceIllegal)
        {
            if (string.IsNullOrEmpty(str) || idx < 0 || idx >= lineLength)
            {
                return;
            }
            if (replaceIllegal)
            {
                str = ReplaceIllegalCharacters(str);
            }
            if (idx + str.Length > lineLength)
            {
                str = str.Substring(0, lineLength - idx);
            }
            if (strBuffer.Length < lineLength)
            {
                strBuffer.Append(' ', lineLength - strBuffer.Length);
            }
            strBuffer.Remove(idx, str.Length).Insert(idx, str);
        }

        protected void InsertAtLineIndex(int idx, string str)
        {
            InsertAtLineIndex(idx, str, false);
        }

        /// <summary>
        /// Writes str at the start of the line.
        /// </summary>
        protected void InsertAtLineIndex(string str)
        {
            InsertAtLineIndex(0, str, false);
        }

        /// <summary>
        /// Writes text so that it ends at the line end.
        /// </summary>
        protected void InsertRightAlignedText(string text)
        {
            if (text != null)
            {
                InsertAtLineIndex(Math.Max(0, lineLength - text.Length), text, false);
            }
        }

        /// <summary>
        /// A quantity without trailing decimal zeros, e.g. 2.000 as "2" and 2.50 as "2.5".
        /// </summary>
        protected string QuantityToString(decimal quantity)
        {
            return StringUtil.QuantityCutZeroDecimals(quantity);
        }

        /// <summary>
        /// Short name of the user's company, or empty when the session does not know it.
        /// </summary>
        protected string PrintedCompanyName
        {
            get { return sessionService.GetCompanyName(session.User.CompanyCode); }
        }

        /// <summary>
        /// The free text entered for the delivery, under its label and wrapped to the line. Nothing
        /// is added without a free text.
        /// </summary>
        protected void AddFreeText()
        {
            if (string.IsNullOrEmpty(delivery.FreeText))
            {
                return;
            }
            LineFeed();
            InsertAtLineIndex(manager.GetString("FREE_TEXT", CultureInfo) + ":");
            AddLine();
            foreach (string row in CutString2Length(ReplaceIllegalCharacters(delivery.FreeText), lineLength))
            {
                InsertAtLineIndex(0, row, false);
                AddLine();
            }
        }

        /// <summary>
        /// Adds the customer's electronic signature of this delivery as a graphic, after the given
        /// number of line feeds, on the left or (for the customer's side) the right half of the
        /// note. Nothing is added when the user does not print signatures or none was captured.
        /// </summary>
        protected void AddESignatureImage(int linefeeds, bool leftSide)
        {
            if (!session.User.ParameterActive("DELIVER_PRINT_ESIGNATURE") || !eSignFactory.ESignatureExists(number))
            {
                return;
            }
            IESignature signature = eSignFactory.GetESignature(number);
            if (signature == null)
            {
                return;
            }
            for (int i = 0; i < linefeeds; i++)
            {
                LineFeed();
            }
            Add(new PrintItem(signature.CpclString, new GraphicsSize(signature.Width, signature.Height), leftSide ? signLeftHOffset : signRightHOffset, signature.VOffset));
        }
    }
}
