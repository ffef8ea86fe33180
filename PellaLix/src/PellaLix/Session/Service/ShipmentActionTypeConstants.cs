namespace PellaLix.Session.Service
{
    /// <summary>
    /// Action codes sent with Z_MCT_SOAP_SET_SHIPMENT (and SET_DELIVERY for the complete upload).
    /// </summary>
    public static class ShipmentActionTypeConstants
    {
        public const string Delivery = "03";
        public const string Complete = "05";
    }
}
