/*
 * Defines a named check that can report whether it is available, returns one of several outcomes
 * and has a countdown that can be reset.
 */
using Vallalor.Babel.Session;
using SapWas;

namespace Vallalor.Babel.SAP.Checkers
{
    public enum SoapProcessCheckerResult
    {
        /// <summary>
        /// Ok is the first member and so has value 0, which means an unassigned result reads as Ok.
        /// </summary>
        Ok,
        NotOk,
        DataMissing,
        ProcessStillRun,
        SessionNotFound,
        DummyChecker,
        RetryLimitReached
    }

    public interface ISoapProcessChecker
    {
        string SoapCheckerName { get; }
        bool IsAvailable { get; }
        SoapProcessCheckerResult Check();
        void ResetCountdownToDefault();
    }
}
