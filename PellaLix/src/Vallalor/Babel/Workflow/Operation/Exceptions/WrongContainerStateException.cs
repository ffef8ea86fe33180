/*
 * Exception keeping a container state string; isFull is true only when that state equals "02"
 * exactly.
 */
using Vallalor.Babel.BO;
using System;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class WrongContainerStateException : Exception
    {
        private String state;

        public WrongContainerStateException(String state)
        {
            this.state = state;
        }

        public Boolean isFull
        {
            get { return "02".Equals(state); }
        }
    }
}
