namespace Vallalor.Babel.SAP.Checkers
{
    /// <summary>
    /// Checker without a SAP check module of its own. Like the DummyChecker it is never available
    /// and never touches sapwas, so the retry dialog handles a failed call.
    /// </summary>
    public class WorkSchoolDayChecker : ASoapProcessChecker
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public WorkSchoolDayChecker() : base(null, null, 0, 0)
        {

        }

        /// <summary>
        /// The WorkSchoolDayChecker is not available!
        /// </summary>
        public override bool IsAvailable
        {
            get { return false; }
        }

        /// <summary>
        /// Name of SOAP Checker
        /// </summary>
        public override string SoapCheckerName
        {
            get { return "!WorkSchoolDayChecker / No checker!"; }
        }

        /// <summary>
        /// Logging Info
        /// </summary>
        protected override string LogInfo
        {
            get { return this.SoapCheckerName; }
        }

        /// <summary>
        /// Returns the dummy result without a SAP call
        /// </summary>
        protected override string RunSoapCheck()
        {
            return ASoapProcessChecker.CHECKER_RESULT_DUMMY;
        }
    }
}
