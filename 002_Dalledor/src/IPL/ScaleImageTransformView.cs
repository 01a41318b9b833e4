/*
 * Edits the settings of an image scale transform. A checkbox turns the transform on or off, and
 * each axis has a numeric box and a track-bar slider that are kept in step, plus a reset button
 * that sets the axis back to 100. The constructor builds the widgets, places them inside the
 * designer panels, wires their events and then loads the given parameters. The value handlers copy
 * a change to the partner control under the shared _isUpdating flag and raise Modified.
 * GetParameters reads the checkbox and the numeric boxes.
 */
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Widgets;
using Dalledor.Widgets.Primitives;

namespace Dalledor.IPL;
using Math = System.Math;

/// <summary>
/// Scale image transform view.
/// </summary>
internal partial class ScaleImageTransformView
    : UserControl,

      IImageTransformParametersView<ScaleImageTransformParameters>
{
    /// <summary>
    /// The sliders take their range from the numeric boxes (1 to 200, starting at 100), so both
    /// controls accept the same values.
    /// </summary>
    private readonly TrackBarWidget _scaleXSlider;
    private readonly TrackBarWidget _scaleYSlider;
    /// <summary>
    /// These stacks hold the reset buttons. The checkbox handler walks their Children to enable or
    /// disable the buttons.
    /// </summary>
    private readonly StackPanelWidget _xButtons;
    private readonly StackPanelWidget _yButtons;
    /// <summary>
    /// This guard is set while one control writes to its partner. Without it, setting a slider from
    /// its numeric box would fire the slider's ValueChanged, which would write back to the box and
    /// raise Modified a second time.
    /// </summary>
    private bool _isUpdating;

    private static LocalizationScope LocalizationScope { get; } = new("Dalledor.IPL.ScaleImageTransformView");
    /// <summary>
    /// Modified event.
    /// </summary>
    public event EventHandler? Modified
    {
        add
        {
            Events.AddHandler(ModifiedEvent, value);
        }
        remove
        {
            Events.RemoveHandler(ModifiedEvent, value);
        }
    }
    /// <summary>
    /// The handler list in Events is keyed by this object's identity. Because the field is static,
    /// every instance uses the same key.
    /// </summary>
    private static readonly object ModifiedEvent = new();

    /// <summary>
    /// Raises the <see cref="Modified"/> event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
    protected virtual void OnModified(EventArgs e)
    {
        ((EventHandler?)Events[ModifiedEvent])?.Invoke(this, e);
    }

    /// <summary>
    /// Initialize new instance of <see cref="ScaleImageTransformView"/>.
    /// </summary>
    /// <param name="parameters">Scale transform parameters.</param>
    public ScaleImageTransformView(
        ScaleImageTransformParameters parameters)
    {
        Verify.Argument.IsNotNull(
            parameters,
            nameof(parameters));

        InitializeComponent();
        this.Localize(LocalizationScope);

        // The slider starts disabled to match the disabled _pnlControls panel. Ticks are placed at
        // the minimum, at every 25 and at the maximum.
        _scaleXSlider = new TrackBarWidget()
        {
            Minimum = _numScaleX.Minimum,
            Maximum = _numScaleX.Maximum,
            Value = _numScaleX.Value,
            BackColor = SystemColors.Window,
            Layout = new WidgetLayout { Dock = System.Windows.Forms.DockStyle.Fill },
            IsEnabled = false,
            TickPlacement = TickPlacement.Combine(
                TickPlacement.Minimum(true),
                TickPlacement.Value(25, false),
                TickPlacement.Value(50, true),
                TickPlacement.Value(75, false),
                TickPlacement.Value(100, true),
                TickPlacement.Value(125, false),
                TickPlacement.Value(150, true),
                TickPlacement.Value(175, false),
                TickPlacement.Maximum(true))
        };

        _scaleYSlider = new TrackBarWidget()
        {
            Minimum = _numScaleY.Minimum,
            Maximum = _numScaleY.Maximum,
            Value = _numScaleY.Value,
            BackColor = SystemColors.Window,
            Layout = new WidgetLayout { Dock = System.Windows.Forms.DockStyle.Fill },
            IsEnabled = false,
            TickPlacement = TickPlacement.Combine(
                TickPlacement.Minimum(true),
                TickPlacement.Value(25, false),
                TickPlacement.Value(50, true),
                TickPlacement.Value(75, false),
                TickPlacement.Value(100, true),
                TickPlacement.Value(125, false),
                TickPlacement.Value(150, true),
                TickPlacement.Value(175, false),
                TickPlacement.Maximum(true))
        };

        // Handlers are attached only after each slider has taken its start value from its numeric
        // box, so that setup raises nothing.
        _scaleXSlider.ValueChanged += OnScaleXSliderValueChanged;
        _scaleYSlider.ValueChanged += OnScaleYSliderValueChanged;

        _numScaleX.ValueChanged += OnScaleXValueChanged;
        _numScaleY.ValueChanged += OnScaleYValueChanged;


        var xButtonsHost = new RectangleWidget(WidgetFlags.None)
        {
            BackColor = SystemColors.Window,
            Layout = new WidgetLayout { Dock = System.Windows.Forms.DockStyle.Fill }
        };

        var yButtonsHost = new RectangleWidget(WidgetFlags.None)
        {
            BackColor = SystemColors.Window,
            Layout = new WidgetLayout { Dock = System.Windows.Forms.DockStyle.Fill }
        };

        _xButtons = new StackPanelWidget(WidgetFlags.None)
        {
            Layout = new WidgetLayout { Dock = System.Windows.Forms.DockStyle.Fill },
            Parent = xButtonsHost
        };

        _yButtons = new StackPanelWidget(WidgetFlags.None)
        {
            Layout = new WidgetLayout { Dock = System.Windows.Forms.DockStyle.Fill },
            Parent = yButtonsHost
        };

        // The button is square, sized to the 23-pixel host height. The Y button below uses the X
        // host's height, which is the same.
        var xResetButton = new ImageButtonWidget
        {
            Size = new(
                _pnlXButtonsHost.Height,
                _pnlXButtonsHost.Height),
            Parent = _xButtons,
            Layout = new WidgetLayout { Margin = new (0, 0, 2, 0) },
            IsEnabled = false,
            Image = Images.Close
        };
        // Setting the box to 100 runs OnScaleXValueChanged, which moves the slider and raises
        // Modified.
        xResetButton.Click += (s, e) => _numScaleX.Value = 100;

        var yResetButton = new ImageButtonWidget
        {
            Size = new(
                _pnlXButtonsHost.Height,
                _pnlXButtonsHost.Height),
            Parent = _yButtons,
            Layout = new WidgetLayout { Margin = new (0, 0, 2, 0) },
            IsEnabled = false,
            Image = Images.Close
        };
        yResetButton.Click += (s, e) => _numScaleY.Value = 100;

        // These hosts embed the widgets in the designer panels. They are reachable only through
        // the Parent they are added to.
        new WidgetHostControl()
        {
            Dock = System.Windows.Forms.DockStyle.Fill,
            Parent = _pnlScaleXHost,
            Widget = _scaleXSlider
        };

        new WidgetHostControl()
        {
            Dock = System.Windows.Forms.DockStyle.Fill,
            Parent = _pnlScaleYHost,
            Widget = _scaleYSlider
        };

        new WidgetHostControl()
        {
            Dock = System.Windows.Forms.DockStyle.Fill,
            Parent = _pnlXButtonsHost,
            Widget = xButtonsHost
        };

        new WidgetHostControl()
        {
            Dock = System.Windows.Forms.DockStyle.Fill,
            Parent = _pnlYButtonsHost,
            Widget = yButtonsHost
        };

        // This runs last so the checkbox handler is already attached. If p.IsEnabled is true,
        // checking the box enables the panel, the sliders and the buttons.
        DisplayParameters(parameters);
    }

    private void OnScaleXValueChanged(
        object? sender,
        EventArgs e)
    {
        if (_isUpdating)
        {
            return;
        }

        _isUpdating = true;
        try
        {
            // The box keeps its value within 1 to 200, which matches the slider's range.
            _scaleXSlider.Value = _numScaleX.Value;
            OnModified(EventArgs.Empty);
        }
        finally
        {
            _isUpdating = false;
        }
    }

    private void OnScaleYValueChanged(
        object? sender,
        EventArgs e)
    {
        if (_isUpdating)
        {
            return;
        }

        _isUpdating = true;
        try
        {
            _scaleYSlider.Value = _numScaleY.Value;
            OnModified(EventArgs.Empty);
        }
        finally
        {
            _isUpdating = false;
        }
    }

    private void OnScaleXSliderValueChanged(
        object? sender,
        EventArgs e)
    {
        if (_isUpdating)
        {
            return;
        }

        _isUpdating = true;
        try
        {
            // The slider can hold more precision than the box shows. For example, 57.3456 is
            // rounded to 57.35 because the box has two decimal places.
            _numScaleX.Value = (decimal)Math.Round(
                _scaleXSlider.Value,
                _numScaleX.DecimalPlaces);

            OnModified(EventArgs.Empty);
        }
        finally
        {
            _isUpdating = false;
        }
    }

    private void OnScaleYSliderValueChanged(
        object? sender,
        EventArgs e)
    {
        if (_isUpdating)
        {
            return;
        }

        _isUpdating = true;
        try
        {
            _numScaleY.Value = (decimal)Math.Round(
                _scaleYSlider.Value,
                _numScaleY.DecimalPlaces);

            OnModified(EventArgs.Empty);
        }
        finally
        {
            _isUpdating = false;
        }
    }

    private void _chkIsEnabled_CheckedChanged(
        object? sender,
        EventArgs e)
    {
        // Disabling _pnlControls covers the numeric boxes and labels. The widgets carry their own
        // IsEnabled flag, so they are switched one by one.
        var isChecked = _chkIsEnabled.Checked;

        _pnlControls.Enabled = isChecked;
        _scaleXSlider.IsEnabled =
            _scaleYSlider.IsEnabled = isChecked;

        foreach (var widget in _xButtons.Children)
        {
            widget.IsEnabled = isChecked;
        }

        foreach (var widget in _yButtons.Children)
        {
            widget.IsEnabled = isChecked;
        }

        // This handler does not check _isUpdating, so a change to Checked made by
        // DisplayParameters also raises Modified.
        OnModified(EventArgs.Empty);
    }

    private void DisplayParameters(
        ScaleImageTransformParameters p)
    {
        // While the flag is held, the four value handlers return at once, so each control is set
        // directly. A value outside 1 to 200 makes NumericUpDown throw
        // ArgumentOutOfRangeException.
        _isUpdating = true;
        try
        {
            _chkIsEnabled.Checked = p.IsEnabled;

            _numScaleX.Value = p.ScaleX;
            _numScaleY.Value = p.ScaleY;

            _scaleXSlider.Value = p.ScaleX;
            _scaleYSlider.Value = p.ScaleY;
        }
        finally
        {
            _isUpdating = false;
        }
    }

    /// <summary>
    /// Gets scale transform parameters.
    /// </summary>
    /// <returns>Scale transform parameters.</returns>
    public ScaleImageTransformParameters GetParameters()
    {
        // The numeric boxes are the values returned here, and a slider change is copied into them
        // already rounded to two decimal places.
        return new ScaleImageTransformParameters(
            _chkIsEnabled.Checked,
            _numScaleX.Value,
            _numScaleY.Value);
    }
}
