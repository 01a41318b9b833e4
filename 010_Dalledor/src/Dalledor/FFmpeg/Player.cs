using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Geeft toegang tot de functionaliteit voor het op eenvoudige wijze afspelen van mediastreams.
    /// </summary>
    /// <seealso cref="System.IDisposable" />
    public class Player : IDisposable
    {
        /// <summary>
        /// Supplied once at construction and handed to every playback context this player creates.
        /// </summary>
        private readonly IPlaybackComponentsFactory _playbackComponentsFactory;
        /// <summary>
        /// Starts completed so CloseAsync has a finished task to return when nothing was ever
        /// opened.
        /// </summary>
        private Task _closeTask = Task.CompletedTask;
        /// <summary>
        /// Swapped only through Interlocked.Exchange, so at most one caller takes ownership of a
        /// context and stops it.
        /// </summary>
        private PlaybackContext _playbackContext;
        /// <summary>
        /// Kept on the player so a rate set before any input is opened is applied to each new
        /// context.
        /// </summary>
        private double _playbackRate = 1d;
        /// <summary>
        /// The four handlers are cached delegates so unsubscribing removes exactly the instances
        /// that were added; a fresh method-group conversion would be a different delegate instance.
        /// </summary>
        private readonly EventHandler _ehOnPlaybackCompleted;
        private readonly EventHandler _ehOnPlaybackStopped;
        private readonly EventHandler<PlaybackComponentsEventArgs> _ehOnInputOpened;
        private readonly EventHandler<PauseStateChangedEventArgs> _ehOnPauseStateChanged;

        /// <summary>
        /// Gebeurtenis die optreedt wanneer een invoerondersteunende media wordt geopend.
        /// </summary>
        public event EventHandler<PlaybackComponentsEventArgs> InputOpened;

        /// <summary>
        /// Gebeurtenis die optreedt wanneer een invoerondersteunende media wordt gesloten.
        /// </summary>
        public event EventHandler InputClosed;

        /// <summary>
        /// Gebeurtenis die optreedt wanneer de pauzestatus wordt gewijzigd.
        /// </summary>
        public event EventHandler<PauseStateChangedEventArgs> PauseStateChanged;

        /// <summary>
        /// Gebeurtenis die optreedt wanneer de mediaweergave het einde van de stream heeft bereikt.
        /// </summary>
        public event EventHandler<PlaybackCompletedEventArgs> PlaybackCompleted;

        /// <summary>
        /// Activeert het <see cref="InputOpened"/> evenement.
        /// </summary> 
        /// <param name="eargs">De event-data.</param>
        protected virtual void OnInputOpened(PlaybackComponentsEventArgs eargs)
        {
            InputOpened?.Invoke(this, eargs);
        }

        /// <summary>
        /// Activeert het <see cref="InputClosed"/> evenement.
        /// </summary>
        /// <param name="eargs">De event-data.</param>
        protected virtual void OnInputClosed(EventArgs eargs)
        {
            InputClosed?.Invoke(this, eargs);
        }

        /// <summary>
        /// Activeert het <see cref="PauseStateChanged"/> evenement.
        /// </summary>
        /// <param name="eargs">De event-data.</param>
        protected virtual void OnPauseStateChanged(PauseStateChangedEventArgs eargs)
        {
            PauseStateChanged?.Invoke(this, eargs);
        }

        /// <summary>
        /// Activeert het <see cref="PlaybackCompleted"/> evenement.
        /// </summary>
        /// <param name="eargs">De event-data.</param>
        protected virtual void OnPlaybackCompleted(PlaybackCompletedEventArgs eargs)
        {
            PlaybackCompleted?.Invoke(this, eargs);
        }

        /// <summary>
        /// Events from a context that has already been replaced or closed are dropped, so callers
        /// only see events for the current input.
        /// </summary>
        private void OnPauseStateChanged(object sender, PauseStateChangedEventArgs e)
        {
            if (!ReferenceEquals(_playbackContext, sender))
            {
                return;
            }

            OnPauseStateChanged(e);
        }

        private void OnInputOpened(object sender, PlaybackComponentsEventArgs e)
        {
            if (!ReferenceEquals(_playbackContext, sender))
            {
                return;
            }

            OnInputOpened(e);
        }

        private void OnPlaybackStopped(object sender, EventArgs e)
        {
            if (!ReferenceEquals(_playbackContext, sender))
            {
                return;
            }

            OnInputClosed(e);
        }

        private void OnPlaybackCompleted(object sender, EventArgs e)
        {
            // Read once into a local because another thread may swap or clear the field during
            // this handler.
            var playbackContext = _playbackContext;
            if (!ReferenceEquals(playbackContext, sender) || playbackContext == null)
            {
                return;
            }

            var inputContexts = playbackContext.PlaybackComponents?.InputContexts;
            if (inputContexts == null)
            {
                return;
            }

            // Repeating needs a seek back to the start, so one unseekable input among several
            // disables it.
            var seekable = true;
            for (int i = 0; i < inputContexts.Count; i++)
            {
                if ((inputContexts[i].StreamFlags & FormatContextStreamFlags.Unseekable) ==
                    FormatContextStreamFlags.Unseekable)
                {
                    seekable = false;
                    break;
                }
            }

            // Non-short-circuit & is used; both operands are plain bools, so the result matches
            // &&.
            if (AutoRepeat & seekable)
            {
                // The event is raised before the seek, reporting that playback will repeat; the
                // seek task is not awaited.
                OnPlaybackCompleted(new PlaybackCompletedEventArgs(true));
                // The seek target comes from the first input's raw start time, and relative is 0.
                playbackContext.SeekAsync(inputContexts[0].StartTimeRaw, 0L, SeekFlags.None);
            }
            else
            {
                // Without repeat the context is paused rather than stopped, so the input stays
                // open and can still be seeked or resumed.
                playbackContext.IsPauseRequested = true;
                OnPlaybackCompleted(new PlaybackCompletedEventArgs(false));
            }
        }

        private void SubscribeToEvents(PlaybackContext playbackContext)
        {
            playbackContext.PlaybackCompleted += _ehOnPlaybackCompleted;
            playbackContext.PlaybackStopped += _ehOnPlaybackStopped;
            playbackContext.InputOpened += _ehOnInputOpened;
            playbackContext.PauseStateChanged += _ehOnPauseStateChanged;
        }

        private void UnsubscribeFromEvents(PlaybackContext playbackContext)
        {
            playbackContext.PlaybackCompleted -= _ehOnPlaybackCompleted;
            playbackContext.PlaybackStopped -= _ehOnPlaybackStopped;
            playbackContext.InputOpened -= _ehOnInputOpened;
            playbackContext.PauseStateChanged -= _ehOnPauseStateChanged;
        }

        /// <summary>
        /// Initialiseert een nieuwe <see cref="Player"/> instantie.
        /// </summary>
        /// <param name="playbackComponentsFactory">De initiële media componenten fabriek.</param>
        public Player(IPlaybackComponentsFactory playbackComponentsFactory)
        {
            // The factory is required because every open hands it to the new context.
            Verify.Argument.IsNotNull(playbackComponentsFactory, nameof(playbackComponentsFactory));

            _playbackComponentsFactory = playbackComponentsFactory;
            _ehOnPlaybackCompleted = OnPlaybackCompleted;
            _ehOnPlaybackStopped = OnPlaybackStopped;
            _ehOnInputOpened = OnInputOpened;
            _ehOnPauseStateChanged = OnPauseStateChanged;
        }

        /// <summary>
        /// Verkrijgt een asynchrone taak die gebruikt word om de opgegeven invoer te openen.
        /// </summary>
        /// <param name="inputContextFactory">De begeleidende invoerfabriek.</param>
        /// <param name="options">De toepassingsopties.</param>
        /// <returns>
        /// Een <see cref="Task{PlaybackComponents}"/> object omvattende de geasynchroniseerde beschikbaar gemaakte
        /// media component informatie.
        /// </returns>
        public Task<PlaybackComponents> OpenAsync(
            IFactory<InputContext> inputContextFactory, OpenOptions options = null)
        {
            Verify.Argument.IsNotNull(inputContextFactory, nameof(inputContextFactory));

            // The array is passed as IReadOnlyList without copying; options may still be null, and
            // OpenCoreAsync supplies the default.
            return OpenCoreAsync(new[] {inputContextFactory}, options);
        }

        /// <summary>
        /// Verkrijgt een asynchrone taak die gebruikt word om de opgegeven invoer te openen.
        /// </summary>
        /// <param name="inputContextFactories">De begeleidende invoerfabrieken.</param>
        /// <param name="options">De toepassingsopties.</param>
        /// <returns>
        /// Een <see cref="Task{PlaybackComponents}"/> object omvattende de geasynchroniseerde beschikbaar gemaakte
        /// media component informatie.
        /// </returns>
        public Task<PlaybackComponents> OpenAsync(
            IReadOnlyList<IFactory<InputContext>> inputContextFactories, OpenOptions options = null)
        {
            // An empty list is not rejected here, unlike the URL and Stream overloads.
            Verify.Argument.IsNotNull(inputContextFactories, nameof(inputContextFactories));

            return OpenCoreAsync(inputContextFactories, options);
        }

        /// <summary>
        /// Verkrijgt een asynchrone taak die gebruikt word om de specificaties in de opgegeven url te
        /// openen.
        /// </summary>
        /// <param name="streamUrl">De url.</param>
        /// <param name="options">De toepassingsopties.</param>
        /// <returns>
        /// Een <see cref="Task{PlaybackComponents}"/> object omvattende de geasynchroniseerde beschikbaar gemaakte
        /// media component informatie.
        /// </returns>
        public Task<PlaybackComponents> OpenAsync(string streamUrl, OpenOptions options = null)
        {
            Verify.Argument.IsNotNull(streamUrl, nameof(streamUrl));
            // Only the URL and Stream overloads check for disposal; the factory overloads do not.
            Verify.State.IsNotDisposed(this, IsDisposed);

            if (options == null)
            {
                options = new OpenOptions();
            }

            // A single URL becomes a one-element factory list with no extra options, progress or
            // cancellation.
            var factories = new IFactory<InputContext>[]
                                {
                                    new UrlInputContextFactory(
                                        streamUrl, null, null, default(CancellationToken))
                                };
            return OpenCoreAsync(Array.AsReadOnly(factories), options);
        }

        /// <summary>
        /// Verkrijgt een asynchrone taak die gebruikt word om de specificaties in de opgegeven urls te
        /// openen.
        /// </summary>
        /// <param name="streamUrls">De url's.</param>
        /// <param name="options">De toepassingsopties.</param>
        /// <returns>
        /// Een <see cref="Task{PlaybackComponents}"/> object omvattende de geasynchroniseerde beschikbaar gemaakte
        /// media component informatie.
        /// </returns>
        public Task<PlaybackComponents> OpenAsync(IReadOnlyList<string> streamUrls, OpenOptions options = null)
        {
            Verify.Argument.IsNotNull(streamUrls, nameof(streamUrls));
            // An empty list is rejected so the context always has a first input to seek back to on
            // repeat.
            Verify.Argument.IsTrue(streamUrls.Count > 0, nameof(streamUrls), "At least 1 stream URL is required.");
            Verify.State.IsNotDisposed(this, IsDisposed);

            if (options == null)
            {
                options = new OpenOptions();
            }

            var factories = new IFactory<InputContext>[streamUrls.Count];
            for (int i = 0; i < streamUrls.Count; i++)
            {
                factories[i] = new UrlInputContextFactory(
                    streamUrls[i], null, null, default(CancellationToken));
            }

            return OpenCoreAsync(Array.AsReadOnly(factories), options);
        }

        /// <summary>
        /// Verkrijgt een asynchrone taak die gebruikt word om de specificaties in de opgegeven stream te
        /// openen.
        /// </summary>
        /// <param name="stream">De stream.</param>
        /// <param name="options">De toepassingsopties.</param>
        /// <returns>
        /// Een <see cref="Task{PlaybackComponents}"/> object omvattende de geasynchroniseerde beschikbaar gemaakte
        /// media component informatie.
        /// </returns>
        public Task<PlaybackComponents> OpenAsync(Stream stream, OpenOptions options = null)
        {
            Verify.Argument.IsNotNull(stream, nameof(stream));
            Verify.State.IsNotDisposed(this, IsDisposed);

            if (options == null)
            {
                options = new OpenOptions();
            }

            var factories = new IFactory<InputContext>[]
                                {
                                    new StreamInputContextFactory(
                                        stream, (InputContextOptions)null, (IProgress<InputContextOpenProgress>)null,
                                        default(CancellationToken))
                                };

            return OpenCoreAsync(Array.AsReadOnly(factories), options);
        }

        /// <summary>
        /// Verkrijgt een asynchrone taak die gebruikt word om de specificaties in de opgegeven stream te
        /// openen.
        /// </summary>
        /// <param name="streams">De streams.</param>
        /// <param name="options">De toepassingsopties.</param>
        /// <returns>
        /// Een <see cref="Task{PlaybackComponents}"/> object omvattende de geasynchroniseerde beschikbaar gemaakte
        /// media component informatie.
        /// </returns>
        public Task<PlaybackComponents> OpenAsync(IReadOnlyList<Stream> streams, OpenOptions options = null)
        {
            Verify.Argument.IsNotNull(streams, nameof(streams));
            // An empty list is rejected, just as for URLs.
            Verify.Argument.IsTrue(streams.Count > 0, nameof(streams), "At least 1 stream is required.");
            Verify.State.IsNotDisposed(this, IsDisposed);

            if (options == null)
            {
                options = new OpenOptions();
            }

            var factories = new IFactory<InputContext>[streams.Count];
            for (int i = 0; i < streams.Count; i++)
            {
                factories[i] = new StreamInputContextFactory(
                    streams[i], (InputContextOptions)null, (IProgress<InputContextOpenProgress>)null,
                    default(CancellationToken));
            }

            return OpenCoreAsync(Array.AsReadOnly(factories), options);
        }

        /// <summary>
        /// Stopt de invoerverwerking en sluit de invoer af.
        /// </summary>
        public void Close()
        {
            // Taking the context with Exchange means only one of several concurrent Close or
            // Dispose calls stops it.
            PlaybackContext playbackContext =
                Interlocked.Exchange(ref _playbackContext, null);

            if (playbackContext == null)
            {
                return;
            }

            // Unsubscribing before the stop signal keeps a closing context from raising
            // InputClosed or other events on this player.
            UnsubscribeFromEvents(playbackContext);

            playbackContext.SignalStop();
            // Stored so a later CloseAsync with nothing open can still wait for this shutdown.
            _closeTask = playbackContext.CloseTask;
        }

        /// <summary>
        /// Verkrijgt een asynchrone taak om de invoerverwerking te stoppen en te sluiten.
        /// </summary>
        /// <returns>Een <see cref="Task"/> object.</returns>
        public Task CloseAsync()
        {
            PlaybackContext playbackContext =
                Interlocked.Exchange(ref _playbackContext, null);

            if (playbackContext == null)
            {
                // With nothing open, this returns the most recent close task, which may still be
                // running or was completed at construction.
                return _closeTask;
            }

            UnsubscribeFromEvents(playbackContext);

            playbackContext.SignalStop();
            var task = playbackContext.CloseTask;
            _closeTask = task;

            return task;
        }

        /// <summary>
        /// Geeft een asynchrone taak terug die wordt gebruikt om de positie van de mediaweergave in te stellen
        /// naar het opgegeven tijdstempel.
        /// </summary>
        /// <param name="timestamp">De timestamp.</param>
        /// <returns>Een <see cref="Task"/> object.</returns>
        public Task SeekAsync(TimeSpan timestamp)
        {
            // Throws instead of queuing the seek while no input is open.
            Verify.State.IsNotDisposed(this, IsDisposed);

            PlaybackContext playbackContext = _playbackContext;
            if (playbackContext == null)
            {
                throw new InvalidOperationException("Stream is not open.");
            }

            // The timestamp is converted to microseconds and truncated, so 1.5 s gives 1 500 000.
            var position = (long)(timestamp.TotalSeconds * 1e6);
            return playbackContext.SeekAsync(position, 0L, SeekFlags.None);
        }

        /// <summary>
        /// Verkrijgt of stelt in of de invoer moet worden herhaald wanneer het einde van de 
        /// stream is bereikt. Standaard is dit gedeactiveerd.
        /// </summary>
        public bool AutoRepeat { get; set; }

        /// <summary>
        /// Verkrijgt of er momenteel een stream geopend is.
        /// </summary>
        public bool IsStreamOpened => _playbackContext != null;

        /// <summary>
        /// Verkrijgt of stelt in of de pauzestatus van de speler is ingesteld.
        /// </summary>
        public bool IsPaused
        {
            // Reports false when no input is open.
            get => _playbackContext?.IsPaused == true;
            set
            {
                Verify.State.IsNotDisposed(this, IsDisposed);

                var playbackContext = _playbackContext;
                if (playbackContext != null)
                {
                    // This only requests the pause; IsPaused reflects the context's own state and
                    // may update later.
                    playbackContext.IsPauseRequested = value;
                }
            }
        }

        /// <summary>
        /// Verkrijgt of stelt in waarop de mediaweergave-snelheid moet worden ingesteld. De standaardinstelling is 1,0
        /// .
        /// </summary>
        public double PlaybackRate
        {
            get => _playbackRate;
            set
            {
                // Zero and negative rates are rejected.
                Verify.Argument.IsPositive(value, nameof(value));

                // Setting the rate it already has does nothing.
                if (_playbackRate == value)
                {
                    return;
                }

                _playbackRate = value;

                var playbackContext = _playbackContext;
                if (playbackContext != null)
                {
                    // Applied only to the live context; a new context copies _playbackRate when it
                    // is created.
                    playbackContext.Rate = _playbackRate;
                }
            }
        }

        /// <summary>
        /// Verkrijgt de huidige informatie van de weergave-invoer.
        /// </summary>
        public PlaybackComponents PlaybackComponents => _playbackContext?.PlaybackComponents;

        private PlaybackContext CreatePlaybackContext(
            IReadOnlyList<IFactory<InputContext>> inputContextFactories, OpenOptions options)
        {
            PlaybackContext playbackContext =
                new PlaybackContext(inputContextFactories, _playbackComponentsFactory);

            // The pause is requested before Start so the context never plays any media before
            // pausing.
            if (options.StartMode == StartMode.Paused)
            {
                playbackContext.IsPauseRequested = true;
            }

            playbackContext.PlaybackThreadPriority = options.PlaybackThreadPriority;
            playbackContext.Rate = _playbackRate;

            // Handlers are attached before the context is published or started, so no early event
            // is missed.
            SubscribeToEvents(playbackContext);

            return playbackContext;
        }

        private async Task<PlaybackComponents> OpenCoreAsync(
            IReadOnlyList<IFactory<InputContext>> inputContextFactories, OpenOptions options)
        {
            // Also covers the factory overloads, which pass null options through.
            if (options == null)
            {
                options = new OpenOptions();
            }

            PlaybackContext playbackContext =
                CreatePlaybackContext(inputContextFactories, options);

            // The new context is published before the old one is stopped, so events the old one
            // raises afterwards fail the sender check.
            var oldPlaybackContext =
                Interlocked.Exchange(ref _playbackContext, playbackContext);

            if (oldPlaybackContext != null)
            {
                UnsubscribeFromEvents(oldPlaybackContext);
                oldPlaybackContext.SignalStop();
            }

            // Started only after the swap, so anything it raises is matched against the current
            // field.
            playbackContext.Start();

            try
            {
                return await playbackContext
                            .OpenTask
                            .ConfigureAwait(false);
            }
            catch
            {
                // On a failed open the field is cleared only if it still holds this context, so a
                // newer open that happened in between is not undone.
                Interlocked.CompareExchange(ref _playbackContext, null, playbackContext);
                // The failed context stays subscribed; its events still pass through the sender
                // check, which drops them.
                throw;
            }
        }

        /// <summary>
        /// Verkrijgt of deze instantie verwijderd is.
        /// </summary>
        public bool IsDisposed { get; private set; }

        /// <inheritdoc />
        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }

            // Set before stopping the context, so a second Dispose call returns early.
            IsDisposed = true;

            var playbackContext = Interlocked.Exchange(ref _playbackContext, null);
            // The stop is only signalled; to wait for shutdown, use DisposeAsync instead.
            playbackContext?.SignalStop();
        }

        /// <summary>
        /// Verwijder de media weergave module asynchroon.
        /// </summary>
        public Task DisposeAsync()
        {
            if (!IsDisposed)
            {
                IsDisposed = true;
                var playbackContext = Interlocked.Exchange(ref _playbackContext, null);
                if (playbackContext != null)
                {
                    playbackContext.SignalStop();
                    // Returns the context's close task so the caller can wait for full shutdown.
                    return playbackContext.CloseTask;
                }
            }

            // A repeat call, or disposing with nothing open, completes at once.
            return Task.CompletedTask;
        }
    }
}
