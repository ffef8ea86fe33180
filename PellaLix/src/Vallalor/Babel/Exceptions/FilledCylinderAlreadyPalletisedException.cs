/*
 * Exception that carries the Cylinder it was created with, readable through the Cylinder property
 * by whoever catches it.
 */
using Vallalor.Babel.BO;
using System;

namespace Vallalor.Babel.Exceptions
{
    public class FilledCylinderAlreadyPalletisedException : Exception
    {
        private Cylinder cylinder;

        public FilledCylinderAlreadyPalletisedException(Cylinder cylinder)
        {
            this.cylinder = cylinder;
        }

        public Cylinder Cylinder
        {
            get { return this.cylinder; }
        }
    }
}
