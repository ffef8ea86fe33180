namespace Vallalor.Babel.Printing.Layout
{
    /// <summary>
    /// Marks what a print layout can be filled with (a delivery, a fill batch).
    /// </summary>
    public interface IPrintableContent
    {
    }
}
