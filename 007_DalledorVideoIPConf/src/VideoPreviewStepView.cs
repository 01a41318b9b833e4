/*
 * Builds the video-preview step view. For each capture method in the configuration context it
 * creates a radio button and a controller that owns that method's video source and image matrix.
 * Checking a radio makes its controller active: its video starts and its matrix feeds the shared
 * image, while the previous controller is closed. Frame events advance the FPS counters and
 * invalidate the image cache on the UI thread, and the active controller's capture errors appear
 * in a clickable overlay. UpdateState pushes the context's current configuration to every
 * controller, enabling only the methods whose provider supports it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Collections.Generic;
using System.Windows.Forms;
using Dalledor.Diagnostics;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Verify;
using Dalledor.Widgets;
using Dalledor.GdiPlus;
using Image = Dalledor.Imaging.Image;

namespace Dalledor.Video.IPConf
{
    internal class VideoPreviewStepView : UserControl
    {
        /// <summary>
        /// Scope prefix for every string this view looks up, built from names so it reads
        /// Video.IPConf.VideoPreviewStepView.
        /// </summary>
        static LocalizationScope LocalizationScope { get; } =
            new LocalizationScope(nameof(Video) + "." + nameof(IPConf) + "." + nameof(VideoPreviewStepView));

        /// <summary>
        /// Shared placeholder given to the image whenever no capture method is active, so the image
        /// never gets a null matrix.
        /// </summary>
        static IImageMatrix EmptyMatrix { get; } = new Matrix();

        /// <summary>
        /// Prefixes the id with this view's scope before lookup; fallback is used when the current
        /// locale has no entry.
        /// </summary>
        static string GetLocalizedString(string stringId, string fallback = null) => Locale.Current.GetString(LocalizationScope + stringId, fallback);

        #region StreamCaptureMethodController

        /// <summary>
        /// Binds one capture method to its radio button and owns the video source created from that
        /// method's provider; the view keeps one per method and switches which one is active.
        /// </summary>
        sealed class StreamCaptureMethodController
        {
            IImageMatrix _imageMatrix;
            IPCameraConnectionConfiguration _configuration;
            bool _isEnabled;
            bool _isActive;
            /// <summary>
            /// Error from the latest RestartVideo attempt, cleared at the start of each attempt.
            /// </summary>
            Exception _exception;

            public event EventHandler<MatrixUpdatedEventArgs> ImageMatrixUpdated;
            public event EventHandler ExceptionChanged;

            void OnExceptionChanged(EventArgs e)
            {
                ExceptionChanged?.Invoke(this, e);
            }

            /// <summary>
            /// The source and its preferred matrix are created once here and reused across
            /// activations; the source's frame notifications are re-raised as ImageMatrixUpdated
            /// with this controller as sender.
            /// </summary>
            public StreamCaptureMethodController(StreamCaptureMethod method, RadioButton selector)
            {
                Method = method;
                Selector = selector;
                VideoSource = method.VideoSourceProvider.CreateVideoSource();
                ImageMatrix = VideoSource.CreatePreferredMatrix();
                VideoSource.MatrixUpdated += OnVideoSourceMatrixUpdated;
            }

            public RadioButton Selector { get; }

            public IVideoSource VideoSource { get; }

            public StreamCaptureMethod Method { get; }

            public Exception Exception
            {
                get { return _exception; }
                private set
                {
                    // Compared by reference, so assigning the same exception again raises nothing,
                    // while going back to null after an error does raise the event and lets the
                    // view hide its overlay.
                    if (!ReferenceEquals(_exception, value))
                    {
                        _exception = value;
                        OnExceptionChanged(EventArgs.Empty);
                    }
                }
            }

            public IImageMatrix ImageMatrix
            {
                get { return _imageMatrix; }
                private set
                {
                    if (!ReferenceEquals(_imageMatrix, value))
                    {
                        // The old matrix is detached before the new one is attached; a null on
                        // either side skips that call.
                        if (_imageMatrix != null)
                        {
                            VideoSource.DetachMatrix(_imageMatrix);
                        }

                        _imageMatrix = value;
                        if (_imageMatrix != null)
                        {
                            VideoSource.AttachMatrix(_imageMatrix);
                        }
                    }
                }
            }

            public bool IsActive
            {
                get { return _isActive; }
                set
                {
                    if (_isActive != value)
                    {
                        _isActive = value;
                        // Activation runs the whole stop/open/start sequence; its outcome is
                        // reported through Exception rather than thrown.
                        if (value)
                        {
                            RestartVideo();
                        }
                        else
                        {
                            // Deactivation calls Close rather than Stop; a later RestartVideo
                            // reopens the source when its state reads Closed.
                            try
                            {
                                VideoSource.Close();
                            }
                            catch
                            {
                                return;
                            }
                        }
                        // Keeps the radio in step with the state; when activation came from the
                        // radio itself it is already checked and this changes nothing.
                        Selector.Checked = value;
                    }
                }
            }

            public bool IsEnabled
            {
                get { return _isEnabled; }
                set
                {
                    if (_isEnabled != value)
                    {
                        _isEnabled = value;
                        Selector.Enabled = value;
                    }
                }
            }

            public IPCameraConnectionConfiguration Configuration
            {
                get { return _configuration; }
                set
                {
                    if (!ReferenceEquals(_configuration, value))
                    {
                        _configuration = value;
                        // An unsupported configuration only disables the radio and leaves the
                        // source as it was; a supported one reconfigures the source each time a
                        // new configuration object arrives.
                        if (Method.VideoSourceProvider.Supports(_configuration))
                        {
                            IsEnabled = true;
                            Method.VideoSourceProvider.Configure(VideoSource, _configuration);
                        }
                        else
                        {
                            IsEnabled = false;
                        }
                    }
                }
            }

            void OnVideoSourceMatrixUpdated(object sender, MatrixUpdatedEventArgs e)
            {
                ImageMatrixUpdated?.Invoke(this, e);
            }

            /// <summary>
            /// Moves the source forward one state at a time, re-reading State after each step:
            /// Started is stopped, then Closed is opened, then Opened is started, so a running
            /// source is restarted and an opened one goes straight to Start. The first step that
            /// throws stores its exception and returns false. True means no step threw, even when
            /// the state matched none of the checks.
            /// </summary>
            public bool RestartVideo()
            {
                Exception = null;
                if (VideoSource.State == VideoSourceState.Started)
                {
                    try
                    {
                        VideoSource.Stop();
                    }
                    catch (Exception e)
                    {
                        Exception = e;
                        return false;
                    }                                                         
                }
                if (VideoSource.State == VideoSourceState.Closed)
                {
                    try
                    {
                        VideoSource.Open();
                    }
                    catch(Exception e)
                    {
                        Exception = e;
                        return false;
                    }                    
                }
                if (VideoSource.State == VideoSourceState.Opened)
                {
                    try
                    {                        
                        VideoSource.Start();
                    }
                    catch (Exception x)
                    {
                        Exception = x;
                        return false;
                    }
                }

                return true;
            }
        }

        #endregion

        #region FpsCounterWidget

        /// <summary>
        /// Overlay showing the FPS counter's value, with a small green bar whose position moves
        /// with the frame count.
        /// </summary>
        sealed class FpsCounterWidget : Widget
        {
            #region Variables

            static Font DefaultFont { get; } = SystemFonts.MessageBoxFont;
            /// <summary>
            /// Black at alpha 128, so the video stays visible behind the counter.
            /// </summary>
            static Color DefaultBackground { get; } = Color.FromArgb(128, 0, 0, 0);

            const string FpsLabelText = "FPS:";

            Font _font;
            Color _background;
            /// <summary>
            /// Written from the frame-notification path and read while rendering; volatile makes
            /// each render read the latest stored value.
            /// </summary>
            volatile int _frameCounter;
            #endregion

            /// <summary>
            /// Each distinct FPS value is formatted once with the invariant culture and reused on
            /// later renders, avoiding a new string per paint.
            /// </summary>
            static readonly Dictionary<int, string> _fpsValues = new Dictionary<int, string>();
            static string FpsToString(int fps)
            {
                if (!_fpsValues.TryGetValue(fps, out string value))
                {
                    value = fps.ToString(CultureInfo.InvariantCulture);
                    _fpsValues.Add(fps, value);
                }

                return value;
            }

            #region Constructors

            public FpsCounterWidget(FpsCounter fpsCounter)
                : base(WidgetFlags.Default)
            {
                Argument.IsNotNull(fpsCounter, nameof(fpsCounter));

                _font = DefaultFont;
                _background = DefaultBackground;

                // Base size of 45x20 at the default DPI, rescaled to the current one.
                Size = DpiConverter.DefaultToCurrent.Rescale(new Size(45, 20));
                HandlesMouseEvents = false;

                FpsCounter = fpsCounter;
                FpsCounter.ValueChanged += OnFpsCounterValueChanged;
            }

            #endregion

            #region Properties

            FpsCounter FpsCounter { get; }

            public Font Font
            {
                get { return _font; }
                set
                {
                    Argument.IsNotNull(value, nameof(value));
                    if (!ReferenceEquals(_font, value))
                    {
                        _font = value;
                        Invalidate();
                    }
                }
            }

            public Color Background
            {
                get { return _background; }
                set
                {
                    if (_background != value)
                    {
                        _background = value;
                        Invalidate();
                    }
                }
            }

            #endregion

            #region Methods

            /// <summary>
            /// May be raised off the UI thread, so the repaint is marshalled to the host control
            /// when needed.
            /// </summary>
            void OnFpsCounterValueChanged(object sender, EventArgs e)
            {
                if (!IsVisible)
                    return;

                var hostControl = HostControl;
                if (hostControl == null || hostControl.IsDisposed)
                    return;

                if (FpsCounter.Value > 1)
                    return;

                if (hostControl.InvokeRequired)
                {
                    try
                    {
                        // The host can be disposed between the check above and this call; the
                        // queued call checks again, and an ObjectDisposedException from
                        // BeginInvoke is ignored.
                        hostControl.BeginInvoke(new MethodInvoker(() => 
                        {
                            if (!hostControl.IsDisposed)
                            {
                                Invalidate();
                            }
                        }));
                    }
                    catch(ObjectDisposedException)
                    {
                    }
                }
                else
                {
                    Invalidate();
                }
            }

            #endregion

            #region Drawing

            /// <summary>
            /// Paints the background, then the activity bar along the top, then the label on the
            /// left and the value on the right in the area below the bar.
            /// </summary>
            protected override void OnRender(Graphics graphics, Point location, Rectangle clipRectangle)
            {
                var bounds = new Rectangle(location, Size);
                var fpsText = FpsToString(FpsCounter.Value);

                using (var backgroundBrush = new SolidBrush(Background))
                {
                    graphics.FillRectangle(backgroundBrush, bounds);
                }

                // Bar height is 2 pixels at 96 DPI, scaled by the vertical DPI: at 144 DPI it is
                // (int)(2 * 1.5) = 3.
                var verticalScaling = graphics.DpiY / 96.0f;
                int animationBarHeight = (int)(2 * verticalScaling);

                var labelBounds = bounds;

                // The modulo divisor below is Width - 3; requiring Width > 5 keeps it at 3 or
                // more, so it is never zero or negative.
                if (Width > 5)
                {

                    int animationBarWidth = 2;
                    {
                        // Position cycles from 1 to Width - 3, keeping the 2-pixel bar inside the
                        // widget: with Width 45, frame 100 gives 1 + 100 % 42 = 17.
                        int animationBarX = 1 + _frameCounter % (Width - 1 - animationBarWidth);
                        graphics.FillRectangle(Brushes.LightGreen, new Rectangle(bounds.X + animationBarX, bounds.Y + 1,
                                                                           animationBarWidth, animationBarHeight));
                    }
                }

                labelBounds.Y += animationBarHeight;
                labelBounds.Height -= animationBarHeight;

                TextRenderer.DrawText(graphics, FpsLabelText, Font, labelBounds, Color.White, TextFormatFlags.VerticalCenter);
                TextRenderer.DrawText(graphics, fpsText, Font, labelBounds, Color.White, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
            }

            #endregion

            /// <summary>
            /// Wraps to 0 at int.MaxValue instead of overflowing; a negative count would make the
            /// modulo above negative and put the bar outside the widget.
            /// </summary>
            public void Increment()
            {
                if (_frameCounter >= int.MaxValue)
                {
                    _frameCounter = 0;
                }
                else
                {
                    _frameCounter++;
                }
            }
        }

        #endregion

        #region ExceptionPanel

        /// <summary>
        /// Overlay that is visible only while an exception is assigned. It shows a localized
        /// failure message and opens the full exception in a dialog when clicked.
        /// </summary>
        sealed class ExceptionWidget : Widget
        {
            Exception _exception;

            public ExceptionWidget()
                : base(WidgetFlags.Default)
            {
                Cursor = Cursors.Hand;
                IsVisible = false;
            }

            public Exception Exception
            {
                get { return _exception; }
                set
                {
                    if (!ReferenceEquals(_exception, value))
                    {
                        _exception = value;
                        // Visibility follows the exception, so assigning null hides the overlay.
                        IsVisible = value != null;
                        Invalidate();
                    }
                }
            }

            protected override void OnRender(Graphics graphics, Point location, Rectangle clipRectangle)
            {
                if (Exception == null)
                    return;

                var bounds = new Rectangle(location, Size);

                using (var backgroundBrush = new SolidBrush(Color.FromArgb(200, 0, 0, 0)))
                {
                    graphics.FillRectangle(backgroundBrush, bounds);
                    
                }
                var frameBounds = bounds;
                // DrawRectangle with a 1-pixel pen covers Width + 1 pixels, so shrinking by one
                // keeps the right and bottom edges of the border inside the bounds.
                frameBounds.Width -= 1;
                frameBounds.Height -= 1;
                using (var borderPen = new Pen(Color.FromArgb(128, 255, 255, 255)))
                {
                    graphics.DrawRectangle(borderPen, frameBounds);
                }

                TextRenderer.DrawText(graphics, GetLocalizedString("FailedToCaptureStream"), SystemFonts.MessageBoxFont, bounds, Color.White, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping);
            }

            protected override void OnClick(EventArgs e)
            {
                if (Exception == null)
                    return;

                // The dialog is modal and owned by the host control when there is one; it is
                // disposed once it closes, and the base click runs only afterwards.
                using (var form = new ExceptionForm(Exception))
                {
                    if (HostControl != null)
                    {
                        form.ShowDialog(HostControl);
                    }
                    else
                    {
                        form.ShowDialog();
                    }
                }

                base.OnClick(e);
            }
        }

        #endregion

        /// <summary>
        /// One controller per capture method, in the same order as the context's CaptureMethods and
        /// the radio buttons.
        /// </summary>
        readonly List<StreamCaptureMethodController> _controllers;

        /// <summary>
        /// Shared display surface; its matrix is switched to the active controller's matrix.
        /// </summary>
        readonly Image _image;

        readonly BalloonNotificationService _notificationService;

        readonly FpsCounter _fpsCounter;

        /// <summary>
        /// Controller whose video is running and shown; null when no method is selected.
        /// </summary>
        StreamCaptureMethodController _activeController;

        IPCameraConnectionConfiguration _configuration;

        ControlWidgetAdapter _widgetAdapter;

        readonly Widget _rootWidget;

        readonly FpsCounterWidget _fpsWidget;

        readonly ExceptionWidget _exceptionWidget;

        /// <summary>
        /// Builds the image inside the video host panel, then the widget tree on top of it, then
        /// one radio and controller per capture method. Widget positions are computed from the root
        /// widget's size at this point and afterwards follow their anchors as it resizes.
        /// </summary>
        public VideoPreviewStepView(ConfigurationContext context)
        {
            Argument.IsNotNull(context, nameof(context));

            InitializeComponent();

            this.Localize(LocalizationScope);

            ConfigurationContext = context;

            _fpsCounter = new FpsCounter();
            _notificationService = new BalloonNotificationService();
            _controllers = new List<StreamCaptureMethodController>();
            _image = new Image
            {
                Dock = DockStyle.Fill,
                SizeMode = ImageSizeMode.Fit,
                Parent = _pnlVideoHost,
                Renderer = ImageRenderer.Default,
                Smooth = true,
                DoubleBuffer = true,
                ManualUpdateRendererCache = true,
            };

            _widgetAdapter = new ControlWidgetAdapter(_image, false)
            {
                RootWidget = _rootWidget = new Widget(WidgetFlags.Default)
                {
                    Layout = new WidgetLayout
                    {
                        Dock = DockStyle.Fill,
                    }
                },
            };

            _fpsWidget = new FpsCounterWidget(_fpsCounter)
            {
                Layout = new WidgetLayout
                {
                    Anchor = AnchorStyles.Bottom | AnchorStyles.Left,
                },
                IsVisible = false
            };
            // Placed 5 scaled pixels from the root widget's left and bottom edges; the bottom-left
            // anchor keeps it there on resize.
            _fpsWidget.Location = new Point(DpiConverter.DefaultToCurrent.RescaleX(5),
                                            _rootWidget.Height - _fpsWidget.Height - DpiConverter.DefaultToCurrent.RescaleY(5));
            _fpsWidget.Parent = _rootWidget;

            // Starts 5 scaled pixels right of the FPS widget and ends 5 from the root's right
            // edge: at 96 DPI with the FPS widget at x 5 and 45 wide, left is 55 and width is
            // rootWidth - 60, so the right edge is rootWidth - 5.
            _exceptionWidget = new ExceptionWidget
            {
                Layout = new WidgetLayout
                {
                    Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
                },
                Bounds = new Rectangle(
                _fpsWidget.Left + _fpsWidget.Width + DpiConverter.DefaultToCurrent.RescaleX(5),
                _fpsWidget.Top,
                _rootWidget.Width - DpiConverter.DefaultToCurrent.RescaleX(10) - _fpsWidget.Left - _fpsWidget.Width,
                DpiConverter.DefaultToCurrent.RescaleY(20)),
                Parent = _rootWidget,
            };
            {


                // Radios are stacked in 20-pixel rows from the top of the capture-method panel and
                // stay disabled until a configuration their provider supports arrives.
                var selectorBounds = _pnlCaptureMethods.ClientRectangle;
                selectorBounds.Height = 20;

                foreach (var method in context.CaptureMethods)
                {
                    var selector = new RadioButton
                    {
                        Bounds = selectorBounds,
                        Text = method.DisplayName.Value,
                        Parent = _pnlCaptureMethods,
                        FlatStyle = FlatStyle.System,
                        Enabled = false,
                        Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right,
                    };

                    // Advances to the next row; after three methods Y is 60, which becomes the
                    // panel height below.
                    selectorBounds.Y += selectorBounds.Height;

                    var controller = new StreamCaptureMethodController(method, selector);
                    // The tag lets the shared CheckedChanged handler find the controller behind
                    // the radio.
                    selector.Tag = controller;
                    selector.CheckedChanged += OnCaptureMethodCheckedChanged;
                    // Only exception changes are subscribed here; frame events are subscribed only
                    // for the active controller, in ActiveController.
                    controller.ExceptionChanged += OnControllerExceptionChanged;
                    _controllers.Add(controller);
                }

                _pnlCaptureMethods.Height = selectorBounds.Y;
            }
        }

        /// <summary>
        /// Errors from inactive controllers are ignored, so the overlay reflects only the method
        /// being shown.
        /// </summary>
        void OnControllerExceptionChanged(object sender, EventArgs e)
        {
            if (!ReferenceEquals(sender, ActiveController))
                return;

            _exceptionWidget.Exception = ((StreamCaptureMethodController)sender).Exception;
        }

        /// <summary>
        /// The counters advance on the calling thread, which may be the capture thread, while the
        /// image cache is invalidated on the UI thread.
        /// </summary>
        void OnControllerImageMatrixUpdated(object sender, MatrixUpdatedEventArgs e)
        {
            if (!ReferenceEquals(sender, ActiveController) || IsDisposed)
                return;

            _fpsCounter.Increment();
            _fpsWidget.Increment();

            {
                // ManualUpdateRendererCache is set on the image, so each new frame requests the
                // cache refresh explicitly here; the queued call checks for disposal again before
                // touching the image.
                if (InvokeRequired)
                {
                    try
                    {
                        BeginInvoke(new MethodInvoker(() =>
                        {
                            if (!IsDisposed)
                            {
                                _image.InvalidateCache();
                            }
                        }));
                    }
                    catch (ObjectDisposedException)
                    {
                    }
                }
                else
                {
                    _image.InvalidateCache();
                }
            }
        }

        ConfigurationContext ConfigurationContext { get; }

        /// <summary>
        /// Order matters here. The old controller's frame handler is removed before it is
        /// deactivated, and the image matrix is switched before the new one starts. The new
        /// controller is stored before IsActive is set, so an exception raised while starting
        /// already passes the sender check in OnControllerExceptionChanged.
        /// </summary>
        StreamCaptureMethodController ActiveController
        {
            get { return _activeController; }
            set
            {
                if (!ReferenceEquals(_activeController, value))
                {
                    _exceptionWidget.Exception = null;

                    if (_activeController != null)
                    {
                        _activeController.ImageMatrixUpdated -= OnControllerImageMatrixUpdated;
                        _activeController.IsActive = false;
                    }

                    _activeController = value;
                    // EmptyMatrix takes the place of null when no controller is active.
                    _image.Matrix = _activeController?.ImageMatrix ?? EmptyMatrix;

                    if (_activeController != null)
                    {
                        _activeController.ImageMatrixUpdated += OnControllerImageMatrixUpdated;
                        _activeController.IsActive = true;
                    }

                    // Restart and the FPS counter are available only while a method is active.
                    _btnRestart.Enabled = value != null;
                    _fpsWidget.IsVisible = value != null;
                }
            }
        }

        /// <summary>
        /// Reacts only to a radio becoming checked; the previous radio's uncheck raises this event
        /// as well and is ignored.
        /// </summary>
        void OnCaptureMethodCheckedChanged(object sender, EventArgs e)
        {
            var selector = (RadioButton)sender;
            if (selector.Checked)
            {
                ActiveController = selector.Tag as StreamCaptureMethodController;
            }
        }

        /// <summary>
        /// Compared by reference, so fetching the same configuration object again does not
        /// reconfigure the sources; a new object is pushed to every controller, active or not.
        /// </summary>
        IPCameraConnectionConfiguration Configuration
        {
            get { return _configuration; }
            set
            {
                if (!ReferenceEquals(_configuration, value))
                {
                    _configuration = value;
                    foreach (var controller in _controllers)
                    {
                        controller.Configuration = value;
                    }
                }
            }
        }

        /// <summary>
        /// Null when no capture method is active.
        /// </summary>
        public IVideoSourceProvider VideoSourceProvider => ActiveController?.Method.VideoSourceProvider;

        public IVideoSource VideoSource => ActiveController?.VideoSource;

        /// <summary>
        /// Deactivates the current method, which closes its source and unchecks its radio.
        /// </summary>
        internal void Reset()
        {
            ActiveController = null;
        }

        /// <summary>
        /// Until this runs, every radio stays disabled, since the constructor creates them
        /// disabled.
        /// </summary>
        internal void UpdateState()
        {
            Configuration = ConfigurationContext.GetConfiguration();
        }
        /// <summary>
        /// Opens the context's address as an HTTP URL through the shell, and launch failures are
        /// ignored; a blank address only plays the asterisk sound.
        /// </summary>
        private void _btnOpenInWebBrowser_Click(object sender, EventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(this.ConfigurationContext.Address))
            {
                try
                {
                    // The returned Process is disposed at once; only the launch matters here.
                    Process.Start(new ProcessStartInfo("http://" + this.ConfigurationContext.Address + "/"))?.Dispose();
                }
                catch
                {
                }
            }
            else
            {
                System.Media.SystemSounds.Asterisk?.Play();
            }
        }

        private void _btnRestart_Click(object sender, EventArgs e)
        {
            // Failures show through the exception overlay instead of being reported here.
            ActiveController?.RestartVideo();
        }

        /// <summary>
        /// Fails with a balloon error on the capture-method panel when no method is selected; any
        /// selected method passes, even one whose video failed to start.
        /// </summary>
        internal bool ValidateUserInput()
        {
            if (ActiveController == null)
            {
                _notificationService.NotifyInputError(_pnlCaptureMethods, ToolTipIcon.Error,
                    GetLocalizedString("MethodNotSelectedTitle"),
                    GetLocalizedString("MethodNotSelectedMessage")
                    );

                return false;
            }

            return true;
        }

        /// <summary>
        /// Reset runs first, so the active source is closed and its frame handler removed before
        /// the counter it feeds is disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Reset();
                foreach (var controller in _controllers)
                {
                    controller.ExceptionChanged -= OnControllerExceptionChanged;
                    controller.Selector.CheckedChanged -= OnCaptureMethodCheckedChanged;
                }
                _fpsCounter.Dispose();
                _notificationService.Dispose();
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;
        private Panel _pnlVideoHost;
        private Panel _pnlCaptureMethods;
        private Button _btnRestart;
        private Button _btnOpenInWebBrowser;

        /// <summary>
        /// Designer layout in 96-DPI units, scaled by AutoScaleMode.Dpi; the constructor replaces
        /// the capture-method panel height set here once the radios are added.
        /// </summary>
        private void InitializeComponent()
        {
            this._pnlVideoHost = new System.Windows.Forms.Panel();
            this._pnlCaptureMethods = new System.Windows.Forms.Panel();
            this._btnRestart = new System.Windows.Forms.Button();
            this._btnOpenInWebBrowser = new System.Windows.Forms.Button();
            this.SuspendLayout();
            //
            // _pnlVideoHost
            //
            this._pnlVideoHost.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._pnlVideoHost.Location = new System.Drawing.Point(132, 3);
            this._pnlVideoHost.Name = "_pnlVideoHost";
            this._pnlVideoHost.Size = new System.Drawing.Size(690, 531);
            this._pnlVideoHost.TabIndex = 0;
            //
            // _pnlCaptureMethods
            //
            this._pnlCaptureMethods.Location = new System.Drawing.Point(3, 3);
            this._pnlCaptureMethods.Name = "_pnlCaptureMethods";
            this._pnlCaptureMethods.Size = new System.Drawing.Size(123, 14);
            this._pnlCaptureMethods.TabIndex = 1;
            //
            // _btnRestart
            //
            this._btnRestart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnRestart.Enabled = false;
            this._btnRestart.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnRestart.Location = new System.Drawing.Point(660, 540);
            this._btnRestart.Name = "_btnRestart";
            this._btnRestart.Size = new System.Drawing.Size(162, 23);
            this._btnRestart.TabIndex = 0;
            this._btnRestart.Text = "%RestartVideo%";
            this._btnRestart.UseVisualStyleBackColor = true;
            this._btnRestart.Click += new System.EventHandler(this._btnRestart_Click);
            //
            // _btnOpenInWebBrowser
            //
            this._btnOpenInWebBrowser.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnOpenInWebBrowser.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this._btnOpenInWebBrowser.Location = new System.Drawing.Point(492, 540);
            this._btnOpenInWebBrowser.Name = "_btnOpenInWebBrowser";
            this._btnOpenInWebBrowser.Size = new System.Drawing.Size(162, 23);
            this._btnOpenInWebBrowser.TabIndex = 0;
            this._btnOpenInWebBrowser.Text = "%OpenInBrowser%";
            this._btnOpenInWebBrowser.UseVisualStyleBackColor = true;
            this._btnOpenInWebBrowser.Click += new System.EventHandler(this._btnOpenInWebBrowser_Click);
            //
            // VideoPreviewStepView
            //
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this._btnOpenInWebBrowser);
            this.Controls.Add(this._btnRestart);
            this.Controls.Add(this._pnlCaptureMethods);
            this.Controls.Add(this._pnlVideoHost);
            this.Name = "VideoPreviewStepView";
            this.Size = new System.Drawing.Size(825, 566);
            this.ResumeLayout(false);

        }

        #endregion
    }
}
