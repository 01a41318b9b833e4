using System;
using System.Collections.Generic;
using System.Globalization;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;

namespace Dalledor.Video
{
    /// <summary>
    /// Video source that plays a video file (AVI and the other kinds its <see cref="IVideoFileFactory"/>
    /// makes): opening it opens the file, and while it runs it hands out the next frame every
    /// <see cref="FrameDelay"/> milliseconds, forward or backward, starting over at the end when
    /// <see cref="IsRotate"/> is set.
    /// </summary>
#pragma warning disable CS0618 // VideoSource is deprecated, and this is one of its sources.
    public class FileVideoSource : VideoSource, IImageProviderController, IDisposable
    {
        private readonly IVideoFileFactory _videoFileFactory;
        private readonly IFrameClockGenerator _generator = new IntervalFrameClockGenerator();
        private readonly Dictionary<Type, IImageMatrix> _matrices = new Dictionary<Type, IImageMatrix>();
        private VideoFile _videoFile;
        private int _current;
        private bool _isBusy;

        private static readonly ILog Log = LogManager.GetLog<FileVideoSource>();

        public FileVideoSource(IVideoFileFactory videoFileFactory)
        {
            Verify.Argument.IsNotNull(videoFileFactory, nameof(videoFileFactory));

            _videoFileFactory = videoFileFactory;
            _generator.Step += GeneratorOnStep;
            _generator.Interval = FileVideoSourceConfiguration.Defaults.FrameDelay;
        }

        /// <summary>Gets or sets the full path of the file; it is read when the source is opened.</summary>
        public string FullName { get; set; } = FileVideoSourceConfiguration.Defaults.FullName;

        /// <summary>Gets or sets a value telling whether an 8-bit file has a palette before its pixels.</summary>
        public bool PalettePresent { get; set; } = FileVideoSourceConfiguration.Defaults.PalettePresent;

        /// <summary>Gets or sets the fields of interlaced video that are shown.</summary>
        public FrameField DisplayedField { get; set; } = FileVideoSourceConfiguration.Defaults.DisplayedField;

        /// <summary>Gets or sets a value telling whether the image keeps its proportions when scaled.</summary>
        public bool KeepAspectRatio { get; set; } = FileVideoSourceConfiguration.Defaults.KeepAspectRatio;

        /// <summary>Gets or sets the direction of play.</summary>
        public bool ForwardDirection { get; set; } = FileVideoSourceConfiguration.Defaults.ForwardDirection;

        /// <summary>Gets or sets a value telling whether play starts over after the last frame.</summary>
        public bool IsRotate { get; set; } = FileVideoSourceConfiguration.Defaults.IsRotate;

        /// <summary>Gets or sets the time between frames, in milliseconds.</summary>
        public override int FrameDelay
        {
            get => _generator.Interval;
            set => _generator.Interval = value;
        }

        /// <summary>Occurs when play reached the end of the file and <see cref="IsRotate"/> is not set.</summary>
        public event EventHandler Completed;

        public event EventHandler<CurrentChangingEventArgs> CurrentChanging;

        public event EventHandler<CurrentChangedEventArgs> CurrentChanged;

        private bool IsOpen => _videoFile != null;

        private bool IsStart => _generator.Running;

        public override VideoSourceState State =>
            IsOpen ? (IsStart ? VideoSourceState.Running : VideoSourceState.Opened) : VideoSourceState.Closed;

        public override IEnumerable<Type> SupportedMatrixTypes => _videoFileFactory.SupportedMatrixTypes;

        public override Type PreferredMatrixType => _videoFile?.PreferredMatrixType ?? base.PreferredMatrixType;

        /// <summary>Gets the number of frames of the open file (0 when closed).</summary>
        public int Count => IsOpen ? _videoFile.Count : 0;

        /// <summary>Gets or sets the number of the frame shown last; setting it shows that frame.</summary>
        public int Current
        {
            get => _current;
            set
            {
                Verify.State.IsTrue(IsOpen, "FileVideoSource: источник не открыт");
                Verify.Argument.IsInRange(0, value, Count - 1, nameof(value));

                ShowFrame(value);
            }
        }

        /// <summary>Opens the file named by <see cref="FullName"/> and shows its first frame.</summary>
        public override void Open()
        {
            Verify.State.IsFalse(IsOpen, "FileVideoSource: источник уже открыт");
            Verify.State.IsTrue(!string.IsNullOrWhiteSpace(FullName), "FileVideoSource: файл не задан");

            var videoFile = _videoFileFactory.Create(FullName, PalettePresent);
            videoFile.Open();
            _videoFile = videoFile;
            _current = 0;
            base.Open();

            if (Count > 0)
            {
                ShowFrame(0);
            }
        }

        public override void Close()
        {
            if (!IsOpen)
            {
                return;
            }
            Stop();
            lock (SyncMatrices)
            {
                _videoFile.Close();
                _videoFile = null;
                _matrices.Clear();
            }
            base.Close();
        }

        public override void Start()
        {
            Verify.State.IsTrue(IsOpen, "FileVideoSource: источник не открыт");
            Verify.State.IsFalse(IsStart, "FileVideoSource: источник уже запущен");

            _generator.Start();
            base.Start();
        }

        public override void Stop()
        {
            if (!IsStart)
            {
                return;
            }
            _generator.Stop();
            base.Stop();
        }

        public bool GoFirst() => Count > 0 && ShowFrame(0);

        public bool GoLast() => Count > 0 && ShowFrame(Count - 1);

        /// <summary>Shows the next frame; false at the last one.</summary>
        public bool GoNext() => _current + 1 < Count && ShowFrame(_current + 1);

        /// <summary>Shows the previous frame; false at the first one.</summary>
        public bool GoPrev() => _current > 0 && _current - 1 < Count && ShowFrame(_current - 1);

        public void Dispose()
        {
            Close();
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "{0} [{1}]", FullName, _current);
        }

        /// <summary>
        /// Reads the frame into one matrix of each attached type, hands it to the attached matrices
        /// and raises MatrixUpdated.
        /// </summary>
        private bool ShowFrame(int position)
        {
            Verify.State.IsTrue(IsOpen, "FileVideoSource: источник не открыт");

            var old = _current;
            CurrentChanging?.Invoke(this, new CurrentChangingEventArgs(old, position));
            lock (SyncMatrices)
            {
                foreach (var type in SupportedMatrixTypes)
                {
                    if (!MatrixTypeRequested(type))
                    {
                        continue;
                    }
                    if (!_matrices.TryGetValue(type, out var matrix))
                    {
                        matrix = (IImageMatrix)Activator.CreateInstance(type);
                        _matrices.Add(type, matrix);
                    }
                    _videoFile.GetFrame(matrix, position);
                    DistributeMatrix(matrix);
                }
                _current = position;
                RaiseMatrixUpdated(new MatrixUpdatedEventArgs(DateTime.Now));
            }
            CurrentChanged?.Invoke(this, new CurrentChangedEventArgs(position));
            return true;
        }

        private void GeneratorOnStep(object sender, EventArgs args)
        {
            // A tick that comes while the last frame is still being read is dropped.
            if (!IsOpen || !IsStart || _isBusy)
            {
                return;
            }

            _isBusy = true;
            try
            {
                if (ForwardDirection ? !GoNext() : !GoPrev())
                {
                    if (IsRotate)
                    {
                        if (ForwardDirection) GoFirst(); else GoLast();
                    }
                    else
                    {
                        Stop();
                        Completed?.Invoke(this, EventArgs.Empty);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.Warn($"{nameof(FileVideoSource)}.Step() fail", ex);
            }
            finally
            {
                _isBusy = false;
            }
        }
    }
#pragma warning restore CS0618
}
