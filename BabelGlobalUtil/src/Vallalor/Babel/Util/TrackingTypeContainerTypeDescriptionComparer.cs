namespace Vallalor.Babel.Util;

/// <summary>
/// Compares two product item objects by their tracking type or container cype and description.
/// </summary>
public class TrackingTypeContainerTypeDescriptionComparer : IComparer<IProductItem>
{
    private const string ContainerTypeCylinder = "01";
    private const string ContainerTypeBundle = "02";

    /// <summary>
    /// Compares two product item objects by their tracking type or container cype and description.
    /// </summary>
    /// <param name="x">First product item object to compare.</param>
    /// <param name="y">Second product item object to compare.</param>
    /// <returns>-1 if x is less than y, 0 if equal or 1 if x is greater than y.</returns>
    public int Compare(IProductItem x, IProductItem y)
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
            // tracking != container -> non-container products first
            if (!x.IsContainerProduct && !y.IsContainerProduct)
            {
                // Non-container products are ordered only by description.
                return x.DisplayedDescription.CompareTo(y.DisplayedDescription);
            }
            else if (!x.IsContainerProduct)
            {
                // Any non-container product sorts ahead of every container product.
                return - 1;
            }
            else if (!y.IsContainerProduct)
            {
                return 1;
            }
            else
            {
                // Among container products the ordering matches ContainerTypeDescriptionComparer.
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
                // Only the description decides for same-type container items, so equal
                // descriptions give 0.
                return retval;
            }
        }
    }
}
