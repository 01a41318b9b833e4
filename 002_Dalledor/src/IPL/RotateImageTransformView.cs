/*
 * Edits a rotation angle in degrees, bounded by the numeric box's range of −180 to 180, and an
 * enable checkbox. The numeric box and the slider stay in step, and an _isUpdating flag stops the
 * loop where each control's change event sets the other. Modified fires only for user edits.
 * GetParameters reads the current state back as a new RotateImageTransformParameters.
 */
namespace Dalledor.IPL {
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using Dalledor.Localization.WinForms;
	using Dalledor.Verify;
	using Dalledor.Widgets;
	using Dalledor.Widgets.Primitives;

	internal partial class RotateImageTransformView : UserControl, IImageTransformParametersView<RotateImageTransformParameters> {
		public event EventHandler Modified {
			add => Events.AddHandler(ModifiedEvent, value);
			remove => Events.RemoveHandler(ModifiedEvent, value);
		}

		/// <summary>
		/// No subscribers means a null lookup, which the ?. guards.
		/// </summary>
		protected virtual void OnModified(EventArgs e) => ((EventHandler)Events[ModifiedEvent])?.Invoke(this, e);

		public RotateImageTransformView(RotateImageTransformParameters parameters) {
			Argument.IsNotNull(parameters, nameof(parameters));

			InitializeComponent();
			this.Localize(LocalizationScope);

			// The range and starting value come from the numeric box, so both controls accept the
			// same angles. Ticks mark both ends, zero and every 30 degrees.
			_angleSlider = new TrackBarWidget {
				Minimum = _numAngle.Minimum,
				Maximum = _numAngle.Maximum,
				Value = _numAngle.Value,

				BackColor = SystemColors.Window,
				Layout = new WidgetLayout { Dock = DockStyle.Fill },
				IsEnabled = false,
				TickPlacement = TickPlacement.Combine(
					TickPlacement.Minimum(),
					TickPlacement.Zero(),
					TickPlacement.Maximum(),
					TickPlacement.Every(30)
				)
			};
			_angleSlider.ValueChanged += OnAngleSliderValueChanged;
			_numAngle.ValueChanged += OnAngleValueChanged;

			var xButtonsHost = new RectangleWidget() {
				BackColor = SystemColors.Window,
				Layout = new WidgetLayout { Dock = DockStyle.Fill }
			};
			_xButtons = new StackPanelWidget() {
				Layout = new WidgetLayout { Dock = DockStyle.Fill },
				Parent = xButtonsHost
			};

			var resetButton = new ImageButtonWidget {
				Size = new(_pnlXButtonsHost.Height, _pnlXButtonsHost.Height),
				Parent = _xButtons,
				Layout = new WidgetLayout { Margin = new Padding(0, 0, 2, 0) },
				IsEnabled = false,
				Image = Images.Close
			};
			// Writing 0 through the box lets OnAngleValueChanged move the slider back to zero and
			// raise Modified.
			resetButton.Click += (s, e) => _numAngle.Value = 0;

			var editButton = new ImageButtonWidget {
				Size = new(_pnlXButtonsHost.Height, _pnlXButtonsHost.Height),
				Parent = _xButtons,
				Layout = new WidgetLayout { Margin = new Padding(0, 0, 2, 0) },
				IsEnabled = false,
				IsVisible = false,
				Image = Images.Pencil,
			};

			new WidgetHostControl {
				Dock = DockStyle.Fill,
				Parent = _pnlScaleXHost,
				Widget = _angleSlider,
			};
			new WidgetHostControl {
				Dock = DockStyle.Fill,
				Parent = _pnlXButtonsHost,
				Widget = xButtonsHost,
			};
			// Wiring before DisplayParameters lets a checked input enable the panel, slider and
			// buttons, while the flag suppresses Modified.
			_chkIsEnabled.CheckedChanged += OnIsEnabledCheckedChanged;
			DisplayParameters(parameters);
		}

		private void OnAngleValueChanged(object? sender, EventArgs e) {
			if(_isUpdating) {
				return;
			}
			// With the flag raised, the slider's ValueChanged handler returns without touching the
			// box again.
			_isUpdating = true;
			try {
				_angleSlider.Value = _numAngle.Value;
				OnModified(EventArgs.Empty);
			} finally {
				_isUpdating = false;
			}
		}

		private void OnAngleSliderValueChanged(object? sender, EventArgs e) {
			if(_isUpdating) {
				return;
			}
			_isUpdating = true;
			try {
				// Rounds to the box's two decimals, e.g. −45.678 becomes −45.68. The slider keeps
				// the unrounded angle.
				_numAngle.Value = Math.Round(_angleSlider.Value, _numAngle.DecimalPlaces);
				OnModified(EventArgs.Empty);
			} finally {
				_isUpdating = false;
			}
		}

		private void OnIsEnabledCheckedChanged(object? sender, EventArgs e) {
			bool enabled = _chkIsEnabled.Checked;
			_pnlControls.Enabled = enabled;
			_angleSlider.IsEnabled = enabled;
			foreach(var b in _xButtons.Children) {
				b.IsEnabled = enabled;
			}
			// A change made by DisplayParameters raises no Modified.
			if(!_isUpdating) {
				OnModified(EventArgs.Empty);
			}
		}

		private void DisplayParameters(RotateImageTransformParameters p) {
			_isUpdating = true;
			try {
				_chkIsEnabled.Checked = p.IsEnabled;
				// An angle outside −180 to 180 makes NumericUpDown throw, and finally still resets
				// _isUpdating.
				_numAngle.Value = p.Angle;
				_angleSlider.Value = p.Angle;
			} finally {
				_isUpdating = false;
			}
		}

		public RotateImageTransformParameters GetParameters() {
			return new RotateImageTransformParameters(_chkIsEnabled.Checked, _numAngle.Value);
		}

		private readonly TrackBarWidget _angleSlider;
		private readonly StackPanelWidget _xButtons;
		private bool _isUpdating;
	}
}
