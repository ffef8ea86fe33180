/*
 * Exception that carries a PalletDialogResult describing how a palletised scan ended;
 * AHelper.ProcessPallet throws it with MIXEDLOAD or SCANCANCELED. Result stays settable after
 * construction, and the constructors mirror Exception's message and inner-exception overloads.
 */
using System;
using BO = Vallalor.Babel.BO;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Dialog;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class PalletisedContainerScannedException : Exception
    {
        private PalletDialogResult result;

        public PalletDialogResult Result
        {
            get { return result; }
            set { result = value; }
        }

        public PalletisedContainerScannedException(PalletDialogResult result)
        {
            this.result = result;
        }

        public PalletisedContainerScannedException(PalletDialogResult result, string message) : base(message)
        {
            this.result = result;
        }

        public PalletisedContainerScannedException(PalletDialogResult result, string message, System.Exception inner)
            : base(message, inner)
        {
            this.result = result;
        }


    }
}
