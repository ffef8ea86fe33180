namespace PellaLix.Session.Service
{
    /// <summary>
    /// Action codes sent with Z_MCT_SOAP_SET_DELIVERY.
    /// </summary>
    public static class DeliveryActionTypeConstants
    {
        public const string PickData = "01";
        public const string Delivery = "10";
    }
}
