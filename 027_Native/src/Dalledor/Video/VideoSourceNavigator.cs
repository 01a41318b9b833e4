/*
 * Binds WinForms buttons and a TrackBar to an image provider controller so a user can step through
 * frames, jump to either end, seek, and start or stop playback. Setting Controller unsubscribes
 * from the previous controller, subscribes to the new one and refreshes the controls. When the
 * controller also implements IVideoSource, its open, close, start and stop events are forwarded,
 * and its state gates navigation. Every handled source event ends in UpdateControls, which
 * recomputes each control's Enabled state from the current frame, Count and IsRotate, before the
 * matching public event is raised.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.ExceptionModel;
using Dalledor.RuntimeModel;

namespace Dalledor.Video
{
    [Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
    public class VideoSourceNavigator: Component
    {
        private static readonly ILog Log = LogManager.GetLog<VideoSourceNavigator>();

        /// <summary>
        /// Ignores null keys so the click map can be built while some buttons are unassigned; this
        /// Add hides the base one and is the one the collection initializer in _btnNavOnClick binds
        /// to.
        /// </summary>
        private sealed class ControlDictionary: Dictionary<object, Action>
        {
            public void Add(object key, Action value)
            {
                if (key == null) return;
                base.Add(key, value);
            }
        }

        /// <summary>
        /// Set while SourceOpenedOrAttached resets the TrackBar range, so the Current setter and
        /// the scroll handler ignore writes during that reset.
        /// </summary>
        private bool _updating;
        [CanBeNull]
        private IImageProviderController _controller;
        /// <summary>
        /// The same object as _controller when it implements IVideoSource, otherwise null; all
        /// state checks read this field.
        /// </summary>
        [CanBeNull]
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

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int FrameDelay
        {
            // Returns 0 when no IVideoSource is attached.
            get => _source?.FrameDelay ?? 0;
            set
            {
                if (_source is IVideoSource source) ;
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IImageProviderController Controller
        {
            get => _controller;
            set
            {
                // The old controller is detached and ClosedOrDetached is raised before the new
                // value is stored, so subscribers see a close for each replaced controller,
                // including when null is assigned.
                if (_controller != null)
                {
                    DetachSource(_controller);
                    _controller = null;
                    _source = null;
                    SourceClosedOrDetached();
                }
                
                _controller = value;
                // A controller without IVideoSource leaves _source null, and IsOpened then treats
                // it as always open.
                _source = value is IVideoSource source ? source : null;

                if (_controller != null)
                {
                    AttachSource(value);
                    // A video source that is still closed only has its controls refreshed; the
                    // track range is set when its Opened event later arrives.
                    if (IsOpened)
                    {
                        SourceOpenedOrAttached();
                    }
                    else
                    {
                        UpdateControls();
                    }
                }
            }
        }
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Current
        {
            // Reports 0 without a controller or while the source is closed, instead of querying
            // the controller.
            get => _controller != null && IsOpened ? _controller.Current : 0;
            set
            {
                // Writes are dropped during the range reset, without a controller, or while the
                // source is closed; an exception from the controller is logged as a warning and
                // not rethrown.
                if (_updating || _controller == null || _source is { State: VideoSourceState.Closed }) return;
                try { _controller.Current = value; }
                catch (Exception e) { Log.Warn(@"Set VideoSource.Current fail.", e); }
            }
        }

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        private bool IsOpened => _source != null ? _source is { State: > VideoSourceState.Closed } : true;

        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool IsPlay => _source is { State: VideoSourceState.Running };

        [Category("Controls"), DefaultValue(null), Description(@"Кнопка ""В начало""")]
        public Control FirstButton
        {
            get => _btnFirst;
            set => AttachButton(ref _btnFirst, value);
        }
        [Category("Controls"), DefaultValue(null), Description(@"Кнопка ""Предыдущий кадр""")]
        public Control PrevButton
        {
            get => _btnPrev;
            set => AttachButton(ref _btnPrev, value);
        }
        [Category("Controls"), DefaultValue(null), Description(@"Кнопка ""Следующий кадр""")]
        public Control NextButton
        {
            get => _btnNext;
            set => AttachButton(ref _btnNext, value);
        }
        [Category("Controls"), DefaultValue(null), Description(@"Кнопка ""В конец""")]
        public Control LastButton
        {
            get => _btnLast;
            set => AttachButton(ref _btnLast, value);
        }
        [Category("Controls"), DefaultValue(null), Description(@"Кнопка ""Старт""")]
        public Control StartButton
        {
            get => _btnStart;
            set
            {
                AttachButton(ref _btnStart, value);
                UpdateControls();
            }
        }
        [Category("Controls"), DefaultValue(null), Description(@"Кнопка ""Стоп""")]
        public Control StopButton
        {
            get => _btnStop;
            set
            {
                AttachButton(ref _btnStop, value);
                UpdateControls();
            }
        }
        [Category("Controls"), DefaultValue(null), Description(@"Кнопка ""Старт/Стоп""")]
        public Control StartStopButton
        {
            get => _btnStartStop;
            set
            {
                AttachButton(ref _btnStartStop, value);
                UpdateControls();
            }
        }
        [Category("Controls"), DefaultValue(null), Description(@"Контрол для отображения и изменения текущей позиции")]
        public TrackBar VideoPosTrackBar
        {
            get => _trackVideoPos;
            set
            {
                // The Scroll handler moves from the old TrackBar to the new one, so only the
                // assigned bar drives seeking.
                if (_trackVideoPos != null) _trackVideoPos.Scroll -= _trackOnScroll;
                _trackVideoPos = value;
                if (_trackVideoPos != null) _trackVideoPos.Scroll += _trackOnScroll;
                UpdateControls();
            }
        }

        public event EventHandler OpenedOrAttached;
        public event EventHandler ClosedOrDetached;
        public event EventHandler Started;
        public event EventHandler Stopped;
        public event EventHandler<CurrentChangedEventArgs> CurrentChanged;

        public VideoSourceNavigator()
        {
            InitializeComponent();
        }

        public VideoSourceNavigator(IContainer container)
        {
            Verify.Argument.IsNotNull(container, nameof(container));

            // Registering with the container lets it dispose this component together with its
            // other components.
            container.Add(this);
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            // Runs for both disposing values; clearing Controller unsubscribes from the source
            // events and raises ClosedOrDetached if a controller was attached.
            Controller = null;
            if (disposing) components?.Dispose();
            base.Dispose(disposing);
        }


        public void StartPlay()
        {
            // Unlike the frame methods, playback throws when there is no IVideoSource, which
            // includes a controller that does not implement it.
            if (_source == null)
                throw new InvalidOperationException(@"Видеоисточник не подключен");
            _source.Start();
            UpdateControls();
        }
        
        public void StopPlay()
        {
            if (_source == null)
                throw new InvalidOperationException(@"Видеоисточник не подключен");
            _source.Stop();
            UpdateControls();
        }

        public void FirstFrame()
        {
            // Does nothing without a controller or while the source is closed; controls are not
            // refreshed here but through the controller's CurrentChanged event.
            if (_controller == null) return;

            if (IsOpened) _controller.GoFirst();
        }

        public void PrevFrame()
        {
            if (_controller == null) return;

            if (IsOpened) _controller.GoPrev();
        }

        public void NextFrame()
        {
            if (_controller == null) return;

            if (IsOpened) _controller.GoNext();
        }

        public void LastFrame()
        {
            if (_controller == null) return;
            if (IsOpened) _controller.GoLast();
        }

        /// <summary>
        /// The handler is removed before it is added, so assigning the same control again leaves a
        /// single subscription.
        /// </summary>
        private void AttachButton(ref Control button, Control newButton)
        {
            if (button != null)
                button.Click -= _btnNavOnClick;
            button = newButton;
            if (button != null)
                button.Click += _btnNavOnClick;
            UpdateControls();
        }

        private void DoStart()
        {
            if (_source != null && _source.State != VideoSourceState.Running) StartPlay();
        }

        private void DoStop()
        {
            if (_source is { State: VideoSourceState.Running }) StopPlay();
        }

        /// <summary>
        /// Toggles by state; with no source this falls into StartPlay, whose exception the click
        /// handler logs.
        /// </summary>
        private void DoStartStop()
        {
            if (_source is { State: VideoSourceState.Running }) StopPlay();
            else StartPlay();
        }

        /// <summary>
        /// Lifecycle events are hooked only for an IVideoSource, while CurrentChanged is hooked for
        /// every controller; DetachSource mirrors this so each handler is removed again.
        /// </summary>
        private void AttachSource(IImageProviderController controller)
        {
            if (controller is IVideoSource videoSource)
            {
                videoSource.Opened += _source_OnOpened;
                videoSource.Closed += _source_OnClosed;
                videoSource.Started += _source_OnStarted;
                videoSource.Stopped += _source_OnStopped;
            }
            controller.CurrentChanged += _source_OnCurrentChanged;
        }

        private void DetachSource(IImageProviderController controller)
        {
            if (controller is IVideoSource videoSource)
            {
                videoSource.Opened -= _source_OnOpened;
                videoSource.Closed -= _source_OnClosed;
                videoSource.Started -= _source_OnStarted;
                videoSource.Stopped -= _source_OnStopped;
            }
            controller.CurrentChanged -= _source_OnCurrentChanged;
        }

        private void SourceClosedOrDetached()
        {
            UpdateControls();
            ClosedOrDetached?.Invoke(this, EventArgs.Empty);
        }

        private void SourceOpenedOrAttached()
        {
            // Reached only from Controller's setter or the source's Opened event, so a controller
            // is expected here.
            if (_controller == null) throw new InvalidOperationException("Источник не открыт");
            var source = _controller;

            _updating = true;           
            SafeUpdateControl<TrackBar>(_trackVideoPos, control =>
                                                        {
                                                            control.Minimum = 0;
                                                            // Each frame index gets one track position; for
                                                            // Count 100 the bar spans 0 to 99.
                                                            control.Maximum = source.Count - 1;
                                                        });
            _updating = false;

            UpdateControls();
            OpenedOrAttached?.Invoke(this, EventArgs.Empty);
        }

        private void UpdateControls()
        {
            if (_controller is { } controller)
            {
                // The current frame is read once and captured, so every control is judged against
                // the same frame even when its update is queued by BeginInvoke.
                var current = controller.Current;
                SafeUpdateControl<TrackBar>(_trackVideoPos, control =>
                                                            {
                                                                // The scroll handler is detached around the
                                                                // assignment so setting Value cannot feed back into
                                                                // the controller's Current.
                                                                control.Scroll -= _trackOnScroll;
                                                                control.Enabled = true;
                                                                control.Value = current;
                                                                control.Scroll += _trackOnScroll;
                                                            });
                // First and Last disable at their own end, while Prev, Next and StartStop stay
                // enabled at the ends when IsRotate is set. With Count 10, current 9 and IsRotate
                // false, First and Prev stay enabled and Next, Last and StartStop are disabled.
                SafeUpdateControl<Control>(_btnFirst, control => control.Enabled = current != 0);
                SafeUpdateControl<Control>(_btnPrev, control => control.Enabled = controller.IsRotate || current != 0);
                SafeUpdateControl<Control>(_btnNext, control => control.Enabled = controller.IsRotate || current != controller.Count - 1);
                SafeUpdateControl<Control>(_btnLast, control => control.Enabled = current != controller.Count - 1);
                SafeUpdateControl<Control>(_btnStartStop, control => control.Enabled = controller.IsRotate || current != controller.Count - 1);
                // Start and Stop are refreshed only while opened and otherwise keep their last
                // state. Start needs a source that is not running, Stop a running one, and both
                // need a frame left unless IsRotate is set.
                if (IsOpened)
                {
                    var source = _source;
                    SafeUpdateControl<Control>(_btnStart, control => control.Enabled = _source != null && source.State != VideoSourceState.Running && (controller.IsRotate || current != controller.Count - 1));
                    SafeUpdateControl<Control>(_btnStop, control => control.Enabled = _source != null && source.State == VideoSourceState.Running && (controller.IsRotate || current != controller.Count - 1));
                }
            }
            else
            {
                // Without a controller every assigned control is disabled.
                SafeUpdateControl<TrackBar>(_trackVideoPos, control => control.Enabled = false);
                SafeUpdateControl<Control>(_btnFirst, control => control.Enabled = false);
                SafeUpdateControl<Control>(_btnPrev, control => control.Enabled = false);
                SafeUpdateControl<Control>(_btnNext, control => control.Enabled = false);
                SafeUpdateControl<Control>(_btnLast, control => control.Enabled = false);
                SafeUpdateControl<Control>(_btnStart, control => control.Enabled = false);
                SafeUpdateControl<Control>(_btnStop, control => control.Enabled = false);
                SafeUpdateControl<Control>(_btnStartStop, control => control.Enabled = false);
            }
        }

        /// <summary>
        /// Null controls are skipped, so unassigned buttons need no checks. From a non-UI thread
        /// the action is queued with BeginInvoke and runs later, without the caller waiting for it.
        /// </summary>
        private static void SafeUpdateControl<T>(T control, Action<T> action) where T: Control
        {
            if (control == null) return;
            if (control.InvokeRequired)
            {
                control.BeginInvoke(action, control);
                return;
            }

            action(control);
        }

        private void _btnNavOnClick(object sender, EventArgs args)
        {
            // The map is rebuilt on each click so it reflects the buttons assigned now. Null
            // buttons are skipped, but each control may fill only one role, since a duplicate key
            // makes Add throw.
            var map = new ControlDictionary
                      {
                          { _btnFirst,   FirstFrame   },
                          { _btnPrev,    PrevFrame    },
                          { _btnNext,    NextFrame    },
                          { _btnLast,    LastFrame    },
                          { _btnStart,   DoStart      },
                          { _btnStop,    DoStop       },
                          { _btnStartStop, DoStartStop }
                      };

            // Errors from the chosen action, such as StartPlay's InvalidOperationException, are
            // logged with the sender's Name instead of reaching the message loop.
            try { map[sender](); }
            catch (Exception e) { Log.Warn(string.Format(CultureInfo.InvariantCulture, @"Press button {0} fail.", ((Control)sender).Name), e); }
        }

        private void _trackOnScroll(object sender, EventArgs args)
        {
            // Uses the same guard as the Current setter, so seeking is ignored during the range
            // reset, without a controller, or while the source is closed.
            if (_updating || _controller == null || _source is { State: VideoSourceState.Closed }) return;
            try { _controller.Current = _trackVideoPos.Value; }
            catch (Exception e) { Log.Warn(@"Set VideoSource.Current fail.", e); }
        }

        private void _source_OnOpened(object sender, EventArgs e) => SourceOpenedOrAttached();

        private void _source_OnClosed(object sender, EventArgs e) => SourceClosedOrDetached();

        /// <summary>
        /// Controls are refreshed before Started is raised, so subscribers already see the Start
        /// and Stop buttons in their new state.
        /// </summary>
        private void _source_OnStarted(object sender, EventArgs e)
        {
            UpdateControls();
            Started?.Invoke(this, e);
        }

        private void _source_OnStopped(object sender, EventArgs e)
        {
            UpdateControls();
            Stopped?.Invoke(this, e);
        }

        /// <summary>
        /// The source's own CurrentChangedEventArgs is passed on unchanged, with this navigator as
        /// the sender.
        /// </summary>
        private void _source_OnCurrentChanged(object sender, CurrentChangedEventArgs e)
        {
            UpdateControls();
            CurrentChanged?.Invoke(this, e);
        }

        #region Код, автоматически создаваемый конструктором компонентов

        /// <summary>
        /// Creates the container that Dispose releases when disposing is true.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
    }
}
