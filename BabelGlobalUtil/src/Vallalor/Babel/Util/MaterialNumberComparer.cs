namespace Vallalor.Babel.Util;

/// <summary>
/// Compares two product item objects by their material number.
/// </summary>
public class MaterialNumberComparer : IComparer<IProductItem>
{
    /// <summary>
    /// Compares two product item objects by their material number.
    /// </summary>
    /// <param name="x">First product item object to compare.</param>
    /// <param name="y">Second product item object to compare.</param>
    /// <returns>-1 if x is less than y, 0 if equal or 1 if x is greater than y.</returns>
    public int Compare(IProductItem? x, IProductItem? y)
    {
        if (x == null)
        {
            // Null sorts before any item and two nulls are equal.
            return y == null ? 0 : -1;
        }
        else if (y == null)
        {
            return 1;
        }
        else
        {
            // Compared as strings, so "100" sorts before "20"; numeric order holds only for
            // numbers of equal length.
            return x.DisplayedMaterialNumber.CompareTo(y.DisplayedMaterialNumber);
        }
    }
}
