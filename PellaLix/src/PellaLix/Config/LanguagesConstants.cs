namespace PellaLix.Config
{
    /// <summary>
    /// Provides language code constants and corresponding text constants for various languages.
    /// </summary>
    /// <remarks>This static class exposes string constants for language codes (such as "DE" for German) and
    /// their associated display text (such as "DE" or "SH" for Serbo-Croatian). Use these constants to avoid manual
    /// string entry when working with language identification or localization throughout your application. The
    /// constants are immutable and suitable for use in switch statements, dictionary keys, and similar
    /// contexts.</remarks>
    public static class LanguagesConstants
    {
        /// <summary>
        /// Codes use upper case, with a hyphen only for regional or script variants; equality
        /// checks against other casings need a case-insensitive comparison.
        /// </summary>
        public const string langDE = "DE";
        public const string langEN = "EN";
        public const string langCS = "CS";
        public const string langFR = "FR";
        public const string langHR = "HR";
        public const string langHU = "HU";
        public const string langIT = "IT";
        public const string langNL = "NL";
        public const string langPL = "PL";
        public const string langSK = "SK";
        public const string langSL = "SL";
        /// <summary>
        /// The code is "DE-AT" while its display text is "AT", so the two sets cannot be assumed to
        /// match by value.
        /// </summary>
        public const string langDE_AT = "DE-AT";  // Austria
        public const string langRO = "RO";
        public const string langES = "ES";
        /// <summary>
        /// The code "SR-LATN" pairs with display text "SR"; a direct string comparison between code
        /// and text fails here.
        /// </summary>
        public const string langSR = "SR-LATN";
        public const string langPT = "PT";
        public const string langBG = "BG";

        public const string textDE = "DE";
        public const string textEN = "EN";
        public const string textCS = "CS";
        public const string textFR = "FR";
        public const string textHR = "HR";
        public const string textHU = "HU";
        public const string textIT = "IT";
        public const string textNL = "NL";
        public const string textPL = "PL";
        public const string textSK = "SK";
        public const string textSL = "SL";
        public const string textDE_AT = "AT";  // Austria
        public const string textRO = "RO";
        public const string textES = "ES";
        public const string textSR = "SR";
        /// <summary>
        /// "SH" has no matching lang constant, so any lookup from display text to code must handle
        /// it separately.
        /// </summary>
        public const string textSH = "SH";
        public const string textPT = "PT";
        public const string textBG = "BG";

    }
}
