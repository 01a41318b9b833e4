/*
 * Lets one caller at a time run a section: Enter blocks until no other token is active, and
 * disposing the returned token lets the next waiter in. The monitor is held only while checking
 * and flipping the busy flag, so the guarded section itself runs outside the lock.
 */
using System;
using System.Threading;

namespace CarControl
{
    /// <summary>
    /// Facade for synchronization of single-thread access.
    /// </summary>
    public sealed class SingleConcurrencyBlock
    {
        private readonly object _syncRoot = new object();
        /// <summary>
        /// Guarded by _syncRoot; true while a token is outstanding.
        /// </summary>
        private bool _isProcessing;

        public IDisposable Enter()
        {
            return new Token(this);
        }

        private sealed class Token : IDisposable
        {
            private readonly SingleConcurrencyBlock _block;

            public Token(SingleConcurrencyBlock block)
            {
                _block = block;

                Monitor.Enter(block._syncRoot);
                try
                {
                    // A loop rather than one wait, because a woken thread must recheck the flag in
                    // case another entrant took it first.
                    while (block._isProcessing)
                    {
                        // Wait releases _syncRoot while blocked, which lets Dispose acquire it.
                        Monitor.Wait(block._syncRoot);
                    }

                    block._isProcessing = true;
                }
                finally
                {
                    Monitor.Exit(block._syncRoot);
                }
            }

            public void Dispose()
            {
                Monitor.Enter(_block._syncRoot);
                try
                {
                    _block._isProcessing = false;
                    // Waking a single waiter is enough, since only one entrant may proceed.
                    Monitor.Pulse(_block._syncRoot);
                }
                finally
                {
                    Monitor.Exit(_block._syncRoot);
                }
            }
        }
    }
}
