/*
 * Plays the image files of one directory as a frame sequence. Changing the parameters rebuilds a
 * file list, and each selected entry is decoded with GDI+ into 24-bit RGB, copied into
 * allocator-provided image data and published to subscribers with a timestamp. A background thread
 * started through StartAsync sleeps FrameDelay milliseconds and then advances Current. The Current
 * setter and the Go methods all end in ReadNextImage, which normalizes the index. _files and
 * _current are shared between that thread and callers under the _files lock, while _th and
 * _stopped, changed under _threadLocker, decide whether the worker keeps looping.
 */
using Dalledor.AppServices;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Imaging.GdiPlus;
using Dalledor.Localization;
using Dalledor.Storage;
using Dalledor.Video.Services;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Dalledor.Video
{
    /// <summary>
    /// Represents an image source reading sequend images from a directory.
    /// </summary>
    public class DirectoryImageSource : ImageSource, IParametersSource<DirectoryImageSourceParameters>
    {
        #region [private] static: LocalizationScope

        private static LocalizationScope LocalizationScope
        {
            get;
        } = typeof(DirectoryImageSource).GetLocalizationScope();

        #endregion

        #region [internal] static: SharedDescription

        /// <summary>
        /// Built once in the static constructor and shared by every instance and by the factory, so
        /// all of them report the same name, display name and services.
        /// </summary>
        internal static ImageSourceDescription SharedDescription
        {
            get;
        }

        #endregion

        #region static

        private static readonly ILog Log = LogManager.GetLog<DirectoryImageSource>();

        /// <summary>
        /// Initializes static members of the <see cref="DirectoryImageSource" /> class.
        /// </summary>
        static DirectoryImageSource()
        {
            var builder = new ImageSourceDescriptionBuilder(typeof(DirectoryImageSource));

            builder.Name = "DirectoryImageSource";
            builder.DisplayName = new LocalizedString(LocalizationScope + "Name");

            // Advertises the same two services that each instance publishes in its constructor.
            builder.SupportedServices = new[]
            {
                typeof(ISerializableConfiguration),
                typeof(IConfigurationUI)
            };

            SharedDescription = builder.Build();
        }

        #endregion

        #region IParametersSource members

        /// <summary>
        /// Occurs when the <see cref="Parameters"/> property has been changed.
        /// </summary>
        public event EventHandler? ParametersChanged;

        /// <summary>
        /// Raises the <see cref="ParametersChanged"/> event.
        /// </summary>
        /// <param name="e">The event args.</param>
        protected virtual void OnParametersChanged(EventArgs e)
        {
            ParametersChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Gets the instance current parameters.
        /// </summary>
        [NotNull]
        public DirectoryImageSourceParameters Parameters
        {
            get
            {
                return _parameters;
            }
            // Rejects null, then replaces the parameters, halts any running playback and rebuilds
            // the file list. State becomes NotConfigured for a blank directory and Closed
            // otherwise.
            set
            {
                Verify.Argument.IsNotNull(value, nameof(value));

                if (_parameters != null)
                {
                    _parameters = value;
                    Stop();
                    // When the directory exists, the rebuild also reads and publishes the first
                    // image, so subscribers get a frame before ParametersChanged is raised.
                    UpdateFileList(value);
                    State = string.IsNullOrWhiteSpace(value.Directory) ? ImageSourceState.NotConfigured : ImageSourceState.Closed;
                    OnParametersChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets the collection of parameters by default.
        /// </summary>
        public DirectoryImageSourceParameters Defaults
        {
            get
            {
                return DirectoryImageSourceParameters.Defaults;
            }
        }

        #endregion

        #region fields

        /// <summary>
        /// Each matching file appears FrameRepeat times in a row, so _current indexes entries
        /// rather than distinct files; guarded by locking the list itself.
        /// </summary>
        private readonly List<string> _files = new List<string>();
        /// <summary>
        /// -1 means the list is empty or has not been built.
        /// </summary>
        private int _current = -1;
        private readonly object _threadLocker = new object();
        private readonly MetadataContainer _metadata;
        private readonly Reference<ImageData> _imageDataReference;
        /// <summary>
        /// Set by Stop to end the worker loop; cleared again when a new worker begins.
        /// </summary>
        private bool _stopped;
        /// <summary>
        /// The worker also exits once this no longer refers to it, so setting it to null stops
        /// playback.
        /// </summary>
        private Thread? _th;
        private DirectoryImageSourceParameters _parameters;
        private IDisposable _extensions;

        #endregion

        #region construstors

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectoryImageSource"/> class.
        /// </summary>
        public DirectoryImageSource(
            IReadOnlyReference<IImageDataAllocator> imageDataAllocatorReference = null,
            params IImageSourceExtension<DirectoryImageSource>[] extensions)
            : base(imageDataAllocatorReference)
        {
            // The defaults have an empty directory, so no file list is built until parameters are
            // assigned.
            _parameters = DirectoryImageSourceParameters.Defaults;
            _metadata = new MetadataContainer();
            _imageDataReference = new Reference<ImageData>();

            // Saving and loading go through Parameters, using the parameters serializer under this
            // configuration name.
            _services.HasSerializableConfiguration(
                new ConfigurationName("DirectoryVideoSource"),
                this, DirectoryImageSourceParameters.Serializer);

            // A new setup control is created each time the configuration UI asks for one.
            _services.PublishService<IConfigurationUI>(new ConfigurationUI(() => new DirectoryVideoSourceSetupControl(this)));

            _extensions = _services.EnableExtensions(this, extensions);
        }

        #endregion

        #region public members

        /// <summary>
        /// Gets the image count containded in the source's directory with valid extension defined in current configuration.
        /// </summary>
        public int Count
        {
            get
            {
                return _files.Count;
            }
        }

        /// <summary>
        /// Any value is accepted here; ReadNextImage raises negatives to 0 and wraps or clamps
        /// values past the end. The worker thread advances playback through this setter.
        /// </summary>
        public int Current
        {
            get
            {
                return _current;
            }
            set
            {
                _current = value;
                ReadNextImage();
            }
        }

        #endregion

        #region private/protected members

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Playback is told to end before the extensions are disposed.
                Stop();
                _extensions.Dispose();
            }
            base.Dispose(disposing);
        }

        private void UpdateFileList(DirectoryImageSourceParameters parameters)
        {
            lock (_files)
            {
                // A blank or missing directory empties the list and sets _current to -1 rather
                // than throwing.
                if (!string.IsNullOrWhiteSpace(parameters.Directory) && Directory.Exists(parameters.Directory))
                {
                    _files.Clear();
                    // Splits on commas, drops empty parts, trims and prefixes a dot, so "bmp,
                    // jpg,,png" gives ".bmp", ".jpg" and ".png". The match against file extensions
                    // ignores case.
                    var extensions = parameters.Extensions.Split(new[] {','}, StringSplitOptions.RemoveEmptyEntries)
                        .Select((e) => "." + e.Trim()).ToArray();

                    // Only the top directory is searched, and files keep the order
                    // Directory.GetFiles returns.
                    foreach (var file in Directory.GetFiles(parameters.Directory))
                    {
                        var fileExt = Path.GetExtension(file);
                        foreach (var ext in extensions)
                        {
                            if (string.Equals(ext, fileExt, StringComparison.OrdinalIgnoreCase))
                            {
                                // With FrameRepeat 3, files a.png and b.png give the entries
                                // a,a,a,b,b,b, so each image lasts three worker ticks. An
                                // extension listed twice adds the file once per match.
                                for (int i = 0; i < parameters.FrameRepeat; i++)
                                {
                                    _files.Add(file);
                                }
                            }
                        }
                    }
                    _current = 0;
                    ReadNextImage();
                }
                else
                {
                    _files.Clear();
                    _current = -1;
                }
            }
        }

        private void Start()
        {
            lock (_threadLocker)
            {
                // A second Start while a worker exists does nothing.
                if (_th == null)
                {
                    (_th = new Thread(ThreadProc)).Start();
                    State = ImageSourceState.Running;
                }
            }
        }

        private void Stop()
        {
            lock (_threadLocker)
            {
                // Does not wait for the worker, which exits after its current sleep and step.
                // State changes to Closed only if a worker was running.
                if (_th != null)
                {
                    _stopped = true;
                    _th = null;
                    State = ImageSourceState.Closed;
                }
            }
        }

        /// <summary>
        /// Jump to first image in directory.
        /// </summary>
        public bool GoFirst()
        {
            // Each Go method only moves _current and returns the result of ReadNextImage.
            _current = 0;
            return ReadNextImage();
        }

        /// <summary>
        /// Jump to last image in directory.
        /// </summary>
        public bool GoLast()
        {
            // On an empty list this sets -1, which ReadNextImage leaves unchanged.
            _current = _files.Count - 1;
            return ReadNextImage();
        }

        /// <summary>
        /// Jump to next image in directory.
        /// </summary>
        public bool GoNext()
        {
            _current++;
            return ReadNextImage();
        }

        /// <summary>
        /// Jump to previous image in directory.
        /// </summary>
        public bool GoPrev()
        {
            // Going back from 0 gives -1, which ReadNextImage raises to 0, so the first image is
            // shown again.
            _current--;
            return ReadNextImage();
        }


        /// <summary>
        /// Returns true only for an entry strictly between the first and the last. With 4 entries,
        /// index 2 gives true and index 0 or 3 gives false. Load and publish errors are logged and
        /// swallowed, so the worker loop keeps running.
        /// </summary>
        private bool ReadNextImage()
        {
            bool isNotLast = false;

            lock (_files)
            {
                // Captured once, so a concurrent change of parameters cannot mix two settings
                // within one read.
                var parameters = _parameters;
                var file = string.Empty;

                try
                {
                    if (_files.Count > 0)
                    {
                        if (_current < 0)
                        {
                            _current = 0;
                        }

                        // With Repeat off, Stop is called and the index is held on the last entry
                        // without reading a frame.
                        if (_current >= _files.Count)
                        {
                            // With 6 entries and index 6, Repeat off stops playback, parks the
                            // index at 5 and returns false without publishing. Repeat on wraps the
                            // index to 0 and shows the first entry.
                            if (!parameters.Repeat)
                            {
                                Stop();
                                _current = _files.Count - 1;
                                return false;
                            }
                            else
                            {
                                _current = 0;
                            }
                        }

                        if (_current > 0 && _current < _files.Count - 1)
                        {
                            isNotLast = true;
                        }

                        file = _files[_current];

                        // Both the decoded bitmap and its locked pixel data are disposed once
                        // publishing ends.
                        using (var image = (System.Drawing.Bitmap)System.Drawing.Image.FromFile(file))
                        using (var imageData = image.Lock(ImageLockMode.ReadOnly, PixelFormat.Format24bppRgb))
                        {
                            var allocator = ImageDataAllocatorReference.Value;
                            // If there is no allocator, or it cannot supply a compatible buffer,
                            // the frame is skipped without an error.
                            if (allocator != null && allocator.TryAllocateCompatible(imageData, _imageDataReference, true))
                            {
                                _metadata.SetValue(FrameMetadataKey.Timestamp, DateTimeOffset.Now);
                                try
                                {
                                    _subscriptions.Publish(_imageDataReference, _metadata);
                                }
                                finally
                                {
                                    // Runs even if a subscriber throws, so the image data is
                                    // released and the metadata cleared before the next frame.
                                    _imageDataReference.UnreferenceValue();
                                    _metadata.Reset(true);
                                }
                            }
                        }
                    }
                    else
                    {
                        _current = -1;
                    }
                }
                catch (Exception e)
                {
                    Log.Error($"{nameof(DirectoryVideoSource)}.{nameof(ReadNextImage)}() failed (file: {file})", e);
                }
            }

            return isNotLast;
        }

        private void ThreadProc()
        {
            // Cleared at the start of the thread; the loop also ends once this thread is no
            // longer the current worker, so a Stop is never lost.
            _stopped = false;

            // Also ends the loop when ReadNextImage calls Stop at the end of a list that does not
            // repeat.
            while (!_stopped && Volatile.Read(ref _th) == Thread.CurrentThread)
            {
                var parameters = _parameters;

                // Waits before advancing, so the image shown by the list rebuild stays up for one
                // delay. The delay is reread on each tick.
                Thread.Sleep(parameters.FrameDelay);
                Current++;
            }
        }
        #endregion

        #region overrides
        /// <summary>
        /// Both overrides do their work synchronously and return an already completed task.
        /// </summary>
        protected override Task StartAsync(CancellationToken cancellationToken)
        {
            Start();
            return Task.FromResult<object?>(null);
        }

        protected override Task StopAsync()
        {
            Stop();
            return Task.FromResult<object?>(null);
        }

        public override ImageSourceDescription Description
        {
            get { return SharedDescription; }
        }
        #endregion
    }
}
