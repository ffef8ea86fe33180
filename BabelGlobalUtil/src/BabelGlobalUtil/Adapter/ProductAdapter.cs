/*
 * Holds one product item's display values as plain settable properties implementing IProductItem,
 * with no logic or validation of its own; callers fill it in and read it back.
 */
using Vallalor.Babel.Util;

namespace BabelGlobalUtil.Adapter;

public class ProductAdapter : IProductItem
{
    /// <summary>
    /// No range check is applied, so any decimal is accepted, including zero or negative values.
    /// </summary>
    public decimal DisplayedQuantityOrdered { get; set; }

    public decimal DisplayedQuantityActual { get; set; }

    public bool IsCustomerOwned { get; set; }

    public bool IsContainerProduct { get; set; }

    public bool IsError { get; set; }

    public bool Modified { get; set; }

    public bool DetailsDisplayed { get; set; }

    /// <summary>
    /// Every string property starts as an empty string rather than null, so a reader gets "" for
    /// any value never set.
    /// </summary>
    public string DisplayedMaterialNumber { get; set; } = string.Empty;

    public string DisplayedDescription { get; set; } = string.Empty;

    public string DisplayedStatus { get; set; } = string.Empty;

    public string DisplayedVolume { get; set; } = string.Empty;

    public string DisplayedVolumeUnit { get; set; } = string.Empty;

    public string DisplayedSalesUnit { get; set; } = string.Empty;

    public string DisplayedItemType { get; set; } = string.Empty;

    public string DisplayedStockType { get; set; } = string.Empty;

    public string DisplayedStorageLocation { get; set; } = string.Empty;

    /// <summary>
    /// Starts as DisplayType.None until a caller assigns another value.
    /// </summary>
    public DisplayType DisplayType { get; set; } = DisplayType.None;

    public string DisplayedContainerType { get; set; } = string.Empty;

    public string DisplayedSalesOrder { get; set; } = string.Empty;

    public string DisplayedSalesOrderItem { get; set; } = string.Empty;

    public string DisplayedItemNumber { get; set; } = string.Empty;
}
