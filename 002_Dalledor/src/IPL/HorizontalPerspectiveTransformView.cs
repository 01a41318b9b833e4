/*
 * Shows an enable checkbox and an Hp value that the user sets through a numeric box or a slider,
 * then hands both back as a new parameters object. The box and the slider update each other, and a
 * shared _isUpdating flag stops each update from echoing back. Modified fires for user edits only,
 * not while DisplayParameters loads values. The constructor builds the widgets before it wires the
 * checkbox and loads the initial parameters.
 */
namespace Dalledor.IPL {
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using Dalledor.Localization.WinForms;
	using Dalledor.Verify;
	using Dalledor.Widgets;
	using Dalledor.Widgets.Primitives;

	internal partial class HorizontalPerspectiveTransformView : UserControl, IImageTransformParametersView<HorizontalPerspectiveTransformParameters> {
		public event EventHandler Modified {
			add => Events.AddHandler(ModifiedEvent, value);
			remove => Events.RemoveHandler(ModifiedEvent, value);
		}

		/// <summary>
		/// Events returns null when no handler is attached, so the ?. skips the call.
		/// </summary>
		protected virtual void OnModified(EventArgs e) => ((EventHandler)Events[ModifiedEvent])?.Invoke(this, e);

		public HorizontalPerspectiveTransformView(HorizontalPerspectiveTransformParameters parameters) {
			Argument.IsNotNull(parameters, nameof(parameters));

			InitializeComponent();
			this.Localize(LocalizationScope);

			// The slider copies the numeric box's range (20 to 500) and starting value. It starts
			// disabled, like the designer's disabled panel, until the checkbox is checked.
			_hpSlider = new TrackBarWidget {
				Minimum = _numHp.Minimum,
				Maximum = _numHp.Maximum,
				Value = _numHp.Value,

				BackColor = SystemColors.Window,
				Layout = new WidgetLayout { Dock = DockStyle.Fill },
				IsEnabled = false,
				TickPlacement = TickPlacement.Combine(
					TickPlacement.Minimum(),
					TickPlacement.Value((decimal)100),
					TickPlacement.Maximum(),
					TickPlacement.Every(20)
				)
			};
			_hpSlider.ValueChanged += OnAngleSliderValueChanged;
			_numHp.ValueChanged += OnHpValueChanged;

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
			// Reset goes through the numeric box, so OnHpValueChanged moves the slider to 100 and
			// raises Modified.
			resetButton.Click += (s, e) => _numHp.Value = 100;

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
				Widget = _hpSlider,
			};
			new WidgetHostControl {
				Dock = DockStyle.Fill,
				Parent = _pnlXButtonsHost,
				Widget = xButtonsHost,
			};
			// The handler is wired before DisplayParameters, so a checked input still enables the
			// controls, while _isUpdating holds back Modified.
			_chkIsEnabled.CheckedChanged += OnIsEnabledCheckedChanged;
			DisplayParameters(parameters);
		}

		private void OnHpValueChanged(object? sender, EventArgs e) {
			if(_isUpdating) {
				return;
			}
			// Setting the flag first makes the slider's ValueChanged return at once instead of
			// writing back into the box.
			_isUpdating = true;
			try {
				_hpSlider.Value = _numHp.Value;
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
				// The box shows two decimals, so a slider value of 137.456 becomes 137.46. The
				// slider keeps 137.456 because the box's echo is held back.
				_numHp.Value = Math.Round(_hpSlider.Value, _numHp.DecimalPlaces);
				OnModified(EventArgs.Empty);
			} finally {
				_isUpdating = false;
			}
		}

		private void OnIsEnabledCheckedChanged(object? sender, EventArgs e) {
			bool enabled = _chkIsEnabled.Checked;
			_pnlControls.Enabled = enabled;
			_hpSlider.IsEnabled = enabled;
			foreach(var b in _xButtons.Children) {
				b.IsEnabled = enabled;
			}
			// Skipped when DisplayParameters sets Checked, so loading parameters does not count as
			// a modification.
			if(!_isUpdating) {
				OnModified(EventArgs.Empty);
			}
		}

		private void DisplayParameters(HorizontalPerspectiveTransformParameters p) {
			_isUpdating = true;
			try {
				_chkIsEnabled.Checked = p.IsEnabled;
				// NumericUpDown throws when p.Hp lies outside 20 to 500, and the finally block
				// still clears the flag.
				_numHp.Value = p.Hp;
				_hpSlider.Value = p.Hp;
			} finally {
				_isUpdating = false;
			}
		}

		public HorizontalPerspectiveTransformParameters GetParameters() {
			// Builds a new object from the live controls on each call, with the box's rounded
			// value.
			return new HorizontalPerspectiveTransformParameters(_chkIsEnabled.Checked, _numHp.Value);
		}

		private readonly TrackBarWidget _hpSlider;
		private readonly StackPanelWidget _xButtons;
		private bool _isUpdating;
	}
}
