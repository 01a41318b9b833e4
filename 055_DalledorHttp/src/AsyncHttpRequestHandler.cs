/*
 * Runs a wrapped handler on a fixed pool of background threads, so Handle returns without waiting
 * for the request to finish. Handle gives the context to an idle worker or, when all workers are
 * busy, queues it; once the queue is full, the request is closed with 503. Each worker raises
 * RequestProcessed after a request, and the pool then hands it the next queued context or puts it
 * back on the free list. The free list, the queue and the disposed flag are changed under
 * SyncRoot. Dispose signals a shared exit event, joins every worker and closes any queued request
 * with 503.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Threading;
using Dalledor.Diagnostics.Logs;

namespace Dalledor.Http {
    public class AsyncHttpRequestHandler : IHttpRequestHandler, IDisposable {
        /// <summary>
        /// maxQueueSize may be zero, and then any request that arrives while every worker is busy
        /// is rejected at once. With 4 threads and a queue of 10, the fifth concurrent request
        /// waits in the queue, and the fifteenth gets 503.
        /// </summary>
        public AsyncHttpRequestHandler(IHttpRequestHandler handler, int threadCount, int maxQueueSize) {
            Verify.Argument.IsNotNull(handler, "handler");
            Verify.Argument.IsPositive(threadCount, "threadCount");
            Verify.Argument.IsNotNegative(maxQueueSize, "maxQueueSize");

            MaxQueueSize = maxQueueSize;
            SyncRoot = new object();
            _workers = new List<WorkerThread>();
            _freeWorkers = new Queue<WorkerThread>();
            _evtExit = new ManualResetEvent(false);
            // The argument is only the initial capacity; the limit itself is enforced in Handle.
            _queue = new Queue<IHttpListenerContext>(maxQueueSize);

            for (int i = 0; i < threadCount; i++) {
                var workerThread = new WorkerThread(handler, _evtExit);

                _workers.Add(workerThread);
                _freeWorkers.Enqueue(workerThread);
                workerThread.RequestProcessed += OnWorkerRequestProcessed;
            }
        }

        /// <summary>
        /// Dispose(false) releases nothing, because all the work in Dispose(bool) sits under the
        /// disposing branch.
        /// </summary>
        ~AsyncHttpRequestHandler() {
            Dispose(false);
        }

        private int MaxQueueSize {
            get;
        }

        private object SyncRoot {
            get;
        }

        /// <summary>
        /// Runs on the worker's own thread after each request. A worker that finds the queue
        /// non-empty takes the oldest context directly and never rejoins the free list, so queued
        /// requests are served in FIFO order. ThreadProc has already cleared the worker's slot, so
        /// this Handle call does not hit the busy check.
        /// </summary>
        private void OnWorkerRequestProcessed(object sender, EventArgs e) {
            var worker = (WorkerThread)sender;

            lock (SyncRoot) {
                // After disposal, a finishing worker is neither freed nor given more work.
                if (IsDisposed)
                    return;

                if (_queue.Count == 0) {
                    _freeWorkers.Enqueue(worker);
                }
                else {
                    worker.Handle(_queue.Dequeue());
                }
            }
        }

        public void Handle(IHttpListenerContext context) {
            Verify.Argument.IsNotNull(context, "context");
            Verify.State.IsNotDisposed(this, IsDisposed);

            lock (SyncRoot) {
                // Repeated under the lock because Dispose may set the flag after the check above;
                // a request that loses that race is answered with 503.
                if (IsDisposed) {
                    context.Response.CloseWithHttpStatusCode(HttpStatusCode.ServiceUnavailable);
                    return;
                }

                if (_freeWorkers.Count != 0) {
                    _freeWorkers.Dequeue().Handle(context);
                }
                else {
                    // Workers are all busy and the queue is full, so the request is refused
                    // instead of waiting.
                    if (_queue.Count >= MaxQueueSize) {
                        context.Response.CloseWithHttpStatusCode(HttpStatusCode.ServiceUnavailable);
                        return;
                    }

                    _queue.Enqueue(context);
                }
            }
        }

        #region WorkerThread

        /// <summary>
        /// One background thread that processes one context at a time. The _context slot holds at
        /// most one pending context, and _evtGotContext wakes the thread for it.
        /// </summary>
        private sealed class WorkerThread : IHttpRequestHandler, IDisposable {
            public event EventHandler RequestProcessed;

            private void OnRequestProcessed() {
                RequestProcessed?.Invoke(this, EventArgs.Empty);
            }

            public WorkerThread(IHttpRequestHandler handler, WaitHandle evtExit) {
                Verify.Argument.IsNotNull(handler, "handler");
                Verify.Argument.IsNotNull(evtExit, "evtExit");

                _handler = handler;
                _evtExit = evtExit;
                _evtGotContext = new AutoResetEvent(false);
                // A background thread does not keep the process alive if the pool is never
                // disposed.
                _thread = new Thread(ThreadProc) { Name = "HTTP Handler Worker Thread", IsBackground = true };
                _thread.Start();
            }

            public void Handle(IHttpListenerContext context) {
                Verify.Argument.IsNotNull(context, "context");
                Verify.State.IsNotDisposed(this, IsDisposed);

                // Stores the context only when the slot is empty; giving a second context before
                // the thread has taken the first throws.
                if (Interlocked.CompareExchange(ref _context, context, null) != null)
                    throw new InvalidOperationException("This WorkerThread is busy,");

                _evtGotContext.Set();
            }

            /// <summary>
            /// WaitAny returns the lowest signalled index, so the exit event wins over a pending
            /// context when both are set.
            /// </summary>
            private void ThreadProc() {
                var handles = new WaitHandle[] { _evtExit, _evtGotContext };

                while (true) {
                    int i = WaitHandle.WaitAny(handles);

                    if (i == 0) // _evtExit
                        break;

                    // Taking and clearing the slot before handling lets the pool give this worker
                    // a new context from inside RequestProcessed. Exceptions are logged so that
                    // one failing request does not end the thread.
                    var context = Interlocked.Exchange(ref _context, null);
                    if (context != null) {
                        try {
                            _handler.Handle(context);
                        }
                        catch (Exception ex) {
                            Log.Error(ex);
                        }
                    }

                    // Raised even when the handler threw, so the worker always goes back to the
                    // pool or gets the next queued context.
                    OnRequestProcessed();
                }
            }

            public bool IsDisposed {
                get; private set;
            }

            /// <summary>
            /// Join only returns after the shared exit event is set, so the owner must signal it
            /// before calling this, as Dispose(bool) does. A context left in the slot is answered
            /// with 503.
            /// </summary>
            public void Dispose() {
                if (!IsDisposed) {
                    _thread.Join();

                    var context = Interlocked.Exchange(ref _context, null);
                    if (context != null)
                        context.Response.CloseWithHttpStatusCode(HttpStatusCode.ServiceUnavailable);

                    _evtGotContext.Dispose();
                    IsDisposed = true;
                }
            }

            #region Private Variables

            private readonly IHttpRequestHandler _handler;
            private readonly WaitHandle _evtExit;

            private IHttpListenerContext _context;
            private readonly AutoResetEvent _evtGotContext;
            private readonly Thread _thread;

            #endregion
        }

        #endregion

        public bool IsDisposed {
            get; private set;
        }

        protected virtual void Dispose(bool disposing) {
            if (disposing) {
                // Set first so each worker leaves its loop and the Join inside worker.Dispose can
                // return.
                _evtExit.Set();

                foreach (var worker in _workers) {
                    worker.RequestProcessed -= OnWorkerRequestProcessed;
                    worker.Dispose();
                }
                // Disposed only after every worker is joined, since their threads wait on this
                // handle.
                _evtExit.Dispose();

                _workers.Clear();
                _freeWorkers.Clear();

                // Requests still waiting in the queue will never reach a worker, so each one gets
                // a 503.
                while (_queue.Count != 0)
                    _queue.Dequeue().Response.CloseWithHttpStatusCode(HttpStatusCode.ServiceUnavailable);
            }
        }

        public void Dispose() {
            // The flag is double-checked and set under SyncRoot so no Handle call passes it once
            // disposal starts, and two calls dispose only once.
            if (!IsDisposed) {
                lock (SyncRoot) {
                    if (IsDisposed)
                        return;
                    IsDisposed = true;
                }
                Dispose(true);
                GC.SuppressFinalize(this);
            }
        }

        #region Private Variables

        private static readonly ILog Log = LogManager.GetLog(typeof(AsyncHttpRequestHandler));

        private readonly List<WorkerThread> _workers;
        private readonly Queue<WorkerThread> _freeWorkers;
        private readonly Queue<IHttpListenerContext> _queue;

        private readonly ManualResetEvent _evtExit;

        #endregion
    }
}
