/*
 * Writes a layout's text lines, one per line, to a .TXT file in a folder taken from the injected
 * IESignFactory, creating that folder when needed. The file name comes from the layout number.
 * When the number is empty or a single dot, it is the first unused ten-digit counter instead. The
 * layout's content is cleared once all lines have been written.
 */
namespace Vallalor.Babel.Printing.Printer.Type
{
    using Vallalor.Babel.Printing.ESign;
    using Vallalor.Babel.Printing.Layout;
    using System;
    using System.IO;

    public class FilePrinter : IPrinter
    {
        private IESignFactory eSignFactory;

        private string fileExtension = ".TXT";

        public FilePrinter(IESignFactory eSignFactory)
        {
            this.eSignFactory = eSignFactory;
        }

        public void Print(Layout.IPrintLayout layout)
        {
            var pathESign = eSignFactory.GetESignPath();
            var folderESign = eSignFactory.ActualFolder;
            // The folder is the factory's base path, then its current folder, then a trailing
            // separator. The base path is used as given, so it must already end with a separator
            // for the two parts to form separate folders.
            var pathESignFull = $@"{pathESign}{folderESign}{Path.DirectorySeparatorChar}";
            var pathFull = pathESignFull;
            if (string.IsNullOrWhiteSpace(pathFull))
            {
                throw new InvalidOperationException("ESign path is invalid or empty.");
            }

            try
            {
                // Succeeds without change when the folder already exists; any failure is rethrown
                // as an IOException naming the path.
                Directory.CreateDirectory(pathFull);
            }
            catch (Exception ex)
            {
                throw new IOException($"Could not create directory {pathFull}.", ex);
            }

            string actualFile;
            // layout.Number must not be null here. Empty or "." picks the first free counter: with
            // 0000000001.TXT and 0000000002.TXT present, the file is 0000000003.TXT.
            if (layout.Number.Equals(".") || layout.Number.Equals(string.Empty))
            {
                int index = 0;
                FileInfo file;
                do
                {
                    index++;
                    actualFile = Path.Combine(pathFull, $"{index:0000000000}{fileExtension}");
                    file = new FileInfo(actualFile);
                }
                while (file.Exists);
            }
            else
            {
                actualFile = Path.Combine(pathFull, layout.Number + this.fileExtension);
            }

            // StreamWriter replaces an existing file of the same name, so a repeated layout number
            // overwrites the earlier output.
            using (StreamWriter streamWriter = new StreamWriter(actualFile))
            {
                foreach (IPrintItem item in layout.Items)
                {
                    if (item.IsText)
                    {
                        streamWriter.WriteLine(item.Text);
                    }
                }

                // Runs only after every line was written; if writing throws, the layout keeps its
                // content.
                layout.RemoveContent();
            }
        }

        public string ControlCommand
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// The value is accepted and ignored, so a file always gets one copy.
        /// </summary>
        public int Quantity
        {
            set
            {
            }
        }
    }
}
