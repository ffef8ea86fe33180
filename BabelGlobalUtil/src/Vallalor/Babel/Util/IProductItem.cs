namespace Vallalor.Babel.Util;

/// <summary>
/// Provides all the essential properties of a product item.
/// </summary>
public interface IProductItem
{
  /// <summary>
  /// Provides the material number for the product item as SAP-specified
  /// </summary>
  string DisplayedMaterialNumber { get; }
    
  /// <summary>
  /// Provides the product item quantity ordered in SAP as specified by the delivery note.
  /// </summary>
  decimal DisplayedQuantityOrdered { get; }

  /// <summary>
  /// Provides the physical product item quantity pick/put as checked by Operator.
  /// </summary>
  decimal DisplayedQuantityActual { get; }

  /// <summary>
  /// Gets the description for the product item
  /// </summary>
  string DisplayedDescription { get; }

  /// <summary>
  /// Gets a value indicating whether the product is owned by the customer. 
  /// </summary>
  bool IsCustomerOwned { get; }

  /// <summary>
  /// Gets a value indicating whether the product is managed in a container.
  /// </summary>
  bool IsContainerProduct { get; }

  /// <summary>
  /// Gets the status for the product item.
  /// </summary>
  string DisplayedStatus { get; }

  /// <summary>
  /// Gets the volume of the product item.
  /// </summary>
  string DisplayedVolume { get; }

  /// <summary>
  /// Gets the unit in which the volume was measured.
  /// </summary>
  string DisplayedVolumeUnit { get; }

  /// <summary>
  /// Gets the sales unit.
  /// </summary>
  string DisplayedSalesUnit { get; }

  /// <summary>
  /// Gets the type of the product item.
  /// </summary>
  string DisplayedItemType { get; }

  /// <summary>
  /// Gets the stock type.
  /// </summary>
  string DisplayedStockType { get; }

  /// <summary>
  /// Gets the storage location.
  /// </summary>
  string DisplayedStorageLocation { get; }

  /// <summary>
  /// Gets or sets a value indicating the modication status of the product item.
  /// </summary>
  bool Modified { get; set; }

  /// <summary>
  /// Gets the display mode for the product item.
  /// Not to be confused with the product item's details.
  /// </summary>
  DisplayType DisplayType { get; }

  /// <summary>
  /// Gets the containter type for the product item.
  /// </summary>
  string DisplayedContainerType { get; }

  /// <summary>
  /// Gets the sales order for the product item.
  /// </summary>
  string DisplayedSalesOrder { get; }

  /// <summary>
  /// Gets the sales order item for the product item.
  /// </summary>
  string DisplayedSalesOrderItem { get; }

  /// <summary>
  /// Gets the item number for the product item.
  /// </summary>
  string DisplayedItemNumber { get; }

  /// <summary>
  /// Gets a value indicating whether the product is an error.
  /// </summary>
  bool IsError { get; }

  /// <summary>
  /// Is the status of the item checked?
  /// </summary>
  bool DetailsDisplayed { get; set; }
}
