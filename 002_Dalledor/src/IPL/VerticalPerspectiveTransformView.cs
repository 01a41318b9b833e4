/*
 * Edits a vertical perspective transform with a checkbox that turns it on and a Vp value shown
 * both in a numeric box (20 to 500, two decimals, set in the designer) and a track bar hosted as a
 * widget. The box and the slider mirror each other through the _isUpdating flag, so a change in
 * either updates the other without echoing back and raises Modified once. DisplayParameters loads
 * values with the flag set, so no Modified is raised. GetParameters builds a new parameters object
 * from the checkbox and the numeric box.
 */
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Widgets;
using Dalledor.Widgets.Primitives;

namespace Dalledor.IPL;
using Math = System.Math;

internal partial class VerticalPerspectiveTransformView : UserControl, IImageTransformParametersView<VerticalPerspectiveTransformParameters>
{
    /// <summary>
    /// Shares the numeric box's minimum, maximum and start value, so values passed between the two
    /// stay in range.
    /// </summary>
    private readonly TrackBarWidget _vpSlider;
    private readonly StackPanelWidget _xButtons;
    /// <summary>
    /// Reentrancy guard: set while one control pushes its value into the other, or while parameters
    /// are being displayed.
    /// </summary>
    private bool _isUpdating;

    /// <summary>
    /// Handlers are kept in the control's Events list under the ModifiedEvent key.
    /// </summary>
    public event EventHandler Modified
    {
        add => Events.AddHandler(ModifiedEvent, value);
        remove => Events.RemoveHandler(ModifiedEvent, value);
    }

    protected virtual void OnModified(EventArgs e)
    {
        (Events[ModifiedEvent] as EventHandler)?.Invoke(this, e);
    }

    public VerticalPerspectiveTransformView(VerticalPerspectiveTransformParameters parameters)
    {
        Verify.Argument.IsNotNull(parameters, nameof(parameters));

        InitializeComponent(); this.Localize(LocalizationScope);
        
        // Starts disabled, like the buttons; OnIsEnabledCheckedChanged turns it on along with the
        // panel.
        _vpSlider = new TrackBarWidget()
        {
            Minimum = _numVp.Minimum,
            Maximum = _numVp.Maximum,
            Value = _numVp.Value,
            BackColor = SystemColors.Window,
            Layout = new WidgetLayout { Dock = DockStyle.Fill },
            IsEnabled = false,
            TickPlacement = TickPlacement.Combine(
                TickPlacement.Minimum(true),
                TickPlacement.Value(100, true),
                TickPlacement.Maximum(true),
                TickPlacement.Every(20, false)
            ),
        };

        _vpSlider.ValueChanged += OnAngleSliderValueChanged;
        _numVp.ValueChanged += OnVpValueChanged;

        var xButtonsHost = new RectangleWidget()
        {
            BackColor = SystemColors.Window,
            Layout = new WidgetLayout { Dock = DockStyle.Fill }
        };

        _xButtons = new StackPanelWidget()
        {
            Layout = new WidgetLayout { Dock = DockStyle.Fill },
            Parent = xButtonsHost
        };

        var xResetButton = new ImageButtonWidget
        {
            Size = new Size(_pnlXButtonsHost.Height, _pnlXButtonsHost.Height),
            Parent = _xButtons,
            Layout = new WidgetLayout { Margin = new Padding(0, 0, 2, 0) },
            IsEnabled = false,
            Image = Images.Close
        };

        xResetButton.Click += (s,e)=>
        {
            // This fires OnVpValueChanged, which moves the slider and raises Modified.
            _numVp.Value = 100M;
        };

        var xEditButton = new ImageButtonWidget
        {
            Size = new Size(_pnlXButtonsHost.Height, _pnlXButtonsHost.Height),
            Parent = _xButtons,
            Layout = new WidgetLayout { Margin = new Padding(0, 0, 2, 0) },
            IsEnabled = false,
            Image = Images.Pencil,
            IsVisible = false
        };

        _ = new WidgetHostControl
        {
            Dock = DockStyle.Fill,
            Parent = _pnlScaleXHost,
            Widget = _vpSlider
        };

        _ = new WidgetHostControl
        {
            Dock = DockStyle.Fill,
            Parent = _pnlXButtonsHost,
            Widget = xButtonsHost,
        };

        // Subscribed after the widgets exist, because the handler walks _xButtons.Children.
        _chkIsEnabled.CheckedChanged += OnIsEnabledCheckedChanged;
        
        DisplayParameters(parameters);
    }
    
    private void OnVpValueChanged(object? sender, EventArgs e)
    {
        if (_isUpdating)
        {
            return;
        }
        _isUpdating = true;
        try
        {
            // The slider's own ValueChanged then returns early because the flag is set.
            _vpSlider.Value = _numVp.Value;
            OnModified(EventArgs.Empty);
        }
        finally
        {
            _isUpdating = false;
        }
    }

    private void OnAngleSliderValueChanged(object? sender, EventArgs e)
    {
        if(_isUpdating)
        {
            return;
        }
        _isUpdating = true;
        try
        {
            // The slider may hold a finer value than the box shows; for example, 123.456 becomes
            // 123.46 with two decimal places.
            _numVp.Value = Math.Round(_vpSlider.Value, _numVp.DecimalPlaces);
            OnModified(EventArgs.Empty);   
        }
        finally
        {
            _isUpdating = false;
        }
    }

	private void OnIsEnabledCheckedChanged(object? sender, EventArgs e)
	{
        var isEnabled = _chkIsEnabled.Checked;
        _pnlControls.Enabled = isEnabled;
        _vpSlider.IsEnabled = isEnabled;
        foreach (var widget in _xButtons.Children)
        {
            widget.IsEnabled = isEnabled;
        }
        // Raised only for user toggles; when DisplayParameters sets Checked, controls still get
        // enabled but no Modified is raised.
        if(!_isUpdating)
        {
            OnModified(EventArgs.Empty);   
        }
    }
    
    private void DisplayParameters(VerticalPerspectiveTransformParameters p)
    {
        _isUpdating = true;
        try
        {
            _chkIsEnabled.Checked = p.IsEnabled;
            // NumericUpDown throws if the value lies outside its minimum and maximum, so p.Vp must
            // be between 20 and 500.
            _numVp.Value = p.Vp;
            _vpSlider.Value = p.Vp;

        }
        finally
        {
            _isUpdating = false;
        }
    }
    
    /// <summary>
    /// The numeric box holds the authoritative value, already rounded to its decimal places.
    /// </summary>
    public VerticalPerspectiveTransformParameters GetParameters() 
        => new VerticalPerspectiveTransformParameters(_chkIsEnabled.Checked, _numVp.Value);
    
    private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Dalledor.IPL.VerticalPerspectiveTransformView");
    
    /// <summary>
    /// Instance key for the Modified handlers in the Events list.
    /// </summary>
    private static readonly object ModifiedEvent = new();
}
