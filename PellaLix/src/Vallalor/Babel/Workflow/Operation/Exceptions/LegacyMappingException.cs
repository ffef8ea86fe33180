/*
 * Exception that can carry an array of SapWas.BAPIRET2 entries, exposed through Returns; the
 * parameterless constructor leaves Returns null.
 */
using System;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class LegacyMappingException : Exception
    {
        private SapWas.BAPIRET2[] returns;

        public LegacyMappingException(SapWas.BAPIRET2[] returns)
        {
            this.returns = returns;
        }

        public LegacyMappingException()
        { }

        public SapWas.BAPIRET2[] Returns
        {
            get {
                return returns;
            }
        }
    }
}
