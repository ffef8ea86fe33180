namespace Vallalor.Babel.Interface
{
    /// <summary>
    /// Unknown is last, so it is not the default value; a zero DeviceType is Zebra.
    /// </summary>
    public enum DeviceType
    {
        Zebra,
        AndroidWithCamera,
        M3,
        Honeywell,
        Unknown,
    }
}
