/*
 * A WinForms setup page for ConvenientAlgorithm parameters. It previews frames from a selectable
 * image source and lets the user drag a ROI and two plate-size zones over the image. It also shows
 * recognition decisions and matrix scales for the current values. A frame goes from the source's
 * CurrentImageChanged event to the UI thread, then into UpdateDisplayedImage. That method stores a
 * copy, updates the widgets and zone controllers, and calls ProcessImage, which runs the processor
 * on a snapshot built from the current controls. In the setup lifecycle, BeforeSetup may suspend
 * external processing, UpdateControl loads from Context, Apply writes snapshots back only when
 * both plates resolve, and AfterSetup releases the source and restores the suspend state. Zones
 * are first loaded on the first render-bounds change, because the coordinate converter needs those
 * bounds.
 */
using System.ComponentModel;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

using Dalledor;
using Dalledor.AppServices;
using Dalledor.Framework;
using Dalledor.GdiPlus;
using Dalledor.Imaging;
using Dalledor.Imaging.Widgets;
using Dalledor.IPL.UI.Widgets;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Primitives;
using Dalledor.Setup;
using Dalledor.Widgets;

using Recar2.Algorithms.Extra.Widgets;

using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using Scale = Recar2.Algorithms.Preprocessing.Scale;
using Size = System.Drawing.Size;

namespace Recar2.Algorithms.UI;

[DesignerCategory("UserControl")]
public sealed partial class ConvenientAlgorithmSetupControl : CommonSetupControl
{
    #region LocalizationScope

    private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Recar2.Algorithms.ConvenientAlgorithmSetupControl");

    #endregion

    /// <summary>
    /// Size of the last displayed frame. Empty when there is no frame. Compared with each new frame
    /// to detect size changes.
    /// </summary>
    private Size _imageSize;
    private readonly Dictionary<IPreviewImageSourceFactory, ConfigurableImageSource> _imageSourcesCache;
    private IPreviewImageSourceFactory? _activeImageSourceFactory;
    private IPreviewImageSource? _imageSource;
    private ISetupControl? _imageSourceSetupControl;
    /// <summary>
    /// Null when the context has no PhasesFactory. ProcessImage then only clears decisions.
    /// </summary>
    private readonly SingleConcurrencyImageProcessor? _imageProcessor;
    private Control? _hostedImageSourceSetupControl;
    /// <summary>
    /// Used only to compute the matrix-scale preview. When it is null, UpdateMatricesCount leaves
    /// the preview untouched.
    /// </summary>
    private readonly ConvenientAlgorithm? _auxConvenientAlgorithm;

    #region WidgetControllers

    /// <summary>
    /// Holds the suspend state to restore only while this control has changed it in BeforeSetup.
    /// Null means there is nothing to restore, and the suspend checkbox then has no live effect.
    /// </summary>
    private bool? _wasSuspendProcessing;

    private readonly RoiRegionController _roiController;
    private readonly OptimalRegionController _optimalSizePlateController;
    private readonly PlateRegionController _minSizePlateController;
    private readonly PlateRegionController _maxSizePlateController;
    private readonly FpsController _fpsController;

    #endregion

    #region Display widgets

    private readonly ImageDataDisplayWidget _imageWidget;
    private readonly ImageDataDisplayWidget _realZone1ImageWidget;
    private readonly ImageDataDisplayWidget _realZone2ImageWidget;

    #endregion

    #region Control convertors

    /// <summary>
    /// Shared by the plate controllers and the ROI label controller. OnImageRenderBoundsChanged
    /// refreshes it before zones are repositioned.
    /// </summary>
    private readonly CoordConverter _coordConverter;

    #endregion

    #region Cache

    /// <summary>
    /// Reused buffer that ProcessImage fills from _image by colour conversion before each run.
    /// </summary>
    private readonly Matrix _imageMatrix;
    /// <summary>
    /// Copy of the last displayed frame. ProcessImage reads it, and the plate controllers receive
    /// it on every frame.
    /// </summary>
    private readonly Reference<ImageData> _image;

    #endregion

    private RootWidget _rootWidget = null!; // Присваивается во время Initialize
    /// <summary>
    /// False until the first render-bounds change. That first change loads zones from stored
    /// parameters, and later ones rebuild them from the current controls.
    /// </summary>
    private bool _zoneControllersInitialized;

    /// <summary>
    /// The order is required here. Designer controls must exist before Localize and before the
    /// plate controllers that wrap them, and Initialize runs last because it wires the widgets and
    /// controllers created above.
    /// </summary>
    public ConvenientAlgorithmSetupControl([NotNull] ConvenientAlgorithmSetupContext context)
    {
        Verify.Argument.IsNotNull(context, nameof(context));
        // Freezing below makes a context usable by a single control only, so constructing a second
        // control with the same context throws here.
        Verify.Argument.IsFalse(context.IsFrozen, nameof(context), "Context cannot be reused.");

        context.Freeze();
        Context = context;

        _imageSourcesCache = new Dictionary<IPreviewImageSourceFactory, ConfigurableImageSource>();
        _imageProcessor = context.PhasesFactory != null ? new SingleConcurrencyImageProcessor(context.PhasesFactory) : null;

        _image = new Reference<ImageData>();
        _imageMatrix = new Matrix();

        InitializeComponent();
        var messageBoxFont = System.Drawing.SystemFonts.MessageBoxFont!;
        this.Font = new System.Drawing.Font(messageBoxFont.Name, messageBoxFont.SizeInPoints, messageBoxFont.Style, System.Drawing.GraphicsUnit.Point, 204);
        Localize();

        _chkKeepAspectRatio.Enabled = false;
        _chkUseNativeRes.Checked = false;

        // When this yields null, the matrix-scale overlay is never filled.
        _auxConvenientAlgorithm = context.PhasesFactory?.TryCreatePhase<ConvenientAlgorithm>(context.Requester);

        _coordConverter = new CoordConverter();

        _imageHost.Widget = _imageWidget = new ImageDataDisplayWidget()
        {
            Layout = new WidgetLayout()
            {
                Dock = DockStyle.Fill
            }
        };
        _imageHost.RenderContextType = context.RenderContextType;
        _imageWidget.ImageRenderBoundsChanged += this.OnImageRenderBoundsChanged;

        _realZone1ImageHost.Widget = _realZone1ImageWidget = new ImageDataDisplayWidget()
        {
            Layout = new WidgetLayout()
            {
                Dock = DockStyle.Fill
            }
        };
        _realZone1ImageHost.RenderContextType = context.RenderContextType;

        _realZone2ImageHost.Widget = _realZone2ImageWidget = new ImageDataDisplayWidget()
        {
            Layout = new WidgetLayout()
            {
                Dock = DockStyle.Fill
            }
        };
        _realZone2ImageHost.RenderContextType = context.RenderContextType;

        _roiController = new RoiRegionController();
        // Each plate controller shares the update tracker and converter and drives its own
        // thumbnail widget, two numeric boxes and pixel label.
        _minSizePlateController = new PlateRegionController(_updateTracker, _coordConverter, _realZone1ImageWidget,
            _txtRealZone1Width, _txtRealZone1Height, _txtRealZone1Pixels);
        _maxSizePlateController = new PlateRegionController(_updateTracker, _coordConverter, _realZone2ImageWidget,
            _txtRealZone2Width, _txtRealZone2Height, _txtRealZone2Pixels);
        _optimalSizePlateController = new OptimalRegionController();
        _fpsController = new FpsController();

        Initialize(context.IsAdvanced);
    }

    #region vCtor

    protected override void Dispose(bool disposing)
    {
        // The processor is disposed first. The active factory is then cleared so the current
        // source is deactivated and unhooked before the cached sources are disposed.
        _imageProcessor?.Dispose();

        ActiveImageSourceFactory = null;

        _roiController.RegionChanged -= this.OnRoiControllerRegionChanged;
        _minSizePlateController.PlateChanged -= this.OnPlateRegionControllerPlateChanged;
        _maxSizePlateController.PlateChanged -= this.OnPlateRegionControllerPlateChanged;

        foreach (var configurableImageSource in _imageSourcesCache.Values)
        {
            (configurableImageSource.ImageSource as IDisposable)?.SafeDispose();

            if (configurableImageSource.SetupControl != null)
            {
                // AfterSetup pairs with the BeforeSetup issued when the source was activated,
                // before the setup control is disposed.
                configurableImageSource.SetupControl.AfterSetup();
                configurableImageSource.SetupControl.SafeDispose();
            }
        }

        _rootWidget.Dispose();
        _roiController.Dispose();

        _minSizePlateController.Dispose();
        _maxSizePlateController.Dispose();
        _fpsController.Dispose();

        _image.Dispose();

        if (disposing)
        {
            components?.Dispose();
        }

        base.Dispose(disposing);
    }

    #endregion

    #region ISetupControl

    public override bool SupportsSetDefaults => true;

    /// <summary>
    /// Refreshes the setup controls of every cached source, not just the active one, then loads
    /// both parameter sets into the controls.
    /// </summary>
    protected override void InternalUpdateControl()
    {
        foreach (var configurableImageSource in _imageSourcesCache.Values)
        {
            configurableImageSource.SetupControl?.UpdateControl();
        }

        var parameters = Context.Configuration.Parameters;
        var uiParameters = Context.UIConfiguration.Parameters;

        UpdateControls(parameters, uiParameters);
    }

    /// <summary>
    /// Source setup controls are applied first. If a plate cannot be resolved, the snapshot is null
    /// and false is returned with both Context configurations left unchanged, although the source
    /// settings have already been applied by then.
    /// </summary>
    protected override bool InternalApply()
    {
        foreach (var configurableImageSource in _imageSourcesCache.Values)
        {
            configurableImageSource.SetupControl?.Apply();
        }

        var parameters = TryCreateSnapshot();

        if (parameters == null)
        {
            return false;
        }

        Context.Configuration.Parameters = parameters;
        Context.UIConfiguration.Parameters = CreateUISnapshot();
        return true;
    }

    /// <summary>
    /// Resets cached sources that support defaults, loads default parameters into controls and
    /// zones, then marks the page modified.
    /// </summary>
    protected override void InternalSetDefaults()
    {
        foreach (var configurableImageSource in _imageSourcesCache.Values)
        {
            if (configurableImageSource.SetupControl?.SupportsSetDefaults == true)
            {
                configurableImageSource.SetupControl.SetDefaults();
            }
        }

        UpdateControls(ConvenientAlgorithmParameters.Defaults, ConvenientSetupUIParameters.Defaults);
        UpdateZoneControllers(ConvenientAlgorithmParameters.Defaults);

        Modify();
    }

    /// <summary>
    /// Acts only when external processing is running, so the stored value is false. Processing is
    /// then suspended according to the saved UI setting. When processing is already suspended,
    /// nothing is stored and AfterSetup leaves it alone.
    /// </summary>
    protected override void InternalBeforeSetup()
    {
        if (ExternalProcessing != null && !ExternalProcessing.IsSuspendProcessing)
        {
            _wasSuspendProcessing = ExternalProcessing.IsSuspendProcessing;
            ExternalProcessing.IsSuspendProcessing = Context.UIConfiguration.Parameters.IsSuspendMainProcessing;
        }
    }

    /// <summary>
    /// Clearing the active factory deactivates the preview source, so frames stop arriving once
    /// setup ends.
    /// </summary>
    protected override void InternalAfterSetup()
    {
        ActiveImageSourceFactory = null;

        if (ExternalProcessing != null && _wasSuspendProcessing.HasValue)
        {
            ExternalProcessing.IsSuspendProcessing = _wasSuspendProcessing.Value;
            _wasSuspendProcessing = null;
        }
    }

    #endregion

    /// <summary>
    /// Tooltip keys are the scope name followed by a suffix, for example the scope plus
    /// "MatrixesCountTip".
    /// </summary>
    private void Localize()
    {
        this.Text = "%ConvenientMatrixPreparationSetup%";
        this.Localize(LocalizationScope);

        _toolTip.SetLocalizedToolTip(_chkIsProcessAllMatrixes, LocalizationScope + "ProcessAllMatrixesTip");
        _toolTip.SetLocalizedToolTip(_txtMatrixesCount, LocalizationScope + "MatrixesCountTip");
        _toolTip.SetLocalizedToolTip(_txtRealZone2Width, LocalizationScope + "RealZone2WidthTip");
        _toolTip.SetLocalizedToolTip(_txtRealZone2Height, LocalizationScope + "RealZone2HeightTip");
        _toolTip.SetLocalizedToolTip(_txtRealZone1Height, LocalizationScope + "RealZone1HeightTip");
        _toolTip.SetLocalizedToolTip(_txtRealZone1Width, LocalizationScope + "RealZone1WidthTip");
        _toolTip.SetLocalizedToolTip(_chkKeepAspectRatio, LocalizationScope + "AspectRatioTip");
        _toolTip.SetLocalizedToolTip(_chkIsSuspendMainProcessing, LocalizationScope + "IsSuspendMainProcessingTip");
        _toolTip.SetLocalizedToolTip(_chkIsProcessing, LocalizationScope + "IsProcessingTip");
        _toolTip.SetLocalizedToolTip(_chkIsSuspendMainProcessing, LocalizationScope + "IsSuspendMainProcessingTip");
    }

    #region Initialize

    /// <summary>
    /// Runs inside an update scope so that the values set here do not trigger Modify or processing
    /// through the handlers.
    /// </summary>
    private void Initialize(bool isAdvanced)
    {
        using (_updateTracker.BeginUpdate())
        {
            _imageSourceSelector.ImageSourceFactories = ImageSourceFactories;
            _imageSourceSelector.SelectedImageSourceFactoryChanged += this.OnSelectedImageSourceFactoryChanged;

            // Both captions follow only the stored RealPlateSize1 mode. Any mode other than
            // Relative or Pixel throws.
            switch (Context.Configuration.Parameters.RealPlateSize1.Mode)
            {
                case PlateSizeMode.Relative: _lblMinimal.Text = Locale.Current.GetString(LocalizationScope + "MinimalInPercent"); _lblMaximal.Text = Locale.Current.GetString(LocalizationScope + "MaximalInPercent"); break;
                case PlateSizeMode.Pixel: _lblMinimal.Text = Locale.Current.GetString(LocalizationScope + "MinimalInPixel"); _lblMaximal.Text = Locale.Current.GetString(LocalizationScope + "MaximalInPixel"); break;
                default                    : throw new ArgumentOutOfRangeException();
            }

            _roiController.IsVisible = !CurrentImageIsEmpty;
            _roiController.Color = Color.DodgerBlue;
            _roiController.Text = Locale.Current.GetString(LocalizationScope + "RoiArea");

            _minSizePlateController.IsVisible = !CurrentImageIsEmpty;
            _minSizePlateController.Color = Color.Orange;
            _minSizePlateController.Text = Locale.Current.GetString(LocalizationScope + "RealZone1");
            _minSizePlateController.PlateChanged += this.OnPlateRegionControllerPlateChanged;

            _maxSizePlateController.IsVisible = !CurrentImageIsEmpty;
            _maxSizePlateController.Color = Color.Coral;
            _maxSizePlateController.Text = Locale.Current.GetString(LocalizationScope + "RealZone2");
            _maxSizePlateController.PlateChanged += this.OnPlateRegionControllerPlateChanged;

            _optimalSizePlateController.Text = Locale.Current.GetString(LocalizationScope + "Convenient");
            _optimalSizePlateController.Color = Color.LightCyan;
            _optimalSizePlateController.IsVisible = false;

            // Необходимо добавить всегда для правильного расчета прямоугольников,
            // даже если диалоговое окно в простом виде
            _imageWidget.Children.Add(_rootWidget = new RootWidget(_imageWidget, _coordConverter, _fpsController,
                _roiController, _optimalSizePlateController, _minSizePlateController, _maxSizePlateController));

            if (!isAdvanced)
            {
                // In simple mode the count is hidden, but its value still goes into every
                // snapshot.
                _lblMatrixesCount.Visible      = false;
                _txtMatrixesCount.Visible      = false;
            }

            _imageHost.Enabled = !CurrentImageIsEmpty;

            _txtMatrixesCount.DefaultValue = ConvenientAlgorithmParameters.Defaults.MatrixesCount;
            _txtMatrixesCount.Maximum      = ConvenientAlgorithmParameters.Maximum.MatrixCount;

            // Relative mode edits percentages from 0 to 100 in steps of 0.1 with one decimal
            // place. Pixel mode edits whole pixels up to 9999. The same rule is applied to zone 2
            // below using its own mode.
            switch (Context.Configuration.Parameters.RealPlateSize1.Mode)
            {
                case PlateSizeMode.Relative:
                    _txtRealZone1Width.Maximum = 100;
                    _txtRealZone1Width.DefaultValue = ConvenientAlgorithmParameters.Defaults.RealPlateSize1.Position.Width.ToPercent();
                    _txtRealZone1Width.Increment = 0.1m;
                    _txtRealZone1Width.DecimalPlaces = 1;

                    _txtRealZone1Height.Maximum = 100;
                    _txtRealZone1Height.DefaultValue = ConvenientAlgorithmParameters.Defaults.RealPlateSize1.Position.Height.ToPercent();
                    _txtRealZone1Height.Increment = 0.1m;
                    _txtRealZone1Height.DecimalPlaces = 1;
                    break;
                case PlateSizeMode.Pixel:
                    _txtRealZone1Width.Maximum = 9999;
                    _txtRealZone1Width.DefaultValue = ConvenientAlgorithmParameters.Default.PlateSize1InPixels.Width;
                    _txtRealZone1Width.Increment = 1;
                    _txtRealZone1Width.DecimalPlaces = 0;

                    _txtRealZone1Height.Maximum = 9999;
                    _txtRealZone1Height.DefaultValue = ConvenientAlgorithmParameters.Default.PlateSize1InPixels.Height;
                    _txtRealZone1Height.Increment = 1;
                    _txtRealZone1Height.DecimalPlaces = 0;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            switch (Context.Configuration.Parameters.RealPlateSize2.Mode)
            {
                case PlateSizeMode.Relative:
                    _txtRealZone2Width.Maximum = 100;
                    _txtRealZone2Width.DefaultValue = ConvenientAlgorithmParameters.Defaults.RealPlateSize2.Position.Width.ToPercent();
                    _txtRealZone2Width.Increment = 0.1m;
                    _txtRealZone2Width.DecimalPlaces = 1;

                    _txtRealZone2Height.Maximum = 100;
                    _txtRealZone2Height.DefaultValue = ConvenientAlgorithmParameters.Defaults.RealPlateSize2.Position.Height.ToPercent();
                    _txtRealZone2Height.Increment = 0.1m;
                    _txtRealZone2Height.DecimalPlaces = 1;
                    break;
                case PlateSizeMode.Pixel:
                    _txtRealZone2Width.Maximum = 9999;
                    _txtRealZone2Width.DefaultValue = ConvenientAlgorithmParameters.Default.PlateSize2InPixels.Width;
                    _txtRealZone2Width.Increment = 1;
                    _txtRealZone2Width.DecimalPlaces = 0;

                    _txtRealZone2Height.Maximum = 9999;
                    _txtRealZone2Height.DefaultValue = ConvenientAlgorithmParameters.Default.PlateSize2InPixels.Height;
                    _txtRealZone2Height.Increment = 1;
                    _txtRealZone2Height.DecimalPlaces = 0;
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            _chkIsProcessAllMatrixes.DefaultChecked = ((IParametersProvider<ConvenientAlgorithmParameters>)Context.Configuration).Defaults.IsProcessAllMatrixes;
            _chkKeepAspectRatio.DefaultChecked = Context.UIConfiguration.Defaults.IsAspectRatio;
            _chkUseNativeRes.DefaultChecked = Context.UIConfiguration.Defaults.UseNativeResolution;
        }

        // Hooked last, after all initial values have been set.
        _roiController.RegionChanged += this.OnRoiControllerRegionChanged;
    }

    #endregion

    #region Logic

    /// <summary>
    /// This is async void, so every early exit clears the decisions overlay instead of leaving
    /// stale results. The exits are: no source or processor, processing unchecked, a video source,
    /// no stored frame, or an unresolved snapshot.
    /// </summary>
    private async void ProcessImage()
    {
        if (ImageSource == null || _imageProcessor == null)
        {
            _rootWidget.DecisionsWidget.Decisions = null;
            return;
        }

        if (!_chkIsProcessing.Checked || ImageSource.IsVideo)
        {
            _rootWidget.DecisionsWidget.Decisions = null;
            return;
        }

        if (!_image.HasValue)
        {
            _rootWidget.DecisionsWidget.Decisions = null;
            return;
        }

        var parameters = TryCreateSnapshot();
        if (parameters != null)
        {
            ColorSpaceConverter.Convert(_image.Value, _imageMatrix);
            // ConfigureAwait(true) resumes on the UI thread, so the widget is updated there. A
            // canceled run, or one that ends after disposal, clears the decisions.
            var result = await _imageProcessor.ProcessImageAsync(_imageMatrix, parameters).ConfigureAwait(true);

            _rootWidget.DecisionsWidget.Decisions = result.Decisions != null && !IsDisposed && !result.WasCanceled
                ? result.Decisions.ToArray()
                : null;
        }
        else
        {
            _rootWidget.DecisionsWidget.Decisions = null;
        }
    }

    /// <summary>
    /// Takes ownership of a copied reference and releases it in every case: shown, skipped as
    /// stale, or failed.
    /// </summary>
    private void TryUpdateDisplayedImage(IPreviewImageSource? imageSource, [NotNull] Reference<ImageData> imageDataReference)
    {
        try
        {
            UpdateDisplayedImage(imageSource, imageDataReference);
        }
        finally
        {
            imageDataReference.UnreferenceValue();
        }
    }

    private void UpdateDisplayedImage(IPreviewImageSource? imageSource, [CanBeNull] IReadOnlyReference<ImageData>? imageDataReference)
    {
        // Drops frames from a source that is no longer active, for example calls queued by
        // BeginInvoke before a switch, and frames that arrive after the host is gone.
        if (!ReferenceEquals(ImageSource, imageSource) || _imageHost.IsDisposed)
        {
            return;
        }

        Size imageSize;

        if (imageDataReference?.HasValue == true)
        {
            imageSize = new Size(imageDataReference.Value.Width, imageDataReference.Value.Height);
            imageDataReference.CopyTo(_image);
            _imageWidget.UpdateImage(imageDataReference);
            _fpsController.Increment();
        }
        else
        {
            imageSize = Size.Empty;
        }
        // The comparison uses <=, so a frame exactly as wide or as tall as the minimum ROI still
        // counts as empty. This must be set before OnImageSizeChanged, which reads it.
        CurrentImageIsEmpty =
            imageSize.Width <= ConvenientAlgorithmParameters.Minimum.Roi.Width || imageSize.Height <= ConvenientAlgorithmParameters.Minimum.Roi.Height;

        // OnImageSizeChanged runs before _imageSize is replaced. The plate controllers are told
        // whether the size changed so they can re-project.
        bool imageSizeChanged = imageSize != _imageSize;
        if (imageSizeChanged)
        {
            OnImageSizeChanged();
            _imageSize = imageSize;
        }

        _minSizePlateController.NotifyImageUpdated(_image, imageSizeChanged);
        _maxSizePlateController.NotifyImageUpdated(_image, imageSizeChanged);

        // Called for every displayed frame. ProcessImage itself skips video sources.
        ProcessImage();
    }

    #endregion

    /// <summary>
    /// Combines the current controls with ConvenientPlateSize taken unchanged from the stored
    /// configuration. Each plate is requested in its stored mode, and null is returned if either
    /// cannot be produced.
    /// </summary>
    private ConvenientAlgorithmParameters? TryCreateSnapshot()
    {
        var parameters = Context.Configuration.Parameters;

        var plate1 = _minSizePlateController.GetPlate(parameters.RealPlateSize1.Mode);
        var plate2 = _maxSizePlateController.GetPlate(parameters.RealPlateSize2.Mode);

        if (plate1 == null || plate2 == null)
        {
            return null;
        }

        return new ConvenientAlgorithmParameters((int)_txtMatrixesCount.Value, _chkIsProcessAllMatrixes.Checked,
            _roiController.GetArea(), parameters.ConvenientPlateSize, plate1.Value, plate2.Value, _chkUseNativeRes.Checked);
    }

    /// <summary>
    /// Buffer frame count and duty ratio have no controls here and are carried over from the
    /// current UI configuration.
    /// </summary>
    private ConvenientSetupUIParameters CreateUISnapshot()
    {
        ConvenientSetupUIParameters currentUIParameters = Context.UIConfiguration.Parameters;

        return new ConvenientSetupUIParameters(_chkKeepAspectRatio.Checked, currentUIParameters.BufferFrameCount,
            currentUIParameters.BufferFrameDutyRatio, _chkIsProcessing.Checked, _chkIsSuspendMainProcessing.Checked, _chkUseNativeRes.Checked);
    }

    /// <summary>
    /// All assignments happen in one update scope so that handlers skip their side effects. The
    /// matrix-scale preview is recomputed once afterwards.
    /// </summary>
    private void UpdateControls(ConvenientAlgorithmParameters parameters, ConvenientSetupUIParameters uiParameters)
    {
        using (_updateTracker.BeginUpdate())
        {
            _chkIsProcessing.Checked = uiParameters.IsProcessing;
            _chkIsSuspendMainProcessing.Checked = uiParameters.IsSuspendMainProcessing;

            UpdateControlsAfterChangeMatrix();

            _chkKeepAspectRatio.Checked = uiParameters.IsAspectRatio;
            // Applied explicitly because OnKeepAspectRatioCheckedChanged skips this while
            // updating.
            ApplyAspectRatio();

            _chkUseNativeRes.Checked = uiParameters.UseNativeResolution;

            _txtMatrixesCount.Value = parameters.MatrixesCount;
            _chkIsProcessAllMatrixes.Checked = parameters.IsProcessAllMatrixes;

            // Activates the source currently chosen in the selector, which starts the preview.
            ActiveImageSourceFactory = _imageSourceSelector.SelectedImageSourceFactory;
        }

        UpdateMatricesCount();
    }

    public void UpdateZoneControllers(ConvenientAlgorithmParameters parameters)
    {
        using (_updateTracker.BeginUpdate())
        {
            _roiController.SetArea(parameters.Roi);
            _roiController.Widget.IsVisible = true;
            _optimalSizePlateController.Size = parameters.ConvenientPlateSize.ToGDI();
        }

        // Legacy relative zones without a location are placed at 40% and 60% of the height, so the
        // two zones do not overlap.
        _minSizePlateController.SetPlate(FixEmptyLocation(parameters.RealPlateSize1, defaultY: 0.4f));
        _maxSizePlateController.SetPlate(FixEmptyLocation(parameters.RealPlateSize2, defaultY: 0.6f));
    }

    /// <summary>
    /// Rebuilds the zones from the current controls, so they are re-projected after the render
    /// bounds change.
    /// </summary>
    public void UpdateZoneControllers()
    {
        var snapshot = TryCreateSnapshot();

        // When a plate cannot be resolved the snapshot is null and the zones are left as they are.
        if (snapshot == null)
        {
            return;
        }

        UpdateZoneControllers(snapshot);
    }

    /// <summary>
    /// Example: a Relative zone of width 0.2 with an empty location and defaultY 0.4 becomes X = (1
    /// - 0.2) / 2 = 0.4, Y = 0.4, which centres it horizontally. Pixel zones and zones that already
    /// have a location are returned unchanged.
    /// </summary>
    private static PlateSize FixEmptyLocation(PlateSize plateSize, float defaultY = 0.5f)
    {
        if (plateSize.Mode == PlateSizeMode.Relative)
        {
            /* Для обратной совместимости с ранним кодом,
             * где только вычислялся центр относительной области: */
            if (plateSize.Position.Location.IsEmpty)
            {
                var position = plateSize.Position;
                position = new RectangleD((1 - position.Width) / 2, defaultY, position.Width, position.Height);
                return new PlateSize(plateSize.Mode, position);
            }
        }

        return plateSize;
    }

    /// <summary>
    /// Both zones are taken as pixel sizes placed at the origin, and GetScales is called with an
    /// empty image size and the current matrix count. The resulting scales replace the overlay's
    /// list.
    /// </summary>
    private void UpdateMatricesCount()
    {
        SizeD sizeMin = _minSizePlateController.GetPlate(PlateSizeMode.Pixel)?.Position.Size ?? Dalledor.Primitives.SizeF.Empty;
        SizeD sizeMax = _maxSizePlateController.GetPlate(PlateSizeMode.Pixel)?.Position.Size ?? Dalledor.Primitives.SizeF.Empty;

        // If either plate has no absolute size, for example with no image, or there is no algorithm
        // to compute the scales, the previous scale preview is left as it is.
        if (sizeMin.IsEmpty || sizeMax.IsEmpty || _auxConvenientAlgorithm == null)
        {
            return;
        }

        IEnumerable<ExtScale>? extScales = _auxConvenientAlgorithm!.GetScales(Dalledor.Primitives.Size.Empty, new PlateSize(PlateSizeMode.Pixel, new RectangleD(PointD.Empty, sizeMin)),
            new PlateSize(PlateSizeMode.Pixel, new RectangleD(PointD.Empty, sizeMax)), (int)_txtMatrixesCount.Value, 
            Context.Configuration.Parameters, Context.RecogConfiguration.Parameters);

        _rootWidget.MatricesCountWidget.MatrixScales = extScales.Select(s => new Scale(s.X, s.Y)).ToArray();
    }

    #region Handlers

    /// <summary>
    /// Ignored while there is no usable frame or while values are set by the control itself.
    /// Otherwise the frame is reprocessed with the new ROI and the page is marked modified.
    /// </summary>
    private void OnRoiControllerRegionChanged(object? sender, EventArgs args)
    {
        if (CurrentImageIsEmpty)
        {
            return;
        }

        if (IsUpdating)
        {
            return;
        }

        ProcessImage();
        Modify();
    }

    private void OnPlateRegionControllerPlateChanged(object? sender, RegionChangedEventArgs args)
    {
        if (CurrentImageIsEmpty)
        {
            return;
        }

        if (IsUpdating)
        {
            return;
        }

        // Only a size change affects the scales and decisions. A pure move just marks the page
        // modified.
        if (args.ShapeChanged)
        {
            UpdateMatricesCount();
            ProcessImage();
        }

        Modify();
    }

    private void OnImageSourceIsVideoChanged(object? sender, EventArgs e)
    {
        _fpsController.FpsWidget.IsVisible = ImageSource != null && ImageSource.IsVideo;
    }

    private void OnPreviewImageSourceCurrentImageChanged(object? sender, EventArgs e)
    {
        // Only IPreviewImageSource instances are subscribed, in the ImageSource setter.
        var imageSource = (IPreviewImageSource)sender!;

        if (!_imageHost.IsDisposed)
        {
            try
            {
                /* NOTE:
                 * Делается копия изображения не потому, что это необходимо 
                 * для работы алгоритма (алгоритм блокируется и ждет, когда операция будет завершена),
                 * а это сделано для того, чтобы можно было назначать размер текущего изображения виджету отображения изображений 
                 * */
                /* NOTE:
                 * Обработка изображения запускается асинхронно. 
                 * Не исключена ситуация, когда источник изображений сгенерирует новое изображение,
                 * которое будет скопировано, передано для обработки, но не будет отображено,
                 * т.е. будет потеряно.
                 * */

                if (_imageHost.InvokeRequired)
                {
                    // Off the UI thread the frame is copied before marshalling, because the source
                    // may replace CurrentImage before the queued call runs.
                    // TryUpdateDisplayedImage releases this copy.
                    var image = Reference.Copy(imageSource.CurrentImage);
                    _imageHost.BeginInvoke((MethodInvoker)(() =>
                    {
                        TryUpdateDisplayedImage(imageSource, image);
                    }));
                }
                else
                {
                    // On the UI thread no extra copy is made, because UpdateDisplayedImage copies
                    // into _image itself.
                    UpdateDisplayedImage(imageSource, imageSource.CurrentImage);
                }
            }
            catch (ObjectDisposedException) { }
        }
    }

    private void OnSelectedImageSourceFactoryChanged(object? sender, EventArgs args)
    {
        ActiveImageSourceFactory = ((ImageSourceSelectorControl)sender!).SelectedImageSourceFactory;
    }

    private void OnSettingChanged(object? sender, EventArgs args)
    {
        Modify();
    }

    private void OnImageSourceSetupControlModified(object sender, ValueModifiedEventArg arg)
    {
        Modify();
    }

    #endregion

    #region Control events

    private void OnImageSizeChanged()
    {
        // The update scope keeps enabling or disabling the plate group from firing the setting
        // handlers.
        using (_updateTracker.BeginUpdate())
        {
            UpdateControlsAfterChangeMatrix();
        }
    }

    private void UpdateControlsAfterChangeMatrix()
    {
        _grpPlateSize.Enabled = !CurrentImageIsEmpty;
    }

    /// <summary>
    /// Example: a convenient plate of 200 x 50 gives a ratio of 4.0 for both zones. When the box is
    /// unchecked the ratio is 0. A zero height gives infinity, or NaN for 0/0, which is also turned
    /// into 0.
    /// </summary>
    private void ApplyAspectRatio()
    {
        ConvenientAlgorithmParameters parameters = Context.Configuration.Parameters;
        double aspectRatio = _chkKeepAspectRatio.Checked
            ? parameters.ConvenientPlateSize.Width / (double)parameters.ConvenientPlateSize.Height
            : 0.0;

        if (double.IsNaN(aspectRatio) || double.IsInfinity(aspectRatio))
        {
            aspectRatio = 0.0;
        }

        _minSizePlateController.Ratio = aspectRatio;
        _maxSizePlateController.Ratio = aspectRatio;
    }

    private void OnKeepAspectRatioCheckedChanged(object? sender, EventArgs args)
    {
        Modify();

        // Programmatic changes are followed by an explicit ApplyAspectRatio in UpdateControls, so
        // only user changes reapply it here.
        if (IsUpdating)
        {
            return;
        }

        ApplyAspectRatio();
    }

    private void OnMatrixesCountValueChanged(object? sender, EventArgs args)
    {
        Modify();

        if (IsUpdating)
        {
            return;
        }

        // Scales are recomputed before reprocessing, so the overlay and the decisions both reflect
        // the new count.
        UpdateMatricesCount();
        ProcessImage();
    }

    private void OnIsProcessingCheckedChanged(object? sender, EventArgs args)
    {
        ProcessImage();
        Modify();
    }

    private void OnIsSuspendMainProcessingCheckedChanged(object? sender, EventArgs args)
    {
        // The checkbox drives external processing live only while this control holds a saved state
        // from BeforeSetup.
        if (ExternalProcessing != null && _wasSuspendProcessing.HasValue)
        {
            ExternalProcessing.IsSuspendProcessing = _chkIsSuspendMainProcessing.Checked;
        }

        Modify();
    }

    private void OnImageRenderBoundsChanged(object? sender, ImageRenderBoundsChangedEventArgs args)
    {
        // The converter is updated first because the zone controllers map coordinates through it.
        _coordConverter.Update(_imageWidget.ImageRenderTargetBounds, _imageWidget.ImageRenderSourceBounds);

        if (!_zoneControllersInitialized)
        {
            var parameters = Context.Configuration.Parameters;

            UpdateZoneControllers(parameters);
            _zoneControllersInitialized = true;
        }
        else
        {
            UpdateZoneControllers();
        }
    }

    #endregion

    /// <summary>
    /// Overlay docked over the preview image that carries the ROI, optimal-size and plate-size
    /// widgets, plus the FPS, decisions and matrix-count widgets. Null controllers are skipped.
    /// </summary>
    private sealed class RootWidget : Widget, IDisposable
    {
        public DecisionsWidget DecisionsWidget { get; }
        public MatricesCountWidget MatricesCountWidget { get; }

        private readonly LabelRegionController? _labelRegionController;

        public RootWidget([NotNull] ImageDataDisplayWidget imageWidget, [NotNull] CoordConverter coordConverter,
            [NotNull] FpsController fpsController, RoiRegionController? roiController, OptimalRegionController? optimalPlateSizeController,
            PlateRegionController? minSizePlateController, PlateRegionController? maxSizePlateController) :
            base(WidgetFlags.Visible)
        {
            Verify.Argument.IsNotNull(coordConverter, nameof(coordConverter));
            Verify.Argument.IsNotNull(fpsController, nameof(fpsController));

            this.Layout = new WidgetLayout { Dock = DockStyle.Fill };

            var padding = new Padding(5);
            DecisionsWidget = new DecisionsWidget(WidgetFlags.None)
            {
                Layout = new WidgetLayout
                {
                    Anchor = AnchorStyles.Top | AnchorStyles.Right
                }
            };
            // Placed at the top right, inset by 5 pixels from the size at construction, and
            // anchored there.
            DecisionsWidget.Location = new Point(this.Width - DecisionsWidget.Width - padding.Right, padding.Top);
            DecisionsWidget.Height = this.Height - padding.Vertical;

            MatricesCountWidget = new MatricesCountWidget(WidgetFlags.None)
            {
                Layout = new WidgetLayout
                {
                    Anchor = AnchorStyles.Top | AnchorStyles.Right
                }
            };
            MatricesCountWidget.Location = new Point(this.Width - MatricesCountWidget.Width - padding.Right, padding.Top);
            MatricesCountWidget.Height = this.Height - padding.Vertical;

            if (roiController != null)
            {
                // The label controller exists only when a ROI controller is given, and it is the
                // only thing this widget disposes.
                _labelRegionController = new LabelImageRegionController(roiController.Widget, imageWidget, coordConverter);
                roiController.ImageWidget = imageWidget;
                this.Children.Add(roiController.Widget);
            }

            if (optimalPlateSizeController != null)
            {
                this.Children.Add(optimalPlateSizeController.Widget);
            }

            if (minSizePlateController != null)
            {
                minSizePlateController.ImageWidget = imageWidget;
                this.Children.Add(minSizePlateController.Widget);
            }

            if (maxSizePlateController != null)
            {
                maxSizePlateController.ImageWidget = imageWidget;
                this.Children.Add(maxSizePlateController.Widget);
            }

            this.Children.Add(fpsController.FpsWidget);
            this.Children.Add(DecisionsWidget);
            this.Children.Add(MatricesCountWidget);
        }

        public void Dispose()
        {
            // Child widgets are not disposed here. Their controllers are disposed by the owning
            // setup control.
            _labelRegionController?.Dispose();
        }
    }
}
