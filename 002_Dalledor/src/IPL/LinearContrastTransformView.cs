/*
 * Edits LinearContrastTransformParameters: a checkbox switches the editor on, K1 and K2 are shown
 * as percentages in two numeric boxes and a range slider, and X0 and Xn are shown as 0..255 values
 * in two boxes and a second slider. Each slider and its pair of boxes mirror one another. The
 * _isUpdating flag stops a programmatic change from echoing back. Each lower box's value becomes
 * the upper box's Minimum, and each upper box's value becomes the lower box's Maximum, which keeps
 * the pair ordered. Modified is raised after edits, and GetParameters reads the boxes back into a
 * new parameters object.
 */
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Widgets;
using Dalledor.Widgets.Primitives;

namespace Dalledor.IPL;
using Math = System.Math;

internal partial class LinearContrastTransformView : UserControl, IImageTransformParametersView<LinearContrastTransformParameters>
{
    /// <summary>
    /// Handlers are stored in the control's Events list under the ModifiedEvent key rather than in
    /// a delegate field.
    /// </summary>
    public event EventHandler Modified
    {
        add => Events.AddHandler(ModifiedEvent, value);
        remove => Events.RemoveHandler(ModifiedEvent, value);
    }

    protected virtual void OnModified(EventArgs e) => ((EventHandler?)Events[ModifiedEvent])?.Invoke(this, e);

    /// <summary>
    /// InitializeComponent must run first, because the sliders copy their ranges from the
    /// designer's numeric boxes. DisplayParameters runs last, after every handler is attached, so
    /// the loaded values pass through the same sync code.
    /// </summary>
    public LinearContrastTransformView(LinearContrastTransformParameters parameters)
    {
        Verify.Argument.IsNotNull(parameters);

        InitializeComponent();
        this.Localize(LocalizationScope);

        // The K slider spans the K boxes' range and starts at 0..100. Its ticks at 25, 50 and 75
        // mark quarter percentages.
        _xSlider = new RangeTrackBarWidget()
        {
            Minimum = _numK1.Minimum,
            Maximum = _numK2.Maximum,
            Value1 = 0,
            Value2 = 100,
            BackColor = SystemColors.Window,
            Layout = new() { Dock = DockStyle.Fill },
            IsEnabled = false,
            TickPlacement = TickPlacement.Combine(
                TickPlacement.Minimum(),
                TickPlacement.Maximum(),
                TickPlacement.Value(25),
                TickPlacement.Value(50),
                TickPlacement.Value(75))
        };

        // The X slider spans 0..255, taken from _numX0's Minimum and _numXn's Maximum as set in
        // the designer.
        _ySlider = new RangeTrackBarWidget()
        {
            Minimum = _numX0.Minimum,
            Maximum = _numXn.Maximum,
            Value1 = 0,
            Value2 = 255,
            BackColor = SystemColors.Window,
            Layout = new() { Dock = DockStyle.Fill },
            IsEnabled = false,
            TickPlacement = TickPlacement.Combine(
                TickPlacement.Minimum(),
                TickPlacement.Maximum())
        };

        _xSlider.Value1Changed += OnXSliderValue1Changed;
        _xSlider.Value2Changed += OnXSliderValue2Changed;
        _ySlider.Value1Changed += OnYSliderValue1Changed;
        _ySlider.Value2Changed += OnYSliderValue2Changed;

        _numK1.ValueChanged += OnX1ValueChanged;
        _numK2.ValueChanged += OnX2ValueChanged;
        _numX0.ValueChanged += OnY1ValueChanged;
        _numXn.ValueChanged += OnY2ValueChanged;

        RectangleWidget xButtonsRoot = new()
        {
            BackColor = SystemColors.Window,
            Layout = new() { Dock = DockStyle.Fill }
        };

        RectangleWidget yButtonsRoot = new()
        {
            BackColor = SystemColors.Window,
            Layout = new() { Dock = DockStyle.Fill }
        };

        _xButtons = new StackPanelWidget() { Layout = new() { Dock = DockStyle.Fill }, Parent = xButtonsRoot };
        _yButtons = new StackPanelWidget() { Layout = new() { Dock = DockStyle.Fill }, Parent = yButtonsRoot };

        ImageButtonWidget resetXButtonWidget = new()
        {
            Size = new(_pnlXButtonsHost.Height, _pnlXButtonsHost.Height),
            Parent = _xButtons,
            Layout = new() { Margin = new(0, 0, 2, 0) },
            IsEnabled = false,
            Image = Images.Close
        };

        // Does nothing when the K values already read 0 and 100. Otherwise it sets the boxes and
        // the slider under _isUpdating, so the box handlers return early, and then raises Modified
        // itself.
        resetXButtonWidget.Click += (s, e) =>
        {
            if (_numK1.Value != 0 || _numK2.Value != 100)
            {
                _isUpdating = true;

                try
                {
                    _numK1.Value = 0;
                    _numK2.Value = 100;
                    _xSlider.Value1 = 0;
                    _xSlider.Value2 = 100;
                }
                finally
                {
                    _isUpdating = false;
                }

                OnModified(EventArgs.Empty);
            }
        };

        ImageButtonWidget resetYButtonWidget = new()
        {
            Size = new(_pnlXButtonsHost.Height, _pnlXButtonsHost.Height),
            Parent = _yButtons,
            Layout = new() { Margin = new(0, 0, 2, 0) },
            IsEnabled = false,
            Image = Images.Close
        };

        // Same reset for the X pair, back to the full 0..255 span.
        resetYButtonWidget.Click += (s, e) =>
        {
            if (_numX0.Value != 0 || _numXn.Value != 255)
            {
                _isUpdating = true;

                try
                {
                    _numX0.Value = 0;
                    _numXn.Value = 255;
                    _ySlider.Value1 = 0;
                    _ySlider.Value2 = 255;
                }
                finally
                {
                    _isUpdating = false;
                }

                OnModified(EventArgs.Empty);
            }
        };

        // The widgets are not WinForms controls, so each one is placed inside a designer panel
        // through a WidgetHostControl.
        WidgetHostControl xSliderHost = new()
        {
            Dock = DockStyle.Fill,
            Parent = _pnlScaleXHost,
            Widget = _xSlider
        };

        WidgetHostControl ySliderHost = new()
        {
            Dock = DockStyle.Fill,
            Parent = _pnlScaleYHost,
            Widget = _ySlider
        };

        WidgetHostControl xButtonsHost = new()
        {
            Dock = DockStyle.Fill,
            Parent = _pnlXButtonsHost,
            Widget = xButtonsRoot
        };

        WidgetHostControl yButtonsHost = new()
        {
            Dock = DockStyle.Fill,
            Parent = _pnlYButtonsHost,
            Widget = yButtonsRoot
        };

        DisplayParameters(parameters);
    }

    /// <summary>
    /// Rounds the slider value to the box's two decimal places before assigning it, so a slider
    /// value of 33.333 becomes 33.33. _numK2.Minimum then follows it, so the upper box cannot drop
    /// below the lower one. _isUpdating makes OnX1ValueChanged skip the echo back to the slider.
    /// </summary>
    private void OnXSliderValue1Changed(object? sender, EventArgs e)
    {
        _isUpdating = true;

        try
        {
            decimal x1 = Math.Round(_xSlider.Value1, _numK1.DecimalPlaces);
            _numK1.Value = x1;
            _numK2.Minimum = x1;
            OnModified(EventArgs.Empty);
        }
        finally
        {
            _isUpdating = false;
        }
    }

    /// <summary>
    /// Mirror of the lower-handle case: the upper value caps _numK1.Maximum.
    /// </summary>
    private void OnXSliderValue2Changed(object? sender, EventArgs e)
    {
        _isUpdating = true;

        try
        {
            decimal x2 = Math.Round(_xSlider.Value2, _numK2.DecimalPlaces);
            _numK2.Value = x2;
            _numK1.Maximum = x2;
            OnModified(EventArgs.Empty);
        }
        finally
        {
            _isUpdating = false;
        }
    }

    /// <summary>
    /// The X boxes have no decimal places, so the rounding here yields whole numbers that fit the
    /// later byte cast.
    /// </summary>
    private void OnYSliderValue1Changed(object? sender, EventArgs e)
    {
        _isUpdating = true;

        try
        {
            decimal y1 = Math.Round(_ySlider.Value1, _numX0.DecimalPlaces);
            _numX0.Value = y1;
            _numXn.Minimum = y1;
            OnModified(EventArgs.Empty);
        }
        finally
        {
            _isUpdating = false;
        }
    }

    private void OnYSliderValue2Changed(object? sender, EventArgs e)
    {
        _isUpdating = true;

        try
        {
            decimal y2 = Math.Round(_ySlider.Value2, _numXn.DecimalPlaces);
            _numXn.Value = y2;
            _numX0.Maximum = y2;
            OnModified(EventArgs.Empty);
        }
        finally
        {
            _isUpdating = false;
        }
    }

    /// <summary>
    /// Returns early when the change came from a slider, a reset or DisplayParameters, so only
    /// typed or spun edits are pushed to the slider.
    /// </summary>
    private void OnX1ValueChanged(object? sender, EventArgs e)
    {
        if (_isUpdating) return;

        _isUpdating = true;

        try
        {
            _xSlider.Value1 = _numK1.Value;
            _numK2.Minimum = _numK1.Value;
            OnModified(EventArgs.Empty);
        }
        finally
        {
            _isUpdating = false;
        }
    }

    private void OnX2ValueChanged(object? sender, EventArgs e)
    {
        if (_isUpdating) return;

        _isUpdating = true;

        try
        {
            _xSlider.Value2 = _numK2.Value;
            _numK1.Maximum = _numK2.Value;
            OnModified(EventArgs.Empty);
        }
        finally
        {
            _isUpdating = false;
        }
    }

    private void OnY1ValueChanged(object? sender, EventArgs e)
    {
        if (_isUpdating) return;

        _isUpdating = true;

        try
        {
            _ySlider.Value1 = _numX0.Value;
            _numXn.Minimum = _numX0.Value;
            OnModified(EventArgs.Empty);
        }
        finally
        {
            _isUpdating = false;
        }
    }

    private void OnY2ValueChanged(object? sender, EventArgs e)
    {
        if (_isUpdating) return;

        _isUpdating = true;

        try
        {
            _ySlider.Value2 = _numXn.Value;
            _numX0.Maximum = _numXn.Value;
            OnModified(EventArgs.Empty);
        }
        finally
        {
            _isUpdating = false;
        }
    }

    /// <summary>
    /// Enables or disables the box panel, both sliders and every reset button together. Modified is
    /// held back while DisplayParameters is loading values.
    /// </summary>
    private void _chkIsEnabled_CheckedChanged(object sender, EventArgs e)
    {
        bool isEnabled = _chkIsEnabled.Checked;
        _pnlControls.Enabled = _chkIsEnabled.Checked;
        _xSlider.IsEnabled = isEnabled;
        _ySlider.IsEnabled = isEnabled;

        foreach (Widget x in _xButtons.Children)
        {
            x.IsEnabled = isEnabled;
        }

        foreach (Widget y in _yButtons.Children)
        {
            y.IsEnabled = isEnabled;
        }

        if (!_isUpdating)
        {
            OnModified(EventArgs.Empty);
        }
    }

    /// <summary>
    /// K1 is stored as a fraction from the bottom and K2 as a fraction from the top, so K1=0.1 and
    /// K2=0.05 display as 10 and 95. The sliders are set before the boxes, and both writes happen
    /// under _isUpdating.
    /// </summary>
    private void DisplayParameters(LinearContrastTransformParameters p)
    {
        _isUpdating = true;

        try
        {
            _chkIsEnabled.Checked = p.IsEnabled;
            _xSlider.Value1 = (decimal)(p.K1 * 100);
            _xSlider.Value2 = (decimal)((1d - p.K2) * 100);
            _ySlider.Value1 = p.X0;
            _ySlider.Value2 = p.Xn;
            _numK1.Value = (decimal)(p.K1 * 100);
            _numK2.Value = (decimal)((1d - p.K2) * 100);
            _numX0.Value = p.X0;
            _numXn.Value = p.Xn;
        }
        finally
        {
            _isUpdating = false;
        }
    }

    /// <summary>
    /// Inverts DisplayParameters, so a K2 box showing 95 gives (100 − 95) / 100 = 0.05. The X boxes
    /// hold whole numbers from 0 to 255, which fit the byte cast.
    /// </summary>
    public LinearContrastTransformParameters GetParameters() =>
        new(
            _chkIsEnabled.Checked,
            (double)_numK1.Value / 100,
            (100d - (double)_numK2.Value) / 100,
            (byte)_numX0.Value,
            (byte)_numXn.Value);

    private static LocalizationScope LocalizationScope { get; } =
        new("Dalledor.IPL.LinearContrastTransformView");

    /// <summary>
    /// Private key object that identifies Modified in the control's Events list.
    /// </summary>
    private static readonly object ModifiedEvent = new();
    private readonly RangeTrackBarWidget _xSlider;
    private readonly RangeTrackBarWidget _ySlider;
    private readonly StackPanelWidget _xButtons;
    private readonly StackPanelWidget _yButtons;
    /// <summary>
    /// Set while the code itself writes to the sliders or boxes, so the box handlers and the
    /// checkbox handler skip their usual reaction.
    /// </summary>
    private bool _isUpdating;
}
