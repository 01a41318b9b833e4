/*
 * Runs media playback on a dedicated background thread. Start launches PlaybackThreadProc, which
 * creates one input context per factory, opens the playback components and completes OpenTask,
 * then calls Next on a thread context until a stop is requested or Next returns false. Other
 * threads never touch the media directly: pause, rate, seek and stop set a field under SyncRoot
 * and PulseAll, and the playback thread applies the change inside Next. With several inputs, a
 * control thread handles requests while one reader thread per input reads packets, and a seek
 * parks every reader first. Disposing the thread context joins readers, disposes components and
 * inputs, and completes CloseTask.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Provides means to play media inputs.
    /// </summary>
    public class PlaybackContext : IPlaybackContext
    {
        /// <summary>
        /// Picked once in the constructor from the input count. It decides whether packets are read
        /// on the playback thread itself or on separate reader threads.
        /// </summary>
        private readonly IPlaybackThreadContextFactory _threadContextFactory;
        private readonly Thread _playbackThread;
        /// <summary>
        /// Completed at most once: with the components on success, canceled by SignalStop or a stop
        /// during opening, faulted on an exception. RunContinuationsAsynchronously keeps awaiting
        /// code from running inline on the thread that sets the result.
        /// </summary>
        private readonly TaskCompletionSource<PlaybackComponents> _openTaskSource =
            new TaskCompletionSource<PlaybackComponents>(TaskCreationOptions.RunContinuationsAsynchronously);

        /// <summary>
        /// Completed by NotifyStopped when the playback thread finishes, whether or not opening
        /// succeeded.
        /// </summary>
        private readonly TaskCompletionSource<object> _closeTaskSource =
            new TaskCompletionSource<object>(TaskCreationOptions.RunContinuationsAsynchronously);

        /// <summary>
        /// Number of PlaybackCompleted notifications received from components since the last seek.
        /// OnComponentPlaybackCompleted compares it with the number of components that have a
        /// stream.
        /// </summary>
        private int _endedStreams;
        /// <summary>
        /// Requested playback rate. When _rateApplied is false, the playback thread still has to
        /// copy it into every component clock.
        /// </summary>
        private double _rate;
        private bool _rateApplied;
        /// <summary>
        /// Requested pause state. IsPaused holds the state actually applied, and the playback
        /// thread reconciles the two in CheckPauseRequest.
        /// </summary>
        private bool _isPauseRequested;

        /// <summary>
        /// Initializes new instance of <see cref="PlaybackContext" />.
        /// </summary>
        /// <param name="inputContextFactories">Source factories of input contexts.</param>
        /// <param name="playbackComponentsFactory">Source playback components factory.</param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="inputContextFactories" /> is null.
        /// -or-
        /// <paramref name="playbackComponentsFactory" /> is null.
        /// </exception>
        public PlaybackContext(
            IReadOnlyList<IFactory<InputContext>> inputContextFactories,
            IPlaybackComponentsFactory playbackComponentsFactory)
        {
            Verify.Argument.IsNotNull(inputContextFactories, nameof(inputContextFactories));
            Verify.Argument.IsNotNull(playbackComponentsFactory, nameof(playbackComponentsFactory));
            InputContextFactories = inputContextFactories;
            PlaybackComponentsFactory = playbackComponentsFactory;
            // More than one input gets a control thread plus per-input reader threads. One input,
            // or zero, gets a single thread that reads packets itself.
            var threadFactory = inputContextFactories.Count > 1
                ? (IPlaybackThreadContextFactory)MultiPlaybackThreadContextFactory.Instance
                : SinglePlaybackThreadContextFactory.Instance;
            _threadContextFactory = threadFactory;
            // The thread is created here but only runs after Start, so PlaybackThreadPriority can
            // still be set before playback begins.
            _playbackThread = CreatePlaybackThread(inputContextFactories.Count);
            _rate = 1;
            // The rate starts at 1 and is marked applied, so Initialize leaves the clocks alone
            // unless Rate is changed before opening.
            _rateApplied = _rate == 1;
        }

        /// <summary>
        /// Occurs when all streams reaches end of file and playback completes.
        /// </summary>
        public event EventHandler? PlaybackCompleted;

        /// <summary>
        /// Occurs when input resource has been opened and playback components created.
        /// </summary>
        public event EventHandler<PlaybackComponentsEventArgs>? InputOpened;

        /// <summary>
        /// Occurs when input pause state changed.
        /// </summary>
        public event EventHandler<PauseStateChangedEventArgs>? PauseStateChanged;

        /// <summary>
        /// Occurs when routines completed.
        /// </summary>
        public event EventHandler? PlaybackStopped;

        /// <inheritdoc/>
        public AsyncRequestReceiver<SeekRequest> SeekRequest { get; } = new AsyncRequestReceiver<SeekRequest>();

        /// <inheritdoc/>
        public object SyncRoot { get; } = new object();

        /// <summary>
        /// Gets or sets the priority of the playback thread.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">
        /// The value specified for a set operation is not a valid <see cref="ThreadPriority"/> value.
        /// </exception>
        /// <exception cref="ThreadStateException">
        /// Priority is being set to a running thread.
        /// </exception>
        /// <exception cref="InvalidOperationException">
        /// The thread has already exited.
        /// </exception>
        public ThreadPriority PlaybackThreadPriority
        {
            // Only this thread is affected; reader threads created for multiple inputs keep their
            // own priority.
            get => _playbackThread.Priority;
            set => _playbackThread.Priority = value;
        }

        /// <inheritdoc/>
        public IReadOnlyList<IFactory<InputContext>> InputContextFactories { get; }

        /// <inheritdoc/>
        public IPlaybackComponentsFactory PlaybackComponentsFactory { get; }

        /// <inheritdoc/>
        public PlaybackComponents? PlaybackComponents { get; private set; }

        /// <inheritdoc/>
        public Task<PlaybackComponents> OpenTask => _openTaskSource.Task;

        /// <inheritdoc/>
        public Task CloseTask => _closeTaskSource.Task;

        /// <inheritdoc/>
        public bool IsStopRequested { get; private set; }

        /// <inheritdoc/>
        public bool IsPaused { get; private set; }

        /// <inheritdoc/>
        public bool IsStopped { get; private set; }

        /// <summary>
        /// Gets or sets playback rate. Empowers reproduction of slow motion or timelapse. Default value is 1.0.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException">The <paramref name="value"/> is not positive.</exception>
        public double Rate
        {
            get => _rate;
            set
            {
                // Zero and negative rates throw before any lock is taken.
                Verify.Argument.IsPositive(value, nameof(value));

                // Unlocked fast path for an unchanged value. The check is repeated under the lock
                // because another thread may have set the same value meanwhile.
                if (_rate == value)
                    return;

                lock (SyncRoot)
                {
                    if (_rate == value)
                        return;

                    _rate = value;
                    // Marking the rate unapplied makes the next Next call run
                    // ProcessRateChangeRequest. For example, setting 2 leads to every component's
                    // Clock.Speed becoming 2. Before opening, Initialize applies it instead.
                    _rateApplied = false;

                    // Wakes the playback thread, which may be waiting in Next, so the new rate
                    // takes effect without waiting for another event.
                    Monitor.PulseAll(SyncRoot);
                }
            }
        }

        /// <summary>
        /// Gets or sets the state of playback.
        /// </summary>
        public bool IsPauseRequested
        {
            get => _isPauseRequested;
            set
            {
                // Same double-checked pattern as Rate. ProcessPauseRequest may later set this back
                // to IsPaused when a resume cannot be applied.
                if (_isPauseRequested == value)
                    return;

                lock (SyncRoot)
                {
                    if (_isPauseRequested == value)
                        return;

                    _isPauseRequested = value;

                    // Wakes the playback thread so CheckPauseRequest runs on its next pass.
                    Monitor.PulseAll(SyncRoot);
                }
            }
        }

        /// <summary>
        /// Starts playback.
        /// </summary>
        public void Start() => _playbackThread.Start(this);

        /// <inheritdoc/>
        public void SignalStop()
        {
            // Once set, IsStopRequested is never cleared, so repeated calls return here.
            if (IsStopRequested)
                return;

            // Canceling happens before the lock. If opening already succeeded, TrySetCanceled does
            // nothing and OpenTask keeps its result.
            TryNotifyOpenCanceled();

            lock (SyncRoot)
            {
                if (IsStopRequested)
                    return;

                // Every loop on the playback and reader threads checks this flag under SyncRoot
                // and exits when it is set.
                IsStopRequested = true;

                // Queued and active seek requests are canceled because the playback thread will
                // not process them any more.
                SeekRequest.CancelPending();
                SeekRequest.TryNotifyCanceled();

                // PlaybackComponents is null until opening succeeds; in that case no input is open
                // to interrupt.
                var inputContexts = PlaybackComponents?.InputContexts;
                if (inputContexts != null)
                {
                    for (int i = 0; i < inputContexts.Count; i++)
                    {
                        var inputContext = inputContexts[i];
                        var interruptCallback = inputContext.Interrupt;
                        if (interruptCallback != null)
                            interruptCallback.ForceInterrupt = true;
                    }
                }

                // Wakes everything waiting on SyncRoot (Next, reader threads, WaitStop on the
                // shared reader state) so each one sees IsStopRequested.
                Monitor.PulseAll(SyncRoot);
            }
        }

        /// <inheritdoc/>
        public void WaitStop() => Utility.JoinThread(_playbackThread);

        /// <summary>
        /// Requests seek operation.
        /// </summary>
        /// <param name="timestamp">Target displaying timestamp.</param>
        /// <param name="relative">Relative timestamp, islater then <paramref name="timestamp"/>.</param>
        /// <param name="flags">Seek parameters</param>
        /// <returns>Avaiting <see cref="Task"/>.</returns>
        public Task SeekAsync(long timestamp, long relative, SeekFlags flags)
        {
            SeekRequest request = new SeekRequest(timestamp, relative, flags);

            lock (SyncRoot)
            {
                // After a stop request, the returned task is canceled at once and nothing is
                // queued.
                if (IsStopRequested)
                {
                    request.TryNotifyCanceled();
                }
                else
                {
                    // One completion is expected per component. Before opening it is 0.
                    request.RequiredCompletions = PlaybackComponents?.Count ?? 0;

                    // Queued for the playback thread, which takes it with TryActivate in Next.
                    SeekRequest.Post(request);

                    // A seek can replay streams that had ended, so old end notifications must not
                    // count. With two streams, one ended before the seek: without the reset, a
                    // single end after the seek would already raise PlaybackCompleted.
                    _endedStreams = 0;

                    // Wakes the playback thread so it picks up the seek promptly.
                    Monitor.PulseAll(SyncRoot);
                }
            }

            return request.Task;
        }

        /// <summary>
        /// Attached to every component in TryNotifyOpened. It raises PlaybackCompleted when the
        /// number of ended streams reaches the number of components that have a stream.
        /// </summary>
        private void OnComponentPlaybackCompleted(object? sender, EventArgs e)
        {
            bool completed;

            lock (SyncRoot)
            {
                ++_endedStreams;

                // Components without a Stream are not counted. Example: three components, two with
                // streams; the second notification makes completed true.
                int components = 0;
                if (PlaybackComponents != null)
                {
                    for (int i = 0; i < PlaybackComponents.Count; i++)
                    {
                        if (PlaybackComponents[i].Stream != null)
                            ++components;
                    }
                }

                // The test is exact equality, so the event fires only on the notification that
                // reaches the count, not on any later extra one.
                completed = _endedStreams == components;
            }

            // The event is raised after releasing SyncRoot, so handlers do not run while other
            // threads are blocked on it.
            if (completed)
                PlaybackCompleted?.Invoke(this, EventArgs.Empty);
        }

        private static Thread CreatePlaybackThread(int inputs)
        {
            // The name reflects the role: with one input this thread reads packets; with several
            // it only handles requests.
            string name = inputs <= 1 ? "FFmpeg stream reader thread" : "FFmpeg control thread";
            // A background thread does not keep the process alive if Stop is never called.
            var thread = new Thread(PlaybackThreadProc) { Name = name, IsBackground = true };
            return thread;
        }

        /// <summary>
        /// Runs under SyncRoot before components start. It applies a pause or rate requested before
        /// opening, because the playback thread has not yet run any Next that would apply them.
        /// </summary>
        private static void Initialize(PlaybackContext playbackContext, PlaybackComponents components, InputContext[] inputContexts)
        {
            if (playbackContext.IsPauseRequested)
            {
                for (int j = 0; j < components.Count; j++)
                {
                    var playbackComponent = components[j];
                    // Components that already reached end of file are left unpaused.
                    if (playbackComponent.Status != PlaybackComponentStatus.ReachedEOF)
                        playbackComponent.IsPaused = true;
                }

                for (int j = 0; j < inputContexts.Length; j++)
                {
                    if (!inputContexts[j].IsPaused)
                        inputContexts[j].Pause();
                }

                // IsPaused is set to match the request, so the first CheckPauseRequest finds
                // nothing to do.
                playbackContext.IsPaused = true;
            }

            // Applies a rate set before opening to every clock and marks it done, so
            // CheckRateChangeRequest won't repeat it.
            if (!playbackContext._rateApplied)
            {
                for (int j = 0; j < components.Count; j++)
                    components[j].Clock.Speed = playbackContext._rate;
                playbackContext._rateApplied = true;
            }
        }

        private InputContext[] CreateInputContexts()
        {
            // One context per factory, in factory order. Index i later matches reader thread i and
            // _canRead[i].
            var inputContexts = new InputContext[InputContextFactories.Count];

            try
            {
                for (int i = 0; i < inputContexts.Length; i++)
                    inputContexts[i] = InputContextFactories[i].Create();
                return inputContexts;
            }
            catch
            {
                // If any factory throws, the array is passed to Utility.Dispose before the
                // exception propagates to CreatePlaybackThreadContext.
                Utility.Dispose(ref inputContexts);
                throw;
            }
        }

        private PlaybackComponents? CreatePlaybackComponents(InputContext[] inputContexts)
        {
            // The context itself is passed to the factory along with the inputs.
            var playbackComponents = PlaybackComponentsFactory.Open(inputContexts, this);

            // Having no components is treated as a failure. The exception is caught in
            // CreatePlaybackThreadContext and faults OpenTask.
            if (playbackComponents == null || playbackComponents.Count == 0)
                throw new InvalidOperationException("No playback components created.");

            lock (SyncRoot)
            {
                // A stop requested while the components were opening ends here with null. The
                // caller then disposes the inputs and cancels OpenTask.
                if (IsStopRequested)
                    return null;

                // Initialize runs under the lock so a pause or rate change made concurrently is
                // not lost between the check and Start.
                Initialize(this, playbackComponents, inputContexts);
            }

            // Components start only after pending pause and rate have been applied.
            playbackComponents.Start();

            return playbackComponents;
        }

        /// <summary>
        /// Runs on the playback thread: inputs, then components, then OpenTask, then the thread
        /// context. Any failure cleans up and returns null, which PlaybackThreadProc turns into
        /// NotifyStopped.
        /// </summary>
        private PlaybackThreadContext? CreatePlaybackThreadContext()
        {
            InputContext[]? inputContexts = null;
            PlaybackComponents? playbackComponents = null;

            try
            {
                inputContexts = CreateInputContexts();

                playbackComponents = CreatePlaybackComponents(inputContexts);
                if (playbackComponents == null)
                {
                    Utility.Dispose(ref inputContexts);
                    TryNotifyOpenCanceled();
                    return null;
                }

                // False means OpenTask was already completed, which here means SignalStop canceled
                // it. Both inputs and components are then disposed.
                if (!TryNotifyOpened(playbackComponents))
                {
                    Utility.Dispose(ref inputContexts);
                    Utility.Dispose(ref playbackComponents);
                    return null;
                }

                // For multiple inputs, creating the context also starts the reader threads.
                return _threadContextFactory.Create(this, inputContexts, playbackComponents);
            }
            catch (Exception e)
            {
                // Errors during cleanup are swallowed so the original exception is the one stored
                // in OpenTask.
                try
                {
                    Utility.Dispose(ref inputContexts);
                    Utility.Dispose(ref playbackComponents);
                }
                catch
                {
                    // DO NOTHING
                }

                TryNotifyOpenFailed(e);

                return null;
            }
        }

        /// <summary>
        /// Body of the playback thread. Start always passes the owning context as the argument.
        /// </summary>
        private static void PlaybackThreadProc(object? arg)
        {
            if (arg is not PlaybackContext playbackContext)
                return;

            // Disposing the thread context joins readers, disposes components and inputs, and
            // calls NotifyStopped.
            using (var playbackThreadContext = playbackContext.CreatePlaybackThreadContext())
            {
                if (playbackThreadContext == null)
                {
                    // No thread context was created, so no Dispose will call NotifyStopped; it is
                    // called here so CloseTask still completes.
                    playbackContext.NotifyStopped();
                    return;
                }

                while (!playbackContext.IsStopRequested && playbackThreadContext.Next()) ;
                // Components are stopped before the using block disposes them.
                playbackThreadContext.PlaybackComponents.Stop();
            }
        }

        private bool TryNotifyOpened(PlaybackComponents playbackComponents)
        {
            // Only the first completion of OpenTask wins. If SignalStop already canceled it,
            // nothing is published.
            if (!_openTaskSource.TrySetResult(playbackComponents))
                return false;

            // Published only after OpenTask succeeded. SignalStop reads it to interrupt the
            // inputs.
            PlaybackComponents = playbackComponents;

            if (PlaybackComponents.Count > 0)
            {
                // One delegate is shared by all components.
                var playbackCompletedHandler = new EventHandler(OnComponentPlaybackCompleted);
                for (int i = 0; i < PlaybackComponents.Count; i++)
                    PlaybackComponents[i].PlaybackCompleted += playbackCompletedHandler;
            }

            // InputOpened is raised on the playback thread, before the first call to Next.
            InputOpened?.Invoke(this, new PlaybackComponentsEventArgs(playbackComponents));

            return true;
        }

        private bool TryNotifyOpenFailed(Exception exception) => _openTaskSource.TrySetException(exception);

        private bool TryNotifyOpenCanceled() => _openTaskSource.TrySetCanceled();

        /// <summary>
        /// Reached either from the thread context's Dispose or directly from PlaybackThreadProc.
        /// The IsStopped guard makes a second call do nothing.
        /// </summary>
        internal void NotifyStopped()
        {
            if (IsStopped)
                return;

            IsStopped = true;

            // The close task carries no value, so null is passed.
            _closeTaskSource.TrySetResult(null!);

            PlaybackStopped?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Called by Next while holding SyncRoot, so pause state changes and the PauseStateChanged
        /// handlers run under the lock.
        /// </summary>
        private void CheckPauseRequest()
        {
            if (IsPauseRequested != IsPaused)
                ProcessPauseRequest();
        }

        private void ProcessPauseRequest()
        {
            bool applied = false;

            var playbackComponents = PlaybackComponents!;
            var inputContexts = playbackComponents.InputContexts;

            // Resume path: only components not at end of file are resumed, and the resume counts
            // as applied only if at least one such component exists. Paused inputs are played
            // again.
            if (!IsPauseRequested)
            {
                for (int j = 0; j < playbackComponents.Count; ++j)
                {
                    var playbackComponent = playbackComponents[j];

                    if (playbackComponent.Status != PlaybackComponentStatus.ReachedEOF)
                    {
                        playbackComponent.IsPaused = IsPauseRequested;
                        applied = true;
                    }
                }

                for (int j = 0; j < inputContexts.Count; ++j)
                {
                    if (inputContexts[j].IsPaused)
                        inputContexts[j].Play();
                }
            }
            else
            {
                // Pause path: every component is paused, including those at end of file, and every
                // playing input is paused. It always counts as applied.
                for (int j = 0; j < playbackComponents.Count; ++j)
                    playbackComponents[j].IsPaused = IsPauseRequested;

                for (int j = 0; j < inputContexts.Count; ++j)
                {
                    if (!inputContexts[j].IsPaused)
                        inputContexts[j].Pause();
                }

                applied = true;
            }

            // A resume with no component left to play is reverted. Example: both streams ended and
            // IsPauseRequested is set to false; applied stays false, IsPauseRequested goes back to
            // true, IsPaused stays true, and no event is raised.
            if (applied)
            {
                IsPaused = IsPauseRequested;
                // PauseStateChanged handlers run on the playback thread while SyncRoot is held.
                PauseStateChanged?.Invoke(this, PauseStateChangedEventArgs.Get(IsPaused));
            }
            else
            {
                IsPauseRequested = IsPaused;
            }
        }

        /// <summary>
        /// Called by Next under SyncRoot; it does nothing until Rate changes.
        /// </summary>
        private void CheckRateChangeRequest()
        {
            if (!_rateApplied)
                ProcessRateChangeRequest();
        }

        private void ProcessRateChangeRequest()
        {
            // Read under SyncRoot, so it matches the value whose change cleared _rateApplied.
            double rate = Rate;

            var playbackComponents = PlaybackComponents!;

            for (int i = 0; i < playbackComponents.Count; i++)
                playbackComponents[i].Clock.Speed = rate;

            _rateApplied = true;
        }

        /// <summary>
        /// Creates the per-thread loop object once the inputs and components are open.
        /// </summary>
        private interface IPlaybackThreadContextFactory
        {
            PlaybackThreadContext Create(PlaybackContext playbackContext, InputContext[] inputContexts, PlaybackComponents playbackComponents);
        }

        private sealed class MultiPlaybackThreadContextFactory : IPlaybackThreadContextFactory
        {
            /// <summary>
            /// Stateless, so one shared instance serves every context.
            /// </summary>
            public static MultiPlaybackThreadContextFactory Instance { get; } = new MultiPlaybackThreadContextFactory();
            public PlaybackThreadContext Create(PlaybackContext playbackContext, InputContext[] inputContexts, PlaybackComponents playbackComponents)
            {
                Verify.Argument.IsNotNull(playbackContext, nameof(playbackContext));
                Verify.Argument.IsNotNull(inputContexts, nameof(inputContexts));
                Verify.Argument.IsNotNull(playbackComponents, nameof(playbackComponents));
                return new MultiPlaybackThreadContext(playbackContext, inputContexts, playbackComponents);
            }
        }

        private sealed class SinglePlaybackThreadContextFactory : IPlaybackThreadContextFactory
        {
            public static SinglePlaybackThreadContextFactory Instance { get; } = new SinglePlaybackThreadContextFactory();
            public PlaybackThreadContext Create(PlaybackContext playbackContext, InputContext[] inputContexts, PlaybackComponents playbackComponents)
            {
                Verify.Argument.IsNotNull(playbackContext, nameof(playbackContext));
                Verify.Argument.IsNotNull(inputContexts, nameof(inputContexts));
                Verify.Argument.IsNotNull(playbackComponents, nameof(playbackComponents));
                return new SinglePlaybackThreadContext(playbackContext, inputContexts, playbackComponents);
            }
        }

        /// <summary>
        /// One reader thread per input keeps reading packets while the playback thread only handles
        /// pause, rate, seek and stop. The shared state parks all readers around each seek.
        /// </summary>
        private sealed class MultiPlaybackThreadContext : PlaybackThreadContext
        {
            private readonly Thread[] _threads;
            private readonly SharedReaderThreadsState _state;

            public MultiPlaybackThreadContext(PlaybackContext playbackContext, InputContext[] inputContexts, PlaybackComponents playbackComponents)
                : base(playbackContext, inputContexts, playbackComponents)
            {
                // Tracks how many readers have parked for the current seek.
                _state = new SharedReaderThreadsState(playbackContext, inputContexts.Length);
                _threads = new Thread[inputContexts.Length];

                // All threads are created before any starts. Thread i reads only input i.
                for (int i = 0; i < _threads.Length; i++)
                    _threads[i] = new Thread(InputContextReaderThreadProc) { Name = "FFmpeg reader thread", IsBackground = true };

                for (int i = 0; i < _threads.Length; i++)
                    _threads[i].Start(new ReaderThreadProcParams(_state, inputContexts[i]));
            }

            /// <summary>
            /// Reader loop. Under the lock it checks for stop, parks while a seek is in progress,
            /// and waits when nothing can be read. It reads outside the lock so other threads are
            /// not blocked during I/O.
            /// </summary>
            private static void InputContextReaderThreadProc(object? arg)
            {
                Debug.Assert(arg != null);
                var parameters = (ReaderThreadProcParams)arg;

                var state = parameters.SharedReaderThreadsState;
                var playbackContext = state.PlaybackContext;
                // TryNotifyOpened set PlaybackComponents before the factory created this context,
                // so it is not null here.
                var playbackComponents = playbackContext.PlaybackComponents!;
                object syncRoot = playbackContext.SyncRoot;

                var inputContext = parameters.InputContext;

                // The last stop generation this thread reported; it keeps NotifyStopped to one
                // call per RequestStop.
                int reportedStopGeneration = 0;

                using (var packet = new Packet())
                {
                    while (true)
                    {
                        // CanRead is evaluated before taking SyncRoot.
                        bool canRead = playbackComponents.CanRead(inputContext);

                        Monitor.Enter(syncRoot);
                        try
                        {
                            if (playbackContext.IsStopRequested)
                                return;

                            // Each reader reports once per stop generation and then waits.
                            // Example: RequestStop makes the generation 1, and a reader with 0
                            // reports and records 1; further wakeups while still stopped don't
                            // count it again.
                            if (!state.ShouldRun)
                            {
                                if (reportedStopGeneration != state.StopGeneration)
                                {
                                    state.NotifyStopped();
                                    reportedStopGeneration = state.StopGeneration;
                                }

                                Monitor.Wait(syncRoot);
                                continue;
                            }

                            if (!canRead)
                            {
                                // At end of file, the reader sleeps until pulsed, for example by a
                                // seek or stop. Otherwise it polls every 10 ms.
                                if (inputContext.IsEOFReached)
                                    Monitor.Wait(syncRoot);
                                else
                                    Monitor.Wait(syncRoot, 10);
                                continue;
                            }
                        }
                        finally
                        {
                            Monitor.Exit(syncRoot);
                        }

                        ReadPacketStatus status;

                        try
                        {
                            // The read happens outside SyncRoot, so the control thread and other
                            // readers keep running during I/O.
                            status = inputContext.ReadPacket(packet, true);
                        }
                        catch
                        {
                            // Any exception from a read stops the whole playback, not just this
                            // input.
                            playbackContext.SignalStop();
                            return;
                        }

                        switch (status)
                        {
                            case ReadPacketStatus.Success:
                                // The packet is reused for every read, so it is unreferenced
                                // before the next one.
                                packet.Unreference();
                                break;
                            case ReadPacketStatus.RecoverableError:
                                Monitor.Enter(syncRoot);
                                try
                                {
                                    if (playbackContext.IsStopRequested)
                                        return;

                                    // After a recoverable error, the reader backs off 10 ms, or
                                    // less if pulsed. Statuses not handled here simply go round
                                    // the loop again.
                                    Monitor.Wait(syncRoot, 10);
                                }
                                finally
                                {
                                    Monitor.Exit(syncRoot);
                                }
                                break;
                        }
                    }
                }
            }

            /// <summary>
            /// Readers are joined before the base Dispose disposes the components and inputs they
            /// use.
            /// </summary>
            protected override void OnPlaybackComponentsDisposed() => Utility.JoinThreads(_threads);

            protected override void Dispose(bool disposing)
            {
                // Signalling stop first wakes readers waiting without a timeout and makes them
                // exit; without it, the join in OnPlaybackComponentsDisposed could wait forever.
                PlaybackContext.SignalStop();
                base.Dispose(disposing);
            }

            /// <summary>
            /// Parks every reader, seeks with no reader touching the inputs, then resumes them. It
            /// returns false only when a stop is requested, which ends the playback loop.
            /// </summary>
            protected override bool ProcessSeekRequest(SeekRequest seekRequest)
            {
                object syncRoot = PlaybackContext.SyncRoot;

                Monitor.Enter(syncRoot);
                try
                {
                    if (PlaybackContext.IsStopRequested)
                        return false;

                    _state.RequestStop();

                    // WaitStop returns false if a stop is requested while waiting for readers to
                    // park.
                    if (!_state.WaitStop())
                        return false;
                }
                finally
                {
                    Monitor.Exit(syncRoot);
                }

                // The seek runs without SyncRoot, so pause, rate and stop requests can still be
                // posted meanwhile.
                var result = PlaybackComponents.TrySeek(seekRequest);

                Monitor.Enter(syncRoot);
                try
                {
                    if (PlaybackContext.IsStopRequested)
                        return false;

                    PlaybackComponents.AfterSeek(seekRequest, result);

                    // On success, waiters are woken; on failure, the request is canceled. Readers
                    // resume either way.
                    if (result)
                        Monitor.PulseAll(syncRoot);
                    else
                        seekRequest.TryNotifyCanceled();

                    _state.Resume();
                }
                finally
                {
                    Monitor.Exit(syncRoot);
                }

                return true;
            }

            /// <summary>
            /// Applies pause and rate, takes a pending seek, or otherwise sleeps until pulsed.
            /// Every request type pulses SyncRoot, and so do readers reporting a park.
            /// </summary>
            public override bool Next()
            {
                object syncRoot = PlaybackContext.SyncRoot;

                SeekRequest? seekRequest;

                Monitor.Enter(syncRoot);
                try
                {
                    if (PlaybackContext.IsStopRequested)
                        return false;

                    PlaybackContext.CheckPauseRequest();
                    PlaybackContext.CheckRateChangeRequest();

                    seekRequest = PlaybackContext.SeekRequest.TryActivate();
                    if (seekRequest != null)
                        PlaybackComponents.BeforeSeek(seekRequest);
                    else
                        Monitor.Wait(syncRoot);
                }
                finally
                {
                    Monitor.Exit(syncRoot);
                }

                // With no seek, true keeps the loop going.
                return seekRequest == null || ProcessSeekRequest(seekRequest);
            }

            /// <summary>
            /// All members run with SyncRoot held by the caller; Monitor.PulseAll and Monitor.Wait
            /// require it.
            /// </summary>
            private sealed class SharedReaderThreadsState
            {
                private int _stoppedThreads;

                public SharedReaderThreadsState(PlaybackContext playbackContext, int threadsCount)
                {
                    PlaybackContext = playbackContext;
                    ThreadsCount = threadsCount;
                }

                public bool ShouldRun { get; private set; } = true;

                public int StopGeneration { get; private set; }

                public PlaybackContext PlaybackContext { get; }

                private int ThreadsCount { get; }

                public void RequestStop()
                {
                    ShouldRun = false;
                    // A new generation lets each reader report again for this stop, even if it
                    // reported for an earlier seek.
                    StopGeneration++;
                    // The count restarts for this seek.
                    _stoppedThreads = 0;
                    Monitor.PulseAll(PlaybackContext.SyncRoot);
                }

                public void NotifyStopped()
                {
                    _stoppedThreads++;
                    // The last reader to park wakes WaitStop.
                    if (_stoppedThreads >= ThreadsCount)
                        Monitor.PulseAll(PlaybackContext.SyncRoot);
                }

                public bool WaitStop()
				{
                    // The count is rechecked after every wakeup because SyncRoot is also pulsed
                    // for other reasons.
                    while (_stoppedThreads < ThreadsCount)
                    {
                        Monitor.Wait(PlaybackContext.SyncRoot);
                        if (PlaybackContext.IsStopRequested)
                            return false;
                    }

                    return true;
                }

                public void Resume()
                {
                    ShouldRun = true;
                    Monitor.PulseAll(PlaybackContext.SyncRoot);
                }
            }

            /// <summary>
            /// Bundles the shared state and this thread's input, since a thread start takes a
            /// single argument.
            /// </summary>
            private sealed class ReaderThreadProcParams
            {
                public ReaderThreadProcParams(
                    SharedReaderThreadsState sharedReaderThreadsState,
                    InputContext inputContext)
                {
                    SharedReaderThreadsState = sharedReaderThreadsState;
                    InputContext = inputContext;
                }

                public SharedReaderThreadsState SharedReaderThreadsState { get; }

                public InputContext InputContext { get; }
            }
        }

        /// <summary>
        /// Reads every input on the playback thread itself, between request checks in Next.
        /// </summary>
        private sealed class SinglePlaybackThreadContext : PlaybackThreadContext
        {
            /// <summary>
            /// Which inputs were readable at the last CheckCanRead, indexed like InputContexts.
            /// </summary>
            private readonly bool[] _canRead;
            /// <summary>
            /// One packet is shared for all inputs and unreferenced after each successful read.
            /// </summary>
            private readonly Packet _packet;

            public SinglePlaybackThreadContext(PlaybackContext playbackContext, InputContext[] inputContexts, PlaybackComponents playbackComponents)
                : base(playbackContext, inputContexts, playbackComponents)
            {
                _canRead = new bool[inputContexts.Length];
                _packet = new Packet();
            }

            protected override void Dispose(bool disposing)
            {
                _packet.Dispose();
                base.Dispose(disposing);
            }

            /// <summary>
            /// Refreshes _canRead and reports whether any input is readable. Example: A not
            /// readable and B readable gives _canRead [false, true] and true, so only B is read.
            /// </summary>
            private bool CheckCanRead()
            {
                bool result = false;

                for (int i = 0; i < InputContexts.Length; i++)
                {
                    bool canRead = PlaybackComponents.CanRead(InputContexts[i]);
                    _canRead[i] = canRead;
                    result |= canRead;
                }

                return result;
            }

            protected override bool ProcessSeekRequest(SeekRequest seekRequest)
            {
                // No other thread reads these inputs, so the seek runs directly without parking
                // anything.
                bool result = PlaybackComponents.TrySeek(seekRequest);

                object syncRoot = PlaybackContext.SyncRoot;

                Monitor.Enter(syncRoot);
                try
                {
                    if (PlaybackContext.IsStopRequested)
                        return false;

                    PlaybackComponents.AfterSeek(seekRequest, result);

                    if (result)
                        Monitor.PulseAll(syncRoot);
                    else
                        seekRequest.TryNotifyCanceled();
                }
                finally
                {
                    Monitor.Exit(syncRoot);
                }

                return true;
            }

            /// <summary>
            /// Reads at most one packet from each readable input, in order. Aborted or a stop
            /// during back-off returns false and ends the loop.
            /// </summary>
            private bool ReadPackets()
            {
                object syncRoot = PlaybackContext.SyncRoot;

                for (int i = 0; i < InputContexts.Length; i++)
                {
                    if (_canRead[i])
                    {
                        switch (InputContexts[i].ReadPacket(_packet, true))
                        {
                            case ReadPacketStatus.Success:
                                _packet.Unreference();
                                break;
                            case ReadPacketStatus.Aborted:
                                return false;
                            case ReadPacketStatus.RecoverableError:
                                Monitor.Enter(syncRoot);
                                try
                                {
                                    if (PlaybackContext.IsStopRequested)
                                        return false;

                                    Monitor.Wait(syncRoot, 10);
                                }
                                finally
                                {
                                    Monitor.Exit(syncRoot);
                                }
                                break;
                        }
                    }
                }

                return true;
            }

            public override bool Next()
            {
                // Readability is computed before taking SyncRoot.
                bool canRead = CheckCanRead();

                object syncRoot = PlaybackContext.SyncRoot;

                SeekRequest? seekRequest;

                Monitor.Enter(syncRoot);
                try
                {
                    if (PlaybackContext.IsStopRequested)
                        return false;

                    PlaybackContext.CheckPauseRequest();
                    PlaybackContext.CheckRateChangeRequest();

                    seekRequest = PlaybackContext.SeekRequest.TryActivate();
                    if (seekRequest != null)
                    {
                        PlaybackComponents.BeforeSeek(seekRequest);
                    }
                    else
                    {
                        // With nothing readable and no seek, it waits up to 10 ms or until pulsed
                        // instead of spinning.
                        if (!canRead)
                            Monitor.Wait(syncRoot, 10);
                    }
                }
                finally
                {
                    Monitor.Exit(syncRoot);
                }

                // A pending seek takes the whole iteration; no packets are read in it.
                if (seekRequest != null)
                    return ProcessSeekRequest(seekRequest);

                if (canRead)
                {
                    try
                    {
                        return ReadPackets();
                    }
                    catch
                    {
                        return false;
                    }
                }

                return true;
            }
        }

        /// <summary>
        /// Holds the open inputs and components for the playback loop and owns their disposal;
        /// subclasses supply Next and the seek handling.
        /// </summary>
        private abstract class PlaybackThreadContext : DisposableBase
        {
            public PlaybackThreadContext(PlaybackContext playbackContext, InputContext[] inputContexts, PlaybackComponents playbackComponents)
            {
                Verify.Argument.IsNotNull(playbackContext, nameof(playbackContext));
                Verify.Argument.IsNotNull(inputContexts, nameof(inputContexts));
                Verify.Argument.IsNotNull(playbackComponents, nameof(playbackComponents));
                PlaybackContext = playbackContext;
                InputContexts = inputContexts;
                PlaybackComponents = playbackComponents;
            }

            public PlaybackContext PlaybackContext { get; }

            public InputContext[] InputContexts { get; }

            public PlaybackComponents PlaybackComponents { get; }

            public abstract bool Next();

            /// <summary>
            /// Runs first in Dispose, before components and inputs are released.
            /// </summary>
            protected virtual void OnPlaybackComponentsDisposed() { }

            /// <summary>
            /// The derived cleanup (joining reader threads) runs first, then components are disposed,
            /// then inputs, then NotifyStopped, so neither components nor inputs are disposed while a
            /// reader may still use them.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                OnPlaybackComponentsDisposed();
                PlaybackComponents.Dispose();
                foreach (var inputContext in InputContexts)
                    inputContext?.Dispose();

                PlaybackContext.NotifyStopped();
            }

            protected abstract bool ProcessSeekRequest(SeekRequest seekRequest);
        }
    }
}
