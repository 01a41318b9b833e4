/*
 * Lets the user pick one of the context's capture methods with radio buttons and shows a live
 * preview of that method's video, with an FPS counter and the last error drawn as widgets over the
 * picture. Each method gets a nested controller that owns one video source and the image matrix
 * attached to it. The view keeps one active controller at a time and subscribes only to that
 * controller's frame events. UpdateState pulls a configuration from the context and pushes it to
 * every controller, which enables its radio button only when its provider supports that
 * configuration. Checking a button makes its controller active, which closes the previous source
 * and restarts the new one.
 */
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Imaging.Widgets;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Widgets;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Media;
using System.Windows.Forms;
using Image = Dalledor.Imaging.Image;

namespace Dalledor.Video.IPConf
{
    internal class VideoPreviewStepView : UserControl
    {
        /// <summary>
        /// GetLocalizedString combines this scope with the string id, so every id below is looked
        /// up under this view's scope.
        /// </summary>
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Video.IPConf.VideoPreviewStepView");
        private static String GetLocalizedString(String stringId, String? fallback = default) =>
            Locale.Current.GetString(LocalizationScope + stringId, fallback);

        /// <summary>
        /// Shared matrix shown when no controller is active, so _image.Matrix is never set to null.
        /// </summary>
        private static IImageMatrix EmptyMatrix { get; } = new Matrix();

        private readonly Image _image;
        /// <summary>
        /// Null until a method is checked, and again after Reset or Dispose.
        /// </summary>
        private StreamCaptureMethodController? _activeController;
        private IPCameraConnectionConfiguration? _configuration;
        /// <summary>
        /// Holds one controller per capture method, in the order of context.CaptureMethods, and is
        /// only filled in the constructor.
        /// </summary>
        private readonly List<StreamCaptureMethodController> _controllers;
        private readonly BalloonNotificationService _notificationService;
        private readonly FpsCounter _fpsCounter;
        private ControlWidgetAdapter _widgetAdapter;
        private readonly Widget _rootWidget;
        private readonly FpsWidget _fpsWidget;
        private readonly ExceptionWidget _exceptionWidget;
        private IContainer? components;
        private Panel _pnlVideoHost;
        private Panel _pnlCaptureMethods;
        private Button _btnRestart;
        private Button _btnOpenInWebBrowser;
        public VideoPreviewStepView(ConfigurationContext context)
        {
            Verify.Argument.IsNotNull(context, nameof(context));
            // InitializeComponent must run first: the panels it creates are used as parents and
            // for layout below.
            InitializeComponent();
            this.Localize(LocalizationScope);
            this.ConfigurationContext = context;
            _fpsCounter = new FpsCounter();
            _notificationService = new BalloonNotificationService();
            _controllers = new List<StreamCaptureMethodController>();
            // Because ManualUpdateRendererCache is set, the image is refreshed by the explicit
            // InvalidateCache calls in OnControllerImageMatrixUpdated.
            _image = new Image
            {
                Dock = DockStyle.Fill,
                SizeMode = ImageSizeMode.AutoSize,
                Parent = _pnlVideoHost,
                Renderer = ImageRenderer.Auto,
                Smooth = true,
                DoubleBuffer = true,
                ManualUpdateRendererCache = true
            };
            // The adapter draws a widget tree over the image, with a root widget that fills it.
            _widgetAdapter = new ControlWidgetAdapter(_image, false)
            {
                RootWidget = _rootWidget = new Widget()
                {
                    Layout = new WidgetLayout()
                    {
                        Dock = DockStyle.Fill
                    }
                }
            };
            _fpsWidget = new FpsWidget
            {
                FpsCounter = _fpsCounter,
                Layout = new WidgetLayout
                {
                    Anchor = AnchorStyles.Left | AnchorStyles.Bottom
                },
                IsVisible = false
            };
            // Puts the FPS widget 5 DPI-scaled pixels from the left and bottom edges of the root
            // widget.
            _fpsWidget.Location = new Point(DpiConverter.DefaultToCurrent.RescaleX(5), _rootWidget.Height - _fpsWidget.Height - DpiConverter.DefaultToCurrent.RescaleY(5));
            _fpsWidget.Parent = _rootWidget;
            // Placed on the FPS widget's row, 5 px to its right, and stretched to 5 px from the
            // right edge. For example, at 100% scale with the FPS widget at left 5 and width W,
            // the left is 10 + W and the width is root width − 15 − W, so the right edge lands at
            // root width − 5.
            _exceptionWidget = new ExceptionWidget
            {
                Layout = new WidgetLayout
                {
                    Anchor = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Bottom
                },
                Bounds = new Rectangle(_fpsWidget.Left + _fpsWidget.Width + DpiConverter.DefaultToCurrent.RescaleX(5), _fpsWidget.Top, _rootWidget.Width - DpiConverter.DefaultToCurrent.RescaleX(10) - _fpsWidget.Left - _fpsWidget.Width, DpiConverter.DefaultToCurrent.RescaleY(20)),
                Parent = _rootWidget
            };

            var rect = _pnlCaptureMethods.ClientRectangle;

            // Each radio button gets a 20 px row, and the rows are stacked downward from the
            // panel's top.
            rect.Height = 20;

            foreach (var m in context.CaptureMethods)
            {
                // Starts disabled; it is enabled only once a configuration arrives that its
                // provider supports.
                var radioButton = new RadioButton
                {
                    Bounds = rect,
                    Text = m.DisplayName.Value,
                    Parent = _pnlCaptureMethods,
                    FlatStyle = FlatStyle.System,
                    Enabled = false,
                    Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
                };

                rect.Y += rect.Height;

                var controller = new StreamCaptureMethodController(m, radioButton);
                // The tag lets OnCaptureMethodCheckedChanged find the controller from the button
                // that raised the event.
                radioButton.Tag = controller;

                radioButton.CheckedChanged += OnCaptureMethodCheckedChanged;
                controller.ExceptionChanged += OnControllerExceptionChanged;

                _controllers.Add(controller);
            }

            // Sizes the panel to exactly fit the rows. With three methods rect.Y ends at 60, so
            // the panel becomes 60 px tall.
            _pnlCaptureMethods.Height = rect.Y;
        }

        private void OnControllerExceptionChanged(Object? sender, EventArgs e)
        {
            // Errors raised by controllers other than the active one are ignored.
            if (sender != ActiveController)
            {
                return;
            }

            _exceptionWidget.Exception = ActiveController.Exception;
        }

        private void OnControllerImageMatrixUpdated(Object? sender, MatrixUpdatedEventArgs e)
        {
            // Frames from a controller that is no longer active are dropped, along with any that
            // arrive after disposal.
            if (sender != ActiveController || IsDisposed)
            {
                return;
            }

            _fpsCounter.Increment();

            // Frames may arrive on a non-UI thread. The counter is bumped on that thread, but the
            // image refresh is queued onto the UI thread.
            if (InvokeRequired)
            {
                try
                {
                    BeginInvoke(new MethodInvoker(() =>
                    {
                        // Checked again because the control can be disposed between queuing this
                        // delegate and running it.
                        if (!IsDisposed)
                        {
                            _image.InvalidateCache();
                        }
                    }));
                }
                catch (ObjectDisposedException) { }
            }
            else
            {
                _image.InvalidateCache();
            }
        }

        private ConfigurationContext ConfigurationContext { [DebuggerStepThrough] get; }
        /// <summary>
        /// Switching runs in this order: clear the shown error, unhook and deactivate the old
        /// controller (closing its source), swap the displayed matrix, then hook and activate the
        /// new one. Only one source is meant to be running at a time. Activating checks the new
        /// controller's radio button; that raises CheckedChanged again, but the equality guard
        /// stops it from re-entering.
        /// </summary>
        private StreamCaptureMethodController? ActiveController
        {
            [DebuggerStepThrough]
            get => _activeController;
            set
            {
                if (_activeController != value)
                {
                    _exceptionWidget.Exception = default;

                    if (_activeController != null)
                    {
                        _activeController.ImageMatrixUpdated -= OnControllerImageMatrixUpdated;
                        _activeController.IsActive = false;
                    }

                    _activeController = value;
                    _image.Matrix = _activeController?.ImageMatrix ?? EmptyMatrix;

                    if (_activeController != null)
                    {
                        _activeController.ImageMatrixUpdated += OnControllerImageMatrixUpdated;
                        _activeController.IsActive = true;
                    }

                    // The restart button and the FPS display are only meaningful while a
                    // controller is active.
                    _btnRestart.Enabled = value != null;
                    _fpsWidget.IsVisible = value != null;
                }
            }
        }

        /// <summary>
        /// Only the newly checked button acts; the event from the button being unchecked in the
        /// same group is ignored.
        /// </summary>
        private void OnCaptureMethodCheckedChanged(Object? sender, EventArgs e)
        {
            var radioButton = (RadioButton)sender!;

            if (radioButton.Checked)
            {
                ActiveController = radioButton.Tag as StreamCaptureMethodController;
            }
        }

        private IPCameraConnectionConfiguration? Configuration
        {
            [DebuggerStepThrough]
            get => _configuration;
            // A change is forwarded to every controller, each of which enables or disables its
            // button and configures its source.
            set
            {
                if (_configuration != value)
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
        /// Both properties are null when no method is selected.
        /// </summary>
        public IVideoSourceProvider? VideoSourceProvider => ActiveController?.Method.VideoSourceProvider;
        public IVideoSource? VideoSource => ActiveController?.VideoSource;

        /// <summary>
        /// Deactivates the current method but leaves the configuration and the controllers' enabled
        /// state untouched.
        /// </summary>
        internal void Reset()
        {
            ActiveController = default;
        }
        /// <summary>
        /// Nothing changes if the context returns the same configuration as before.
        /// </summary>
        internal void UpdateState()
        {
            Configuration = ConfigurationContext.GetConfiguration();
        }
        private void _btnOpenInWebBrowser_Click(Object? sender, EventArgs e)
        {
            if (!String.IsNullOrWhiteSpace(ConfigurationContext.Address))
            {
                try
                {
                    using var x = Process.Start(new ProcessStartInfo("http://" + ConfigurationContext.Address + "/") { UseShellExecute = true });
                }
                catch
                {
                }
            }
            else
            {
                SystemSounds.Asterisk?.Play();
            }
        }
        private void _btnRestart_Click(Object? sender, EventArgs e)
        {
            ActiveController?.RestartVideo();
        }

        /// <summary>
        /// Fails only when no method is selected, showing an error balloon anchored on the method
        /// panel.
        /// </summary>
        internal Boolean ValidateUserInput()
        {
            if (ActiveController == null)
            {
                _notificationService.NotifyInputError(_pnlCaptureMethods, ToolTipIcon.Error, GetLocalizedString("MethodNotSelectedTitle"), GetLocalizedString("MethodNotSelectedMessage"));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Wraps one capture method. Its video source is created once in the constructor and reused
        /// for every configuration. Frames from the source are re-raised with the controller as
        /// sender, so the view can tell which controller they came from.
        /// </summary>
        private sealed class StreamCaptureMethodController
        {
            public event EventHandler<MatrixUpdatedEventArgs>? ImageMatrixUpdated;
            public event EventHandler? ExceptionChanged;

            private IImageMatrix _imageMatrix;
            private IPCameraConnectionConfiguration? _configuration;
            private Boolean _isEnabled;
            private Boolean _isActive;
            /// <summary>
            /// Holds the failure from the last restart, or null when that restart succeeded or has
            /// not run.
            /// </summary>
            private Exception _exception;

            private void OnExceptionChanged(EventArgs e)
            {
                ExceptionChanged?.Invoke(this, e);
            }

            public StreamCaptureMethodController(StreamCaptureMethod method, RadioButton selector)
            {
                Method = method;
                Selector = selector;

                VideoSource = method.VideoSourceProvider.CreateVideoSource();
                // Attaches the source's preferred matrix through the ImageMatrix setter; this
                // matrix is what the view displays.
                ImageMatrix = VideoSource.CreatePreferredMatrix();

                VideoSource.MatrixUpdated += OnVideoSourceMatrixUpdated;
            }

            public RadioButton Selector { get; }
            public IVideoSource VideoSource { get; }
            [NotNull]
            public StreamCaptureMethod Method { get; }
            public Exception Exception
            {
                get => _exception;
                private set
                {
                    if (_exception != value)
                    {
                        _exception = value;
                        OnExceptionChanged(EventArgs.Empty);
                    }
                }
            }
            public IImageMatrix ImageMatrix
            {
                get => _imageMatrix;
                // Detaches the old matrix from the source before attaching the new one, so the
                // source never holds both.
                private set
                {
                    if (_imageMatrix != value)
                    {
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
            public Boolean IsActive
            {
                get => _isActive;
                // Activating restarts the video and checks the selector. Deactivating closes the
                // source and unchecks the selector. If Close throws, the method returns before
                // unchecking, but _isActive is already false.
                set
                {
                    if (_isActive != value)
                    {
                        _isActive = value;

                        // A failed restart does not block activation; the error is exposed through
                        // Exception instead.
                        if (value) RestartVideo(); else
                        {
                            try
                            {
                                VideoSource.Close();
                            }
                            catch
                            {
                                return;
                            }
                        }

                        Selector.Checked = value;
                    }
                }
            }
            public Boolean IsEnabled
            {
                get => _isEnabled;
                set
                {
                    if (_isEnabled != value)
                    {
                        _isEnabled = value;
                        Selector.Enabled = value;
                    }
                }
            }
            public IPCameraConnectionConfiguration? Configuration
            {
                get => _configuration;
                set
                {
                    // When the provider supports the new configuration, the button is enabled and
                    // the same source is reconfigured. Otherwise the button is only disabled.
                    if (_configuration != value)
                    {
                        _configuration = value;

                        if (Method.VideoSourceProvider.Supports(_configuration))
                        {
                            IsEnabled = true;
                            Method.VideoSourceProvider.Configure(VideoSource, _configuration!);
                        }
                        else
                        {
                            IsEnabled = false;
                        }
                    }
                }
            }
            private void OnVideoSourceMatrixUpdated(Object? sender, MatrixUpdatedEventArgs e)
            {
                ImageMatrixUpdated?.Invoke(this, e);
            }
            /// <summary>
            /// Moves the source toward running based on its state. A Running source is stopped, a
            /// Closed one is opened, and an Opened one is started. Each check reads the state left
            /// by the previous step. The first step that throws stores its exception, returns
            /// false, and skips the remaining steps.
            /// </summary>
            public Boolean RestartVideo()
            {
                // Clearing first raises ExceptionChanged, so the view removes an earlier error
                // before the new attempt.
                Exception = null;

                // Stop.
                if (VideoSource.State == VideoSourceState.Running)
                {
                    try
                    {
                        VideoSource.Stop();
                    }
                    catch (Exception exception)
                    {
                        Exception = exception;
                        return false;
                    }
                }

                // Open.
                if (VideoSource.State == VideoSourceState.Closed)
                {
                    try
                    {
                        VideoSource.Open();
                    }
                    catch (Exception exception)
                    {
                        Exception = exception;
                        return false;
                    }
                }

                // Start
                if (VideoSource.State == VideoSourceState.Opened)
                {
                    try
                    {
                        VideoSource.Start();
                    }
                    catch (Exception exception)
                    {
                        Exception = exception;
                        return false;
                    }
                }

                return true;
            }
        }

        protected override void Dispose(Boolean disposing)
        {
            if (disposing)
            {
                // Deactivating closes the running source and detaches the frame handler.
                ActiveController = null;
                // Unhooks the view's handlers from each controller and its radio button, so none
                // of them keep calling into the disposed view.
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

        /// <summary>
        /// The restart button starts disabled; the ActiveController setter enables it only while a
        /// method is active.
        /// </summary>
        private void InitializeComponent()
        {
            _pnlVideoHost = new Panel();
            _pnlCaptureMethods = new Panel();
            _btnRestart = new Button();
            _btnOpenInWebBrowser = new Button();
            SuspendLayout();
            // 
            // _pnlVideoHost
            // 
            _pnlVideoHost.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _pnlVideoHost.Location = new Point(132, 3);
            _pnlVideoHost.Name = "_pnlVideoHost";
            _pnlVideoHost.Size = new Size(690, 531);
            _pnlVideoHost.TabIndex = 0;
            // 
            // _pnlCaptureMethods
            // 
            _pnlCaptureMethods.Location = new Point(3, 3);
            _pnlCaptureMethods.Name = "_pnlCaptureMethods";
            _pnlCaptureMethods.Size = new Size(123, 14);
            _pnlCaptureMethods.TabIndex = 1;
            // 
            // _btnRestart
            // 
            _btnRestart.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _btnRestart.Enabled = false;
            _btnRestart.FlatStyle = FlatStyle.System;
            _btnRestart.Location = new Point(660, 540);
            _btnRestart.Name = "_btnRestart";
            _btnRestart.Size = new Size(162, 23);
            _btnRestart.TabIndex = 0;
            _btnRestart.Text = "%RestartVideo%";
            _btnRestart.UseVisualStyleBackColor = true;
            _btnRestart.Click += _btnRestart_Click;
            // 
            // _btnOpenInWebBrowser
            // 
            _btnOpenInWebBrowser.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _btnOpenInWebBrowser.FlatStyle = FlatStyle.System;
            _btnOpenInWebBrowser.Location = new Point(492, 540);
            _btnOpenInWebBrowser.Name = "_btnOpenInWebBrowser";
            _btnOpenInWebBrowser.Size = new Size(162, 23);
            _btnOpenInWebBrowser.TabIndex = 0;
            _btnOpenInWebBrowser.Text = "%OpenInBrowser%";
            _btnOpenInWebBrowser.UseVisualStyleBackColor = true;
            _btnOpenInWebBrowser.Click += _btnOpenInWebBrowser_Click;
            // 
            // VideoPreviewStepView
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(_btnOpenInWebBrowser);
            Controls.Add(_btnRestart);
            Controls.Add(_pnlCaptureMethods);
            Controls.Add(_pnlVideoHost);
            Name = "VideoPreviewStepView";
            Size = new Size(825, 566);
            ResumeLayout(false);
        }
    }
}
