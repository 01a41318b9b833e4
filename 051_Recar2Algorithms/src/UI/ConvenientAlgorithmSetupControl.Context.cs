/*
 * Ties the setup control to its preview image sources and to the setup control each source brings.
 * Setting ActiveImageSourceFactory looks up or creates that factory's configurable source,
 * refreshes its setup control, and then assigns ImageSource and ImageSourceSetupControl. Each of
 * those setters unhooks the previous object before hooking the new one, so only the active source
 * and setup control are subscribed. ImageSourceSetupControl passes its control on to
 * HostedImageSourceSetupControl, which moves it into the host panel. CurrentImageIsEmpty switches
 * the image host and the zone controllers on and off together.
 */
using System.Windows.Forms;

using Dalledor;
using Dalledor.Setup;

namespace Recar2.Algorithms.UI;

partial class ConvenientAlgorithmSetupControl
{
    public IExternalProcessing? ExternalProcessing => Context.ExternalProcessing;

    /// <summary>
    /// Set once in the constructor from a context that the constructor freezes.
    /// </summary>
    [NotNull]
    private ConvenientAlgorithmSetupContext Context { get; }

    private IReadOnlyList<IPreviewImageSourceFactory> ImageSourceFactories => Context.ImageSourceFactories;
    /// <summary>
    /// Handlers read this to skip work while the control is setting values itself inside a
    /// BeginUpdate scope of the same tracker.
    /// </summary>
    private bool IsUpdating => _updateTracker.IsUpdating;

    /// <summary>
    /// Assigning the same factory again does nothing. A non-null factory activates its source and
    /// setup control, and null releases both.
    /// </summary>
    private IPreviewImageSourceFactory? ActiveImageSourceFactory
    {
        get { return _activeImageSourceFactory; }
        set
        {
            if (!ReferenceEquals(_activeImageSourceFactory, value))
            {
                _activeImageSourceFactory = value;
                if (_activeImageSourceFactory != null)
                {
                    // Each factory's source is created only once and then reused when the user
                    // switches back to it. Dispose tears down all cached entries.
                    if (!_imageSourcesCache.TryGetValue(value!, out var configurableImageSource))
                    {
                        configurableImageSource = value!.Create(Context);
                        _imageSourcesCache.Add(value!, configurableImageSource);
                    }

                    var imageSourceSetupControl = configurableImageSource.SetupControl;
                    if (imageSourceSetupControl != null)
                    {
                        // Runs on every activation, not only on creation, so the setup control
                        // reflects its settings each time the source is shown again.
                        imageSourceSetupControl.BeforeSetup();
                        imageSourceSetupControl.UpdateControl(); // Читает настройки, а не назначает их
                    }

                    ImageSource = configurableImageSource.ImageSource;
                    ImageSourceSetupControl = imageSourceSetupControl;
                }
                else
                {
                    // Clearing both unsubscribes the old source and hides its setup control.
                    ImageSource = null;
                    ImageSourceSetupControl = null;
                }
            }
        }
    }

    private readonly UpdateTracker _updateTracker = new UpdateTracker();

    private IPreviewImageSource? ImageSource
    {
        get { return _imageSource; }
        set
        {
            if (!ReferenceEquals(_imageSource, value))
            {
                if (_imageSource != null)
                {
                    // The outgoing source is deactivated and unhooked first, so its later frames
                    // and video-state changes no longer reach this control.
                    _imageSource.IsActive = false;
                    _imageSource.CurrentImageChanged -= this.OnPreviewImageSourceCurrentImageChanged;
                    _imageSource.IsVideoChanged -= this.OnImageSourceIsVideoChanged;
                }

                _imageSource = value;

                if (_imageSource != null)
                {
                    _imageSource.IsActive = true;
                    _imageSource.CurrentImageChanged += this.OnPreviewImageSourceCurrentImageChanged;
                    _imageSource.IsVideoChanged += this.OnImageSourceIsVideoChanged;
                    // The FPS overlay is shown only for video sources and is updated later by
                    // OnImageSourceIsVideoChanged.
                    _fpsController.FpsWidget.IsVisible = _imageSource.IsVideo;
                }
                else
                {
                    _fpsController.FpsWidget.IsVisible = false;
                }

                // Shows the new source's current frame at once. A null source passes a null
                // reference, so the image is treated as empty.
                UpdateDisplayedImage(_imageSource, _imageSource?.CurrentImage);
            }
        }
    }

    /// <summary>
    /// Starts true because there is no frame until a source delivers one.
    /// </summary>
    private bool _currentMatrixIsEmpty = true;

    private bool CurrentImageIsEmpty
    {
        get => _currentMatrixIsEmpty;
        set
        {
            if (_currentMatrixIsEmpty != value)
            {
                _currentMatrixIsEmpty = value;
                // The host and the three region controllers change only on a real transition,
                // never on a repeated assignment.
                _imageHost.Enabled = !value;
                _roiController.IsVisible = !value;
                _minSizePlateController.IsVisible = !value;
                _maxSizePlateController.IsVisible = !value;
            }
        }
    }

    private ISetupControl? ImageSourceSetupControl
    {
        get { return _imageSourceSetupControl; }
        set
        {
            if (!ReferenceEquals(_imageSourceSetupControl, value))
            {
                if (_imageSourceSetupControl != null)
                {
                    _imageSourceSetupControl.Modified -= this.OnImageSourceSetupControlModified;
                    // The outgoing setup control is unhooked and hidden, but it is not disposed
                    // here, because it stays in the source cache.
                    _imageSourceSetupControl.ControlHide();
                }

                _imageSourceSetupControl = value;

                if (_imageSourceSetupControl != null)
                {
                    _imageSourceSetupControl.Modified += this.OnImageSourceSetupControlModified;
                    _imageSourceSetupControl.ControlShow();
                }

                // A setup control that is not a WinForms Control is still subscribed, but nothing
                // is hosted in the panel.
                HostedImageSourceSetupControl = value as Control;
            }
        }
    }

    private Control? HostedImageSourceSetupControl
    {
        get { return _hostedImageSourceSetupControl; }
        set
        {
            if (!ReferenceEquals(_hostedImageSourceSetupControl, value))
            {
                if (_hostedImageSourceSetupControl != null)
                {
                    // Detaching removes the old control from the panel without disposing it.
                    _hostedImageSourceSetupControl.Parent = null;
                }

                _hostedImageSourceSetupControl = value;

                if (_hostedImageSourceSetupControl != null)
                {
                    _hostedImageSourceSetupControl.Dock = DockStyle.Fill;
                    _hostedImageSourceSetupControl.Parent = _pnlImageSourceSetupControlHost;
                }
            }
        }
    }
}
