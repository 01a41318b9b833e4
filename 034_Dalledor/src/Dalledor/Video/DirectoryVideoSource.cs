/*
 * Plays the image files of one folder as a video. Setting Directory scans the folder for files
 * whose extension is in Extensions, adding each one FrameRepeat times. UpdateMatrix then decodes
 * the file at Current into a shared ColorMatrix and copies it into every attached matrix. Start
 * runs a background thread that waits FrameDelay milliseconds and advances Current, while the Go
 * methods step through the same list by hand. Reaching the end either wraps to the first file or,
 * when Repeat is false, raises Completed and stops. Locking _files guards the file list, _matrices
 * guards the attached matrices, and _threadLocker guards thread start and stop.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Dalledor.Imaging.GdiPlus;
using Dalledor.Localization;
using Dalledor.Systems.Config;
using Dalledor.Verify;
using System.Text;
using System.Collections;

namespace Dalledor.Video
{
	public class DirectoryVideoSource : IImageProviderController, IImageProvider, IConfigurationValue, IVideoSource
	{
		#region Constructor

		public DirectoryVideoSource()
		{
			// Assigning Extensions also reassigns Directory, but the path is still empty here, so
			// no folder is scanned.
			Extensions = "bmp,jpg,jpeg,jpe,png,gif,tif,tiff";
			Repeat = true;
			FrameDelay = 40;
		}

		#endregion

		#region Events

		public event EventHandler<MatrixUpdatedEventArgs> MatrixUpdated;

		public event EventHandler Opened;

		public event EventHandler Closed;

		public event EventHandler Started;

		public event EventHandler Stopped;

		public event EventHandler Completed;

		public event EventHandler PreferredMatrixTypeChanged;

		public event EventHandler<CurrentChangedEventArgs> CurrentChanged;

		public event EventHandler<CurrentChangingEventArgs> CurrentChanging;

		#endregion

		#region Event Methods

		protected virtual void OnMatrixUpdated(DateTime timeStamp)
		{
			var matrixUpdated = MatrixUpdated;

			if (matrixUpdated != null)
			{
				matrixUpdated(this, new MatrixUpdatedEventArgs(timeStamp));
			}
		}

		protected virtual void OnOpened()
		{
			var opened = Opened;

			if (opened != null)
			{
				opened(this, EventArgs.Empty);
			}
		}

		protected virtual void OnClosed()
		{
			var closed = Closed;

			if (closed != null)
			{
				closed(this, EventArgs.Empty);
			}
		}

		protected virtual void OnStarted()
		{
			var started = Started;

			if (started != null)
			{
				started(this, EventArgs.Empty);
			}
		}

		protected virtual void OnStopped()
		{
			var stopped = Stopped;

			if (stopped != null)
			{
				stopped(this, EventArgs.Empty);
			}
		}

		protected virtual void OnCurrentChanging(int oldValue, int newValue)
		{
			var currentChanging = CurrentChanging;

			if (currentChanging != null)
			{
				currentChanging(this, new CurrentChangingEventArgs(oldValue, newValue));
			}
		}

		protected virtual void OnCurrentChanged(int newValue)
		{
			var currentChanged = CurrentChanged;

			if (currentChanged != null)
			{
				currentChanged(this, new CurrentChangedEventArgs(newValue));
			}
		}

		protected virtual void OnCompleted()
		{
			var completed = Completed;

			if (completed != null)
			{
				completed(this, EventArgs.Empty);
			}

		}
		#endregion

		#region Properties

		public bool IsRotate
		{
			get { return false; }
			set { }
		}

		public IEnumerable<Type> SupportedMatrixTypes
		{
			get
			{
				return new[]
			    {
			        typeof (ColorMatrix),
			        typeof (Matrix),
			    };
			}
		}

		public Type PreferredMatrixType
		{
			get { return SupportedMatrixTypes.FirstOrDefault(); }
		}

		public int Count
		{
			get { return _files.Count; }
		}

		public int Current
		{
			get { return _current; }
			// Every assignment reloads the frame, even when the value is unchanged; UpdateMatrix,
			// not this setter, clamps or wraps out-of-range values.
			set
			{
				_current = value;
				UpdateMatrix();
			}
		}

		public int FrameDelay { get; set; }

		#endregion

		#region Localization

		LocalizationScope LocalizationScope { get; } = new LocalizationScope("Dalledor.Video.DirectoryVideoSource");

		#endregion

		private string _path = string.Empty;

		private readonly List<string> _files = new List<string>();

		private readonly IList<IMatrix> _matrices = new List<IMatrix>();

		private int _current = -1;

		private readonly Object _threadLocker = new object();

		public string Name
		{
			get
			{
				return Locale.Current.GetString(LocalizationScope + "Name");
			}
		}

		/// <summary>
		/// Reports Running only while a playback thread reference is held; before Start and after
		/// Stop it reports Opened.
		/// </summary>
		public VideoSourceState State
		{
			get
			{
				if (_th != null) return VideoSourceState.Running;
				return VideoSourceState.Opened;
			}
		}

		private string _extensions = "bmp,jpg,jpeg,jpe,png,gif,tif,tiff";

		private int _frameRepeat = 1;

		public int FrameRepeat
		{
			get { return _frameRepeat; }
			set
			{
				_frameRepeat = value;
				// Reassigning Directory to itself rescans the folder so the new count takes
				// effect. For example, FrameRepeat 3 with files a.png and b.jpg gives the list a,
				// a, a, b, b, b, in the order GetFiles returned them.
				Directory = Directory;
			}
		}

		public string Extensions
		{
			get { return _extensions; }
			set
			{
				_extensions = value;
				// Rescans the folder with the new extension list, as FrameRepeat does.
				Directory = Directory;
			}
		}

		public bool Repeat { get; set; }

		public string Directory
		{
			get
			{
				return _path;
			}
			set
			{
				// The path is stored even when it does not exist, but then the previous file list
				// and position are left as they were.
				_path = value;

				if (System.IO.Directory.Exists(_path))
				{
					lock (_files)
					{
						_files.Clear();

						// Spaces are removed and each entry gets a leading dot, so "png, GIF"
						// yields ".png" and ".GIF". The comparison below ignores case, so
						// "photo.gif" matches.
						var diss = Extensions.Replace(" ", "").Split(',').Select(tmp => "." + tmp);
						string[] files = System.IO.Directory.GetFiles(_path);

						foreach (var file in files)
						{
							foreach (var diss2 in diss)
							{
								try
								{
									if (string.Equals(diss2, Path.GetExtension(file), StringComparison.InvariantCultureIgnoreCase))
									{
										// A match is added FrameRepeat times in a row, so the
										// image stays on screen for that many ticks; a FrameRepeat
										// of 0 or below adds nothing.
										for (int i = 0; i < _frameRepeat; i++)
											_files.Add(file);
									}
								}
								catch { }
							}
						}

						// A rescan restarts at the first entry; UpdateMatrix takes the _files lock
						// again, which the same thread can re-enter.
						_current = 0;
						UpdateMatrix();
					}
				}
			}
		}

		#region Implementation of IConfigurationValue

		void IConfigurationValue.LoadState(PropertyBag propertyBag)
		{
			Dalledor.Verify.Argument.IsNotNull(propertyBag, "propertyBag");
			// Directory is loaded first, using the current Extensions and FrameRepeat. The
			// Extensions and FrameRepeat setters below each rescan, so the final list reflects all
			// loaded values. A missing key gives an empty path, which is never scanned.
			Directory = propertyBag.GetValue("Directory", string.Empty);
			Extensions = propertyBag.GetValue("Extensions", this.Extensions);
			Repeat = propertyBag.GetValue("Repeat", this.Repeat);
			FrameDelay = propertyBag.GetValue("FrameDelay", this.FrameDelay);
			FrameRepeat = propertyBag.GetValue("FrameRepeat", this.FrameRepeat);
		}

		void IConfigurationValue.SaveState(PropertyBag propertyBag)
		{
			Dalledor.Verify.Argument.IsNotNull(propertyBag, "propertyBag");
			propertyBag.SetValue("Directory", Directory);
			propertyBag.SetValue("Extensions", this.Extensions);
			propertyBag.SetValue("Repeat", this.Repeat);
			propertyBag.SetValue("FrameDelay", this.FrameDelay);
			propertyBag.SetValue("FrameRepeat", this.FrameRepeat);
		}

		#endregion



		private void OnPreferredMatrixTypeChanged()
		{
			var preferredMatrixTypeChanged = PreferredMatrixTypeChanged;

			if (preferredMatrixTypeChanged != null)
			{
				preferredMatrixTypeChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Normalises _current and then loads that file. An index below zero becomes 0. An index of
		/// exactly Count wraps to 0 under Repeat; otherwise it raises Completed, stops playback and
		/// stays on the last file. Returns true only when the index lies strictly between the first
		/// and last entries, so GoFirst and GoLast always get false. Load errors are logged and
		/// swallowed, and CurrentChanged is raised in every case.
		/// </summary>
		private bool UpdateMatrix()
		{
			bool complete = false;
			lock (_files)
			{
				string fileName = string.Empty;

				try
				{
					if (_files.Count > 0)
					{
						if (_current < 0) _current = 0;

						// Example with five entries: GoNext from index 4 gives 5. Under Repeat
						// this wraps to 0; with Repeat off it fires Completed, calls Stop and sets
						// the index back to 4.
						if (_current == _files.Count)
						{
							if (!Repeat)
							{
								var completed = Completed;

								if (completed != null)
									completed(this, new EventArgs());

								// When called on the playback thread this clears _th, which ends
								// ThreadProc's loop after the current tick.
								Stop();
								_current = _files.Count - 1;
							}
							else
								_current = 0;
						}

						if (_current > 0 && _current < _files.Count - 1)
						{
							complete = true;
						}

						fileName = _files[_current];

						// The bitmap is disposed once its pixels are read into _colorMatrix, which
						// is reused for every frame and then copied into each attached matrix.
						using (var bitmap = (Bitmap)Bitmap.FromFile(fileName))
						{
							_colorMatrix.Load<Bitmap>(ColorMatrixBitmapReader.Instance, bitmap);
						}

						foreach (var matrix in _matrices)
						{
							_colorMatrix.CopyTo(matrix);
						}

						OnMatrixUpdated(DateTime.Now);
					}
					else
					{
						// With no files the position becomes -1, and that is the value
						// CurrentChanged then reports.
						_current = -1;
					}
				}
				catch (Exception e)
				{
					Log.Error("DirectoryVideoSource.UpdateMatrix: " + fileName, e);
				}

				OnCurrentChanged(_current);
			}
			return complete;
		}

		#region Implementation of IVideoSource

		/// <summary>
		/// The argument is cast to IMatrix, so a matrix that does not implement it throws
		/// InvalidCastException; attaching the same matrix twice has no effect.
		/// </summary>
		public void AttachMatrix(IImageMatrix matrix)
		{
			lock (_matrices)
			{
				if (matrix == null) return;

				if (!_matrices.Contains((IMatrix)matrix))
				{
					_matrices.Add((IMatrix)matrix);
				}
			}
		}

		/// <summary>
		/// Stops playback, which clears the thread reference, and then raises Closed.
		/// </summary>
		public void Close()
		{
			Stop();
			OnClosed();
		}

		public void DetachAllMatrices()
		{
			lock (_matrices)
			{
				_matrices.Clear();
			}
		}

		public void DetachMatrix(IImageMatrix matrix)
		{
			lock (_matrices)
			{
				if (matrix == null) return;

				if (_matrices.Contains((IMatrix)matrix))
				{
					_matrices.Remove((IMatrix)matrix);
				}
			}
		}

		public bool MatrixSupported(IImageMatrix matrix)
		{
			return MatrixSupported(matrix.GetType());
		}

		public bool MatrixSupported<T>() where T : class, IImageMatrix
		{
			return MatrixSupported(typeof(T));
		}

		/// <summary>
		/// Creates an instance of the first supported type, ColorMatrix, through its parameterless
		/// constructor.
		/// </summary>
		public virtual IImageMatrix CreatePreferredMatrix()
		{
			return (IImageMatrix)Activator.CreateInstance(PreferredMatrixType);
		}

		public bool MatrixSupported(Type matrixType)
		{
			return SupportedMatrixTypes.Contains(matrixType);
		}

		public void Open()
		{

		}



		/// <summary>
		/// A second Start while a thread exists does nothing. _stopped is reset so that a thread
		/// started after Stop keeps running.
		/// </summary>
		public void Start()
		{
			lock (_threadLocker)
			{
				if (_th == null)
				{
					_stopped = false;
					_th = new System.Threading.Thread(new System.Threading.ThreadStart(ThreadProc)) { IsBackground = true };
					_th.Start();
					OnStarted();
				}
			}
		}

		/// <summary>
		/// Only signals the thread and drops the reference, without waiting for it. If Stop falls
		/// during the thread's sleep, one more frame is still loaded after it returns.
		/// </summary>
		public void Stop()
		{
			lock (_threadLocker)
			{
				if (_th != null)
				{
					_stopped = true;
					_th = null;
					OnStopped();
				}
			}
		}

		#endregion

		#region Implementation of IImageProviderController

		public bool GoFirst()
		{
			_current = 0;
			return UpdateMatrix();
		}

		public bool GoLast()
		{
			_current = _files.Count - 1;
			return UpdateMatrix();
		}

		public bool GoNext()
		{
			_current++;
			return UpdateMatrix();
		}

		public bool GoPrev()
		{
			_current--;
			return UpdateMatrix();
		}

		#endregion

		private readonly ColorMatrix _colorMatrix = new ColorMatrix();

		#region Implementation of IEnumerable

		public IEnumerator<Matrix> GetEnumerator()
		{
			yield break;
		}

		#endregion

		private static readonly ILog Log = LogManager.GetCurrentClassLog();

		#region Util

		private bool _stopped;

		private System.Threading.Thread _th;

		/// <summary>
		/// Each tick waits FrameDelay milliseconds and then advances through the Current setter,
		/// which loads the next frame. The loop ends when Stop sets _stopped or when _th no longer
		/// refers to this thread, so a thread replaced by a later Start also exits.
		/// </summary>
		private void ThreadProc()
		{
			while (!_stopped && _th == System.Threading.Thread.CurrentThread)
			{
				System.Threading.Thread.Sleep(FrameDelay);
				Current++;
			}
		}
		#endregion
	}
}
