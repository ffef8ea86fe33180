/*
 * Holds one expandable product row for display, with derived image names for the expand arrow and
 * the quantity color marker. Changing IsExpanded raises change notifications for both itself and
 * ArrowImage, because the arrow image is computed from it. The marker image is worked out on each
 * read from the display type, the actual and ordered quantities, customer ownership and the error
 * flag. Two rows are equal by displayed item number when this row has one, otherwise by headline.
 */
using PellaLix.Data.Objects;
using Vallalor.Babel.Util;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

public class ProductList : INotifyPropertyChanged, IEquatable<ProductList>
{
    private bool isExpanded;
    public string DisplayedItemNumber { get; set; }
    private readonly HashSet<string> detailKeys = new HashSet<string>();

    /// <summary>
    /// Returns false when the key is already registered, so a caller can use the result to skip
    /// duplicate detail entries.
    /// </summary>
    internal bool TryRegisterKey(string key)
    {
        return detailKeys.Add(key);
    }
    public event PropertyChangedEventHandler PropertyChanged;
    public bool IsExpanded
    {
        get => isExpanded;
        set
        {
            if (isExpanded != value)
            {
                isExpanded = value;
                OnPropertyChanged(nameof(IsExpanded));
                OnPropertyChanged(nameof(ArrowImage));
            }
        }
    }

    public virtual KeyValuePair<string, string> Headline { get; set; }

    public virtual ObservableCollection<ToggleHeader> Details { get; set; }
    public decimal Actual { get; set; }
    public decimal Ordered { get; set; }

    public bool IsCustomerOwned { get; set; }
    public bool IsError { get; set; }
    public DisplayType DisplayType { get; set; }

    public ProductList()
    {
        Details = new ObservableCollection<ToggleHeader>();
        // IsExpanded already starts as false, so this raises no notification.
        IsExpanded = false;
    }

    public string ArrowImage => IsExpanded ? "big_arrow_up.png" : "big_arrow_down.png";

    public string ColorMarkerImage => GetColorMarkerId(Actual, Ordered, IsCustomerOwned, DisplayType, IsError);

    /// <summary>
    /// EQG_CUST reuses the LIST rules with fixed quantities: an error becomes actual 0 of 1, which
    /// gives red, and no error becomes 1 of 1, which gives green. For LIST, with ordered 5, actual
    /// 0 gives red, 5 gives green, 3 gives yellow and 6 gives blue. A customer-owned row adds the
    /// "_customer" suffix, for example big_green_customer.png. Any other display type gives an
    /// empty string.
    /// </summary>
    private string GetColorMarkerId(decimal actual, decimal ordered, bool isCustomerOwned, DisplayType displayType, bool isError)
    {
        switch (displayType)
        {
            case DisplayType.EQG_CUST:
                if (isError)
                {
                    return GetColorMarkerId(0, 1, isCustomerOwned, DisplayType.LIST, false);
                }
                return GetColorMarkerId(1, 1, isCustomerOwned, DisplayType.LIST, false);
            case DisplayType.EQG:
                {
                    if (isCustomerOwned)
                        return "big_customer.png";
                    else
                        return "big_fenvovan.png";
                }

            case DisplayType.LIST:
                {
                    var suffix = isCustomerOwned ? "_customer" : "";

                    // Zero is checked first, so actual 0 with ordered 0 is red, not green.
                    if (actual == 0)
                        return $"big_red{suffix}.png";
                    if (actual == ordered)
                        return $"big_green{suffix}.png";
                    if (actual < ordered)
                        return $"big_yellow{suffix}.png";

                    return $"big_blue{suffix}.png";

                }

            default:
                return string.Empty;
        }
    }


    protected virtual void OnPropertyChanged(string propertyName)
    {
        PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    public bool Equals(ProductList other)
    {
        if (other == null) return false;
        if (ReferenceEquals(this, other)) return true;

        // When this row has an item number, the headline is ignored, and an other row with no item
        // number is unequal.
        if (!string.IsNullOrEmpty(DisplayedItemNumber))
            return DisplayedItemNumber.Equals(other.DisplayedItemNumber);

        return this.Headline.Equals(other.Headline);
    }
}
