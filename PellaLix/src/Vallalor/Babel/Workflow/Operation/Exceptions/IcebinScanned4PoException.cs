/*
 * Exception holding an IceBin and an IUntracked, exposed read-only through Icebin and Untracked so
 * the catcher can act on both objects.
 */
using System;
using BO = Vallalor.Babel.BO;
using Vallalor.Babel.Transaction;
using Vallalor.Babel.Interface;


namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class IcebinScanned4PoException : Exception
    {
        private BO.IceBin icebin;
        private BO.IUntracked untracked;

        public IcebinScanned4PoException(BO.IceBin icebin, BO.IUntracked untracked)
        {
            this.icebin = icebin;
            this.untracked = untracked;
           
        }

        public BO.IceBin Icebin
        {
            get { return icebin; }
        }

        public BO.IUntracked Untracked
        {
            get { return untracked; }
        }
    }
}
