namespace Vallalor.Babel.Util;

/// <summary>
/// Compares two product item objects by their container cype or description.
/// </summary>
public class ContainerTypeDescriptionComparer : IComparer<IProductItem>
{
    private const string ContainerTypeCylinder      = "01";
    private const string ContainerTypeBundle        = "02";
    private const string ContainerTypePallet        = "03";
    private const string ContainerTypeIceBin        = "04";
    private const string ContainerTypeGeneric       = "05";
    private const string ContainerTypeUntracked     = "99";

    /// <summary>
    /// Compares two product item objects by their container cype or description.
    /// </summary>
    /// <param name="x">First product item object to compare.</param>
    /// <param name="y">Second product item object to compare.</param>
    /// <returns>-1 if x is less than y, 0 if equal or 1 if x is greater than y.</returns>
    public int Compare(IProductItem x, IProductItem y)
    {
        // Null sorts before any item and two nulls are equal.
        if (x == null)
        {
            return y == null ? 0 : -1;
        }
        else if (y == null)
        {
            return 1;
        }
        else
        {
            // Ordinal order of the container-type code strings decides unless the special rule
            // below applies.
            int retval = x.DisplayedContainerType.CompareTo(y.DisplayedContainerType);

            // The rules are as follows
            if (retval != 0)
            {
                // Not equal with regard to "Containertype"
                if ((x.DisplayedContainerType.Equals(ContainerTypeCylinder) || x.DisplayedContainerType.Equals(ContainerTypeBundle))
                    && (y.DisplayedContainerType.Equals(ContainerTypeCylinder) || y.DisplayedContainerType.Equals(ContainerTypeBundle)))
                {
                    // 1) If both containertypes are cylinders or bundles, then compares their description
                    retval = x.DisplayedDescription.CompareTo(y.DisplayedDescription);
                }
                else
                {
                    // 2) Otherwise, sorted by the difference of both Productitem's containertype
                    return retval;
                }
            }
            else
            {
                // 3) else, compares both Productitem's descriptions
                retval = x.DisplayedDescription.CompareTo(y.DisplayedDescription);
            }
            // Only the description decides for same-type items, so items with equal descriptions
            // compare as 0 and a sort may reorder them.
            return retval;
        }
    }
}
