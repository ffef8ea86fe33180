/*
 * Exception carrying the ValidatingError a handler settled on, with an optional message and a
 * DialogResult flag that only code in the same assembly can set.
 */
using Vallalor.Babel.Validating.Validators;
using System;

namespace Vallalor.Babel.Validating.ErrorHandler
{
    public class HandleValidationErrorException : Exception
    {
        private ValidatingError error;

        private void Init(ValidatingError error)
        {
            this.error = error;
        }

        public ValidatingError Error
        {
            get { return error; }
        }

        public bool DialogResult { get; internal set; }

        public HandleValidationErrorException(ValidatingError error)
        {
            Init(error);
        }

        public HandleValidationErrorException(ValidatingError error, string message) : base(message)
        {
            Init(error);
        }
    }
}
