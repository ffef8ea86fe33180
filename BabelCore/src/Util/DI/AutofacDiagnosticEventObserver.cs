/*
 * Prints every Autofac diagnostic event's key and payload to the console, and passes errors from
 * the event source to the logging service taken from the shared container.
 */
using Autofac;
using BabelGlobalUtil;

namespace Vallalor.Babel.Util.DI
{
    public class AutofacDiagnosticEventObserver : IObserver<KeyValuePair<string, object>>
    {

        public void OnNext(KeyValuePair<string, object> diagnosticEvent)
        {
            Console.WriteLine("Autofac Diagnostic Event: {0} - Details: {1}", diagnosticEvent.Key, diagnosticEvent.Value);
        }
        public void OnError(Exception error)
        {
            try
            {
                // Resolving or logging may itself throw, for instance if the service is not
                // registered, so the empty catch keeps that failure from escaping the observer.
                DIRegistration.Container.Resolve<ILoggingService>()?.Error(this, "Error Autofac:", error);
            }
            catch (Exception)
            {

            }
        }
        public void OnCompleted()
        {

        }
    }
}
