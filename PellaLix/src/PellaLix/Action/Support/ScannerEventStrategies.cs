using Vallalor.Babel;
using Vallalor.Babel.BO;
using Vallalor.Babel.Interface;
using BabelGlobalInterface.Interface;

namespace PellaLix.Action.Support {
    /// <summary>
    /// Defines the contract for a strategy that subscribes an action to scanner events.
    /// </summary>
    internal interface ISubscriptionStrategy {
        /// <summary>
        /// currentToken is passed by ref so the strategy can store the token it gets for a later
        /// unsubscribe.
        /// </summary>
        void Execute(ScannerManager manager, EventSubscriptionManager subscriptionManager, ILoggingService log, string actionType, ref SubscriptionToken currentToken);
    }

    /// <summary>
    /// Defines the contract for a strategy that unsubscribes an action from scanner events.
    /// </summary>
    internal interface IUnsubscribeStrategy {
        /// <summary>
        /// Receives no token. It works only from the subscription manager and actionType.
        /// </summary>
        void Execute(EventSubscriptionManager subscriptionManager, ILoggingService log, string actionType);
    }

}
