using System;
using System.Collections.Generic;
using System.Runtime.Versioning;
using JetBrains.Annotations;
using Dalledor.Framework;
using Dalledor.Verify;

namespace Dalledor.Diagnostics.Logs
{
    /// <summary>
    /// Provides a sink to distribute a new data to a pool of receivers.
    /// </summary>
    /// <typeparam name="T">
    ///     The type of data.
    /// </typeparam>
    [SupportedOSPlatform("windows")]
    public class LogViewSink<T>
        : ILogViewSink<T>
    {
        /// <summary>
        /// Weak reference: once no appender or view holds the shared sink it can be collected, and
        /// a later call makes a fresh one with a new capacity.
        /// </summary>
        private static readonly WeakReference<LogViewSink<T>> _sharedInstanceReference = new(null);
        
        /// <summary>
        /// Gets the instance of the shared <see cref="LogViewSink{T}"/>.
        /// </summary>
        /// <param name="bufferCapacityHint">
        ///     The target capacity of the target sink as a hint.
        ///     Depends on instance was created before or not, <paramref name="bufferCapacityHint"/> may be ignored.
        /// </param>
        /// <returns>
        ///     The shared instance of <see cref="LogViewSink{T}"/>.
        /// </returns>
        [NotNull]
        public static LogViewSink<T> GetSharedInstance(int bufferCapacityHint = 1000)
        {
            // The lock makes a check and create race impossible, so two callers never get
            // different shared sinks while one is alive.
            lock (_sharedInstanceReference)
            {
                if (!_sharedInstanceReference.TryGetTarget(out var instance))
                {
                    instance = new LogViewSink<T>(bufferCapacityHint);
                    _sharedInstanceReference.SetTarget(instance);
                }
                return instance;
            }
        }

        
        /// <summary>
        /// Creates a new instance of the <see cref="LogViewSink{T}"/>.
        /// </summary>
        /// <param name="bufferCapacity">
        ///     The capacity of the buffer. Specify 0 to disable the buffer usage.
        /// </param>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     <paramref name="bufferCapacity"/> is negative.
        /// </exception>
        public LogViewSink(int bufferCapacity)
            : this(bufferCapacity, new object())
        {
        }

        /// <summary>
        /// Forks pass the parent's SyncRoot so a parent and all its forks serialize on one lock.
        /// </summary>
        private LogViewSink(int bufferCapacity, [NotNull] object syncRoot)
        {
            Argument.IsNotNegative(bufferCapacity, nameof(bufferCapacity));
            Argument.IsNotNull(syncRoot, nameof(syncRoot));
            // With zero capacity there is no buffer, so new receivers get no history and are not
            // subscribed for fetches.
            if (bufferCapacity > 0) _buffer = new RingBuffer<T>(bufferCapacity);
            _receivers = new List<LogView.ILogEventReceiver<T>>();
            _sinks = new List<ILogViewSink<T>>();
            SyncRoot = syncRoot;
        }
        

        public class ForkedLogViewSink
            : LogViewSink<T>, IDisposable
        {
            private readonly LogViewSink<T> _parent;

            internal ForkedLogViewSink(LogViewSink<T> parent, int bufferCapacity, [NotNull] object syncRoot)
                : base(bufferCapacity, syncRoot)
            {
                _parent = parent;
            }

            /// <summary>
            /// Disposing only detaches from the parent; events already buffered in the fork stay
            /// there.
            /// </summary>
            public void Dispose() => _parent.RemoveFork(this);
        }

        private class ForkedFilteringLogViewSink : ForkedLogViewSink
        {
            [NotNull] private readonly Func<T, bool> _filter;

            internal ForkedFilteringLogViewSink(
                LogViewSink<T> parent,
                int bufferCapacity,
                [NotNull] object syncRoot,
                [NotNull] Func<T, bool> filter)
                : base(parent, bufferCapacity, syncRoot) => _filter = filter;

            public override void Post(T logEvent)
            {
                // The filter runs outside the lock, so it may be called concurrently and must be
                // thread-safe.
                if (_filter(logEvent))
                    // ReSharper disable once InconsistentlySynchronizedField
                    lock (SyncRoot)
                        PostCore(logEvent);
            }

            [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ParameterTypeCanBeEnumerable.Local")]
            public override void Post(params T[] logEvents)
            {
                // A null or empty batch returns before the lock is taken.
                if (logEvents is not { Length: > 0 }) return;
                // ReSharper disable once InconsistentlySynchronizedField
                lock (SyncRoot)
                    foreach (var logEvent in logEvents)
                        if (_filter(logEvent))
                            PostCore(logEvent);
            }
        }


        [CanBeNull] private readonly RingBuffer<T> _buffer;
        [NotNull] private readonly List<LogView.ILogEventReceiver<T>> _receivers;
        [NotNull] private readonly List<ILogViewSink<T>> _sinks;


        /// <summary>
        /// Forks the sink to the isolated version of itself.
        /// </summary>
        /// <param name="bufferCapacity">
        ///     The capacity of the buffer in the new sink. Specify 0 to disable a buffer in the new instance.
        /// </param>
        /// <param name="filter">
        ///     The filter for the new instance. Only events those pass the filter will be placed to the new instance.
        /// </param>
        /// <param name="copyBuffer">
        ///     <see langword="true"/> to copy the buffered events to the new instance.
        /// </param>
        /// <returns>
        ///     The new isolated instance of <see cref="LogViewSink{T}"/>.
        /// </returns>
        public ForkedLogViewSink Fork(int bufferCapacity = 1000, Func<T, bool> filter = null, bool copyBuffer = false)
        {
            // Zero capacity gives a fork with no buffer of its own.
            Argument.IsNotNegative(bufferCapacity, nameof(bufferCapacity));
            var fork = filter is null
                ? new ForkedLogViewSink(this, bufferCapacity, SyncRoot)
                : new ForkedFilteringLogViewSink(this, bufferCapacity, SyncRoot, filter);
            // Copying under the parent lock keeps a concurrent Post from landing between the
            // copied history and the subscription.
            lock (SyncRoot)
            {
                if (copyBuffer && _buffer is not null)
                {
                    // PostCore is used because the shared lock is already held.
                    if (filter is null) foreach (var item in _buffer) fork.PostCore(item);
                    else foreach (var item in _buffer) if (filter(item)) fork.PostCore(item);
                }
                _sinks.Add(fork);
            }
            return fork;
        }

        /// <summary>
        /// Returns false when the fork was already removed, so disposing twice is harmless.
        /// </summary>
        private bool RemoveFork(ForkedLogViewSink fork)
        {
            lock (SyncRoot)
                return _sinks.Remove(fork);
        }

        /// <summary>
        /// Adds the specified receiver to the list of active receivers.
        /// </summary>
        /// <param name="receiver">
        ///     The receiver for data.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="receiver"/> is <see langword="null"/>.
        /// </exception>
        public void AddReceiver([NotNull] LogView.ILogEventReceiver<T> receiver)
        {
            // The receiver takes the sink's lock so its own work serializes with posting.
            Argument.IsNotNull(receiver, nameof(receiver));
            lock (SyncRoot)
            {
                receiver.SyncRoot = SyncRoot;
                if (_buffer != null)
                {
                    // Buffered history is replayed before the receiver joins the list, so it sees
                    // each event once, in order.
                    receiver.Post(_buffer);
                    receiver.FetchRequested += OnReceiverFetchRequested;
                }
                receiver.Disposed += OnReceiverDisposed;
                _receivers.Add(receiver);
                // Receivers are in both lists: one for tracking and one for fan-out in PostCore.
                _sinks.Add(receiver);
            }
        }

        /// <summary>
        /// Removes the specified receiver from the list of active receivers.
        /// </summary>
        /// <param name="receiver">
        ///     The receiver to be removed.
        /// </param>
        /// <exception cref="ArgumentNullException">
        ///     <paramref name="receiver"/> is <see langword="null"/>.
        /// </exception>
        public void RemoveReceiver([NotNull] LogView.ILogEventReceiver<T> receiver)
        {
            Argument.IsNotNull(receiver, nameof(receiver));
            lock (SyncRoot)
            {
                _receivers.Remove(receiver);
                _sinks.Remove(receiver);
                // Mirrors AddReceiver, which subscribes to FetchRequested only when there is a
                // buffer.
                if (_buffer != null) receiver.FetchRequested -= OnReceiverFetchRequested;
                receiver.Disposed -= OnReceiverDisposed;
            }
        }

        /// <summary>
        /// Subscribed only when a buffer exists, so the buffer is not null here.
        /// </summary>
        private void OnReceiverFetchRequested(object sender, EventArgs e)
        {
            // ReSharper disable once PossibleNullReferenceException
            lock (SyncRoot)
                // ReSharper disable once AssignNullToNotNullAttribute
                ((LogView.ILogEventReceiver<T>)sender).Post(_buffer);
        }

        /// <summary>
        /// A disposed receiver removes itself, so callers need not detach it.
        /// </summary>
        private void OnReceiverDisposed(object sender, EventArgs e) => RemoveReceiver((LogView.ILogEventReceiver<T>)sender);

        /// <summary>
        /// Clears the buffer if presented.
        /// </summary>
        public void ClearBuffer()
        {
            // Checked outside the lock because the buffer field is readonly and never changes.
            if (_buffer is not null)
                lock (SyncRoot)
                    _buffer.Clear();
        }

        /// <summary>
        /// The object for thread synchronization.
        /// </summary>
        public object SyncRoot { get; }

        /// <summary>
        /// The direct core method of posting. Using only within lock statement.
        /// </summary>
        /// <param name="logEvent">
        ///     The event to be posted.
        /// </param>
        protected void PostCore(T logEvent)
        {
            // The event is buffered before fan-out, so anything that fetches during delivery
            // already sees it.
            _buffer?.Add(logEvent);            
            foreach (var sink in _sinks) sink.Post(logEvent);
        }


        [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "ParameterTypeCanBeEnumerable.Local")]
        protected void PostCore(params T[] logEvents)
        {
            if (_buffer != null)
                foreach (var logEvent in logEvents)
                    _buffer.Add(logEvent);
            // Sinks get the whole batch at once; filtering forks still filter each event on their
            // own.
            foreach (var sink in _sinks) sink.Post(logEvents);
        }
        
        /// <summary>
        /// Posts a item to the sink and every active receiver.
        /// </summary>
        /// <param name="logEvent">
        ///     The event to be posted.
        /// </param>
        public virtual void Post(T logEvent)
        {
            // Forks share this lock, so one Post delivers to the whole tree under a single lock.
            lock (SyncRoot) PostCore(logEvent);
        }

        /// <summary>
        /// Posts an array items to the sink and every active receiver.
        /// </summary>
        /// <param name="logEvents">
        ///     The logging events those are posting.
        /// </param>
        public virtual void Post(params T[] logEvents)
        {
            if (logEvents == null || logEvents.Length == 0) return;
            lock (SyncRoot)
                PostCore(logEvents);
        }
        
    }
}
