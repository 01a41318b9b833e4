/*
 * Watches a logged-in GuardantProtection from a background thread. Start launches ThreadProc,
 * which waits PollInterval on an exit event, then calls Check, and keeps looping while checks
 * pass. A failed check, a thrown exception or a logged-out state ends the thread and raises
 * CheckFailed. The event goes through the ISynchronizeInvoke when one is given and it requires
 * invocation. Stop and Dispose set the exit event and join the thread.
 */
using System;
using System.ComponentModel;
using System.Threading;

namespace Dalledor.AppUtility {
    public class GuardantStatusPoller : IDisposable {
        private readonly ISynchronizeInvoke _synchronizationContext;
        private GuardantProtection _guardant;
        private Thread _thread;
        private readonly ManualResetEvent _evExit;
        private TimeSpan _pollInterval;
        private readonly object _sync;

        public event EventHandler CheckFailed;

        protected void OnCheckFailed() {
            var handler = CheckFailed;
            if (handler is not null) {
                var synchronizationContext = _synchronizationContext;
                if (synchronizationContext is not null && synchronizationContext.InvokeRequired) {
                    // Handlers are queued with BeginInvoke onto the target's thread instead of
                    // running on the poll thread.
                    _synchronizationContext.BeginInvoke(handler, [this, EventArgs.Empty]);
                } else {
                    handler.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public GuardantStatusPoller(GuardantProtection guardant,
                                    ISynchronizeInvoke synchronizationContext = null) {
            Verify.Argument.IsNotNull(guardant);
            _guardant = guardant;
            _synchronizationContext = synchronizationContext;
            // The default interval is 15 seconds.
            _pollInterval = new(0, 0, 15);
            _evExit = new(false);
            _sync = new();
        }

        ~GuardantStatusPoller() => Dispose(false);

        public TimeSpan PollInterval {
            get => _pollInterval;
            set {
                Verify.Argument.IsPositive(value.Ticks);
                Verify.State.IsNotDisposed(this, IsDisposed);
                _pollInterval = value;
            }
        }

        private void ThreadProc() {
            const bool lastPassed = true;
            bool passed;
            do {
                // The wait doubles as the sleep; it returns true only once Stop or Dispose sets
                // the event, and then the thread ends without raising CheckFailed.
                if (_evExit.WaitOne(( int )_pollInterval.TotalMilliseconds)) {
                    _thread = null;
                    return;
                } else {
                    // An exception from Check and a logged-out state both count as a failed check.
                    passed = false;
                    try {
                        if (_guardant?.IsLoggedIn ?? false)
                            passed = _guardant.Check();
                    } catch {
                        // ignored;
                    }
                }
            } while (passed == lastPassed || passed);
            // _thread is cleared before the handler runs, so a CheckFailed handler may call Start
            // again.
            _thread = null;
            OnCheckFailed();
        }

        public bool IsRunning => !IsDisposed && _thread is not null;

        public void Start() {
            Verify.State.IsNotDisposed(this, IsDisposed);
            lock (_sync) {
                Verify.State.IsTrue(_thread is null, "Poller is already running.");
                _thread = new(ThreadProc);
                // Reset before starting so that an earlier Stop does not end the new thread at its
                // first wait.
                _evExit.Reset();
                _thread.Start();
            }
        }

        public void Stop() {
            Verify.State.IsNotDisposed(this, IsDisposed);
            lock (_sync) {
                var thread = _thread;
                Verify.State.IsFalse(_thread is null, "Poller is not running.");
                _evExit.Set();
                // Setting the event wakes the wait at once; Join then waits for any Check already
                // in progress to finish.
                thread?.Join();
                _thread = null;
            }
        }

        public bool IsDisposed { get; private set; }

        protected virtual void Dispose(bool disposing) {
            var thread = _thread;
            if(thread is not null) {
                _evExit.Set();
                thread.Join();
            }
            _evExit.Close();
            // The protection reference is dropped only on the Dispose path, not from the
            // finalizer.
            if(disposing) _guardant = null;
        }

        public void Dispose() {
            if (IsDisposed) return;
            Dispose(true);
            GC.SuppressFinalize(this);
            IsDisposed = true;
        }
    }
}
