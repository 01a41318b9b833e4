/*
 * Shows a bounds step's enabled flag, origin and four offsets in a check box, a drop-down and four
 * numeric boxes, and builds a new parameters object from them on request. The constructor builds
 * the controls, localizes them, fills them from the given parameters and only then hooks their
 * change events, so each later user edit raises Modified and GetParameters reads the current
 * values back.
 */
namespace Dalledor.IPL {
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using Dalledor.Localization;
	using Dalledor.Localization.WinForms;
	using Dalledor.Verify;

	/// <summary>
	/// Edits the bounds step (<see cref="BoundsImageTransformParameters"/>): the corner the offsets
	/// are measured from and the four offsets, in percent of the image size. ImageTransformSetupView
	/// reads it back as the single bounds step of the parameter set.
	/// </summary>
	internal class BoundsImageTransformView : UserControl, IImageTransformParametersView<BoundsImageTransformParameters> {
		/// <summary>
		/// Static, so every instance shares one scope; it is passed to Localize once all controls
		/// have been created.
		/// </summary>
		private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Dalledor.IPL.BoundsImageTransformView");

		/// <summary>
		/// Handlers are stored in the control's Events list under the ModifiedEvent key rather than
		/// in a delegate field.
		/// </summary>
		public event EventHandler Modified {
			add => Events.AddHandler(ModifiedEvent, value);
			remove => Events.RemoveHandler(ModifiedEvent, value);
		}

		protected virtual void OnModified(EventArgs e) => ((EventHandler)Events[ModifiedEvent])?.Invoke(this, e);

		public BoundsImageTransformView(BoundsImageTransformParameters parameters) {
			Argument.IsNotNull(parameters, nameof(parameters));

			Size = new Size(440, 56);
			_chkIsEnabled = new CheckBox { Name = "_chkIsEnabled", Text = "%Title%", AutoSize = true, Location = new Point(3, 3), Parent = this };
			// Starts disabled; DisplayParameters and OnValueChanged then keep it enabled only
			// while the check box is checked.
			_pnlControls = new Panel { Bounds = new Rectangle(0, 24, 440, 30), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right, Enabled = false, Parent = this };
			_cmbOrigin = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Bounds = new Rectangle(3, 3, 80, 21), Parent = _pnlControls };
			_cmbOrigin.Items.AddRange(new object[] { BoundsTransformOrigin.Source, BoundsTransformOrigin.Target });
			// Each label and box pair sits 87 pixels after the previous one: labels at 90, 177,
			// 264 and 351, each box 24 pixels to the right of its label.
			_numX1 = CreateOffsetBox("X1", 90);
			_numY1 = CreateOffsetBox("Y1", 177);
			_numX2 = CreateOffsetBox("X2", 264);
			_numY2 = CreateOffsetBox("Y2", 351);
			this.Localize(LocalizationScope);

			DisplayParameters(parameters);

			_chkIsEnabled.CheckedChanged += OnValueChanged;
			_cmbOrigin.SelectedIndexChanged += OnValueChanged;
			_numX1.ValueChanged += OnValueChanged;
			_numY1.ValueChanged += OnValueChanged;
			_numX2.ValueChanged += OnValueChanged;
			_numY2.ValueChanged += OnValueChanged;
		}

		/// <summary>
		/// Labels and boxes go into the panel, so unchecking the check box disables them all
		/// together. Values are limited to -1000 through 1000 with two decimals; assigning a value
		/// outside that range to NumericUpDown.Value throws, so DisplayParameters fails on offsets
		/// beyond it.
		/// </summary>
		private NumericUpDown CreateOffsetBox(string name, int x) {
			new Label { Text = name + ":", AutoSize = true, Location = new Point(x, 6), Parent = _pnlControls };
			return new NumericUpDown {
				Bounds = new Rectangle(x + 24, 3, 58, 20),
				DecimalPlaces = 2,
				Minimum = -1000,
				Maximum = 1000,
				TextAlign = HorizontalAlignment.Right,
				Parent = _pnlControls,
			};
		}

		private void OnValueChanged(object sender, EventArgs e) {
			// Runs before the guard, so the panel follows the check box even while values are
			// being loaded.
			_pnlControls.Enabled = _chkIsEnabled.Checked;
			// Skipped while DisplayParameters fills the controls, so loading raises no Modified.
			if(!_isUpdating) {
				OnModified(EventArgs.Empty);
			}
		}

		private void DisplayParameters(BoundsImageTransformParameters p) {
			_isUpdating = true;
			try {
				_chkIsEnabled.Checked = p.IsEnabled;
				_pnlControls.Enabled = p.IsEnabled;
				// If the origin is not one of the two listed items, nothing is selected, and
				// GetParameters then falls back to Source.
				_cmbOrigin.SelectedItem = p.Origin;
				_numX1.Value = p.X1;
				_numY1.Value = p.Y1;
				_numX2.Value = p.X2;
				_numY2.Value = p.Y2;
			} finally {
				_isUpdating = false;
			}
		}

		public BoundsImageTransformParameters GetParameters() {
			return new BoundsImageTransformParameters(
				_chkIsEnabled.Checked,
				_cmbOrigin.SelectedItem is BoundsTransformOrigin origin ? origin : BoundsTransformOrigin.Source,
				_numX1.Value, _numY1.Value, _numX2.Value, _numY2.Value);
		}

		/// <summary>
		/// Key for Modified in the Events list; static, so every instance uses the same key.
		/// </summary>
		private static readonly object ModifiedEvent = new object();
		private readonly CheckBox _chkIsEnabled;
		private readonly Panel _pnlControls;
		private readonly ComboBox _cmbOrigin;
		private readonly NumericUpDown _numX1;
		private readonly NumericUpDown _numY1;
		private readonly NumericUpDown _numX2;
		private readonly NumericUpDown _numY2;
		private bool _isUpdating;
	}
}
