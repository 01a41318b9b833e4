using System.Threading;

namespace Dalledor.Video;

/// <summary>
///   Implements an <see cref="ImageSourceState"/> manager.
/// </summary>
internal sealed class ImageSourceStateManager
{
    /// <summary>
    ///   The current state.
    /// </summary>
    private ImageSourceState _state;

    /// <summary>
    ///   Initializes a new instance of the <see cref="ImageSourceStateManager"/> class.
    /// </summary>
    public ImageSourceStateManager()
    {
        _state = ImageSourceState.NotConfigured;
    }

    /// <summary>
    ///   Raised when <see cref="State"/> changes.
    /// </summary>
    public event EventHandler? StateChanged;

    /// <summary>
    ///   The object to synchronize access to the current state object.
    /// </summary>
    public object SyncRoot { get; } = new();

    /// <summary>
    ///   Gets or sets the current state of the <see cref="ImageSourceStateManager"/>.
    /// </summary>
    public ImageSourceState State
    {
        get => _state;
        set
        {
            // Reference comparison means setting an equal but distinct instance still counts as a
            // change and raises StateChanged.
            if (!ReferenceEquals(_state, value))
            {
                // This setter neither takes SyncRoot nor waits for a lock, so it can change the
                // state while a StateLock is held.
                _state = value;
                OnStateChanged(EventArgs.Empty);
            }
        }
    }

    /// <summary>
    ///   Returns a disposable object used to prevent state changes until the object is disposed.
    /// </summary>
    /// <returns>An <see cref="IDisposable"/> object.</returns>
    public IDisposable Lock()
    {
        return new StateLock(this);
    }

    /// <summary>
    ///   Updates <see cref="State"/> value to <paramref name="to"/>, if current state matches <paramref name="from"/>.
    /// </summary>
    /// <param name="from">
    ///   The value to test the current state against.
    /// </param>
    /// <param name="to">
    ///   The value to be set if the current state value matches <paramref name="from"/> value.
    /// </param>
    /// <returns>
    ///   <see langword="true"/> whether the state was updated; <see langword="false"/> otherwise.
    /// </returns>
    public bool TryUpdate(ImageSourceState from, ImageSourceState to)
    {
        bool hasUpdated = false;

        // TryUpdate is a compare-and-set under SyncRoot; it waits while a StateLock is held, so a
        // locked state cannot move under its owner.
        Monitor.Enter(SyncRoot);
        try
        {
            while (IsLocked)
            {
                // Wait releases SyncRoot while blocked and takes it back before the loop tests
                // IsLocked again.
                Monitor.Wait(SyncRoot);
            }

            // The match is by reference, so from must be the very instance that is stored, usually
            // one of the shared static states.
            if (ReferenceEquals(_state, from))
            {
                _state = to;
                hasUpdated = true;
            }
        }
        finally
        {
            Monitor.Exit(SyncRoot);
        }

        // StateChanged is raised after the monitor is released, so handlers may call back into the
        // manager without deadlocking, though they may see a later state.
        if (hasUpdated)
        {
            OnStateChanged(EventArgs.Empty);
            return true;
        }

        return false;
    }

    /// <summary>
    ///   Updates <see cref="State"/> value to <paramref name="to"/>, if current state matches <paramref name="from"/> and outputs
    ///   the <see cref="ImageSourceState"/> value before the assignment.
    /// </summary>
    /// <param name="from">
    ///   The value to test the current state against.
    /// </param>
    /// <param name="to">
    ///   The value to be set if the current state value matches <paramref name="from"/> value.
    /// </param>
    /// <param name="current">
    ///   The state value before assignment.
    /// </param>
    /// <returns>
    ///   <see langword="true"/> whether the state was updated; <see langword="false"/> otherwise.
    /// </returns>
    public bool TryUpdate(ImageSourceState from, ImageSourceState to, out ImageSourceState current)
    {
        bool hasUpdated = false;

        Monitor.Enter(SyncRoot);
        try
        {
            while (IsLocked)
            {
                Monitor.Wait(SyncRoot);
            }

            // current is read under the lock, so on failure it reports the state that blocked the
            // update.
            current = _state;
            if (ReferenceEquals(current, from))
            {
                _state = to;
                hasUpdated = true;
            }
        }
        finally
        {
            Monitor.Exit(SyncRoot);
        }

        if (hasUpdated)
        {
            OnStateChanged(EventArgs.Empty);
            return true;
        }

        return false;
    }

    /// <summary>
    ///   A value indicating whether the object is locked.
    /// </summary>
    public bool IsLocked { get; private set; }

    /// <summary>
    ///   Raises the event <see cref="StateChanged"/>.
    /// </summary>
    private void OnStateChanged(EventArgs e)
    {
        // Handlers run on the thread that made the change.
        StateChanged?.Invoke(this, e);
    }

    /// <summary>
    ///   Implements a state lock.
    /// </summary>
    private sealed class StateLock : IDisposable
    {
        /// <summary>
        ///   The state manager.
        /// </summary>
        private readonly ImageSourceStateManager _stateManager;

        /// <summary>
        ///   A value indicating whether the object is disposed.
        /// </summary>
        private bool _isDisposed;

        /// <summary>
        ///   Initializes a new instance of the <see cref="StateLock"/> class.
        /// </summary>
        public StateLock(ImageSourceStateManager stateManager)
        {
            _stateManager = stateManager;

            // Taking the lock blocks until any other StateLock is disposed; it is not reentrant,
            // so one thread taking it twice deadlocks.
            Monitor.Enter(stateManager.SyncRoot);

            try
            {
                while (_stateManager.IsLocked)
                {
                    Monitor.Wait(_stateManager.SyncRoot);
                }

                // Only the flag is set here and the monitor is then released; TryUpdate callers
                // check the flag and wait.
                _stateManager.IsLocked = true;
            }
            finally
            {
                Monitor.Exit(_stateManager.SyncRoot);
            }
        }

        /// <summary>
        ///   Releases the lock.
        /// </summary>
        public void Dispose()
        {
            if (!_isDisposed)
            {
                Monitor.Enter(_stateManager.SyncRoot);
                try
                {
                    // This second check under the monitor makes sure concurrent Dispose calls
                    // release the lock only once.
                    if (!_isDisposed)
                    {
                        _stateManager.IsLocked = false;
                        _isDisposed = true;
                        // PulseAll wakes every waiter. Both lock takers and TryUpdate callers wait
                        // on this monitor, and each rechecks IsLocked before going on.
                        Monitor.PulseAll(_stateManager.SyncRoot);
                    }
                }
                finally
                {
                    Monitor.Exit(_stateManager.SyncRoot);
                }
            }
        }
    }
}
