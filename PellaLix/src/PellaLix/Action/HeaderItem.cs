/*
 * Models the delivery list, where a HeaderGroup holds one delivery's label-value HeaderItems under
 * a delivery number.
 */
using System.Collections.ObjectModel;

namespace PellaLix.Action
{
    public class HeaderGroup : ObservableCollection<HeaderItem>
    {
        public string DeliveryNumber { get; }

        public HeaderGroup() : this(string.Empty, Array.Empty<HeaderItem>()) { }

        public HeaderGroup(string deliveryNumber, IEnumerable<HeaderItem> items)
        {
            // A null number becomes an empty string, so DeliveryNumber is never null.
            DeliveryNumber = deliveryNumber ?? string.Empty;
            foreach (HeaderItem headerItem in items)
                Add(headerItem);
        }
    }

    public class HeaderItem
    {
        public string Key { get; set; }
        public string Value { get; set; }
        public bool   IsBold { get; set; }
    }
}
