/*
 * A WinForms user control for navigating frames. It lays out frame buttons, a position bar, a
 * speed bar and a current-frame box, and hands the buttons and position bar to an inner
 * VideoSourceNavigator that drives playback through its Controller. The control follows the
 * navigator's events to show the frame count, the current frame and a start or stop image, moving
 * to the UI thread when needed. It keeps the frame delay clamped between its bounds, and raises
 * two spec-button events whose handler exceptions are logged.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using VideoIcons = Dalledor.Video.Properties.Resources;

namespace Dalledor.Video
{
    public class VideoNavigator: UserControl
    {            
        /// <summary>
        /// Keys into the inherited Events list, so each instance stores its spec-button handlers
        /// there rather than in delegate fields.
        /// </summary>
        private static readonly object PrevSpecButtonPressedEvent = new object();
        private static readonly object NextSpecButtonPressedEvent = new object();
        private static readonly ILog Log = LogManager.GetLog(MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Shared default images. StartImage and StopImage read as null while a default is in use,
        /// which matches their DefaultValue(null), so the designer does not write the defaults out.
        /// </summary>
        protected static readonly Image DefaultStartImage = VideoIcons.start32;
        protected static readonly Image DefaultStopImage = VideoIcons.stop32;

        public event EventHandler PrevSpecButtonPressed
        {
            add
            {
                Events.AddHandler(PrevSpecButtonPressedEvent, value);
            }
            remove
            {
                Events.RemoveHandler(PrevSpecButtonPressedEvent, value);
            }
        }

        public event EventHandler NextSpecButtonPressed
        {
            add
            {
                Events.AddHandler(NextSpecButtonPressedEvent, value);
            }
            remove
            {
                Events.RemoveHandler(NextSpecButtonPressedEvent, value);
            }
        }

        /// <summary>
        /// The lookup yields null when nothing is subscribed, and in that case the call is skipped.
        /// Exceptions from handlers propagate to the click handler, which logs them.
        /// </summary>
        protected virtual void OnPrevSpecButtonPressed()
        {
            EventHandler eventHandler = (EventHandler)Events[PrevSpecButtonPressedEvent];
            if (eventHandler != null)
            {
                eventHandler(this, EventArgs.Empty);
            }
        }

        protected virtual void OnNextSpecButtonPressed()
        {
            EventHandler eventHandler = (EventHandler)Events[NextSpecButtonPressedEvent];
            if (eventHandler != null)
            {
                eventHandler(this, EventArgs.Empty);            
            }
        }

        /// <summary>
        /// Passes straight through to the inner navigator. Because it is hidden from the property
        /// grid and from designer serialization, it must be set in code.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IImageProviderController Controller
        {
            get
            {
                return this._nav.Controller;
            }
            set
            {
                this._nav.Controller = value;
            }
        }

        /// <summary>
        /// The setter clamps the value to MinFrameDelay..MaxFrameDelay before using it. With the
        /// bounds 10 and 150, setting 5 stores 10 and setting 200 stores 150. This keeps the speed
        /// bar's Value inside the Minimum and Maximum it was given, as a TrackBar requires, and the
        /// navigator gets the same value.
        /// </summary>
        [DefaultValue(10)]
        [Description("Задержка при автоматическом просмотре файла")]
        public int FrameDelay
        {
            get
            {
                return this._frameDelay;
            }
            set
            {
                this._frameDelay = value;
                if (this._frameDelay < this._minFrameDelay)
                {
                    this._frameDelay = this._minFrameDelay;
                }
                if (this._frameDelay > this._maxFrameDelay)
                {
                    this._frameDelay = this._maxFrameDelay;
                }
                this._trackSpeed.Value = this._frameDelay;
                this._nav.FrameDelay = this._frameDelay;
            }
        }

        /// <summary>
        /// Also updates the speed bar's Minimum. If the current delay falls below the new minimum
        /// it is raised to it, and the delay is then resent to the navigator.
        /// </summary>
        [DefaultValue(10)]
        [Description("Минимальная задержка при автоматическом просмотре файла")]
        public int MinFrameDelay
        {
            get
            {
                return this._minFrameDelay;
            }
            set
            {
                this._minFrameDelay = value;
                this._trackSpeed.Minimum = this._minFrameDelay;
                if (this._frameDelay < this._minFrameDelay)
                {
                    this._frameDelay = this._minFrameDelay;
                }
                this._nav.FrameDelay = this._frameDelay;
            }
        }

        /// <summary>
        /// Mirrors MinFrameDelay: it sets the bar's Maximum and lowers the current delay when it
        /// exceeds the new maximum.
        /// </summary>
        [DefaultValue(150)]
        [Description("Максимальная задержка при автоматическом просмотре файла")]
        public int MaxFrameDelay
        {
            get
            {
                return this._maxFrameDelay;
            }
            set
            {
                this._maxFrameDelay = value;
                this._trackSpeed.Maximum = this._maxFrameDelay;
                if (this._frameDelay > this._maxFrameDelay)
                {
                    this._frameDelay = this._maxFrameDelay;
                }
                this._nav.FrameDelay = this._frameDelay;
            }
        }

        /// <summary>
        /// Null in either direction means the default: setting null stores DefaultStartImage, and
        /// reading returns null while the default is stored. Assigning the same reference again
        /// does nothing; otherwise the button is redrawn for the current play state.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(null)]
        [Description("Изображние на кнопке 'Старт'")]
        public Image StartImage
        {
            get
            {
                if (ReferenceEquals(this._startImage, DefaultStartImage))
                {
                    return null;
                }
                return this._startImage;
            }
            set
            {
                if (ReferenceEquals(this._startImage, value))
                {
                    return;
                }
                this._startImage = value ?? DefaultStartImage;
                UpdateStartStopButton();
            }
        }

        [Category("Appearance")]
        [DefaultValue(null)]
        [Description("Изображние на кнопке 'Стоп'")]
        public Image StopImage
        {
            get
            {
                if (ReferenceEquals(this._stopImage, DefaultStopImage))
                {
                    return null;
                }
                return this._stopImage;
            }
            set
            {
                if (ReferenceEquals(this._stopImage, value))
                {
                    return;
                }
                this._stopImage = value ?? DefaultStopImage;
                UpdateStartStopButton();
            }
        }

        /// <summary>
        /// Reads true while either spec button is visible, and a write sets both buttons together.
        /// </summary>
        [Category("Appearance")]
        [DefaultValue(true)]
        [Description("Отображение дополнительных кнопок")]
        public bool SpecButtonVisible
        {
            get
            {
                return this._btnPrevSpec.Visible || this._btnNextSpec.Visible;
            }
            set
            {
                this._btnPrevSpec.Visible = value;
                this._btnNextSpec.Visible = value;
            }
        }

        [Category("Appearance")]
        [DefaultValue(false)]
        [Description("Отображение контрола изменения скорости воспроизведения")]
        public bool SpeedTrackVisible
        {
            get
            {
                return this._trackSpeed.Visible;
            }
            set
            {
                this._trackSpeed.Visible = value;
            }
        }

        private readonly VideoSourceNavigator _nav = new VideoSourceNavigator();
        private Image _startImage;
        private Image _stopImage;
        /// <summary>
        /// Set while SourceOpened rewrites the frame box's range, so that range-forced value
        /// changes are not written back into _nav.
        /// </summary>
        private bool _updating;
        private int _minFrameDelay = 10;
        private int _maxFrameDelay = 150;
        private int _frameDelay = 40;

        /// <summary>
        /// Order matters here. InitializeComponent creates the child controls every later line
        /// uses, and the speed bar's range is set before its Value so that the value 10 lies inside
        /// it. The delay starts at the minimum, 10, not at the field's initial 40.
        /// </summary>
        public VideoNavigator()
        {
            this.InitializeComponent();
            this._startImage = DefaultStartImage;
            this._stopImage = DefaultStopImage;
            this._btnStartStop.Image = this.IsPlaying ? this._stopImage : this._startImage;

            // These events can arrive off the UI thread, hence the InvokeRequired checks in
            // SourceOpened, SourceClosed, NavOnStarted, NavOnStopped and NavOnCurrentChanged.
            this._nav.OpenedOrAttached += (sender, args) => SourceOpened();
            this._nav.ClosedOrDetached += (sender, args) => SourceClosed();
            this._nav.Started += NavOnStarted;
            this._nav.Stopped += NavOnStopped;
            this._nav.CurrentChanged += this.NavOnCurrentChanged;

            // These controls get no handlers in this class; they are handed to the inner navigator
            // instead.
            this._nav.FirstButton = this._btnFirst;
            this._nav.PrevButton = this._btnPrev;
            this._nav.NextButton = this._btnNext;
            this._nav.LastButton = this._btnLast;
            this._nav.StartStopButton = this._btnStartStop;
            this._nav.VideoPosTrackBar = this._trackVideoPos;

            this._frameDelay = this._minFrameDelay;

            this._trackSpeed.Minimum = this._minFrameDelay;
            this._trackSpeed.Maximum = this._maxFrameDelay;
            this._trackSpeed.Value = this._frameDelay;

            this._trackSpeed.Visible = false;
        }

        public void StartPlay()
        {
            this._nav.StartPlay();
        }

        public void StopPlay()
        {
            this._nav.StopPlay();
        }

        public void FirstFrame()
        {
            this._nav.FirstFrame();
        }

        public void PrevFrame()
        {
            this._nav.PrevFrame();
        }

        public void NextFrame()
        {
            this._nav.NextFrame();
        }

        public void LastFrame()
        {
            this._nav.LastFrame();
        }

        bool IsPlaying { get { return this._nav.IsPlay; } }

        /// <summary>
        /// Invoke runs the update synchronously, so _updating is cleared only after it finishes.
        /// For example, with 250 frames Maximum becomes 249, and the designer's value of 99999
        /// drops to 249 and raises ValueChanged, which is ignored.
        /// </summary>
        private void SourceOpened()
        {
            this._updating = true;

            MethodInvoker methodInvoker = () =>
            {
                int count = this._nav.Controller.Count;
                this._txtAllFrames.Text = count.ToString();
                this._txtCurrentFrame.Minimum = 0;
                this._txtCurrentFrame.Maximum = count - 1;
                this._txtCurrentFrame.Enabled = true;
            };

            if (this.InvokeRequired)
            {
                this.Invoke(methodInvoker);
            }
            else
            {
                methodInvoker();
            }

            this._updating = false;
        }

        /// <summary>
        /// Clears the total and disables the box, but leaves its value and range for the next
        /// SourceOpened to reset.
        /// </summary>
        private void SourceClosed()
        {
            MethodInvoker methodInvoker = () =>
            {
                this._txtAllFrames.Text = string.Empty;
                this._txtCurrentFrame.Enabled = false;
            };

            if (this.InvokeRequired)
            {
                this.Invoke(methodInvoker);
                return;
            }
            methodInvoker();
        }

        /// <summary>
        /// Has no InvokeRequired check, so call it only on the UI thread, as the image setters do.
        /// </summary>
        private void UpdateStartStopButton()
        {
            this._btnStartStop.Image = this._nav.IsPlay ? this._stopImage : this._startImage;
        }

        /// <summary>
        /// The handler is detached while Value is set, so that showing the navigator's position
        /// does not write the same frame back into _nav.Current. BeginInvoke queues the update
        /// without blocking the raising thread. A Value outside the box's range throws, so
        /// _nav.Current must stay within 0..count-1.
        /// </summary>
        private void NavOnCurrentChanged(object sender, CurrentChangedEventArgs args)
        {
            MethodInvoker methodInvoker = () =>
            {
                this._txtCurrentFrame.ValueChanged -= this._txtCurrentFrame_ValueChanged;
                this._txtCurrentFrame.Value = this._nav.Current;
                this._txtCurrentFrame.ValueChanged += this._txtCurrentFrame_ValueChanged;
            };

            if (this._txtCurrentFrame.InvokeRequired)
            {
                this._txtCurrentFrame.BeginInvoke(methodInvoker);
                return;
            }
            methodInvoker();
        }

        private void NavOnStarted(object sender, EventArgs args)
        {
            ShowStartStopImage(true);
        }

        private void NavOnStopped(object sender, EventArgs args)
        {
            ShowStartStopImage(false);
        }

        /// <summary>
        /// Shows the stop image while playing and the start image otherwise. Off the UI thread
        /// the image is set later through BeginInvoke, and picked when it is set.
        /// </summary>
        private void ShowStartStopImage(bool playing)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new Action<bool>(ShowStartStopImage), playing);
                return;
            }
            this._btnStartStop.Image = playing ? this._stopImage : this._startImage;
        }

        /// <summary>
        /// Pushes a frame number the user typed or spun into the navigator, truncating the decimal
        /// to int. It does nothing while _updating is set.
        /// </summary>
        private void _txtCurrentFrame_ValueChanged(object sender, EventArgs e)
        {
            if (this._updating)
            {
                return;
            }
            this._nav.Current = (int) this._txtCurrentFrame.Value;
        }

        /// <summary>
        /// The bar's value is stored without clamping, because the bar's own Minimum and Maximum
        /// already match the delay bounds.
        /// </summary>
        private void _trackSpeed_Scroll(object sender, EventArgs e)
        {
            if (this._updating || this._nav.Controller == null)
            {
                return;
            }
            this._frameDelay = this._trackSpeed.Value;
            this._nav.FrameDelay = this._frameDelay;
        }

        /// <summary>
        /// Any subscriber exception is logged as a warning and swallowed, so it never reaches the
        /// message loop.
        /// </summary>
        private void _btnPrevSpec_Click(object sender, EventArgs e)
        {
            try
            {
                OnPrevSpecButtonPressed();
            }
            catch (Exception exp)
            {
                Log.Warn("Press PrevSpecButton fail.", exp);
            }
        }

        private void _btnNextSpec_Click(object sender, EventArgs e)
        {
            try
            {
                OnNextSpecButtonPressed();
            }
            catch (Exception exp)
            {
                Log.Warn("Press NextSpecButton fail.", exp);
            }
        }

        private System.Windows.Forms.ImageList _imageList16;
        private System.Windows.Forms.TrackBar _trackSpeed;
        private System.Windows.Forms.TrackBar _trackVideoPos;
        private System.Windows.Forms.Button _btnFirst;
        private System.Windows.Forms.Button _btnPrev;
        private System.Windows.Forms.Button _btnNext;
        private System.Windows.Forms.Button _btnLast;
        private System.Windows.Forms.Button _btnPrevSpec;
        private System.Windows.Forms.Button _btnNextSpec;
        private System.Windows.Forms.Button _btnStartStop;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.NumericUpDown _txtCurrentFrame;
        private System.Windows.Forms.Label _txtAllFrames;
        private System.Windows.Forms.ToolTip _tooltip;

        /// <summary>
        /// The components container holds the image list and tooltip; the base class disposes the
        /// child controls through Controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout. The image list indices are 0 for first, 1 for prev, 2 for next, 3 for
        /// last, 4 for prev-spec and 5 for next-spec. The constructor replaces the speed bar range
        /// set here, and SourceOpened replaces the frame box's 99999 and the label text.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VideoNavigator));
            this._trackSpeed = new System.Windows.Forms.TrackBar();
            this._trackVideoPos = new System.Windows.Forms.TrackBar();
            this._btnLast = new System.Windows.Forms.Button();
            this._imageList16 = new System.Windows.Forms.ImageList(this.components);
            this._btnPrev = new System.Windows.Forms.Button();
            this._btnNext = new System.Windows.Forms.Button();
            this._btnFirst = new System.Windows.Forms.Button();
            this._btnStartStop = new System.Windows.Forms.Button();
            this._btnPrevSpec = new System.Windows.Forms.Button();
            this._btnNextSpec = new System.Windows.Forms.Button();
            this._txtCurrentFrame = new System.Windows.Forms.NumericUpDown();
            this._txtAllFrames = new System.Windows.Forms.Label();
            this._tooltip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._trackSpeed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackVideoPos)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtCurrentFrame)).BeginInit();
            this.SuspendLayout();
            // 
            // _trackSpeed
            // 
            this._trackSpeed.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._trackSpeed.AutoSize = false;
            this._trackSpeed.LargeChange = 10;
            this._trackSpeed.Location = new System.Drawing.Point(286, 30);
            this._trackSpeed.Maximum = 100;
            this._trackSpeed.Name = "_trackSpeed";
            this._trackSpeed.Orientation = System.Windows.Forms.Orientation.Vertical;
            this._trackSpeed.Size = new System.Drawing.Size(19, 47);
            this._trackSpeed.TabIndex = 9;
            this._trackSpeed.TickStyle = System.Windows.Forms.TickStyle.None;
            this._tooltip.SetToolTip(this._trackSpeed, "Скорость проигрывания видеофайла");
            this._trackSpeed.Scroll += new System.EventHandler(this._trackSpeed_Scroll);
            // 
            // _trackVideoPos
            // 
            this._trackVideoPos.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._trackVideoPos.AutoSize = false;
            this._trackVideoPos.Location = new System.Drawing.Point(0, 6);
            this._trackVideoPos.Name = "_trackVideoPos";
            this._trackVideoPos.Size = new System.Drawing.Size(311, 24);
            this._trackVideoPos.TabIndex = 5;
            this._trackVideoPos.TickStyle = System.Windows.Forms.TickStyle.None;
            // 
            // _btnLast
            // 
            this._btnLast.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnLast.ImageIndex = 3;
            this._btnLast.ImageList = this._imageList16;
            this._btnLast.Location = new System.Drawing.Point(104, 40);
            this._btnLast.Name = "_btnLast";
            this._btnLast.Size = new System.Drawing.Size(32, 32);
            this._btnLast.TabIndex = 3;
            this._tooltip.SetToolTip(this._btnLast, "К последнему кадру");
            // 
            // _imageList16
            // 
            this._imageList16.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_imageList16.ImageStream")));
            this._imageList16.TransparentColor = System.Drawing.Color.Transparent;
            this._imageList16.Images.SetKeyName(0, "");
            this._imageList16.Images.SetKeyName(1, "");
            this._imageList16.Images.SetKeyName(2, "");
            this._imageList16.Images.SetKeyName(3, "");
            this._imageList16.Images.SetKeyName(4, "");
            this._imageList16.Images.SetKeyName(5, "");
            // 
            // _btnPrev
            // 
            this._btnPrev.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnPrev.ImageIndex = 1;
            this._btnPrev.ImageList = this._imageList16;
            this._btnPrev.Location = new System.Drawing.Point(39, 40);
            this._btnPrev.Name = "_btnPrev";
            this._btnPrev.Size = new System.Drawing.Size(32, 32);
            this._btnPrev.TabIndex = 1;
            this._tooltip.SetToolTip(this._btnPrev, "К предыдущему кадру");
            // 
            // _btnNext
            // 
            this._btnNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnNext.ImageIndex = 2;
            this._btnNext.ImageList = this._imageList16;
            this._btnNext.Location = new System.Drawing.Point(72, 40);
            this._btnNext.Name = "_btnNext";
            this._btnNext.Size = new System.Drawing.Size(32, 32);
            this._btnNext.TabIndex = 2;
            this._tooltip.SetToolTip(this._btnNext, "К следующему кадру");
            // 
            // _btnFirst
            // 
            this._btnFirst.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnFirst.ImageIndex = 0;
            this._btnFirst.ImageList = this._imageList16;
            this._btnFirst.Location = new System.Drawing.Point(6, 40);
            this._btnFirst.Name = "_btnFirst";
            this._btnFirst.Size = new System.Drawing.Size(32, 32);
            this._btnFirst.TabIndex = 0;
            this._tooltip.SetToolTip(this._btnFirst, "К первому кадру");
            // 
            // _btnStartStop
            // 
            this._btnStartStop.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this._btnStartStop.ImageIndex = 0;
            this._btnStartStop.Location = new System.Drawing.Point(317, 8);
            this._btnStartStop.Name = "_btnStartStop";
            this._btnStartStop.Size = new System.Drawing.Size(59, 64);
            this._btnStartStop.TabIndex = 4;
            this._tooltip.SetToolTip(this._btnStartStop, "Запустить/остановить пригрывание видеофайла");
            // 
            // _btnPrevSpec
            // 
            this._btnPrevSpec.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnPrevSpec.ImageIndex = 4;
            this._btnPrevSpec.ImageList = this._imageList16;
            this._btnPrevSpec.Location = new System.Drawing.Point(145, 40);
            this._btnPrevSpec.Name = "_btnPrevSpec";
            this._btnPrevSpec.Size = new System.Drawing.Size(32, 32);
            this._btnPrevSpec.TabIndex = 7;
            this._btnPrevSpec.Click += new System.EventHandler(this._btnPrevSpec_Click);
            // 
            // _btnNextSpec
            // 
            this._btnNextSpec.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnNextSpec.ImageIndex = 5;
            this._btnNextSpec.ImageList = this._imageList16;
            this._btnNextSpec.Location = new System.Drawing.Point(178, 40);
            this._btnNextSpec.Name = "_btnNextSpec";
            this._btnNextSpec.Size = new System.Drawing.Size(32, 32);
            this._btnNextSpec.TabIndex = 8;
            this._btnNextSpec.Click += new System.EventHandler(this._btnNextSpec_Click);
            // 
            // _txtCurrentFrame
            // 
            this._txtCurrentFrame.Location = new System.Drawing.Point(216, 36);
            this._txtCurrentFrame.Maximum = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this._txtCurrentFrame.Name = "_txtCurrentFrame";
            this._txtCurrentFrame.Size = new System.Drawing.Size(57, 20);
            this._txtCurrentFrame.TabIndex = 6;
            this._txtCurrentFrame.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this._tooltip.SetToolTip(this._txtCurrentFrame, "Номер текущего кадра");
            this._txtCurrentFrame.Value = new decimal(new int[] {
            99999,
            0,
            0,
            0});
            this._txtCurrentFrame.ValueChanged += new System.EventHandler(this._txtCurrentFrame_ValueChanged);
            // 
            // _txtAllFrames
            // 
            this._txtAllFrames.Location = new System.Drawing.Point(216, 58);
            this._txtAllFrames.Name = "_txtAllFrames";
            this._txtAllFrames.Size = new System.Drawing.Size(57, 14);
            this._txtAllFrames.TabIndex = 10;
            this._txtAllFrames.Text = "[99999]";
            this._txtAllFrames.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this._tooltip.SetToolTip(this._txtAllFrames, "Всего кадров");
            // 
            // VideoNavigator
            // 
            this.Controls.Add(this._txtAllFrames);
            this.Controls.Add(this._txtCurrentFrame);
            this.Controls.Add(this._trackSpeed);
            this.Controls.Add(this._btnNextSpec);
            this.Controls.Add(this._btnPrevSpec);
            this.Controls.Add(this._trackVideoPos);
            this.Controls.Add(this._btnLast);
            this.Controls.Add(this._btnPrev);
            this.Controls.Add(this._btnNext);
            this.Controls.Add(this._btnFirst);
            this.Controls.Add(this._btnStartStop);
            this.MinimumSize = new System.Drawing.Size(384, 80);
            this.Name = "VideoNavigator";
            this.Size = new System.Drawing.Size(384, 80);
            ((System.ComponentModel.ISupportInitialize)(this._trackSpeed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._trackVideoPos)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._txtCurrentFrame)).EndInit();
            this.ResumeLayout(false);

        }
    }
}
