/*
 * Watches each DiagnosticListener announced to it and attaches a new event observer only to the
 * listener named "Autofac", so events from other listeners are never observed.
 */
using System.Diagnostics;

namespace Vallalor.Babel.Util.DI
{
    public class AutofacDiagnosticObserver : IObserver<DiagnosticListener>
    {
        public void OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "Autofac")
            {
                listener.Subscribe(new AutofacDiagnosticEventObserver());
            }
        }

        public void OnError(Exception error)
        {

        }

        public void OnCompleted()
        {

        }
    }

}
