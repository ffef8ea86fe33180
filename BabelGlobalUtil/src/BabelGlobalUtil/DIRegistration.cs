/*
 * Holds the process-wide Autofac container as write-once static state. Reading it before it is set
 * throws, and setting it twice or to null throws, so startup must assign Container before anything
 * resolves from it.
 */
using System;
using Autofac;

namespace BabelGlobalUtil
{
    public class DIRegistration
    {
        private static readonly object syncLock = new();
        private static IContainer? container = null;

        public static IContainer Container
        {
            get
            {
                if (container == null)
                    throw new InvalidOperationException("The container has not been initialized.");
                return container;
            }
            set
            {
                // The lock makes the setter's check-and-assign atomic, while reads take no lock.
                lock (syncLock)
                {
                    if (container != null)
                        throw new InvalidOperationException("The container has already been initialized.");

                    container = value ?? throw new ArgumentNullException(nameof(value), "Container cannot be null.");
                }
            }
        }

    }
}
