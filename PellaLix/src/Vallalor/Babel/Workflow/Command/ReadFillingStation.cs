/*
 * Binds a station number, a user and a showErrors flag and passes them to
 * ReadFillingStationOperation.Operate when Execute runs.
 */
using Vallalor.Babel.BO;
using Vallalor.Babel.Workflow.Operation;

namespace Vallalor.Babel.Workflow.Command
{
    public class ReadFillingStation : ICommand
    {
        ReadFillingStationOperation operation;
        string number;
        User user;
        bool showErrors;

        public ReadFillingStation(ReadFillingStationOperation operation, string number, User user, bool showErrors)
        {
            this.operation = operation;
            this.number = number;
            this.user = user;
            this.showErrors = showErrors;
        }

        /// <summary>
        /// Shorthand for the four-argument constructor with showErrors set to true, so callers that
        /// omit the flag get true by default.
        /// </summary>
        public ReadFillingStation(ReadFillingStationOperation operation, string number, User user)
        {
            this.operation = operation;
            this.number = number;
            this.user = user;
            this.showErrors = true;
        }


        /// <summary>
        /// executes the Operate method
        /// </summary>
        public void Execute()
        {
            this.operation.Operate(this.number, this.user, this.showErrors);
        }
    }
}
