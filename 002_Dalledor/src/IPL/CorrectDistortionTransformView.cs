/*
 * Edits a lens-distortion correction setting: an enable checkbox plus two coefficients, K1 and K2,
 * each shown both in a numeric box and in a slider widget, with a button beside each that resets
 * it to zero. The constructor builds the designer controls, creates the widgets inside host
 * panels, wires the handlers, then loads the given parameters through DisplayParameters. Every
 * value handler shares the _isUpdating flag, so mirroring a value from box to slider, or back,
 * cannot re-enter and raise Modified twice. GetParameters reads the current state back into a new
 * parameters object.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Verify;
using Dalledor.Widgets;
using Dalledor.Widgets.Primitives;

namespace Dalledor.IPL
{
    using Math = System.Math;
    internal class CorrectDistortionTransformView : UserControl, IImageTransformParametersView<CorrectDistortionImageTransformParameters>
    {
        #region Public Events

        /// <summary>
        /// Key for this control's Events list; lookups match by reference, so one static instance
        /// serves every handler.
        /// </summary>
        private static readonly object ModifiedEvent = new();

        public event EventHandler Modified
        {
            add => Events.AddHandler(ModifiedEvent, value);
            remove => Events.RemoveHandler(ModifiedEvent, value);
        }

        /// <summary>
        /// The stored delegate is null when nothing subscribed, and then the call is skipped.
        /// </summary>
        protected virtual void OnModified(EventArgs e)
            => (Events[ModifiedEvent] as EventHandler)?.Invoke(this, e);

        #endregion

        #region Public Methods

        public CorrectDistortionTransformView(CorrectDistortionImageTransformParameters parameters)
        {
            Argument.IsNotNull(parameters, nameof(parameters));

            // Must run first: the sliders below copy their range and value from _numK1 and _numK2,
            // and the buttons take their size from _pnlXButtonsHost, all created by the designer
            // code.
            InitializeComponent();
            this.Localize(LocalizationScope);

            // Starts disabled to match _pnlControls, which the designer also disables;
            // _chkIsEnabled_CheckedChanged turns both sliders on together with the panel.
            _k1Slider = new TrackBarWidget
            {
                Minimum     = _numK1.Minimum,
                Maximum     = _numK1.Maximum,
                Value       = _numK1.Value,
                BackColor   = SystemColors.Window,
                Layout      = new WidgetLayout { Dock = DockStyle.Fill },
                IsEnabled   = false,
                TickPlacement = TickPlacement.Combine(
                    TickPlacement.Minimum(),
                    TickPlacement.Value(100),
                    TickPlacement.Maximum(),
                    TickPlacement.Every(20)
                ),
            };
            _k2Slider = new TrackBarWidget
            {
                Minimum     = _numK2.Minimum,
                Maximum     = _numK2.Maximum,
                Value       = _numK2.Value,
                BackColor   = SystemColors.Window,
                Layout      = new WidgetLayout { Dock = DockStyle.Fill },
                IsEnabled   = false,
                TickPlacement = TickPlacement.Combine(
                    TickPlacement.Minimum(),
                    TickPlacement.Value(100),
                    TickPlacement.Maximum(),
                    TickPlacement.Every(20)
                ),
            };

            _k1Slider.ValueChanged += OnScaleXSliderValueChanged;
            _k2Slider.ValueChanged += OnScaleYSliderValueChanged;

            _numK1.ValueChanged  += OnScaleXValueChanged;
            _numK2.ValueChanged  += OnScaleYValueChanged;

            var pnlXButtons = new RectangleWidget(WidgetFlags.None)
            {
                BackColor   = SystemColors.Window,
                Layout      = new WidgetLayout { Dock = DockStyle.Fill },
            };
            var pnlYButtons = new RectangleWidget(WidgetFlags.None)
            {
                BackColor   = SystemColors.Window,
                Layout      = new WidgetLayout { Dock = DockStyle.Fill },
            };

            _xButtons = new StackPanelWidget(WidgetFlags.None)
            {
                Layout = new WidgetLayout
                {
                    Dock = DockStyle.Fill,
                },
                Parent = pnlXButtons,
            };
            _yButtons = new StackPanelWidget(WidgetFlags.None)
            {
                Layout = new WidgetLayout
                {
                    Dock = DockStyle.Fill,
                },
                Parent = pnlYButtons,
            };

            // Square button sized to the host panel's height; both buttons use the X host, which
            // has the same designer height as the Y host.
            var btnConvergeX = new ImageButtonWidget
            {
                Size = new System.Drawing.Size(_pnlXButtonsHost.Height, _pnlXButtonsHost.Height),
                Parent = _xButtons,
                Layout = new WidgetLayout
                {
                    Margin = new Padding(0, 0, 2, 0),
                },
                IsEnabled = false,
                Image = Images.Close,
            };

            var btnConvergeY = new ImageButtonWidget
            {
                Size = new System.Drawing.Size(_pnlXButtonsHost.Height, _pnlXButtonsHost.Height),
                Parent = _yButtons,
                Layout = new WidgetLayout
                {
                    Margin = new Padding(0, 0, 2, 0),
                },
                IsEnabled = false,
                Image = Images.Close,
            };

            // Only the numeric box is set; its ValueChanged handler then moves the slider and
            // raises Modified.
            btnConvergeX.Click += delegate(object s, EventArgs e) {
                _numK1.Value = 0;
            };
            
            btnConvergeY.Click += delegate(object s, EventArgs e) {
                _numK2.Value = 0;
            };

            // Each widget tree is shown through a host control docked to fill a designer panel, so
            // the designer layout decides where the widgets sit.
            var host1 = new WidgetHostControl();
            host1.Dock = DockStyle.Fill;
            host1.Parent = _pnlScaleXHost;
            host1.Widget = _k1Slider;

            var host2 = new WidgetHostControl();
            host2.Dock = DockStyle.Fill;
            host2.Parent = _pnlScaleYHost;
            host2.Widget = _k2Slider;

            var host3 = new WidgetHostControl();
            host3.Dock = DockStyle.Fill;
            host3.Parent = _pnlXButtonsHost;
            host3.Widget = pnlXButtons;

            var host4 = new WidgetHostControl();
            host4.Dock = DockStyle.Fill;
            host4.Parent = _pnlYButtonsHost;
            host4.Widget = pnlYButtons;

            // Runs last, once every handler is attached, so the loaded values reach both the boxes
            // and the sliders.
            DisplayParameters(parameters);
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Mirrors K1 from the box to its slider. The flag makes the slider's own ValueChanged
        /// return at once, so a single edit raises Modified exactly once.
        /// </summary>
        private void OnScaleXValueChanged(object? sender, EventArgs e)
        {
            if (_isUpdating)
                return;

            _isUpdating = true;

            try {
                
                _k1Slider.Value = _numK1.Value;

                OnModified(EventArgs.Empty);
            }
            finally {
                _isUpdating = false;
            }
        }

        private void OnScaleYValueChanged(object? sender, EventArgs e)
        {
            if (_isUpdating)
                return;

            _isUpdating = true;

            try {
                
                _k2Slider.Value = _numK2.Value;

                OnModified(EventArgs.Empty);
            }
            finally {
                _isUpdating = false;
            }
        }

        private void OnScaleXSliderValueChanged(object? sender, EventArgs e)
        {
            if (_isUpdating)
                return;

            _isUpdating = true;

            try {
                
                // The slider value is rounded to the box's decimal places before it is stored, so
                // the box keeps a value it can display; Math.Round rounds halves to even, so 0.125
                // becomes 0.12 with two places.
                _numK1.Value = Math.Round(_k1Slider.Value, _numK1.DecimalPlaces);

                OnModified(EventArgs.Empty);
            }
            finally {
                _isUpdating = false;
            }
        }

        private void OnScaleYSliderValueChanged(object? sender, EventArgs e)
        {
            if (_isUpdating)
                return;

            _isUpdating = true;

            try {
                
                _numK2.Value = Math.Round(_k2Slider.Value, _numK2.DecimalPlaces);

                OnModified(EventArgs.Empty);
            }
            finally {
                _isUpdating = false;
            }
        }

        /// <summary>
        /// Enabling is applied even while DisplayParameters runs, so loaded parameters leave the
        /// controls in the right state; only the Modified event is held back then.
        /// </summary>
        private void _chkIsEnabled_CheckedChanged(object sender, EventArgs e)
        {
            var isEnabled = _chkIsEnabled.Checked;
            
            _pnlControls.Enabled = isEnabled;
            _k1Slider.IsEnabled  = isEnabled;
            _k2Slider.IsEnabled  = isEnabled;

            // The reset buttons are widgets, not WinForms controls, so disabling _pnlControls does
            // not reach them; each one is switched here.
            foreach (var widget in _xButtons.Children)
                widget.IsEnabled = isEnabled;
            foreach (var widget in _yButtons.Children)
                widget.IsEnabled = isEnabled;

            if (_isUpdating)
                return;

            OnModified(EventArgs.Empty);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Loads parameters without raising Modified. While the flag is set, the box handlers
        /// return early and do not copy to the sliders, so the sliders are set explicitly
        /// afterwards. K1 and K2 must lie in the boxes' Minimum to Maximum range, or setting
        /// NumericUpDown.Value throws.
        /// </summary>
        private void DisplayParameters(CorrectDistortionImageTransformParameters p)
        {
            // Prevents the shouting
            _isUpdating = true;

            try {

                _chkIsEnabled.Checked   = p.IsEnabled;

                _numK1.Value            = p.K1;
                _numK2.Value            = p.K2;

                _k1Slider.Value         = p.K1;
                _k2Slider.Value         = p.K2;
            }
            finally {
                _isUpdating = false;
            }
        }

        #endregion

        #region Public Members

        /// <summary>
        /// Reads the numeric boxes, not the sliders, because the boxes hold the rounded values that
        /// the sliders are synced from.
        /// </summary>
        public CorrectDistortionImageTransformParameters GetParameters()
            => new(
                _chkIsEnabled.Checked,
                _numK1.Value,
                _numK2.Value
            );
        
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the WinForms controls; the coefficient panel starts disabled until
        /// the checkbox is ticked.
        /// </summary>
        private void InitializeComponent()
        {
            var lblXUnits        = new Label();
            this._chkIsEnabled   = new CheckBox();
            this._pnlScaleXHost  = new Panel();
            var lblXName         = new Label();
            var lblYUnits        = new Label();
            this._pnlScaleYHost  = new Panel();
            var lblYName         = new Label();
            this._numK1          = new NumericUpDown();
            this._numK2          = new NumericUpDown();
            this._pnlControls    = new Panel();
            this._pnlYButtonsHost = new Panel();
            this._pnlXButtonsHost = new Panel();

            ((ISupportInitialize)this._numK1).BeginInit();
            ((ISupportInitialize)this._numK2).BeginInit();
            this._pnlControls.SuspendLayout();
            this.SuspendLayout();

            lblXUnits.Anchor             = AnchorStyles.Top | AnchorStyles.Right;
            lblXUnits.AutoSize           = true;
            lblXUnits.Location           = new System.Drawing.Point(418, 5);
            lblXUnits.Name               = "_lblXUnits";
            lblXUnits.Size               = new System.Drawing.Size(15, 13);
            lblXUnits.TabIndex           = 5;
            lblXUnits.Text               = "%";

            lblYUnits.Anchor             = AnchorStyles.Top | AnchorStyles.Right;
            lblYUnits.AutoSize           = true;
            lblYUnits.Location           = new System.Drawing.Point(418, 37);
            lblYUnits.Name               = "_lblYUnits";
            lblYUnits.Size               = new System.Drawing.Size(15, 13);
            lblYUnits.TabIndex           = 5;
            lblYUnits.Text               = "%";

            lblXName.AutoSize            = true;
            lblXName.Location            = new System.Drawing.Point(2, 5);
            lblXName.Name                = "label1";
            lblXName.Size                = new System.Drawing.Size(23, 13);
            lblXName.TabIndex            = 3;
            lblXName.Text                = "K1:";

            lblYName.AutoSize            = true;
            lblYName.Location            = new System.Drawing.Point(2, 37);
            lblYName.Name                = "label4";
            lblYName.Size                = new System.Drawing.Size(23, 13);
            lblYName.TabIndex            = 3;
            lblYName.Text                = "K2:";

            this._chkIsEnabled.AutoSize  = true;
            this._chkIsEnabled.FlatStyle = FlatStyle.System;
            this._chkIsEnabled.Location  = new System.Drawing.Point(3, 3);
            this._chkIsEnabled.Name      = "_chkIsEnabled";
            this._chkIsEnabled.Size      = new System.Drawing.Size(68, 18);
            this._chkIsEnabled.TabIndex  = 0;
            this._chkIsEnabled.Text      = "%Title%";
            this._chkIsEnabled.UseVisualStyleBackColor = true;
            this._chkIsEnabled.CheckedChanged += this._chkIsEnabled_CheckedChanged;

            this._pnlScaleXHost.Anchor   = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._pnlScaleXHost.Location = new System.Drawing.Point(34, 5);
            this._pnlScaleXHost.Name     = "_pnlScaleXHost";
            this._pnlScaleXHost.Size     = new System.Drawing.Size(320, 24);
            this._pnlScaleXHost.TabIndex = 1;

            this._pnlScaleYHost.Anchor   = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this._pnlScaleYHost.Location = new System.Drawing.Point(34, 37);
            this._pnlScaleYHost.Name     = "_pnlScaleYHost";
            this._pnlScaleYHost.Size     = new System.Drawing.Size(320, 24);
            this._pnlScaleYHost.TabIndex = 2;

            this._numK1.Anchor           = AnchorStyles.Top | AnchorStyles.Right;
            this._numK1.DecimalPlaces    = 2;
            this._numK1.Increment        = new System.Decimal(new int[] {1, 0, 0, 65536});
            this._numK1.Location         = new System.Drawing.Point(360, 3);
            this._numK1.Minimum          = new System.Decimal(new int[] {100, 0, 0, -2147483648});
            this._numK1.Name             = "_numK1";
            this._numK1.Size             = new System.Drawing.Size(58, 20);
            this._numK1.TabIndex         = 4;
            this._numK1.TextAlign        = HorizontalAlignment.Right;

            this._numK2.Anchor           = AnchorStyles.Top | AnchorStyles.Right;
            this._numK2.DecimalPlaces    = 2;
            this._numK2.Increment        = new System.Decimal(new int[] {1, 0, 0, 65536});
            this._numK2.Location         = new System.Drawing.Point(360, 35);
            this._numK2.Minimum          = new System.Decimal(new int[] {100, 0, 0, -2147483648});
            this._numK2.Name             = "_numK2";
            this._numK2.Size             = new System.Drawing.Size(58, 20);
            this._numK2.TabIndex         = 4;
            this._numK2.TextAlign        = HorizontalAlignment.Right;
            
            this._pnlControls.Anchor     = AnchorStyles.Left | AnchorStyles.Right | AnchorStyles.Top | AnchorStyles.Bottom;
            this._pnlControls.Controls.Add(this._pnlYButtonsHost);
            this._pnlControls.Controls.Add(this._pnlXButtonsHost);
            this._pnlControls.Controls.Add(lblXName);
            this._pnlControls.Controls.Add(this._pnlScaleXHost);
            this._pnlControls.Controls.Add(this._pnlScaleYHost);
            this._pnlControls.Controls.Add(this._numK2);
            this._pnlControls.Controls.Add(lblYName);
            this._pnlControls.Controls.Add(this._numK1);
            this._pnlControls.Controls.Add(lblYUnits);
            this._pnlControls.Controls.Add(lblXUnits);
            this._pnlControls.Enabled    = false;
            this._pnlControls.Location   = new System.Drawing.Point(0, 22);
            this._pnlControls.Name       = "_pnlControls";
            this._pnlControls.Size       = new System.Drawing.Size(486, 62);
            this._pnlControls.TabIndex   = 6;

            this._pnlYButtonsHost.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this._pnlYButtonsHost.Location = new System.Drawing.Point(438, 35);
            this._pnlYButtonsHost.Name   = "_pnlYButtonsHost";
            this._pnlYButtonsHost.Size   = new System.Drawing.Size(48, 23);
            this._pnlYButtonsHost.TabIndex = 6;
            this._pnlXButtonsHost.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this._pnlXButtonsHost.Location = new System.Drawing.Point(438, 3);
            this._pnlXButtonsHost.Name   = "_pnlXButtonsHost";
            this._pnlXButtonsHost.Size   = new System.Drawing.Size(48, 23);
            this._pnlXButtonsHost.TabIndex = 6;

            this.AutoScaleDimensions     = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode           = AutoScaleMode.Dpi;
            this.BackColor               = System.Drawing.SystemColors.Window;
            this.Controls.Add(this._pnlControls);
            this.Controls.Add(this._chkIsEnabled);
            this.Name                    = "CorrectDistortionTransformView";
            this.Size                    = new System.Drawing.Size(486, 84);
            ((ISupportInitialize)this._numK1).EndInit();
            ((ISupportInitialize)this._numK2).EndInit();
            this._pnlControls.ResumeLayout(false);
            this._pnlControls.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Fields

        /// <summary>
        /// Slider widgets paired with _numK1 and _numK2; they are created in the constructor rather
        /// than in InitializeComponent.
        /// </summary>
        private readonly TrackBarWidget     _k1Slider;
        private readonly TrackBarWidget     _k2Slider;

        /// <summary>
        /// Stack panels holding the reset buttons, kept so _chkIsEnabled_CheckedChanged can switch
        /// their children on and off.
        /// </summary>
        private readonly StackPanelWidget   _xButtons;
        private readonly StackPanelWidget   _yButtons;

        /// <summary>
        /// True while one handler or DisplayParameters is changing values; any handler that finds
        /// it set returns without syncing or raising Modified.
        /// </summary>
        private bool                        _isUpdating;

        private IContainer?                  components = null;
        private CheckBox                    _chkIsEnabled = null!;
        private Panel                       _pnlScaleXHost = null!;
        private Panel                       _pnlScaleYHost = null!;
        private NumericUpDown               _numK1 = null!;
        private NumericUpDown               _numK2 = null!;
        private Panel                       _pnlControls = null!;
        private Panel                       _pnlYButtonsHost = null!;
        private Panel                       _pnlXButtonsHost = null!;

        #endregion

        #region Properties

        /// <summary>
        /// Scope used by the constructor's Localize call to look up this control's texts, such as
        /// the "%Title%" caption on the checkbox.
        /// </summary>
        private static LocalizationScope LocalizationScope { get; }
            = new("Dalledor.IPL.CorrectDistortionTransformView");
        
        #endregion
    }
}
