/*
 * Holds changeable options for remote protocol calls: retry and connection-error flags, a request
 * timeout and a process checker. Reset returns all of them to their defaults, and the constructor
 * calls Reset.
 */
using Vallalor.Babel.SAP.Checkers;

namespace PellaLix.Session.http
{
    public class SapProtocolOptions
    {
        // Standardverzögerung in Millisekunden
        public const int RetryDelayDuration = 120 * 1000;

        private bool delayRetry = false;
        private bool extendRetryMessage = false;
        private bool ignoreConnectionError = false;
        private ISoapProcessChecker? checker;

        public SapProtocolOptions()
            => Reset();

        public int? RequestTimeoutSeconds { get; set; }

        public bool DelayRetry {
            get => delayRetry;
            set => delayRetry = value;
        }

        public bool ExtendRetryMessage {
            get => extendRetryMessage;
            set => extendRetryMessage = value;
        }

        public virtual bool IgnoreConnectionError {
            get => ignoreConnectionError;
            set => ignoreConnectionError = value;
        }

        public virtual ISoapProcessChecker SoapProcessChecker {
            // Not null after construction or Reset, unless a caller assigns null.
            get => checker!;
            set => checker = value;
        }

        /// <summary>
        /// Reset is virtual and is called from the base constructor, so an override runs before the
        /// subclass constructor body. Defaults are all flags off, a 60-second timeout and a new
        /// DummyChecker.
        /// </summary>
        public virtual void Reset() {
            delayRetry = false;
            extendRetryMessage = false;
            ignoreConnectionError = false;
            this.RequestTimeoutSeconds = 60;
            checker = new DummyChecker();
        }
    }
}
