using System;
using System.Threading;
using System.Threading.Tasks;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Definieert de soek parameters.
    /// </summary>
    /// <seealso cref="IAsyncRequest"/>
    public sealed class SeekRequest : IAsyncRequest
    {
        /// <summary>
        /// Continuations run asynchronously, so completing the seek never runs awaiting code on the
        /// thread that reports completion.
        /// </summary>
        private readonly TaskCompletionSource<long> _tcs = new TaskCompletionSource<long>(
            TaskCreationOptions.RunContinuationsAsynchronously);
        /// <summary>
        /// Counted with Interlocked because each participant may report completion from its own
        /// thread.
        /// </summary>
        private int _completions;

        /// <summary>
        /// Verkrijgt of stelt het aantal benodigde voltooiingen in.
        /// </summary>
        internal int RequiredCompletions { get; set; }

        /// <summary>
        /// Initialiseert een nieuwe <see cref="SeekRequest"/> instantie.
        /// </summary>
        /// <param name="timestamp">De tijdstempel die de positie aangeeft waarnaar moet worden gezocht.</param>
        /// <param name="relative">De relatieve waarde van het zoekverzoek.</param>
        /// <param name="flags">De flags die de soek beheert.</param>
        public SeekRequest(long timestamp, long relative, SeekFlags flags)
        {
            Timestamp = timestamp;
            Relative = relative;
            Flags = flags;
        }

        /// <inheritdoc />
        public Task Task => _tcs.Task;

        /// <summary>
        /// Verkrijgt de tijdstempel die de positie aangeeft waarnaar moet worden gezocht.
        /// </summary>
        public long Timestamp { get; }

        /// <summary>
        /// Verkrijgt de relatieve waarde van het zoekverzoek.
        /// </summary>
        public long Relative { get; }

        /// <summary>
        /// Verkrijgt de flags die het soek gedrag beheren.
        /// </summary>
        public SeekFlags Flags { get; }

        /// <inheritdoc />
        public bool IsActive
        {
            get
            {
                switch (Task.Status)
                {
                    case TaskStatus.RanToCompletion:
                    case TaskStatus.Faulted:
                    case TaskStatus.Canceled:
                        return false;
                    default:
                        return true;
                }
            }
        }

        /// <inheritdoc />
        public AsyncRequestCompletion TryNotifyCompleted()
        {
            // Reports beyond the required count still reach here; TrySetResult then fails, and the
            // status check below decides the result.
            if (Interlocked.Increment(ref _completions) >= RequiredCompletions)
            {
                if (_tcs.TrySetResult(Timestamp))
                {
                    return AsyncRequestCompletion.Completed;
                }
            }

            // Voer de controle uit nadat dit wordt ingesteld om race-condities te voorkomen.
            return _tcs.Task.Status switch
            {
                TaskStatus.RanToCompletion => AsyncRequestCompletion.Completed,
                TaskStatus.Canceled or TaskStatus.Faulted => AsyncRequestCompletion.Terminated,
                _ => AsyncRequestCompletion.MoreRequired,
            };
        }

        /// <inheritdoc />
        public bool TryNotifyCanceled()
        {
            // Returns false if the request was already completed, canceled or failed.
            return _tcs.TrySetCanceled();
        }

        /// <inheritdoc />
        public bool TryNotifyError(Exception exception)
        {
            return _tcs.TrySetException(exception);
        }
    }
}
