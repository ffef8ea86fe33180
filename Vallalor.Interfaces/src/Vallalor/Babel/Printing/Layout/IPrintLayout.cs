/*
 * Page layout holding an ordered list of print items, which may contain nulls, plus line length,
 * lines per page and offset.
 */
namespace Vallalor.Babel.Printing.Layout
{
    using System.Globalization;

    public interface IPrintLayout
    {
        /// <summary>
        /// Write-only, so callers can set the culture but can't read it back.
        /// </summary>
        CultureInfo CultureInfo { set; }

        string? Number { get; }

        int Count { get; }

        int LineLength { get; }

        int LinesPerPage { get; }

        int HorizontalOffset { get; }

        string? Country { get; }

        List<IPrintItem?> Items { get; }

        FontType DefaultFontSize { get; }

        /// <summary>
        /// Content is filled in from IPrintableContent and cleared by RemoveContent.
        /// </summary>
        void FillWithContent(IPrintableContent content);

        void RemoveContent();

        void AddLine(IPrintItem item);

        void InsertLine(int index, IPrintItem item);

        void AddText(string text);

        IPrintItem? GetItem(int index);
    }
}
