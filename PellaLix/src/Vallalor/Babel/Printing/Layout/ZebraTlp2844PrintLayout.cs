/*
 * Fills a label from a FillBatch: a batch-number heading, the batch number in the label body font
 * and a blank line. Then comes a best-before heading followed by an empty label-body line. Any
 * other content type throws ArgumentException.
 */
using System;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Process;

namespace Vallalor.Babel.Printing.Layout
{
    public class ZebraTlp2844PrintLayout : APrintLayout
    {
        private readonly IBabelResourceManager manager;
        private FillBatch fillBatch;

        public ZebraTlp2844PrintLayout(IBabelResourceManager manager)
        {
            this.manager = manager;
        }

        public override void FillWithContent(IPrintableContent content)
        {
            fillBatch = content as FillBatch;
            RemoveContent();

            if (fillBatch == null)
            {
                throw new ArgumentException("label cannot be null");
            }

            AddLine(new PrintItem(manager.GetString("PRINT_BATCH_NUMBER"), DefaultFontSize));
            AddLine(new PrintItem(fillBatch.BatchNumber, FontType.LABEL_BODY));
            LineFeed();

            AddLine(new PrintItem(manager.GetString("PRINT_BESTBEFOREDATE"), DefaultFontSize));
            // The best-before value line is printed with empty text.
            AddLine(new PrintItem(string.Empty, FontType.LABEL_BODY));
            LineFeed();
        }
    }
}
