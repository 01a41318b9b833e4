/*
 * Uses a shared CancellationTokenSourceUnmanaged field as a lock that marks one running operation.
 * A caller creates a local source, claims the field with TryStartOperation and releases it with
 * TryEndOperation, and any other caller can cancel whatever holds it with CancelCurrentOperation.
 * All three swap the field atomically through Interlocked, so only one source occupies it at a
 * time. The derived source records whether its Dispose ran, so cancellation can skip a disposed
 * source.
 */
using System;
using System.Threading;

namespace CarControl
{
    public static class CancellationTokenManager
    {
        public static CancellationTokenSourceUnmanaged CreateTokenSource()
        {
            return new CancellationTokenSourceUnmanaged();
        }

        public static bool TryStartOperation(ref CancellationTokenSourceUnmanaged globalTokeSource, CancellationTokenSourceUnmanaged localTokeSource)
        {
            // Succeeds only when the field was null; if another source is already installed, the
            // field is left unchanged and false is returned.
            bool isLockTaken = null == Interlocked.CompareExchange(ref globalTokeSource, localTokeSource, null);
            return isLockTaken;
        }

        public static bool TryEndOperation(ref CancellationTokenSourceUnmanaged globalTokeSource, CancellationTokenSourceUnmanaged localTokeSource)
        {
            // Clears the field only if it still holds this caller's source; if a cancel has
            // already swapped it out, returns false and leaves the field as it is.
            bool isLockReleased = Interlocked.CompareExchange(ref globalTokeSource, null, localTokeSource) == localTokeSource;
            return isLockReleased;
        }

        public static void CancelCurrentOperation(ref CancellationTokenSourceUnmanaged globalTokeSource)
        {
            // Taking the source out before cancelling means only one concurrent canceller sees it,
            // and a later TryEndOperation for that source returns false.
            var cts = Interlocked.Exchange(ref globalTokeSource, null);
            if (cts != null)
            {
                try
                {
                    if (!cts.IsDisposed)
                    {
                        // With true, Cancel stops at the first registered callback that throws.
                        cts.Cancel(true);
                        cts.Dispose();
                    }
                }
                catch (ObjectDisposedException)
                {
                    //ignore
                }
                catch (AggregateException)
                {
                }
            }
        }
    }

    public class CancellationTokenSourceUnmanaged : CancellationTokenSource, IDisposable
    {
        public CancellationTokenSourceUnmanaged()
            : base()
        {
        }

        public CancellationTokenSourceUnmanaged(int millisecondsDelay)
            : base(millisecondsDelay)
        {
        }

        public CancellationTokenSourceUnmanaged(TimeSpan delay)
            : base(delay)
        {
        }

        /// <summary>
        /// Set by the Dispose below; the class lists IDisposable again so that calls through that
        /// interface reach this Dispose.
        /// </summary>
        public bool IsDisposed { get; private set; }

        public new void Dispose()
        {
            IsDisposed = true;
            base.Dispose();
        }
    }
}
