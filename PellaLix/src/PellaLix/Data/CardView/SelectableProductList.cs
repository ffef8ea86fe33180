/*
 * Adds a checked flag to ProductList that raises a change notification only when the value really
 * changes. The constructor assigns the default false, so it raises nothing.
 */
using PellaLix.Data.Objects;


namespace PellaLix.Data.CardView
{
    public class SelectableProductList : ProductList
    {
        private bool isChecked;

        public bool IsChecked
        {
            get => isChecked;
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    OnPropertyChanged(nameof(IsChecked));
                }
            }
        }

        public SelectableProductList()
        {
            IsChecked = false;
        }
    }
}
