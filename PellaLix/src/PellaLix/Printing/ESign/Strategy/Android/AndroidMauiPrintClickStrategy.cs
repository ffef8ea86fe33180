/*
 * Android variant of the print click. Before printing, it blocks with an alert when the user's
 * DELIVER_PRINT_ESIGNATURE parameter is "X" and no e-signature exists for the selected delivery,
 * unless isBabelPc or isGmDelivery is set.
 */
using System.Threading.Tasks;
using Vallalor.Babel.Config;

namespace PellaLix.Printing.ESign.Strategy.Android
{
    public sealed class AndroidMauiPrintClickStrategy : APrintClickStrategyBase
    {
        public AndroidMauiPrintClickStrategy(PrintClickContext ctx) : base(ctx) { }

        protected override async Task<bool> EnsurePlatformPreconditionsAsync()
        {
            // E-Signatur nur für Nicht-BabelPC und Nicht-GM-Lieferungen prüfen
            bool eSignatureRequired = ctx.session.User
                                            .GetParameterValue("DELIVER_PRINT_ESIGNATURE")
                                            .Equals("X");

            // The lookup runs before the flags are tested, so it happens even when the flags would
            // skip the check.
            bool eSignatureExits = ctx.eSignFactory.ESignatureExists(ctx.session.SelectedDelivery.CreationNumber);

            if (!ctx.isBabelPc && !ctx.isGmDelivery && eSignatureRequired && !eSignatureExits)
            {
                await ctx.alertAsync("ERROR_ELECTRONIC_SIGNATURE_MISSING");
                return false;
            }

            return true;
        }
    }
}
