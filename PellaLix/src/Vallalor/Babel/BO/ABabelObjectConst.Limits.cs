namespace Vallalor.Babel.BO
{
    /// <summary>
    /// All constants that are needed for processing business objects have to be defined here.
    /// </summary>
    public abstract partial class ABabelObjectConst
    {

        #region concrete processing constants

        /// <summary>
        /// Maximum of working pressure
        /// </summary>
        public const decimal MaxWorkingPressure = 999.99m;
        /// <summary>
        /// Maximum of test pressure
        /// </summary>
        public const decimal MaxTestPressure = 999.99m;
        /// <summary>
        /// Maximum of the water capacity
        /// </summary>
        public const decimal MaxWaterCapa = 9999999999.999m;
        /// <summary>
        /// Maximum of the weight
        /// </summary>
        public const decimal MaxWeight = 9999999999.999m;
        /// <summary>
        /// Maximum of the actual tare
        /// </summary>
        public const decimal MaxActualTare = 9999999999.999m;
        /// <summary>
        /// Maximum of the complete tare
        /// </summary>
        public const decimal MaxCompleteTare = 9999999999.999m;
        #endregion

    }
}
