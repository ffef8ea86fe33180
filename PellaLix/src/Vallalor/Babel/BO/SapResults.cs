namespace Vallalor.Babel.BO
{
    /// <summary>
    /// Values that SAP stores and returns, grouped by where they are used.
    /// </summary>
    public static class SapResults
    {
        /// <summary>
        /// Status and type values of the SAP tables.
        /// </summary>
        public static class DbVariableNames
        {
            /// <summary>
            /// Delivery status "packed" (picked), 01.
            /// </summary>
            public const string LIEFERSTATUS_GEPACKT_01 = ADeliverable.StatusPicked;

            /// <summary>
            /// Clearing document type of a container service history entry: a delivery.
            /// </summary>
            public const string CSERVICE_HIST_STATUS_J = ABabelObjectConst.docTypeDelivery;
        }
    }
}
