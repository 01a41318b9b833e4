/*
 * Declares a serializable exception with no message of its own, and a process-wide registry of
 * cleanup handlers. ModuleUninitializer is a single instance created by its static constructor,
 * and it keeps EventHandler delegates on a Stack. AddHandler pushes handlers under a shared static
 * lock. The instance's own handler is attached to both DomainUnload and ProcessExit of the current
 * domain; it walks the stack under the same lock and calls each handler.
 */
using System;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Runtime.Serialization;
using System.Security;
using System.Security.Permissions;
using System.Threading;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;

#pragma warning disable 1591

namespace CrtImplementationDetails
{
    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : System.Exception
    {
        protected OpenMPWithMultipleAppdomainsException(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public OpenMPWithMultipleAppdomainsException() : base()
        {
        }
    }

    internal class ModuleUninitializer : Stack
    {
        internal static ModuleUninitializer _ModuleUninitializer;
        static Object @lock = new Object();

        [SecuritySafeCritical]
        internal void AddHandler(EventHandler handler)
        {
            bool is_sync = false;
            // Sets up the following try as a constrained execution region, so the finally block
            // that releases the lock is prepared ahead of time.
            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                // is_sync becomes true only once the lock is actually taken, so the finally block
                // releases it only in that case.
                Monitor.Enter(@lock, ref is_sync);

                // Prepares the handler for use inside a constrained region, since it will be
                // invoked later during domain unload or process exit.
                RuntimeHelpers.PrepareDelegate(handler);

                this.Push(handler);
            }
            finally
            {
                if (is_sync)
                    Monitor.Exit(@lock);
            }
        }

        [SecurityCritical]
        static ModuleUninitializer()
        {
            _ModuleUninitializer = new ModuleUninitializer();
        }

        [SecuritySafeCritical]
        private ModuleUninitializer()
        {
            // One delegate instance serves both events, so either event triggers the same walk
            // over the stack.
            var handler = new EventHandler(SingletonDomainUnload);

            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;
        }

        [SecurityCritical]
        [PrePrepareMethod()]
        private void SingletonDomainUnload(object source, EventArgs arguments)
        {
            bool is_sync = false;

            RuntimeHelpers.PrepareConstrainedRegions();
            try
            {
                RuntimeHelpers.PrepareConstrainedRegions();
                Monitor.Enter(@lock, ref is_sync);

                // A Stack enumerates from its top, so the handler added last runs first; handlers
                // A then B run as B, then A.
                foreach (EventHandler handler in this)
                {
                    handler(source, arguments);
                }
            }
            finally
            {
                if (is_sync)
                    Monitor.Exit(@lock);
            }
        }
    }
}
