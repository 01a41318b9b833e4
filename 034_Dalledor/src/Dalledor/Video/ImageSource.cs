/*
 * Base class for video image sources that runs a start/stop state machine. It owns an image data
 * allocator reference, a subscription set built on that allocator, and a service registry.
 * ChangeStateAsync and RestartIfRunningAsync choose a transition under the state manager's
 * SyncRoot, after first waiting out any LockState holder. They record a StateChangeContext as the
 * current change and then run the derived StartAsync or StopAsync outside the lock. When that call
 * ends, the worker retakes the lock and settles Opening or Closing into a final state if nothing
 * else moved it meanwhile, then completes the context task that callers await. Dispose cancels any
 * pending change and moves through Disposing to Disposed.
 */
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Video.Services;
using System;
using System.Threading;
using System.Threading.Tasks;


namespace Dalledor.Video
{
    public abstract class ImageSource : IImageSource
    {
        /// <summary>
        /// Built from the caller's reference when it has a value, otherwise around a newly created
        /// allocator; it is released only by Dispose(true).
        /// </summary>
        private readonly Reference<IImageDataAllocator> _imageDataAllocatorReference;
        /// <summary>
        /// Its SyncRoot guards both the state and _currentStateChange, and its IsLocked flag makes
        /// every state-changing path here wait with Monitor.Wait until a LockState holder releases
        /// it.
        /// </summary>
        private readonly ImageSourceStateManager _stateManager;
        /// <summary>
        /// Transition in flight, or null. A caller asking for the same target gets its Task, and a
        /// change toward the other target cancels it (when it has a token) and replaces it.
        /// </summary>
        private StateChangeContext _currentStateChange;


        public abstract ImageSourceDescription Description
        {
            get;
        }

        protected readonly ImageSourceSubscriptions _subscriptions;
        protected readonly ImageSourceServices _services;

        public event EventHandler StateChanged;

        /// <summary>
        /// Raised for every state manager change, because the constructor forwards the manager's
        /// event here.
        /// </summary>
        protected virtual void OnStateChanged(EventArgs e)
        {
            StateChanged?.Invoke(this, e);
        }


        /// <summary>
        /// Publishes this object under IImageSource and IReadOnlyImageSource, the subscriptions
        /// under IImageSourceImages, and the registry itself under IImageSourceServices, so
        /// subscribers can reach all of them through Services.
        /// </summary>
        public ImageSource(IReadOnlyReference<IImageDataAllocator> imageDataAllocatorReference = null)
        {
            _imageDataAllocatorReference = imageDataAllocatorReference != null && imageDataAllocatorReference.HasValue ? Reference.Copy(imageDataAllocatorReference) : Reference.Create<IImageDataAllocator>(ImageDataAllocator.CreateValueSource());
            _subscriptions = new ImageSourceSubscriptions(_imageDataAllocatorReference.Value);
            _services = new ImageSourceServices();
            _stateManager = new ImageSourceStateManager();

            // Forwarding means changes made through the State setter by derived classes, not only
            // those made by the transition methods, reach StateChanged listeners.
            _stateManager.StateChanged += (_, e) => OnStateChanged(e);

            _services.PublishService<IImageSource>(this);
            _services.PublishService<IReadOnlyImageSource>(this);
            _services.PublishService<IImageSourceImages>(_subscriptions);
            _services.PublishService<IImageSourceServices>(_services);
        }

        /// <summary>
        /// The finalizer passes false, so the allocator reference is left alone there and is only
        /// released through Dispose().
        /// </summary>
        ~ImageSource()
        {
            Dispose(false);
        }


        protected IReadOnlyReference<IImageDataAllocator> ImageDataAllocatorReference => _imageDataAllocatorReference;



        public ImageSourceState State
        {
            get
            {
                return _stateManager.State;
            }
            // Writes straight to the manager with no check of the current state; UpdateState and
            // TryUpdateState compare against an expected state first.
            protected set
            {
                _stateManager.State = value;
            }
        }

        public IImageSourceImages Images => _subscriptions;

        public IImageSourceServices Services => _services;


        #region State change methods

        /// <summary>
        /// Exceptions from StartAsync are caught and stored, so they fault the context's task
        /// instead of escaping this async void method. The state becomes Running on success or
        /// Closed on failure only while it is still Opening. If a close or restart moved it to
        /// Closing in the meantime, that transition decides the final state: for example, Close
        /// during start leaves Closing here, and the stop worker later sets Closed.
        /// </summary>
        private async void ChangeStateToRunningAsync(StateChangeContext context)
        {
            Exception exception = null;
            try
            {
                await StartAsync(context.CancellationToken).ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            finally
            {
                lock (_stateManager.SyncRoot)
                {
                    while (_stateManager.IsLocked)
                    {
                        Monitor.Wait(_stateManager.SyncRoot);
                    }
                    // A newer change may already have replaced this one; clearing only our own
                    // context keeps the newer one visible to later callers.
                    if (_currentStateChange == context)
                    {
                        _currentStateChange = null;
                    }
                    if (_stateManager.State.Type == ImageSourceStateType.Opening)
                    {
                        _stateManager.State = (exception != null) ? ImageSourceState.Closed : ImageSourceState.Running;
                    }
                }
                // The task is completed outside the lock; its RunContinuationsAsynchronously
                // option keeps awaiting code from running inline on this thread.
                if (exception != null)
                {
                    context.TryFail(exception);
                }
                else
                {
                    context.TryComplete();
                }
                // Releases the cancellation source that opening contexts create.
                context.Dispose();
            }
        }

        /// <summary>
        /// Mirrors the start worker for StopAsync. A Closing state becomes Closed even when
        /// StopAsync throws, but the task is faulted with that exception; any other state is left
        /// as it is.
        /// </summary>
        private async void ChangeStateToClosedAsync(StateChangeContext context)
        {
            Exception exception = null;
            try
            {
                await StopAsync().ConfigureAwait(continueOnCapturedContext: false);
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            finally
            {
                lock (_stateManager.SyncRoot)
                {
                    while (_stateManager.IsLocked)
                    {
                        Monitor.Wait(_stateManager.SyncRoot);
                    }
                    if (_currentStateChange == context)
                    {
                        _currentStateChange = null;
                    }
                    if (_stateManager.State.Type == ImageSourceStateType.Closing)
                    {
                        _stateManager.State = ImageSourceState.Closed;
                    }
                }
                if (exception != null)
                {
                    context.TryFail(exception);
                }
                else
                {
                    context.TryComplete();
                }
            }
        }

        /// <summary>
        /// Couples an optional cancellation token with a completion task. The Try methods return
        /// false once the task is settled, so the first outcome wins.
        /// </summary>
        private sealed class StateChangeContext : IDisposable
        {
            private readonly CancellationTokenSource _cancellationTokenSource;
            private readonly TaskCompletionSource _taskCompletionSource;

            public StateChangeContext(bool canCancel)
            {
                // Closing contexts pass false, giving CancellationToken.None and a Cancel that
                // does nothing.
                _cancellationTokenSource = (canCancel ? new CancellationTokenSource() : null);
                _taskCompletionSource = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
            }

            public void Dispose()
            {
                _cancellationTokenSource?.Dispose();
            }

            public Task Task => _taskCompletionSource.Task;

            public CancellationToken CancellationToken => _cancellationTokenSource?.Token ?? CancellationToken.None;

            public void Cancel()
            {
                _cancellationTokenSource?.Cancel();
            }

            public bool TryComplete()
            {
                return _taskCompletionSource.TrySetResult();
            }

            public bool TryFail(Exception exception)
            {
                return _taskCompletionSource.TrySetException(exception);
            }

            public bool TryCancel()
            {
                return _taskCompletionSource.TrySetCanceled();
            }
        }

        /// <summary>
        /// The token is cancelled when a close, restart or Dispose supersedes the opening.
        /// </summary>
        protected abstract Task StartAsync(CancellationToken cancellationToken);

        protected abstract Task StopAsync();

        /// <summary>
        /// Compare-and-set through the state manager: it moves to `to` only if the state is `from`,
        /// and otherwise throws with the current state's description.
        /// </summary>
        protected void UpdateState(ImageSourceState from, ImageSourceState to)
        {
            Verify.Argument.IsNotNull(from, nameof(from));
            Verify.Argument.IsNotNull(to, nameof(to));

            if (!_stateManager.TryUpdate(from, to, out ImageSourceState current))
            {
                throw new InvalidOperationException($"Invalid source state: {current.Description}");
            }
        }

        protected bool TryUpdateState(ImageSourceState from, ImageSourceState to)
        {
            Verify.Argument.IsNotNull(from, nameof(from));
            Verify.Argument.IsNotNull(to, nameof(to));

            return _stateManager.TryUpdate(from, to);
        }

        /// <summary>
        /// While the returned object is held, every state-changing method in this class blocks in
        /// Monitor.Wait. Derived classes can therefore read and update state as a unit.
        /// </summary>
        protected IDisposable LockState()
        {
            return _stateManager.Lock();
        }

        protected bool TryUpdateState(ImageSourceState from, ImageSourceState to, out ImageSourceState current)
        {
            Verify.Argument.IsNotNull(from, nameof(from));
            Verify.Argument.IsNotNull(to, nameof(to));

            return _stateManager.TryUpdate(from, to, out current);
        }

        /// <summary>
        /// Runs a stop phase and then a start phase, awaiting each, for example Running → Closing →
        /// Closed → Opening → Running. It does nothing when the source is not running
        /// (NotConfigured, Closed, Disposing, Disposed) or is already closing.
        /// </summary>
        protected async Task RestartIfRunningAsync()
        {
            StateChangeContext context;

            lock (_stateManager.SyncRoot)
            {
                while (_stateManager.IsLocked)
                {
                    Monitor.Wait(_stateManager.SyncRoot);
                }

                switch (_stateManager.State.Type)
                {
                    case ImageSourceStateType.NotConfigured:
                    case ImageSourceStateType.Closed:
                    case ImageSourceStateType.Disposing:
                    case ImageSourceStateType.Disposed:
                        return;

                    case ImageSourceStateType.Opening:
                        // The pending open is cancelled through its token and replaced by a stop;
                        // that start worker then finds Closing and leaves the state to this
                        // restart.
                        _currentStateChange?.Cancel();
                        _currentStateChange = context = new StateChangeContext(canCancel: false);
                        _stateManager.State = ImageSourceState.Closing;
                        break;

                    case ImageSourceStateType.Running:
                    case ImageSourceStateType.NoSignal:
                        // The state is set to Closing here, so the stop phase leaves the source
                        // Closed when it finishes.
                        _currentStateChange = context = new StateChangeContext(canCancel: false);
                        _stateManager.State = ImageSourceState.Closing;
                        break;

                    case ImageSourceStateType.Closing:
                        return;

                    default:
                        throw new InvalidOperationException("Unknown current image source state.");
                }
            }

            ChangeStateToClosedAsync(context);
            // A faulted StopAsync makes this await throw, so the start phase is skipped.
            await context.Task.ConfigureAwait(continueOnCapturedContext: false);

            lock (_stateManager.SyncRoot)
            {
                while (_stateManager.IsLocked)
                {
                    Monitor.Wait(_stateManager.SyncRoot);
                }

                // Another caller may have opened, closed or disposed the source while the stop
                // ran; only Closed or Closing leads on to a start.
                switch (_stateManager.State.Type)
                {
                    case ImageSourceStateType.NotConfigured:
                    case ImageSourceStateType.Opening:
                    case ImageSourceStateType.Running:
                    case ImageSourceStateType.NoSignal:
                    case ImageSourceStateType.Disposing:
                    case ImageSourceStateType.Disposed:
                        return;

                    case ImageSourceStateType.Closed:
                    // Closing is accepted as well; Closed is what it normally finds.
                    case ImageSourceStateType.Closing:
                        _currentStateChange = context = new StateChangeContext(canCancel: true);
                        _stateManager.State = ImageSourceState.Opening;
                        break;

                    default:
                        throw new InvalidOperationException("Unknown current image source state.");
                }
            }

            ChangeStateToRunningAsync(context);

            // Faults if StartAsync throws, so the restart's caller sees that exception.
            await context.Task.ConfigureAwait(continueOnCapturedContext: false);
        }

        /// <summary>
        /// Returns a task that finishes when the target state is reached or the transition fails. A
        /// second request for a target already in progress shares the current change's task instead
        /// of starting another worker.
        /// </summary>
        public Task ChangeStateAsync(ImageSourceTargetState targetState)
        {
            Verify.State.IsNotDisposed(this, IsDisposed);

            switch (targetState)
            {
                case ImageSourceTargetState.Running:
                    {
                        StateChangeContext context;

                        lock (_stateManager.SyncRoot)
                        {
                            while (_stateManager.IsLocked)
                            {
                                Monitor.Wait(_stateManager.SyncRoot);
                            }

                            switch (_stateManager.State.Type)
                            {
                                case ImageSourceStateType.NotConfigured:
                                    throw new InvalidOperationException("Image source is not configured.");

                                case ImageSourceStateType.Running:
                                case ImageSourceStateType.NoSignal:
                                    return Task.CompletedTask;

                                // Opening without a recorded change, for example set by a derived
                                // class through State, starts a worker without setting the state
                                // again.
                                case ImageSourceStateType.Opening:
                                    if (_currentStateChange != null)
                                    {
                                        return _currentStateChange.Task;
                                    }
                                    _currentStateChange = context = new StateChangeContext(canCancel: true);
                                    break;

                                case ImageSourceStateType.Closed:
                                // A running stop is not cancelled because its context has no
                                // token; the stop worker finds Opening when it finishes and leaves
                                // the state alone.
                                case ImageSourceStateType.Closing:
                                    _currentStateChange = context = new StateChangeContext(canCancel: true);
                                    _stateManager.State = ImageSourceState.Opening;
                                    break;

                                case ImageSourceStateType.Disposing:
                                case ImageSourceStateType.Disposed:
                                    throw new ObjectDisposedException(GetType().Name);

                                default:
                                    throw new InvalidOperationException("Unknown current image source state.");
                            }
                        }

                        ChangeStateToRunningAsync(context);

                        return context.Task;
                    }

                case ImageSourceTargetState.Closed:
                    {
                        StateChangeContext context;

                        lock (_stateManager.SyncRoot)
                        {
                            while (_stateManager.IsLocked)
                            {
                                Monitor.Wait(_stateManager.SyncRoot);
                            }

                            switch (_stateManager.State.Type)
                            {
                                case ImageSourceStateType.NotConfigured:
                                case ImageSourceStateType.Closed:
                                    return Task.CompletedTask;

                                case ImageSourceStateType.Disposing:
                                case ImageSourceStateType.Disposed:
                                    throw new ObjectDisposedException(GetType().Name);

                                case ImageSourceStateType.Opening:
                                case ImageSourceStateType.Running:
                                case ImageSourceStateType.NoSignal:
                                    // Any pending open is cancelled so StartAsync can stop early.
                                    _currentStateChange?.Cancel();
                                    _currentStateChange = context = new StateChangeContext(canCancel: false);
                                    _stateManager.State = ImageSourceState.Closing;
                                    break;

                                case ImageSourceStateType.Closing:
                                    if (_currentStateChange != null)
                                    {
                                        return _currentStateChange.Task;
                                    }
                                    _currentStateChange = context = new StateChangeContext(canCancel: false);
                                    break;

                                default:
                                    throw new InvalidOperationException("Unknown current image source state.");
                            }
                        }

                        ChangeStateToClosedAsync(context);

                        return context.Task;
                    }

                default:
                    throw new ArgumentException("Unknown target state.", nameof(targetState));
            }
        }

        #endregion

        public override string ToString()
        {
            return Description.DisplayName.ToString();
        }


        #region Disposing

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                _imageDataAllocatorReference.Dispose();
            }
        }

        public bool IsDisposed
        {
            get;
            private set;
        }

        /// <summary>
        /// The state becomes Disposing under the lock and the pending change is cancelled;
        /// Dispose(true) then runs outside the lock, and finally the state becomes Disposed. A
        /// second caller that finds Disposing or Disposed returns, so Dispose(true) runs once. A
        /// worker still running later completes its context but leaves the state, since it is no
        /// longer Opening or Closing.
        /// </summary>
        public void Dispose()
        {
            if (!IsDisposed)
            {
                lock (_stateManager.SyncRoot)
                {
                    while (_stateManager.IsLocked)
                    {
                        Monitor.Wait(_stateManager.SyncRoot);
                    }

                    if (_stateManager.State == ImageSourceState.Disposing || _stateManager.State == ImageSourceState.Disposed)
                    {
                        return;
                    }

                    _stateManager.State = ImageSourceState.Disposing;
                    if (_currentStateChange != null)
                    {
                        _currentStateChange.Cancel();
                        // Clearing it means a late worker has nothing of its own to clear.
                        _currentStateChange = null;
                    }
                }

                Dispose(true);

                GC.SuppressFinalize(this);

                lock (_stateManager.SyncRoot)
                {
                    while (_stateManager.IsLocked)
                    {
                        Monitor.Wait(_stateManager.SyncRoot);
                    }

                    _stateManager.State = ImageSourceState.Disposed;
                }

                // Set only after Disposed, so ChangeStateAsync's IsNotDisposed check fails only
                // from here on; during Disposing its switch throws ObjectDisposedException
                // instead.
                IsDisposed = true;
            }
        }
        #endregion
    }
}
