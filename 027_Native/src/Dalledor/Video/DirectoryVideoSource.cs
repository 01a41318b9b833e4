/*
 * Plays a directory of image files through attached matrices. Setting Directory, Extensions or
 * FrameRepeat rebuilds a file list. UpdateMatrix loads the entry at _current into a shared
 * ColorMatrix, copies it into every attached matrix, and raises MatrixUpdated and CurrentChanged.
 * A background thread created by Start sleeps FrameDelay milliseconds and increments Current,
 * whose setter calls UpdateMatrix; the Go methods move the index directly. Without Repeat,
 * reaching the end raises Completed and stops the thread, and State reflects only whether a worker
 * thread exists.
 */
using Dalledor.Localization;
using Dalledor.Setup;
using Dalledor.Diagnostics.Logs;
using System;
using System.Collections.Generic;
using System.Threading;
using Dalledor.Windows.Forms;
using System.Linq;
using Dalledor.Imaging;
using System.IO;
using Dalledor.Imaging.GdiPlus;

namespace Dalledor.Video
{
    /// <summary>
    /// Represents an image source reading sequend images from a directory.
    /// </summary>
    [Obsolete("VideoSource and related types are deprecated. Use DirectoryImageSource instead.")]
    public class DirectoryVideoSource : IImageProviderController, IImageProvider, IVideoSource
    {
        #region fields

        /// <summary>
        /// Set by Stop and read by the worker loop; Start clears it before creating a new thread.
        /// </summary>
        private bool _stopped;
        /// <summary>
        /// Null means stopped; the worker exits once this no longer refers to it.
        /// </summary>
        private Thread? _th;

        #endregion

        #region events
        /// <seealso cref="IImageProvider"/>
        public event EventHandler<MatrixUpdatedEventArgs>? MatrixUpdated;
        /// <seealso cref="IVideoSource"/>
        public event EventHandler? Opened;
        /// <seealso cref="IVideoSource"/>
        public event EventHandler? Closed;
        /// <seealso cref="IVideoSource"/>
        public event EventHandler? Started;
        /// <seealso cref="IVideoSource"/>
        public event EventHandler? Stopped;
        /// <summary>
        /// Raised when the images of directory are over.
        /// </summary>
        public event EventHandler? Completed;
        /// <seealso cref="IImageProvider"/>
        public event EventHandler? PreferredMatrixTypeChanged;
        /// <inheritdoc cref="IImageCollection"/>
        public event EventHandler<CurrentChangedEventArgs>? CurrentChanged;
        /// <inheritdoc cref="IImageCollection"/>
        public event EventHandler<CurrentChangingEventArgs>? CurrentChanging;

        /// <seealso cref="IImageProvider"/>
        protected virtual void OnMatrixUpdated(DateTime timeStamp)
        {
            MatrixUpdated?.Invoke(this, new MatrixUpdatedEventArgs(timeStamp));
        }

        /// <seealso cref="IVideoSource"/>
        protected virtual void OnOpened()
        {
            Opened?.Invoke(this, EventArgs.Empty);
        }
        /// <seealso cref="IVideoSource"/>
        protected virtual void OnClosed()
        {
            Closed?.Invoke(this, EventArgs.Empty);
        }
        /// <seealso cref="IVideoSource"/>
        protected virtual void OnStarted()
        {
            Started?.Invoke(this, EventArgs.Empty);
        }
        /// <seealso cref="IVideoSource"/>
        protected virtual void OnStopped()
        {
            Stopped?.Invoke(this, EventArgs.Empty);
        }

        protected virtual void OnCurrentChanging(int oldValue, int newValue)
        {
            CurrentChanging?.Invoke(this, new CurrentChangingEventArgs(oldValue, newValue));
        }

        protected virtual void OnCurrentChanged(int newValue)
        {
            CurrentChanged?.Invoke(this, new CurrentChangedEventArgs(newValue));
        }

        /// <summary>
        /// Raises the <see cref="Completed"/> event.
        /// </summary>
        protected virtual void OnCompleted()
        {
            Completed?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region IImageProvider members

        /// <summary>
        /// Rotation is unsupported: the getter always returns false and assignments are ignored.
        /// </summary>
        bool IImageProviderController.IsRotate
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        public IEnumerable<Type> SupportedMatrixTypes
        {
            get
            {
                // A new array is built on each call. ColorMatrix comes first, so it is the
                // preferred type.
                return new[] {typeof(ColorMatrix), typeof(Matrix)};
            }
        }

        public Type PreferredMatrixType
        {
            get
            {
                return SupportedMatrixTypes.FirstOrDefault();
            }
        }

        #endregion

        #region IImageCollection members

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

        /// <seealso cref="IImageCollection"/>
        public int Current
        {
            get
            {
                return _current;
            }
            set
            {
                // Any value is stored. UpdateMatrix then raises negatives to 0, and wraps or stops
                // when the value equals Count.
                _current = value;
                UpdateMatrix();
            }
        }

        #endregion

        #region IImageCollection<Matrix> members

        /// <summary>
        /// Yields nothing; frames reach callers only through attached matrices.
        /// </summary>
        public IEnumerator<Matrix> GetEnumerator()
        {
            yield break;
        }

        #endregion

        #region IVideoSource members

        /// <summary>
        /// Milliseconds the worker sleeps between steps; it is read on every tick, so a change
        /// applies from the next step.
        /// </summary>
        public int FrameDelay
        {
            get;
            set;
        }

        private LocalizationScope LocalizationScope
        {
            get;
        } = new LocalizationScope("Dalledor.Video.DirectoryVideoSource");

        /// <seealso cref="IVideoSource"/>
        public string Name
        {
            get
            {
                // Looked up in the current locale with no fallback text.
                return Locale.Current.GetString(LocalizationScope + "Name", null);
            }
        }

        /// <seealso cref="IVideoSource"/>
        public VideoSourceState State
        {
            get
            {
                // Open and Close do not touch this; only the presence of a worker thread matters.
                if (_th != null)
                {
                    return VideoSourceState.Started;
                }
                else
                {
                    return VideoSourceState.Stopped;
                }
            }
        }

        #endregion

        #region Source properties

        /// <summary>
        /// Gets/sets the number of frames to be shown from the one file.
        /// </summary>
        public int FrameRepeat
        {
            get
            {
                return _frameRepeat;
            }
            set
            {
                // Reassigning Directory to itself rebuilds the list so the new count applies at
                // once. For example, 2 files with FrameRepeat 3 give 6 entries.
                _frameRepeat = value;
                Directory = Directory; // reset
            }
        }

        /// <summary>
        /// Gets/sets the extensions of files to be taking into account.
        /// </summary>
        public string Extensions
        {
            get
            {
                return _extensions;
            }
            set
            {
                // Rebuilds the list in the same way. During construction the path is still empty,
                // so no rebuild takes place.
                _extensions = value;
                Directory = Directory; // reset
            }
        }

        /// <summary>
        /// Gets/sets a value indicating whether to repeat source (works as circle).
        /// </summary>
        public bool Repeat
        {
            get;
            set;
        }

        /// <summary>
        /// Gets/sets the directory to be read as a source.
        /// </summary>
        public string Directory
        {
            get
            {
                return _path;
            }
            set
            {
                // The path is stored even if it does not exist; in that case the existing list and
                // index are left as they were.
                _path = value;
                if(System.IO.Directory.Exists(_path))
                {
                    lock (_files)
                    {
                        _files.Clear();
                        // Removes spaces and prefixes each part with a dot, so "bmp, jpg" gives
                        // ".bmp" and ".jpg". The comparison with file extensions ignores case.
                        IEnumerable<string> extensions = Extensions.Replace(" ", "").Split(',').Select(tmp => "." + tmp);
                        foreach(string file in System.IO.Directory.GetFiles(_path))
                        {
                            foreach (string ext in extensions)
                            {
                                try
                                {
                                    if(string.Equals(ext,Path.GetExtension(file),StringComparison.InvariantCultureIgnoreCase))
                                    {
                                        for (int i = 0; i < _frameRepeat; i++)
                                        {
                                            _files.Add(file);
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        // After a rebuild, the first entry is loaded and pushed to the matrices
                        // immediately.
                        _current = 0;
                        UpdateMatrix();
                    }
                }
            }
        }

        #endregion

        #region private/protected members

        private string _path = string.Empty;
        private readonly List<string> _files = new List<string>();
        /// <summary>
        /// Receivers of each frame; attaching, detaching and clearing all lock this list.
        /// </summary>
        private readonly IList<IMatrix> _matrices = new List<IMatrix>();
        /// <summary>
        /// -1 means no entry is selected, as when the list is empty.
        /// </summary>
        private int _current = -1;
        private readonly object _threadLocker = new object();

        private static readonly ILog Log = LogManager.GetCurrentClassLog();

        private string _extensions = "bmp,jpg,jpeg,jpe,png,gif,tif,tiff";
        private int _frameRepeat = 1;

        /// <summary>
        /// Initializes a new instance of the <see cref="DirectoryVideoSource"/> class.
        /// </summary>
        public DirectoryVideoSource()
        {
            // _path is still empty here, so this assignment triggers no rebuild; frames appear
            // only after a directory is set.
            Extensions = "bmp,jpg,jpeg,jpe,png,gif,tif,tiff";
            Repeat = true;
            FrameDelay = 40;
        }

        /// <seealso cref="IVideoSource"/>
        public void AttachMatrix(IImageMatrix matrix)
        {
            lock (_matrices)
            {
                if (matrix == null)
                {
                    return;
                }
                // Null and already attached matrices are ignored; the argument is cast to IMatrix
                // for storage.
                if (!_matrices.Contains((IMatrix)matrix))
                {
                    _matrices.Add((IMatrix)matrix);
                };
            }
        }
        
        /// <summary>
        /// Reused for every frame: each file is loaded into it and then copied to the attached
        /// matrices.
        /// </summary>
        private readonly ColorMatrix _colorMatrix = new ColorMatrix(); 

        /// <seealso cref="IVideoSource"/>
        public void Close()
        {
            // Close stops playback, which clears _th, and then raises Closed.
            Stop();
            OnClosed();
        }

        /// <seealso cref="IVideoSource"/>
        public void DetachAllMatrices()
        {
            lock (_matrices)
            {
                _matrices.Clear();
            }
        }

        /// <seealso cref="IVideoSource"/>
        public void DetachMatrix(IImageMatrix matrix)
        {
            lock (_matrices)
            {
                if (matrix == null)
                {
                    return;
                }
                // Removing a matrix that is not attached has no effect.
                if (_matrices.Contains((IMatrix)matrix))
                {
                    _matrices.Remove((IMatrix)matrix);
                }
            }
        }

        /// <seealso cref="IVideoSource"/>
        public bool MatrixSupported(IImageMatrix matrix)
        {
            return MatrixSupported(matrix.GetType());
        }
        /// <seealso cref="IVideoSource"/>
        public bool MatrixSupported<T>() where T : class, IImageMatrix
        {
            return MatrixSupported(typeof(T));
        }

        public virtual IImageMatrix CreatePreferredMatrix()
        {
            // Creates an instance of the first supported type, which is ColorMatrix.
            return (IImageMatrix)Activator.CreateInstance(PreferredMatrixType);
        }

        public bool MatrixSupported(Type matrixType)
        {
            // Requires an exact type match, so a subclass of a supported type is not reported as
            // supported.
            return SupportedMatrixTypes.Contains(matrixType);
        }

        /// <seealso cref="IVideoSource"/>
        public void Open()
        {
        }

        /// <seealso cref="IVideoSource"/>
        public void Start()
        {
            lock (_threadLocker)
            {
                // A second Start while a worker exists is ignored. The worker is a background
                // thread, so it does not keep the process alive.
                if( _th == null)
                {
                    _stopped = false;
                    (_th = new Thread(ThreadProc) { IsBackground = true }).Start();
                    OnStarted();
                }
            }
        }

        /// <seealso cref="IVideoSource"/>
        public void Stop()
        {
            lock (_threadLocker)
            {
                // Does not wait for the worker, which exits after its current sleep and step.
                // Stopped is raised only if a worker was running.
                if (_th != null)
                {
                    _stopped = true;
                    _th = null;
                    OnStopped();
                }
            }
        }

        /// <summary>
        /// Jump to first image in directory.
        /// </summary>
        public bool GoFirst()
        {
            // Each Go method sets the index and returns the result of UpdateMatrix: true only for
            // an entry strictly between the first and the last.
            _current = 0;
            return UpdateMatrix();
        }

        /// <summary>
        /// Jump to last image in directory.
        /// </summary>
        public bool GoLast()
        {
            // On an empty list this sets -1, which UpdateMatrix keeps.
            _current = _files.Count - 1;
            return UpdateMatrix();
        }

        /// <summary>
        /// Jump to next image in directory.
        /// </summary>
        public bool GoNext()
        {
            _current++;
            return UpdateMatrix();
        }

        /// <summary>
        /// Jump to previous image in directory.
        /// </summary>
        public bool GoPrev()
        {
            _current--;
            return UpdateMatrix();
        }
        #endregion

        private void OnPreferredMatrixTypeChanged()
        {
            PreferredMatrixTypeChanged?.Invoke(this, EventArgs.Empty);
        }

        #region private/protected members

        /// <summary>
        /// Holds the list lock, so a rebuild cannot change the list during a read. Load errors are
        /// logged and swallowed, and CurrentChanged is raised whether or not the load succeeded.
        /// </summary>
        private bool UpdateMatrix()
        {
            bool isNotLast = false;

            lock (_files)
            {
                var file = string.Empty;

                try
                {
                    if (_files.Count > 0)
                    {
                        if (_current < 0)
                        {
                            _current = 0;
                        }
                        // With 4 entries and index 4, Repeat off raises Completed, stops the
                        // worker and parks at 3, and the last entry is then loaded again. Repeat
                        // on wraps the index to 0.
                        if (_current == _files.Count)
                        {
                            if (!Repeat)
                            {
                                Completed?.Invoke(this, new EventArgs());
                                Stop();
                                _current = _files.Count - 1;
                            }
                            else
                            {
                                _current = 0;
                            }
                        }

                        if (_current > 0 && _current < _files.Count - 1) {
                            isNotLast = true;
                        }

                        file = _files[_current];

                        // Reads the file through the GDI+ reader into the shared matrix; copying
                        // to the attached matrices follows.
                        _colorMatrix.Load(GdiPlusMatrixReader.Instance, file);

                        foreach (IMatrix matrix in _matrices)
                        {
                            _colorMatrix.CopyTo(matrix);
                        }

                        // The timestamp is taken after every attached matrix has been updated.
                        OnMatrixUpdated(DateTime.Now);
                    }
                    else
                    {
                        _current = -1;
                    }
                }
                catch(Exception e)
                {
                    Log.Error("DirectoryVideoSource.UpdateMatrix: " + file, e);
                }

                OnCurrentChanged(_current);
            }
            return isNotLast;
        }

        private void ThreadProc()
        {
            // Sleeps before each step, so the current entry stays shown for one full delay after
            // Start.
            while (!_stopped && _th == Thread.CurrentThread)
            {
                Thread.Sleep(FrameDelay);
                Current++;
            }
        }
        #endregion
    }
}
