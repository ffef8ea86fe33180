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
        CYLINDERSCANNER,
        Fixedit,
        WindowsKeyboardWedge,

        // Other names callers use: the Evsanix camera scanner is the Android camera device.
        EvsanixBarcodeScannerUsb = AndroidWithCamera, C5 = AndroidWithCamera,
    }
}
