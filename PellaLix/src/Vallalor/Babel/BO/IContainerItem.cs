/*
 * Holds read-only display strings, one for each ContainerListColumnType member by name, plus a
 * settable IsChecked flag.
 */
namespace Vallalor.Babel.BO
{
    public interface IContainerItem
    {
        public string DisplayedBarcode { get; }
        public string DisplayedScannedType { get; }
        public string DisplayedContainerType { get; }
        public string DisplayedMaterialNumber { get; }
        public string DisplayedMaterialDescr { get; }
        public string DisplayedReturnPlant { get; }
        public string DisplayedFillCounter { get; }
        public bool IsChecked { get; set; }
    }
}
