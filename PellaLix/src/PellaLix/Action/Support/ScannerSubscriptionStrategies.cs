/*
 * Interchangeable strategies for what happens to event subscriptions on a page change. The two
 * ISubscriptionStrategy classes either replace the scanner token the caller holds or leave it
 * alone; the token comes in by ref, so a replacement shows up in the caller's own variable. The
 * three IUnsubscribeStrategy classes drop every subscription on the EventSubscriptionManager, drop
 * all except BarcodeScannedEvent ones, or only log.
 */
using BabelGlobalUtil.Events;
using Vallalor.Babel;
using Prism.Events;
using System;
using System.Threading;

namespace PellaLix.Action.Support {
    /// <summary>
    /// Tracks what contexts the scanner should be enabled in during page transitions.
    /// Used to make guaranteed ordering decisions based on both disappearing and new page states.
    /// </summary>
    internal sealed record DisappearingContext(bool EnableScanning, bool SupportsScanQueue, bool KeepScanner, bool IsEvsanix);

    /// <summary>
    /// Represents a decision made during scanner context transitions.
    /// Immutable to ensure thread-safety across UI thread and OnAppearingAsync.
    /// </summary>
    internal sealed record ScannerContext(
        bool EnableScanning,
        bool IsInForeground,
        bool KeepScanner,
        bool WasKeeping,
        bool IsKeeping
    );

    internal sealed class CreateNewSubscriptionStrategy : ISubscriptionStrategy {
        public void Execute(
            ScannerManager manager,
            EventSubscriptionManager subscriptionManager,
            ILoggingService log,
            string actionType,
            ref SubscriptionToken? currentToken
        ) {
            log.Debug(null, $"SetScanner - Creating new subscription (hadToken={currentToken != null})");
            // Reads the old token and leaves null in its slot in one atomic step, so a second
            // Exchange on the same slot gets null rather than the same token.
            var oldToken = Interlocked.Exchange(ref currentToken, null);
            if(oldToken != null) {
                try {
                    subscriptionManager.Unsubscribe(oldToken);
                    log.Debug(null, "SetScanner - Old subscription disposed");
                } catch(Exception ex) {
                    // A failed unsubscribe is logged and swallowed, so the new subscription below
                    // is still created.
                    log.Error(null, "Error disposing old subscription token", ex);
                }
            }
            // The new token is stored only after the old one is released; between these steps
            // currentToken is null.
            var newToken = manager.SubscribeScannerEvent();
            Interlocked.Exchange(ref currentToken, newToken);
            log.Debug(null, "SetScanner - New subscription created");
        }
    }

    internal sealed class KeepExistingSubscriptionStrategy : ISubscriptionStrategy {
        public void Execute(
            ScannerManager manager,
            EventSubscriptionManager subscriptionManager,
            ILoggingService log,
            string actionType,
            ref SubscriptionToken? currentToken
        ) {
            // Leaves currentToken and any existing subscription untouched; the manager arguments
            // go unused.
            log.Debug(null, "SetScanner - Keeping existing subscription");
        }
    }

    internal sealed class UnsubscribeAllStrategy : IUnsubscribeStrategy {
        public void Execute(
            EventSubscriptionManager subscriptionManager,
            ILoggingService log,
            string actionType
        ) {
            subscriptionManager.UnsubscribeAll();
        }
    }

    internal sealed class UnsubscribeAllExceptBarcodeStrategy : IUnsubscribeStrategy {
        public void Execute(
            EventSubscriptionManager subscriptionManager,
            ILoggingService log,
            string actionType
        ) {
            // Removes the other subscriptions but keeps the BarcodeScannedEvent ones.
            subscriptionManager.UnsubscribeAllExcept<BarcodeScannedEvent>();
        }
    }

    internal sealed class NoOpUnsubscribeStrategy : IUnsubscribeStrategy {
        public void Execute(
            EventSubscriptionManager subscriptionManager,
            ILoggingService log,
            string actionType
        ) {
            // Only logs; no subscription is removed.
            log.Debug(null, "OnDisappearing - Skipping unsubscribe for other events in " + actionType);
        }
    }
}
