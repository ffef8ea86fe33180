/*
 * Four directions numbered 0 to 3; ReturnFromPlant is the default.
 */
using SapWas;

namespace Vallalor.Babel.BO.Util
{
    public enum SortDirection
    {
        ReturnFromPlant, 
        FromBlockedStock, 
        ChangeStorageLocation, 
        ChangeEmptyMaterial
    }
}
