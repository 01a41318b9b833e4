using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;

namespace Dalledor.Video
{
	/// <summary>
	///   <para>Обеспечивает интерфейс взаимодействия с объектами типа <see cref="IVideoSource" />.</para>
	/// </summary>
	/// <remarks>
	///   <para>Компонент <see cref="VideoSourceNavigator" /> обеспечивает, при наличии графических кнопок, их работу согласно их функционального назначения.</para>
	///   <para>Работа кнопок навигации без подключенного компонента <see cref="VideoSourceNavigator" /> не гарантирована.</para>
	/// </remarks>
	/// <seealso cref="IVideoSource" />
	public class VideoSourceNavigator : Component
	{
		private static readonly ILog Log = LogManager.GetCurrentClassLog();

		private bool _updating;
		private IImageProviderController _controller;
		private IVideoSource _source;
		private Control _btnFirst;
		private Control _btnPrev;
		private Control _btnNext;
		private Control _btnLast;
		private Control _btnStart;
		private Control _btnStop;
		private Control _btnStartStop;
		private TrackBar _trackVideoPos;
		private IContainer components;

		#region Events

		/// <summary>
		///   <para>Событие, возникающее после открытия или подключения источника.</para>
		/// </summary>
		public event EventHandler OpenedOrAttached;
		/// <summary>
		///   <para>Событие, возникающее после закрытия или отключения источника.</para>
		/// </summary>
		public event EventHandler ClosedOrDetached;
		/// <summary>
		///   <para>Событие, возникающее после запуска поточного воспроизведения видеоисточника.</para>
		/// </summary>
		/// <seealso cref="StartPlay" />
		public event EventHandler Started;
		/// <summary>
		///   <para>Событие, возникающее после остановки поточного воспроизведения видеоисточника.</para>
		/// </summary>
		/// <seealso cref="StopPlay" />
		public event EventHandler Stopped;
		/// <summary>
		///   <para>Событие, возникающее после изменения текущего кадра.</para>
		/// </summary>
		/// <seealso cref="Current">Текущий кадр</seealso>
		public event EventHandler<CurrentChangedEventArgs> CurrentChanged;

		#endregion

		#region Properties

		/// <summary>
		///   <para>Возвращает задержку в миллисекундах между поточным отображением соседних кадров видеоисточника.</para>
		/// </summary>
		/// <value>
		///   <para>Длительность задержки между соседними кадрами в миллисекундах.</para>
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int FrameDelay
		{
			get
			{
				var source = _source;
				// Without a video source, the delay is 0.
				return source != null ? source.FrameDelay : 0;
			}
			set
			{
			}
		}

		/// <summary>
		///   <para>Возвращает или задает <see cref="IImageProviderController" />, по которому определяется взаимодействие.</para>
		/// </summary>
		/// <value>
		///   <para>Источник сформированных кадров.</para>
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IImageProviderController Controller
		{
			get
			{
				return _controller;
			}
			set
			{
				// The old controller is unhooked and its detach is reported before the new value
				// is stored, so handlers never see both controllers.
				if (_controller != null)
				{
					DetachSource(_controller);
					_controller = null;

					_source = null;
					SourceClosedOrDetached();
				}

				_controller = value;
				_source = value as IVideoSource;

				if (_controller != null)
				{
					AttachSource(value);

					// An attached source that is already open is treated as newly opened, so the
					// track bar range is set. A closed one only refreshes the enabled state of the
					// controls.
					if (IsOpened)
						SourceOpenedOrAttached();
					else
						UpdateControls();
				}
			}
		}
		/// <summary>
		///   <para>Возвращает или задает порядковый номер текущего кадра в подключенном источнике.</para>
		/// </summary>
		/// <value>
		///   <para>Порядковый номер текущего кадра в источнике, начиная с нуля.</para>
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int Current
		{
			get
			{
				// Without a controller or an open source, the reported frame is 0.
				if (_controller == null || !IsOpened) return 0;

				return _controller.Current;
			}
			set
			{
				// A position set while the track bar range is being reset is ignored.
				if (_updating) return;

				if (_controller == null)
					return;

				// Positions cannot be set on a closed video source. Any failure in the controller
				// is logged, not thrown.
				if (_source != null && _source.State == VideoSourceState.Closed)
					return;

				try
				{
				    _controller.Current = value;
				}
				catch (Exception e)
				{
					Log.Warn("Set VideoSource.Current fail.", e);
				}
			}
		}

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		bool IsOpened
		{
			get
			{
				// A controller that is not an IVideoSource has no open or closed state, so it
				// counts as always open. Only a video source whose State is above Closed counts as
				// open.
				return _source == null || _source != null && _source.State > VideoSourceState.Closed;
			}
		}
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsPlay
		{
			get
			{
				// Playback is reported only for a video source in the Running state.
				return _source != null && _source.State == VideoSourceState.Running;
			}
		}

		/// <summary>
		///   <para>Возвращает или задает кнопку перехода к первому кадру источника.</para>
		/// </summary>
		/// <value>
		///   <para>экземпляр <see cref="Button" />.</para>
		/// </value>
		[Category("Controls")]
		[DefaultValue(null)]
		[Description("Кнопка \"В начало\"")]
		public Control FirstButton
		{
			get { return _btnFirst; }
			set { AttachButton(ref _btnFirst, value); }
		}
		/// <summary>
		///   <para>Возвращает или задает кнопку перехода к предыдущему кадру источника.</para>
		/// </summary>
		/// <value>
		///   <para>экземпляр <see cref="Button" />.</para>
		/// </value>
		[Category("Controls")]
		[DefaultValue(null)]
		[Description("Кнопка \"Предыдущий кадр\"")]
		public Control PrevButton
		{
			get { return _btnPrev; }
			set { AttachButton(ref _btnPrev, value); }
		}
		/// <summary>
		///   <para>Возвращает или задает кнопку перехода к следующему кадру источника.</para>
		/// </summary>
		/// <value>
		///   <para>экземпляр <see cref="Button" />.</para>
		/// </value>
		[Category("Controls")]
		[DefaultValue(null)]
		[Description("Кнопка \"Следующий кадр\"")]
		public Control NextButton
		{
			get { return _btnNext; }
			set { AttachButton(ref _btnNext, value); }
		}
		/// <summary>
		///   <para>Возвращает или задает кнопку перехода к последнему кадру источника.</para>
		/// </summary>
		/// <value>
		///   <para>экземпляр <see cref="Button" />.</para>
		/// </value>
		[Category("Controls")]
		[DefaultValue(null)]
		[Description("Кнопка \"В конец\"")]
		public Control LastButton
		{
			get { return _btnLast; }
			set { AttachButton(ref _btnLast, value); }
		}
		/// <summary>
		///   <para>Возвращает или задает кнопку запуска поточного воспроизведения источника.</para>
		/// </summary>
		/// <value>
		///   <para>экземпляр <see cref="Button" />.</para>
		/// </value>
		[Category("Controls")]
		[DefaultValue(null)]
		[Description("Кнопка \"Старт\"")]
		public Control StartButton
		{
			get { return _btnStart; }
			set
			{
				AttachButton(ref _btnStart, value);
				UpdateControls();
			}
		}
		/// <summary>
		///   <para>Возвращает или задает кнопку остановки поточного воспроизведения источника.</para>
		/// </summary>
		/// <value>
		///   <para>экземпляр <see cref="Button" />.</para>
		/// </value>
		[Category("Controls")]
		[DefaultValue(null)]
		[Description("Кнопка \"Стоп\"")]
		public Control StopButton
		{
			get { return _btnStop; }
			set
			{
				AttachButton(ref _btnStop, value);
				UpdateControls();
			}
		}
		/// <summary>
		///   <para>Возвращает или задает кнопку инвертирующего переключения поточного воспроизведения источника.</para>
		/// </summary>
		/// <value>
		///   <para>экземпляр <see cref="Button" />.</para>
		/// </value>
		[Category("Controls")]
		[DefaultValue(null)]
		[Description("Кнопка \"Старт/Стоп\"")]
		public Control StartStopButton
		{
			get { return _btnStartStop; }
			set
			{
				AttachButton(ref _btnStartStop, value);
				UpdateControls();
			}
		}
		/// <summary>
		///   <para>Возвращает или задает контрол, отображающий порядковый номер текущего кадра источника по его визуальному положению.</para>
		/// </summary>
		/// <value>
		///   <para>экземпляр <see cref="TrackBar" />.</para>
		/// </value>
		[Category("Controls")]
		[DefaultValue(null)]
		[Description("Контрол для отображения и изменения текущей позиции")]
		public TrackBar VideoPosTrackBar
		{
			get { return _trackVideoPos; }
			set
			{
				// Scroll is moved from the old track bar to the new one so only the current bar
				// drives the position.
				if (_trackVideoPos != null)
					_trackVideoPos.Scroll -= _trackOnScroll;

				_trackVideoPos = value;

				if (_trackVideoPos != null)
					_trackVideoPos.Scroll += _trackOnScroll;

				UpdateControls();
			}
		}

		#endregion

		/// <summary>
		///   <para>Инициализирует экземпляр класса.</para>
		/// </summary>
		public VideoSourceNavigator()
		{
			InitializeComponent();
		}

		/// <summary>
		///   <para>Инициализирует экземпляр класса с использованием <see cref="IContainer" />.</para>
		/// </summary>
		/// <param name="container"><see cref="IContainer" />, содержащий <see cref="Component" />.</param>
		/// <exception cref="ArgumentNullException">Параметр <paramref name="container" /> является 'null'.</exception>
		public VideoSourceNavigator(IContainer container)
		{
			Verify.Argument.IsNotNull(container, "container");

			// The container owns this component and disposes it together with the form.
			container.Add(this);
			InitializeComponent();
		}

		/// <summary>
		///   <para>Высвобождает занятые ресурсы.</para>
		/// </summary>
		/// <param name="disposing">'true' для освобождения управляемых и неуправляемых ресурсов; 'false' для освобождения только неуправляемых ресурсов.</param>
		protected override void Dispose(bool disposing)
		{
			// Setting Controller to null unhooks all source events, so the source no longer holds
			// a reference to this component through them.
			Controller = null;
			if (disposing && (components != null))
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		///   <para>Вызывает метод <see cref="IVideoSource.Start" />.</para>
		/// </summary>
		/// <exception cref="InvalidOperationException">Не подключен видеоисточник.</exception>
		public void StartPlay()
		{
			// Both playback methods need an IVideoSource. A controller that is only an
			// IImageProviderController cannot play.
			if (_source == null)
			{
				throw new InvalidOperationException("Видеоисточник не подключен");
			}
			_source.Start();
			UpdateControls();
		}
		/// <summary>
		///   <para>Вызывает метод <see cref="IVideoSource.Stop" />.</para>
		/// </summary>
		/// <exception cref="InvalidOperationException">Видеоисточник не подключен.</exception>
		public void StopPlay()
		{
			if (_source == null)
			{
				throw new InvalidOperationException("Видеоисточник не подключен");
			}
			_source.Stop();
			UpdateControls();
		}

		/// <summary>
		///   <para>Выполняет переход к первому кадру источника.</para>
		/// </summary>
		public void FirstFrame()
		{
			// Frame navigation does nothing without a controller or with a closed source.
			if (_controller == null) return;
			if (IsOpened)
			{
				_controller.GoFirst();
			}
		}
		/// <summary>
		///   <para>Выполняет переход к предыдущему кадру источника.</para>
		/// </summary>
		public void PrevFrame()
		{
			if (_controller == null) return;
			if (IsOpened)
			{
				_controller.GoPrev();
			}
		}
		/// <summary>
		///   <para>Выполняет переход к следующему кадру источника.</para>
		/// </summary>
		public void NextFrame()
		{
			if (_controller == null) return;
			if (IsOpened)
			{
				_controller.GoNext();
			}
		}
		/// <summary>
		///   <para>Выполняет переход к последнему кадру источника.</para>
		/// </summary>
		public void LastFrame()
		{
			if (_controller == null) return;
			if (IsOpened)
			{
				_controller.GoLast();
			}
		}

		/// <summary>
		/// The shared click handler is moved from the old button to the new one, so one button
		/// never receives the handler twice.
		/// </summary>
		void AttachButton(ref Control button, Control newButton)
		{
			if (button != null)
				button.Click -= _btnNavOnClick;

			button = newButton;

			if (button != null)
				button.Click += _btnNavOnClick;

			UpdateControls();
		}
		void DoStart()
		{
			// Start is requested only when the source is not already running, so a repeated click
			// is harmless.
			if (_source != null &&
				_source.State != VideoSourceState.Running)
			{
				StartPlay();
			}
		}
		void DoStop()
		{
			// Stop is requested only while the source is running.
			if (_source != null &&
				_source.State == VideoSourceState.Running)
			{
				StopPlay();
			}
		}
		void DoStartStop()
		{
			// Any state other than Running, closed included, leads to a start request.
			if (_source != null && _source.State == VideoSourceState.Running)
				StopPlay();
			else
				StartPlay();
		}

		void AttachSource(IImageProviderController controller)
		{
			var source = controller as IVideoSource;

			if (source != null)
			{
				source.Opened += _source_OnOpened;
				source.Closed += _source_OnClosed;
				source.Started += _source_OnStarted;
				source.Stopped += _source_OnStoped;
			}

			controller.CurrentChanged += _source_OnCurrentChanged;
		}
		void DetachSource(IImageProviderController controller)
		{
			var source = controller as IVideoSource;

			if (source != null)
			{
				source.Opened -= _source_OnOpened;
				source.Closed -= _source_OnClosed;
				source.Started -= _source_OnStarted;
				source.Stopped -= _source_OnStoped;
			}

			controller.CurrentChanged -= _source_OnCurrentChanged;
		}

		void SourceClosedOrDetached()
		{
			UpdateControls();
			// Controls are disabled before ClosedOrDetached is raised, so handlers see the final
			// state.
			ClosedOrDetached.Raise(this);
		}
		void SourceOpenedOrAttached()
		{
			// A controller is needed here, because Count sets the track bar range.
			if (_controller == null)
				throw new InvalidOperationException("Источник не открыт");

			var controller = _controller;
			// The flag makes the Current setter and the Scroll handler ignore changes while the
			// track bar range is reset. Otherwise, shrinking Maximum could move Value and write a
			// position back to the controller.
			_updating = true;
			SafeUpdateControl
			(
				_trackVideoPos,
				control =>
				{
					control.Minimum = 0;
					// The range holds zero-based frame numbers: a source with 100 frames gives
					// 0..99. With a Count of zero, Maximum becomes -1.
					control.Maximum = controller.Count - 1;
				}
			);
			_updating = false;
			UpdateControls();
			OpenedOrAttached.Raise(this);
		}

		void UpdateControls()
		{
			if (_controller != null)
			{
				var controller = _controller;
				var current = controller.Current;

				SafeUpdateControl
				(
					_trackVideoPos,
					control =>
					{
						// Scroll is unhooked while Value is set from the controller, so the update
						// does not echo back as a new position request.
						control.Scroll -= _trackOnScroll;
						control.Enabled = true;
						control.Value = current;
						control.Scroll += _trackOnScroll;
					}
				);
				SafeUpdateControl(_btnFirst, control => control.Enabled = current != 0);
				// Previous stays enabled at frame 0 when the controller wraps around (IsRotate).
				SafeUpdateControl(_btnPrev, control => control.Enabled = controller.IsRotate || current != 0);
				// Next and Last are disabled on frame Count - 1 unless wrapping is on. For 100
				// frames this is frame 99.
				SafeUpdateControl(_btnNext, control => control.Enabled = controller.IsRotate || current != controller.Count - 1);
				SafeUpdateControl(_btnLast, control => control.Enabled = current != controller.Count - 1);
				// Start/Stop is enabled whenever there is a next frame to play, or when wrapping
				// is on.
				SafeUpdateControl(_btnStartStop, control => control.Enabled = controller.IsRotate || current != controller.Count - 1);

				// Start and Stop are only updated for an open source. For a closed source they
				// keep their previous enabled state.
				if (IsOpened)
				{
					var source = _source;
					SafeUpdateControl
					(
						_btnStart,
						control => control.Enabled =
							_source != null &&
							source.State != VideoSourceState.Running &&
							(controller.IsRotate || current != controller.Count - 1)
					);
					SafeUpdateControl
					(
						_btnStop,
						control => control.Enabled =
							_source != null &&
							source.State == VideoSourceState.Running &&
							(controller.IsRotate || current != controller.Count - 1)
					);
				}
			}
			else
			{
				SafeUpdateControl(_trackVideoPos, control => control.Enabled = false);
				SafeUpdateControl(_btnFirst, control => control.Enabled = false);
				SafeUpdateControl(_btnPrev, control => control.Enabled = false);
				SafeUpdateControl(_btnNext, control => control.Enabled = false);
				SafeUpdateControl(_btnLast, control => control.Enabled = false);
				SafeUpdateControl(_btnStart, control => control.Enabled = false);
				SafeUpdateControl(_btnStop, control => control.Enabled = false);
				SafeUpdateControl(_btnStartStop, control => control.Enabled = false);
			}
		}
		static void SafeUpdateControl<T>(T control, Action<T> action)
			where T : Control
		{
			if (control == null)
				return;

			// Source events may arrive on a worker thread. BeginInvoke queues the change on the
			// control's UI thread without blocking the caller, so it may run after this method
			// returns.
			if (control.InvokeRequired)
				control.BeginInvoke(action, control);
			else
				action(control);
		}

		void _btnNavOnClick(object sender, EventArgs args)
		{
			// The map is rebuilt on every click so it always reflects the buttons assigned now.
			// Unassigned (null) buttons are skipped by ControlDictionary.Add.
			var actions = new ControlDictionary
				{
					{ _btnFirst, FirstFrame },
					{ _btnPrev, PrevFrame },
					{ _btnNext, NextFrame },
					{ _btnLast, LastFrame },
					{ _btnStart, DoStart },
					{ _btnStop, DoStop },
					{ _btnStartStop, DoStartStop },
				};

			try
			{
				// The sender must be one of the mapped buttons. Any failure, including an unknown
				// sender, is logged as a warning and never rethrown into the click handler.
				actions[sender].Invoke();
			}
			catch (Exception e)
			{
				var control = sender as Control;
				Log.Warn
				(
					String.Format(CultureInfo.InvariantCulture, "Press button {0} fail.", control != null ? control.Name : null),
					e
				);
			}
		}

		void _trackOnScroll(object sender, EventArgs args)
		{
			// The same guards as the Current setter apply. Scroll changes are ignored while the
			// range is being reset, or while the source is closed.
			if (_updating) return;
			if (_controller == null) return;
			if (_source != null && _source.State == VideoSourceState.Closed) return;

			try
			{
			    _controller.Current = _trackVideoPos.Value;
			}
			catch (Exception e)
			{
				Log.Warn("Set VideoSource.Current fail.", e);
			}
		}

		void _source_OnOpened(object sender, EventArgs e)
		{
			SourceOpenedOrAttached();
		}
		void _source_OnClosed(object sender, EventArgs e)
		{
			SourceClosedOrDetached();
		}
		void _source_OnStarted(object sender, EventArgs e)
		{
			// Controls are refreshed before the event is raised, so subscribers see the enabled
			// state for the new playback state.
			UpdateControls();
			Started.Raise(this, e);
		}
		void _source_OnStoped(object sender, EventArgs e)
		{
			UpdateControls();
			Stopped.Raise(this, e);
		}
		void _source_OnCurrentChanged(object sender, CurrentChangedEventArgs e)
		{
			// The controls are refreshed before subscribers are told about the new frame.
			UpdateControls();
			CurrentChanged.Raise(this, e);
		}

		void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
		}

		#region Nested Types

		/// <summary>
		/// A dictionary whose collection-initializer Add ignores null keys, so buttons that are not
		/// set can be listed without checks.
		/// </summary>
		sealed class ControlDictionary : Dictionary<object, Action>
		{
			public new void Add(object key, Action value)
			{
				if (key == null) return;

				base.Add(key, value);
			}
		}

		#endregion
	}
}
