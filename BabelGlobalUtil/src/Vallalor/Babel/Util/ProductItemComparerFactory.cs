namespace Vallalor.Babel.Util;

/// <summary>
/// Product item comparer factory to provide a comparer object by sort type.
/// </summary>
public class ProductItemComparerFactory
{
    /// <summary>
    /// Returns a comnparer object associated with a sort type.
    /// </summary>
    /// <param name="sortType">Type of sorting to be performed.</param>
    /// <returns>A comparer instance.</returns>
    public static IComparer<IProductItem>? GetComparer(int sortType)
    {
        // The parameter is an int, so callers may pass values outside SortType.
        switch (sortType)
        {
            case (int)SortType.ContainerTypeDescription:
                // A new comparer is created on every call; none of them keep state.
                return new ContainerTypeDescriptionComparer();
            case (int)SortType.TrackingTypeContainerTypeDescription:
                return new TrackingTypeContainerTypeDescriptionComparer();
            case (int)SortType.Description:
                return new DescriptionComparer();
            case (int)SortType.ProcessingStatusItemNumber:
                return new ProcessingStatusItemNumberComparer();
            case (int)SortType.MaterialNumber:
                return new MaterialNumberComparer();
            // SortType.None and any unknown value give null; callers must handle that and skip
            // sorting.
            default:
                return null;
        }
    }
}
