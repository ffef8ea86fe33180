/*
 * Exception storing the given container type string, which TypeOfContainer returns unchanged; it
 * sets no message of its own.
 */
using System;
using Vallalor.Babel.Interface;
using Vallalor.Babel.Util;

namespace Vallalor.Babel.Workflow.Operation.Exceptions
{
    public class WrongContainerTypeException : Exception
    {
        private String t;

        public WrongContainerTypeException(String t)
        {
            this.t = t;
        }

        public String TypeOfContainer
        {
            get { return t; }
        }
    }
}
