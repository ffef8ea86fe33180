namespace Vallalor.Babel.Util;

/// <summary>
/// Defines the display type for product items.
/// </summary>
public enum DisplayType
{
    /// <summary>
    /// Displays no items, just a message.
    /// </summary>
    None = 3,

    /// <summary>
    /// Displays all items.
    /// </summary>
    All = 0,

    /// <summary>
    /// Displays customer owned items.
    /// </summary>
    CustomerOwned = 1,

    /// <summary>
    /// Displays all error items.
    /// </summary>
    Errors = 2,

    /// <summary>
    /// Product list rows (ProductList): actual of ordered, equipment, and equipment shown as a list row.
    /// </summary>
    LIST = 4,
    EQG = 5,
    EQG_CUST = 6,

    /// <summary>
    /// Rows with no ordered quantity (inventory, goods movement material, palletisation); they get
    /// no colour marker.
    /// </summary>
    Inventory = 7,
    MaterialNr = 8,
    Palletisation = 9,

    // Other names callers use for the actual-of-ordered list row.
    List = LIST, Normal = LIST, Default = LIST, OneColumnList = LIST
}

/// <summary>
/// Defines the sort type for product items.
/// </summary>
public enum SortType
{
    /// <summary>
    /// Sorting disabled.
    /// </summary>
    None = 0,
    /// <summary>
    /// Sorting based on the container type and description.
    /// </summary>
    ContainerTypeDescription = 1,

    /// <summary>
    /// Sorting based on the tracking type, container type and description.
    /// </summary>
    TrackingTypeContainerTypeDescription = 2,

    /// <summary>
    /// Sorting based on the description.
    /// </summary>
    Description = 3,

    /// <summary>
    /// Sorting based on the processing status and to item number.
    /// </summary>
    ProcessingStatusItemNumber = 4,

    /// <summary>
    /// Sorting based on the material number.
    /// </summary>
    MaterialNumber = 5
}

/// <summary>
/// Defines the product item container extra load type.
/// </summary>
public enum ExtraLoadType
{
    /// <summary>
    /// Display extra load with red text.
    /// </summary>
    RedText,
    /// <summary>
    /// Display extra load with a blue marker.
    /// </summary>
    BlueMarker
}
