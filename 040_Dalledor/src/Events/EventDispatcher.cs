using System;
using System.Threading;

namespace Dalledor.Events
{
    using Dalledor.Framework;

    /// <summary>
    /// Dispatches event handlers
    /// </summary>
    public static class EventDispatcher
    {
        /// <summary>
        /// Creates dispatcher that dispatches event handlers using the specified <see cref="SynchronizationContext"/>.
        /// </summary>
        /// <param name="synchronizationContext">Synchronization context to use.</param>
        /// <returns>
        /// An <see cref="IEventDispatcher"/> that executes actions using the specified
        /// <see cref="System.Threading.SynchronizationContext"/>.
        /// </returns>
        [NotNull]public static IEventDispatcher FromSynchronizationContext([NotNull] SynchronizationContext synchronizationContext)
        {
            // Checked here as well as in the dispatcher constructor, so a null context fails at
            // the public entry point rather than later.
            Verify.Argument.IsNotNull(synchronizationContext, "synchronizationContext");
            return new SynchronizationContextDispatcher(synchronizationContext);
        }

        /// <summary>
        /// Creates dispatcher that dispatches event handlers using the current <see cref="SynchronizationContext"/>.
        /// </summary>
        /// <returns>
        /// An <see cref="IEventDispatcher"/> that executes actions using the current 
        /// <see cref="System.Threading.SynchronizationContext" />.
        /// If there is no current synchronization context, <see cref="ExecuteOnPublisherThread" /> is returned. 
        /// </returns>
        [NotNull]public static IEventDispatcher FromCurrentSynchronizationContext()
        {
            // The context is read once, at this call. The returned dispatcher keeps posting to it
            // even when it is later used from another thread.
            SynchronizationContext current = SynchronizationContext.Current;
            // With no current context, handlers run synchronously on the publisher's thread rather
            // than this call failing.
            if (current == null)
                return ExecuteOnPublisherThread;
            return new SynchronizationContextDispatcher(current);
        }


        /// <summary>
        /// Creates dispatcher that dispatches event handlers on a dedicates thread.
        /// </summary>
        /// <param name="threadName">The thread name.</param>
        /// <param name="threadPriority">The thread priority.</param>
        /// <param name="isBackground">If set to <c>true</c> the thread is created as a background thread.</param>
        /// <returns>A <see cref="IEventDispatcher"/> that executes actions on a dedicated <see cref="System.Threading.Thread" /></returns>
        [NotNull]public static IEventDispatcher FromDedicatedThread([CanBeNull] string threadName = null,
                                                      ThreadPriority threadPriority = ThreadPriority.Normal,
                                                      bool isBackground = false)
        {
            // A null thread name is replaced by the default name in the dispatcher constructor.
            return new DedicatedThreadDispatcher(threadName, threadPriority, isBackground);
        }

        /// <summary>
        /// Gets an event dispatcher that executes actions on the thread that publishes the event.
        /// </summary>
        [NotNull] public static IEventDispatcher ExecuteOnPublisherThread { get; } = new DefaultEventDispatcher();

        /// <summary>
        /// Gets an event dispatcher that executes actions using the thread pool.
        /// </summary>
        [NotNull] public static IEventDispatcher ExecuteOnThreadPool { get; } = new ThreadPoolDispatcher();

        /// <summary>
        /// Gets an event dispatcher that executes actions on a dedicated thread.
        /// </summary>
        [NotNull] public static IEventDispatcher ExecuteOnDedicatedThread { get; } = new DedicatedThreadDispatcher("Event dispatcher thread", ThreadPriority.Normal, false);

        /// <summary>
        /// Runs the handler synchronously, so an exception from the handler reaches the publisher
        /// and stops it.
        /// </summary>
        private sealed class DefaultEventDispatcher : IEventDispatcher
        {
            public void Execute(Action action)
            {
                action();
            }

            public void Execute<T>(Action<T> action, T payload)
            {
                action(payload);
            }
        }

        private sealed class ThreadPoolDispatcher : IEventDispatcher
        {
            public void Execute(Action action)
            {
                // The publisher does not wait for the handler, and an exception thrown on the pool
                // thread is not seen by the publisher.
                ThreadPool.QueueUserWorkItem(_ => action());
            }

            public void Execute<T>(Action<T> action, T payload)
            {
                // The payload is passed as the work item state and cast back, so value-type
                // payloads are boxed.
                ThreadPool.QueueUserWorkItem(arg => action((T) arg), payload);
            }
        }

        /// <summary>
        /// Each Execute call starts a new thread. Handlers from separate calls may run concurrently
        /// and in any order.
        /// </summary>
        private sealed class DedicatedThreadDispatcher : IEventDispatcher
        {
            public DedicatedThreadDispatcher(string threadName, ThreadPriority threadPriority, bool isBackground)
            {
                ThreadName = threadName ?? "Event dispatcher thread";
                ThreadPriority = threadPriority;
                IsBackground = isBackground;
            }

            private string ThreadName { get; }

            private ThreadPriority ThreadPriority { get; }

            private bool IsBackground { get; }

            /// <summary>
            /// Applied before Start, so the handler runs with the configured name, priority and
            /// background flag from its first instruction.
            /// </summary>
            private void Configure(Thread thread)
            {
                thread.Name = ThreadName;
                thread.Priority = ThreadPriority;
                // A foreground thread (isBackground false, the default) keeps the process alive
                // until its handler returns.
                thread.IsBackground = IsBackground;
            }

            public void Execute(Action action)
            {
                Verify.Argument.IsNotNull(action, "action");

                var thread = new Thread(() => action());
                Configure(thread);

                thread.Start();
            }

            public void Execute<T>(Action<T> action, T payload)
            {
                Verify.Argument.IsNotNull(action, "action");

                var thread = new Thread(arg => action((T)arg));
                Configure(thread);

                thread.Start(payload);
            }
        }

        private sealed class SynchronizationContextDispatcher : IEventDispatcher
        {
            private readonly SynchronizationContext _synchronizationContext;

            public SynchronizationContextDispatcher([NotNull] SynchronizationContext synchronizationContext)
            {
                Verify.Argument.IsNotNull(synchronizationContext, "synchronizationContext");
                _synchronizationContext = synchronizationContext;
            }

            public void Execute(Action action)
            {
                Verify.Argument.IsNotNull(action, "action");
                // Post queues the handler and returns without waiting for it to run.
                _synchronizationContext.Post(_ => action(), null);
            }

            public void Execute<T>(Action<T> action, T payload)
            {
                Verify.Argument.IsNotNull(action, "action");
                // The payload travels as the Post state and is cast back on the context's thread.
                _synchronizationContext.Post(arg => action((T) arg), payload);
            }
        }
    }
}
