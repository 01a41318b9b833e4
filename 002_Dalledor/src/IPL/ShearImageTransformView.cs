/*
 * Edits a ShearImageTransformParameters value: an enabled flag and X and Y shear amounts in
 * percent. Each axis shows a numeric box and a hosted slider widget. Four ValueChanged handlers
 * keep each pair in step and share the _isUpdating flag, so a change made in one control is not
 * echoed back, and each user edit raises Modified once. The constructor builds the widgets after
 * InitializeComponent because they copy their ranges from the designer boxes. It then loads the
 * initial values through DisplayParameters. GetParameters creates a new parameters object from the
 * checkbox and the numeric boxes.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Verify;
using Dalledor.Widgets;
using Dalledor.Widgets.Primitives;
using WidgetFlags = Dalledor.Widgets.WidgetFlags;

namespace Dalledor.IPL;
using Math = System.Math;

internal class ShearImageTransformView : UserControl, IImageTransformParametersView<ShearImageTransformParameters>
{
    private static LocalizationScope LocalizationScope { get; } = new("Dalledor.IPL.ShearImageTransformView");


    public ShearImageTransformView(ShearImageTransformParameters parameters)
    {
        // Checked before any control is built, so a null argument fails before InitializeComponent
        // runs.
        Verify.Argument.IsNotNull(parameters);

        InitializeComponent();
        // Runs after InitializeComponent so the designer controls it localizes already exist.
        this.Localize(LocalizationScope);

        // Minimum, Maximum and Value are copied from the numeric box, so the slider range always
        // matches the box. That keeps the rounded value written back in OnShearXSliderValueChanged
        // inside the range NumericUpDown accepts. The slider starts disabled to match the
        // designer's disabled _pnlControls until the checkbox is handled.
        _shearXSlider = new TrackBarWidget
        {
            Minimum = _numShearX.Minimum,
            Maximum = _numShearX.Maximum,
            Value = _numShearX.Value,
            BackColor = SystemColors.Window,
            Layout = new WidgetLayout
            {
                Dock = DockStyle.Fill
            },
            IsEnabled = false,
            TickPlacement = TickPlacement.Combine
            (
                TickPlacement.Minimum(true),
                TickPlacement.Value(100, true),
                TickPlacement.Maximum(true),
                TickPlacement.Every(20, false)
            )
        };
        _shearYSlider = new TrackBarWidget
        {
            Minimum = _numShearY.Minimum,
            Maximum = _numShearY.Maximum,
            Value = _numShearY.Value,
            BackColor = SystemColors.Window,
            Layout = new WidgetLayout
            {
                Dock = DockStyle.Fill
            },
            IsEnabled = false,
            TickPlacement = TickPlacement.Combine
            (
                TickPlacement.Minimum(true),
                TickPlacement.Value(100, true),
                TickPlacement.Maximum(true),
                TickPlacement.Every(20, false)
            )
        };

        _shearXSlider.ValueChanged += OnShearXSliderValueChanged;
        _shearYSlider.ValueChanged += OnShearYSliderValueChanged;

        // NumericUpDown raises ValueChanged whenever Value changes, including changes made from
        // code such as the reset buttons, so the slider follows every change to the box.
        _numShearX.ValueChanged += OnScaleXValueChanged;
        _numShearY.ValueChanged += OnScaleYValueChanged;

        var xButtonsBackground = new RectangleWidget(WidgetFlags.None)
        {
            BackColor = SystemColors.Window,
            Layout = new WidgetLayout
            {
                Dock = DockStyle.Fill
            }
        };
        var yButtonsBackground = new RectangleWidget(WidgetFlags.None)
        {
            BackColor = SystemColors.Window,
            Layout = new WidgetLayout
            {
                Dock = DockStyle.Fill
            }
        };

        _xButtons = new StackPanelWidget(WidgetFlags.None)
        {
            Layout = new WidgetLayout
            {
                Dock = DockStyle.Fill
            },
            Parent = xButtonsBackground
        };
        // Sized as a square of the host panel's height. It starts disabled, and
        // _chkIsEnabled_CheckedChanged enables it along with every other child of _xButtons.
        var xResetButton = new ImageButtonWidget
        {
            Size = new Size(_pnlXButtonsHost.Height, _pnlXButtonsHost.Height),
            Parent = _xButtons,
            Layout = new WidgetLayout
            {
                Margin = new Padding(0, 0, 2, 0)
            },
            IsEnabled = false,
            Image = Images.Close
        };
        // Setting the box to 0 goes through OnScaleXValueChanged, which moves the slider and
        // raises Modified. If the value is already 0, no event fires.
        xResetButton.Click += (s, e) => _numShearX.Value = 0;

        var xEditButton = new ImageButtonWidget()
        {
            Size = new Size(_pnlXButtonsHost.Height, _pnlXButtonsHost.Height),
            Parent = _xButtons,
            Layout = new WidgetLayout
            {
                Margin = new Padding(0, 0, 2, 0)
            },
            IsEnabled = false,
            IsVisible = false,
            Image = Images.Pencil
        };

        _yButtons = new StackPanelWidget(WidgetFlags.None)
        {
            Layout = new WidgetLayout
            {
                Dock = DockStyle.Fill
            },
            Parent = yButtonsBackground
        };
        var yResetButton = new ImageButtonWidget
        {
            Size = new Size(_pnlXButtonsHost.Height, _pnlXButtonsHost.Height),
            Parent = _yButtons,
            Layout = new WidgetLayout
            {
                Margin = new Padding(0, 0, 2, 0)
            },
            IsEnabled = false,
            Image = Images.Close
        };
        yResetButton.Click += (s, e) => _numShearY.Value = 0;

        var yEditButton = new ImageButtonWidget()
        {
            Size = new Size(_pnlXButtonsHost.Height, _pnlXButtonsHost.Height),
            Parent = _yButtons,
            Layout = new WidgetLayout
            {
                Margin = new Padding(0, 0, 2, 0)
            },
            IsEnabled = false,
            IsVisible = false,
            Image = Images.Pencil
        };


        // Each host is reached through its Parent panel's Controls collection, so no field keeps
        // it.
        new WidgetHostControl
        {
            Dock = DockStyle.Fill,
            Parent = _pnlScaleXHost,
            Widget = _shearXSlider
        };

        new WidgetHostControl
        {
            Dock = DockStyle.Fill,
            Parent = _pnlScaleYHost,
            Widget = _shearYSlider
        };

        new WidgetHostControl
        {
            Dock = DockStyle.Fill,
            Parent = _pnlXButtonsHost,
            Widget = xButtonsBackground
        };
        new WidgetHostControl
        {
            Dock = DockStyle.Fill,
            Parent = _pnlYButtonsHost,
            Widget = yButtonsBackground
        };

        // Called last, after all handlers are attached, so the widgets show the given values and
        // the checkbox handler applies the enabled state.
        DisplayParameters(parameters);
    }


    public event EventHandler Modified
    {
        // Handlers are stored in the component's EventHandlerList under the static ModifiedEvent
        // key, not in a delegate field.
        add => Events.AddHandler(ModifiedEvent, value);
        remove => Events.RemoveHandler(ModifiedEvent, value);
    }


    protected virtual void OnModified(EventArgs e)
    {
        ((EventHandler)Events[ModifiedEvent])?.Invoke(this, e);
    }


    private void OnScaleXValueChanged(object sender, EventArgs e)
    {
        // Set while another handler or DisplayParameters is writing the paired control. Without
        // this check, the slider's change would write back into the box and raise Modified a
        // second time.
        if (_isUpdating)
            return;

        _isUpdating = true;
        try
        {
            // The box value is copied as is, because the slider's range was taken from this box.
            _shearXSlider.Value = _numShearX.Value;
            OnModified(EventArgs.Empty);
        }
        finally
        {
            _isUpdating = false;
        }
    }


    private void OnScaleYValueChanged(object sender, EventArgs e)
    {
        if (_isUpdating)
            return;

        _isUpdating = true;
        try
        {
            _shearYSlider.Value = _numShearY.Value;
            OnModified(EventArgs.Empty);
        }
        finally
        {
            _isUpdating = false;
        }
    }


    private void OnShearXSliderValueChanged(object sender, EventArgs e)
    {
        if (_isUpdating)
            return;

        _isUpdating = true;
        try
        {
            // The slider value is rounded to the box's two decimal places before it is assigned.
            // For example, 12.347 becomes 12.35, so the box shows and stores the same number.
            _numShearX.Value = Math.Round(_shearXSlider.Value, _numShearX.DecimalPlaces);
            OnModified(EventArgs.Empty);
        }
        finally
        {
            _isUpdating = false;
        }
    }


    private void OnShearYSliderValueChanged(object sender, EventArgs e)
    {
        if (_isUpdating)
            return;

        _isUpdating = true;
        try
        {
            _numShearY.Value = Math.Round(_shearYSlider.Value, _numShearY.DecimalPlaces);
            OnModified(EventArgs.Empty);
        }
        finally
        {
            _isUpdating = false;
        }
    }


    /// <summary>
    /// Handles both user clicks and the programmatic Checked assignment in DisplayParameters. The
    /// enabled state is always applied, but Modified is raised only when the guard is clear.
    /// </summary>
    private void _chkIsEnabled_CheckedChanged(object sender, EventArgs e)
    {
        var isEnabled = _chkIsEnabled.Checked;

        _pnlControls.Enabled = isEnabled;

        _shearXSlider.IsEnabled = isEnabled;
        _shearYSlider.IsEnabled = isEnabled;

        // The buttons are enabled one by one, because widgets hosted inside the panel receive
        // IsEnabled separately from the WinForms Enabled state.
        foreach (var button in _xButtons.Children)
            button.IsEnabled = isEnabled;
        foreach (var button in _yButtons.Children)
            button.IsEnabled = isEnabled;

        if (!_isUpdating)
            OnModified(EventArgs.Empty);
    }


    private void DisplayParameters(ShearImageTransformParameters parameters)
    {
        // The guard stays set for all five assignments, so none of the change handlers they
        // trigger raises Modified.
        _isUpdating = true;
        try
        {
            _chkIsEnabled.Checked = parameters.IsEnabled;
            // Setting the box triggers OnScaleXValueChanged, but the guard makes it return early.
            // That is why both sliders are assigned explicitly below.
            _numShearX.Value = parameters.ShearX;
            _numShearY.Value = parameters.ShearY;
            _shearXSlider.Value = parameters.ShearX;
            _shearYSlider.Value = parameters.ShearY;
        }
        finally
        {
            _isUpdating = false;
        }
    }


    public ShearImageTransformParameters GetParameters()
    {
        // Values come from the numeric boxes, which always hold the rounded value whichever
        // control was edited last.
        return new ShearImageTransformParameters(_chkIsEnabled.Checked, _numShearX.Value, _numShearY.Value);
    }


    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            // Disposes the designer container if one exists, then hands off to the base control.
            components?.Dispose();
        }
        base.Dispose(disposing);
    }


    private void InitializeComponent()
    {
        _chkIsEnabled = new System.Windows.Forms.CheckBox();
        _pnlScaleXHost = new System.Windows.Forms.Panel();
        _pnlScaleYHost = new System.Windows.Forms.Panel();
        _numShearX = new System.Windows.Forms.NumericUpDown();
        _numShearY = new System.Windows.Forms.NumericUpDown();
        _pnlControls = new System.Windows.Forms.Panel();
        _pnlYButtonsHost = new System.Windows.Forms.Panel();
        _pnlXButtonsHost = new System.Windows.Forms.Panel();
        var _lblXUnits = new System.Windows.Forms.Label();
        var _lblYUnits = new System.Windows.Forms.Label();
        var label1 = new System.Windows.Forms.Label();
        var label4 = new System.Windows.Forms.Label();
        ((System.ComponentModel.ISupportInitialize)_numShearX).BeginInit();
        ((System.ComponentModel.ISupportInitialize)_numShearY).BeginInit();
        _pnlControls.SuspendLayout();
        SuspendLayout();
        // 
        // _lblXUnits
        // 
        _lblXUnits.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
        _lblXUnits.AutoSize = true;
        _lblXUnits.Location = new System.Drawing.Point(418, 5);
        _lblXUnits.Name = "_lblXUnits";
        _lblXUnits.Size = new System.Drawing.Size(15, 13);
        _lblXUnits.TabIndex = 5;
        _lblXUnits.Text = "%";
        // 
        // _lblYUnits
        // 
        _lblYUnits.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
        _lblYUnits.AutoSize = true;
        _lblYUnits.Location = new System.Drawing.Point(418, 37);
        _lblYUnits.Name = "_lblYUnits";
        _lblYUnits.Size = new System.Drawing.Size(15, 13);
        _lblYUnits.TabIndex = 5;
        _lblYUnits.Text = "%";
        // 
        // label1
        // 
        label1.AutoSize = true;
        label1.Location = new System.Drawing.Point(2, 5);
        label1.Name = "label1";
        label1.Size = new System.Drawing.Size(17, 13);
        label1.TabIndex = 3;
        label1.Text = "X:";
        // 
        // label4
        // 
        label4.AutoSize = true;
        label4.Location = new System.Drawing.Point(2, 37);
        label4.Name = "label4";
        label4.Size = new System.Drawing.Size(17, 13);
        label4.TabIndex = 3;
        label4.Text = "Y:";
        // 
        // _chkIsEnabled
        // 
        _chkIsEnabled.AutoSize = true;
        _chkIsEnabled.FlatStyle = System.Windows.Forms.FlatStyle.System;
        _chkIsEnabled.Location = new System.Drawing.Point(3, 3);
        _chkIsEnabled.Name = "_chkIsEnabled";
        _chkIsEnabled.Size = new System.Drawing.Size(68, 18);
        _chkIsEnabled.TabIndex = 0;
        _chkIsEnabled.Text = "%Title%";
        _chkIsEnabled.UseVisualStyleBackColor = true;
        _chkIsEnabled.CheckedChanged += _chkIsEnabled_CheckedChanged;
        // 
        // _pnlScaleXHost
        // 
        _pnlScaleXHost.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
        _pnlScaleXHost.Location = new System.Drawing.Point(34, 5);
        _pnlScaleXHost.Name = "_pnlScaleXHost";
        _pnlScaleXHost.Size = new System.Drawing.Size(320, 24);
        _pnlScaleXHost.TabIndex = 1;
        // 
        // _pnlScaleYHost
        // 
        _pnlScaleYHost.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
        _pnlScaleYHost.Location = new System.Drawing.Point(34, 37);
        _pnlScaleYHost.Name = "_pnlScaleYHost";
        _pnlScaleYHost.Size = new System.Drawing.Size(320, 24);
        _pnlScaleYHost.TabIndex = 2;
        // 
        // _numShearX
        // 
        _numShearX.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
        _numShearX.DecimalPlaces = 2;
        _numShearX.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
        _numShearX.Location = new System.Drawing.Point(360, 3);
        _numShearX.Minimum = new decimal(new int[] { 100, 0, 0, -2147483648 });
        _numShearX.Name = "_numShearX";
        _numShearX.Size = new System.Drawing.Size(58, 20);
        _numShearX.TabIndex = 4;
        _numShearX.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        // 
        // _numShearY
        // 
        _numShearY.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
        _numShearY.DecimalPlaces = 2;
        _numShearY.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
        _numShearY.Location = new System.Drawing.Point(360, 35);
        _numShearY.Minimum = new decimal(new int[] { 100, 0, 0, -2147483648 });
        _numShearY.Name = "_numShearY";
        _numShearY.Size = new System.Drawing.Size(58, 20);
        _numShearY.TabIndex = 4;
        _numShearY.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
        // 
        // _pnlControls
        // 
        _pnlControls.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right);
        _pnlControls.Controls.Add(_pnlYButtonsHost);
        _pnlControls.Controls.Add(_pnlXButtonsHost);
        _pnlControls.Controls.Add(label1);
        _pnlControls.Controls.Add(_pnlScaleXHost);
        _pnlControls.Controls.Add(_pnlScaleYHost);
        _pnlControls.Controls.Add(_numShearY);
        _pnlControls.Controls.Add(label4);
        _pnlControls.Controls.Add(_numShearX);
        _pnlControls.Controls.Add(_lblYUnits);
        _pnlControls.Controls.Add(_lblXUnits);
        _pnlControls.Enabled = false;
        _pnlControls.Location = new System.Drawing.Point(0, 22);
        _pnlControls.Name = "_pnlControls";
        _pnlControls.Size = new System.Drawing.Size(486, 62);
        _pnlControls.TabIndex = 6;
        // 
        // _pnlYButtonsHost
        // 
        _pnlYButtonsHost.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
        _pnlYButtonsHost.Location = new System.Drawing.Point(438, 35);
        _pnlYButtonsHost.Name = "_pnlYButtonsHost";
        _pnlYButtonsHost.Size = new System.Drawing.Size(48, 23);
        _pnlYButtonsHost.TabIndex = 6;
        // 
        // _pnlXButtonsHost
        // 
        _pnlXButtonsHost.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
        _pnlXButtonsHost.Location = new System.Drawing.Point(438, 3);
        _pnlXButtonsHost.Name = "_pnlXButtonsHost";
        _pnlXButtonsHost.Size = new System.Drawing.Size(48, 23);
        _pnlXButtonsHost.TabIndex = 6;
        // 
        // ShearImageTransformView
        // 
        AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
        AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
        BackColor = System.Drawing.SystemColors.Window;
        Controls.Add(_pnlControls);
        Controls.Add(_chkIsEnabled);
        Name = "ShearImageTransformView";
        Size = new System.Drawing.Size(486, 84);
        ((System.ComponentModel.ISupportInitialize)_numShearX).EndInit();
        ((System.ComponentModel.ISupportInitialize)_numShearY).EndInit();
        _pnlControls.ResumeLayout(false);
        _pnlControls.PerformLayout();
        ResumeLayout(false);
        PerformLayout();

    }


    /// <summary>
    /// Created in the constructor and not by the designer, so they are never disposed in Dispose.
    /// </summary>
    private readonly TrackBarWidget _shearXSlider;
    private readonly TrackBarWidget _shearYSlider;
    private readonly StackPanelWidget _xButtons;
    private readonly StackPanelWidget _yButtons;
    /// <summary>
    /// Reentrancy guard shared by the four value handlers, the checkbox handler and
    /// DisplayParameters. Each one resets it in a finally block so an exception cannot leave
    /// updates blocked.
    /// </summary>
    private bool _isUpdating;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.CheckBox _chkIsEnabled;
    private System.Windows.Forms.Panel _pnlScaleXHost;
    private System.Windows.Forms.Panel _pnlScaleYHost;
    /// <summary>
    /// Minimum is -100, Increment is 0.1 and Maximum keeps the NumericUpDown default of 100, shown
    /// with two decimals and a percent label.
    /// </summary>
    private System.Windows.Forms.NumericUpDown _numShearX;
    private System.Windows.Forms.NumericUpDown _numShearY;
    private System.Windows.Forms.Panel _pnlControls;
    private System.Windows.Forms.Panel _pnlYButtonsHost;
    private System.Windows.Forms.Panel _pnlXButtonsHost;
    /// <summary>
    /// A static object used only as the lookup key for Modified handlers in Events.
    /// </summary>
    private static readonly object ModifiedEvent = new();
}
