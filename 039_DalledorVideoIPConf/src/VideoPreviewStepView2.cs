/*
 * Shows a live video preview for an IP camera through one of several stream capture methods,
 * chosen with radio buttons. The constructor builds a widget host holding an image display widget
 * with an FPS overlay and an exception overlay, then creates one radio button and one controller
 * for each capture method in the context. UpdateState pulls the current configuration from the
 * context and pushes it to every controller, and each controller enables its radio button only if
 * its image source can take that configuration. Checking a radio button makes its controller
 * active, which moves the frame subscription to it and restarts its video. Reset clears the active
 * controller, and ValidateUserInput fails while none is active.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Imaging.Widgets;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Widgets;

namespace Dalledor.Video.IPConf;

internal partial class VideoPreviewStepView2
    : UserControl
{
    private readonly WidgetHostControl _widgetHost;
    private readonly ImageDataDisplayWidget _imageDataDisplayWidget;
    private IPCameraConnectionConfiguration _configuration;
    /// <summary>
    /// One controller per capture method, in the order of context.CaptureMethods; Dispose calls
    /// Dispose on each.
    /// </summary>
    private readonly List<StreamCaptureMethodController> _controllers;
    private StreamCaptureMethodController _activeController;
    private readonly BalloonNotificationService _notificationService;
    private readonly FpsCounter _fpsCounter;
    private readonly FpsWidget _fpsWidget;
    private readonly ExceptionWidget _exceptionWidget;
    /// <summary>
    /// Subscription to the active controller's Images stream; ActiveController replaces it each
    /// time the active controller changes.
    /// </summary>
    private IDisposable _imagesSubscription;

    private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Video.IPConf.VideoPreviewStepView");

    private static string GetLocalizedString(string stringId, string fallback = null)
    {
        // The key is the scope joined with stringId; fallback is passed on to the locale lookup
        // unchanged.
        return Locale.Current.GetString(LocalizationScope + stringId, fallback);
    }

    public VideoPreviewStepView2(ConfigurationContext context)
    {
        Verify.Argument.IsNotNull(context, nameof(context));

        InitializeComponent();
        this.Localize(LocalizationScope);

        this.ConfigurationContext = context;

        _fpsCounter = new FpsCounter();
        _notificationService = new BalloonNotificationService();
        _controllers = new List<StreamCaptureMethodController>();
        _widgetHost = new WidgetHostControl()
        {
            Dock = DockStyle.Fill,
            RenderContextType = context.PreviewRenderContextType,
            Parent = _pnlVideoHost
        };
        _imageDataDisplayWidget = new ImageDataDisplayWidget()
        {
            Layout = new WidgetLayout() { Dock = DockStyle.Fill },
            Smooth = context.PreviewRenderContextType == WidgetRenderContextType.OpenGL
        };
        _widgetHost.Widget = _imageDataDisplayWidget;
        _fpsWidget = new FpsWidget()
        {
            FpsCounter = _fpsCounter,
            Layout = new WidgetLayout() { Anchor = AnchorStyles.Bottom | AnchorStyles.Left },
            IsVisible = false,
        };
        // Places the FPS overlay 5 DPI-scaled pixels in from the bottom-left corner of the display
        // widget; its bottom anchor keeps it there on resize.
        _fpsWidget.Location = new System.Drawing.Point(
            DpiConverter.DefaultToCurrent.RescaleX(5),
            _imageDataDisplayWidget.Height - _fpsWidget.Height - DpiConverter.DefaultToCurrent.RescaleY(5));
        _fpsWidget.Parent = _imageDataDisplayWidget;
        // Puts the exception overlay right of the FPS overlay with a 5 px gap and a 5 px right
        // margin. For example, with display width 690, FPS left 5 and width 60: X = 5 + 60 + 5 =
        // 70, Width = 690 - 10 - 5 - 60 = 615, so the right edge is 685 = 690 - 5.
        _exceptionWidget = new ExceptionWidget()
        {
            Layout = new WidgetLayout() { Anchor = AnchorStyles.Bottom | AnchorStyles.Right | AnchorStyles.Left },
            Bounds = new System.Drawing.Rectangle()
            {
                X = _fpsWidget.Left + _fpsWidget.Width + (DpiConverter.DefaultToCurrent.RescaleX(5)),
                Y = _fpsWidget.Top,
                Width = _imageDataDisplayWidget.Width - DpiConverter.DefaultToCurrent.RescaleX(10) - _fpsWidget.Left - _fpsWidget.Width,
                Height = DpiConverter.DefaultToCurrent.RescaleY(20)
            },
            Parent = _imageDataDisplayWidget
        };

        // Radio buttons are stacked 30 px apart from the panel's top, and the panel is then
        // resized to fit them; three methods give Y = 0, 30, 60 and a panel height of 90.
        var bounds = _pnlCaptureMethods.ClientRectangle;
        bounds.Height = 30;
        foreach (var cm in context.CaptureMethods)
        {
            // Starts disabled; a controller enables it only once a configuration it can handle
            // arrives.
            var rb = new RadioButton()
            {
                Bounds = bounds,
                Text = cm.DisplayName.Value,
                Parent = _pnlCaptureMethods,
                FlatStyle = FlatStyle.Flat,
                Enabled = false,
                Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right
            };
            bounds.Y += bounds.Height;
            var controller = new StreamCaptureMethodController(cm, rb);
            // The Tag lets the shared CheckedChanged handler find the controller behind whichever
            // radio button raised it.
            rb.Tag = controller;
            rb.CheckedChanged += OnCaptureMethodCheckedChanged;
            controller.ExceptionChanged += OnControllerExceptionChanged;
            _controllers.Add(controller);
        }
        _pnlCaptureMethods.Height = bounds.Y;
    }

    private void OnControllerExceptionChanged(object sender, EventArgs e)
    {
        // Errors from inactive controllers are dropped so the overlay only ever shows the active
        // method's error.
        if (sender != this.ActiveController)
        {
            return;
        }

        _exceptionWidget.Exception = ((StreamCaptureMethodController)sender).Exception;
    }

    /// <summary>
    /// Runs for each frame of the active subscription: counts it for the FPS overlay, then hands
    /// the frame reference to the display widget.
    /// </summary>
    private void OnFrameReceived(IReadOnlyReference<ImageData> frameImageDataReference, IMetadataProvider frameMetadataProvider)
    {
        _fpsCounter.Increment();
        _imageDataDisplayWidget.UpdateImage(frameImageDataReference);
    }

    private ConfigurationContext ConfigurationContext { get; }

    private StreamCaptureMethodController ActiveController
    {
        get { return _activeController; }
        set
        {
            // Order matters: the old subscription goes first so no frames from the old source
            // reach the display, the overlay is cleared, and the old controller is stopped; the
            // new subscription is in place before IsActive starts the restart.
            if (_activeController != value)
            {
                if (_imagesSubscription != null)
                {
                    _imagesSubscription.Dispose();
                    _imagesSubscription = null;
                }
                _exceptionWidget.Exception = null;
                if (_activeController != null)
                {
                    _activeController.IsActive = false;
                }
                _activeController = value;
                if (_activeController != null)
                {
                    _imagesSubscription = _activeController.ImageSource.Images.Subscribe(OnFrameReceived);
                    _activeController.IsActive = true;
                }
                // Restart and the FPS overlay only make sense while a method is active.
                _btnRestart.Enabled = value != null;
                _fpsWidget.IsVisible = value != null;
            }
        }
    }

    /// <summary>
    /// CheckedChanged fires for the radio being unchecked as well as the one being checked; only
    /// the checked one changes the active controller.
    /// </summary>
    private void OnCaptureMethodCheckedChanged(object sender, EventArgs e)
    {
        var rb = (RadioButton)sender;
        if (rb.Checked)
        {
            this.ActiveController = rb.Tag as StreamCaptureMethodController;
        }
    }

    /// <summary>
    /// A repeated assignment of the same instance is ignored; otherwise every controller gets the
    /// new configuration and decides its own enabled state.
    /// </summary>
    private IPCameraConnectionConfiguration Configuration
    {
        get { return _configuration; }
        set
        {
            if (_configuration != value)
            {
                _configuration = value;
                foreach (var c in _controllers)
                {
                    c.Configuration = value;
                }
            }
        }
    }

    /// <summary>
    /// Null while no capture method is selected.
    /// </summary>
    public IImageSourceFactory ImageSourceFactory => this.ActiveController?.Method.ImageSourceFactory;

    public IImageSource ImageSource => this.ActiveController?.ImageSource;

    /// <summary>
    /// Deactivates the current controller, which stops its source and unchecks its radio button.
    /// </summary>
    internal void Reset()
    {
        this.ActiveController = null;
    }

    internal void UpdateState()
    {
        this.Configuration = this.ConfigurationContext.GetConfiguration();
    }

    private void _btnOpenInWebBrowser_Click(object sender, EventArgs e)
    {
        if (!string.IsNullOrWhiteSpace(this.ConfigurationContext.Address))
        {
            try
            {
                using var process = System.Diagnostics.Process.Start(new System.Diagnostics.ProcessStartInfo("http://" + this.ConfigurationContext.Address + "/") { UseShellExecute = true });
            }
            catch
            {
            }
        }
        else if(System.OperatingSystem.IsWindows())
        {
            System.Media.SystemSounds.Asterisk?.Play();
        }
    }

    /// <summary>
    /// The button stays disabled while the restart runs, so clicks cannot start overlapping
    /// restarts, and finally re-enables it afterwards.
    /// </summary>
    private async void _btnRestart_Click(object sender, EventArgs e)
    {
        if (this.ActiveController != null)
        {
            _btnRestart.Enabled = false;
            try
            {
                await this.ActiveController.RestartVideoAsync();
            }
            finally
            {
                _btnRestart.Enabled = true;
            }
        }
    }

    internal bool ValidateUserInput()
    {
        if (this.ActiveController == null)
        {
            // The balloon is anchored to the capture-methods panel to point the user at the
            // missing choice.
            _notificationService.NotifyInputError(_pnlCaptureMethods, ToolTipIcon.Error, GetLocalizedString("MethodNotSelectedTitle"), GetLocalizedString("MethodNotSelectedMessage"));
            return false;
        }

        return true;
    }

    /// <summary>
    /// Pairs one capture method with its radio button and one image source, created once from the
    /// method's factory and kept for the controller's lifetime.
    /// </summary>
    private sealed class StreamCaptureMethodController : IDisposable
    {
        private IPCameraConnectionConfiguration _configuration;
        private bool _isEnabled;
        private bool _isActive;
        private Exception _exception;

        public event EventHandler<MatrixUpdatedEventArgs> ImageMatrixUpdated;
        public event EventHandler ExceptionChanged;

        private void OnExceptionChanged(EventArgs e)
        {
            this.ExceptionChanged?.Invoke(this, e);
        }

        public StreamCaptureMethodController(StreamCaptureMethod method, RadioButton selector, bool ownsImageSource = false)
        {
            this.Method = method;
            this.Selector = selector;
            this.ImageSource = method.ImageSourceFactory.Create();
            this.OwnsImageSource = ownsImageSource;
        }

        public RadioButton Selector { get; }

        public IImageSource ImageSource { get; }

        [NotNull]
        public StreamCaptureMethod Method { get; }

        public Exception Exception
        {
            get { return _exception; }
            private set
            {
                // ExceptionChanged is raised only when the stored exception actually changes.
                if (_exception != value)
                {
                    _exception = value;
                    this.OnExceptionChanged(EventArgs.Empty);
                }
            }
        }

        public bool IsActive
        {
            get { return _isActive; }
            set
            {
                // Activation starts a restart without awaiting it, so its outcome appears only
                // through Exception. Deactivation asks the source to stop; if that call throws
                // synchronously the setter returns before the radio button is synced.
                if (_isActive != value)
                {
                    _isActive = value;
                    if (value)
                    {
                        this.RestartVideoAsync();
                    }
                    else
                    {
                        try
                        {
                            this.ImageSource.ChangeStateAsync(ImageSourceTargetState.Stoped);
                        }
                        catch
                        {
                            return;
                        }
                    }
                    // Keeps the radio button's check state in step with IsActive; setting it to
                    // the state it already has raises no event.
                    this.Selector.Checked = value;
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
                    // The radio button's Enabled mirrors this flag, so only configurable methods
                    // can be picked.
                    this.Selector.Enabled = value;
                }
            }
        }

        public bool OwnsImageSource { get; }

        public IPCameraConnectionConfiguration Configuration
        {
            get { return _configuration; }
            set
            {
                if (_configuration != value)
                {
                    _configuration = value;
                    // When Invoke returns false the method is disabled; otherwise the service's
                    // CanConfigure decides IsEnabled, and Configure runs only when it returns
                    // true.
                    if (!this.ImageSource.Services.Invoke<Services.IIPCameraConfiguration>(svc =>
                    {
                        this.IsEnabled = svc.CanConfigure(_configuration);
                        if (this.IsEnabled)
                        {
                            svc.Configure(_configuration);
                        }
                    }))
                    {
                        this.IsEnabled = false;
                    }
                }
            }
        }

        private void OnVideoSourceMatrixUpdated(object sender, MatrixUpdatedEventArgs e)
        {
            // Re-raises the update with this controller as sender.
            this.ImageMatrixUpdated?.Invoke(this, e);
        }

        /// <summary>
        /// Clears any earlier error, then stops and starts the source in turn. A failure in either
        /// step is stored in Exception and reported as false instead of being thrown, so callers
        /// such as the restart button always get a result.
        /// </summary>
        public async Task<bool> RestartVideoAsync()
        {
            this.Exception = null;
            try
            {
                await this.ImageSource.ChangeStateAsync(ImageSourceTargetState.Stoped).ConfigureAwait(false);
                await this.ImageSource.ChangeStateAsync(ImageSourceTargetState.Started).ConfigureAwait(false);
            }
            catch(Exception e)
            {
                this.Exception = e;
                return false;
            }
            return true;
        }

        public void Dispose()
        {
            // The image source is disposed only when this controller owns it.
            if (this.OwnsImageSource)
            {
                (this.ImageSource as IDisposable).Dispose();
            }
        }
    }
}
