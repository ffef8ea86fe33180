/*
 * Android releases keyed by API level; 29 and 35 also stand for lower and higher levels.
 */
namespace Vallalor.Babel.Interface
{
    public enum AndroidVersion
    {
        NotAndroid = 0,
        Android10OrLower = 29,
        Android11 = 30,
        Android12 = 31,
        Android12L = 32,
        Android13 = 33,
        Android14 = 34,
        Android15OrHigher = 35,
        Android43MercedesToNegative = -1,
    }
}
