/*
 * A WinForms setup panel that edits the parameters of a PresetImageSource<T>, which are a list of
 * presets plus an auto-adjustment block (interval, check frames, active preset count and
 * brightness limits). The constructor copies the source's current parameters into a BindingList of
 * PresetController wrappers shown in the list box, and into the numeric fields. Add, edit and
 * remove dialogs and the value-change handlers change only this local state and call Modify. The
 * source gets new parameters only in InternalApply, which builds a fresh
 * PresetImageSourceParameters from the list and the controls. UpdateButtonsStatus runs after each
 * list change to keep the link buttons and the active-preset count in line with the list.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Text;

using Dalledor;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup;
using Dalledor.Video;

namespace Recar2.Core.FramePresets.UI
{
	public class PresetsSetupControl<T> : CommonSetupControl where T : class, IImageSource
	{
		/// <summary>
		/// Prefix for every string looked up by Localize and GetLocalizedString, where the key is
		/// this scope followed by the string id.
		/// </summary>
		private static readonly LocalizationScope LocalizationScope = new LocalizationScope("Recar2.Core.FramePresets.UI.PresetsSetupControl");

		[NotNull]
		private PresetImageSource<T> ImageSource { get; }

		/// <summary>
		/// Bound as the list box's DataSource, so adding or removing items here updates the
		/// display; each item's text comes from PresetController.ToString.
		/// </summary>
		private readonly BindingList<PresetController> controllers;

		private IContainer components;
		private ListBox lstPresets;
		private LinkLabel cmdAdd;
		private LinkLabel cmdEdit;
		private LinkLabel cmdRemove;
		private CheckBox chkAutoAdjustment;
		private Label lblAutoAdjastmentIntervalText;
		private NumericUpDown numAutoAdjasmentInterval;
		private Label lblAutoAdjasmentIntervalUnits;
		private Label lblNumberOfFramesText;
		private Label lblNumberOfFramesUnits;
		private NumericUpDown numNumberOfFrames;
		private Label lblLowerLimitText;
		private Label lblLowerLimitUnits;
		private NumericUpDown numLowerLimit;
		private Label lblUpperLimitUnits;
		private NumericUpDown numUpperLimit;
		private Label lblUpperLimitText;
		private GroupBox gbAutoAdjastment;
		private GroupBox gbPresets;
		private Label lblNumberOfPresetsText;
		private NumericUpDown numNumberOfPresets;
		private Label lblNumberOfPresetsUnits;

		public PresetsSetupControl([NotNull] PresetImageSource<T> imageSource)
		{
			Verify.Argument.IsNotNull(imageSource, nameof(imageSource));
			this.ImageSource = imageSource;

			InitializeComponent();

			var presets = this.ImageSource.Parameters.PresetParametersList;

			Verify.Argument.IsNotNull(presets, nameof(presets));

			// The 1 to 20 preset count rule is checked only in manual mode; with auto-adjustment
			// on, the incoming list may be empty or hold more than 20 entries.
			if (!imageSource.Parameters.IsAutoAdjustment)
			{
				Verify.Argument.IsTrue(presets.Count >= 1, nameof(presets.Count), PresetImageSourceParameters.MinPresetCountErrorMessage);
				Verify.Argument.IsTrue(presets.Count <= 20, nameof(presets.Count), PresetImageSourceParameters.MaxPresetCountErrorMessage);
			}

			controllers = new BindingList<PresetController>(presets
				.Select(x => new PresetController(new Preset(x)))
				.ToList());
			lstPresets.DataSource = controllers;

			// Must run after the controllers list is filled, because setting numNumberOfPresets
			// triggers the cap in its ValueChanged handler, which compares against
			// controllers.Count.
			ConfigurePresetsConfiguration(this.ImageSource.Parameters);

			this.Localize(LocalizationScope);
		}

		public override bool SupportsSetDefaults => true;

		protected override void InternalSetDefaults()
		{
			base.InternalSetDefaults();

			// Only the preset list is reset to the defaults here; the checkbox and numeric fields
			// keep their current values.
			controllers.Clear();
			foreach (var preset in PresetImageSourceParameters.Defaults.PresetParametersList)
			{
				controllers.Add(new PresetController(new Preset(preset)));
			}

			UpdateButtonsStatus();
		}

		protected override void InternalUpdateControl()
		{
			base.InternalUpdateControl();

			UpdateButtonsStatus();
		}

		protected override bool InternalApply()
		{
			// Read-only snapshot of the edited parameters, in list order.
			var presets = Array.AsReadOnly(controllers.Select(x => x.Preset.Parameters).ToArray());
			var isAutoAdjust = chkAutoAdjustment.Checked;
			// The numeric maxima set in InitializeComponent (frames 1000, presets 10, limits 255)
			// keep the ushort and byte casts below in range.
			var autoAdjustInterval = TimeSpan.FromSeconds((double)numAutoAdjasmentInterval.Value);
			var numberOfFrames = (ushort)numNumberOfFrames.Value;
			var numberActivePresets = (byte)numNumberOfPresets.Value;
			var lowerLimitBrightness = (byte)numLowerLimit.Value;
			var upperLimitBrightness = (byte)numUpperLimit.Value;

			// Repeats the constructor's manual-mode rule, so applying throws if manual mode is
			// selected with fewer than 1 or more than 20 presets.
			if (!isAutoAdjust)
			{
				Verify.Argument.IsTrue(presets.Count >= 1, nameof(presets.Count), PresetImageSourceParameters.MinPresetCountErrorMessage);
				Verify.Argument.IsTrue(presets.Count <= 20, nameof(presets.Count), PresetImageSourceParameters.MaxPresetCountErrorMessage);
			}

			// The constructor takes the active preset count before the frame count, the reverse of
			// the order the values are read above.
			this.ImageSource.Parameters = new PresetImageSourceParameters(presets, isAutoAdjust, autoAdjustInterval, numberActivePresets, numberOfFrames, lowerLimitBrightness, upperLimitBrightness);

			return base.InternalApply();
		}

		private void ConfigurePresetsConfiguration(PresetImageSourceParameters parameters)
		{
			chkAutoAdjustment.Checked = parameters.IsAutoAdjustment;
			// When auto-adjustment is off, the numeric fields keep their designer defaults instead
			// of the stored values.
			if (parameters.IsAutoAdjustment)
			{
				numAutoAdjasmentInterval.Value = (decimal)parameters.AutoAdjustmentInterval.TotalSeconds;
				numNumberOfFrames.Value = parameters.NumberOfCheckFrames;
				numNumberOfPresets.Value = parameters.NumberOfActivePresets;
				// The upper limit is set before the lower one. With the default upper of 10,
				// setting lower to 50 first would make the lower-limit handler push upper to 51
				// before the real value arrives.
				numUpperLimit.Value = parameters.UpperLimitBrightness;
				numLowerLimit.Value = parameters.LowerLimitBrightness;
			}

			SetEnableStatusControls(parameters.IsAutoAdjustment);
		}

		private void SetEnableStatusControls(bool status)
		{
			lblAutoAdjastmentIntervalText.Enabled = status;
			numAutoAdjasmentInterval.Enabled = status;
			lblAutoAdjasmentIntervalUnits.Enabled = status;
			lblNumberOfFramesText.Enabled = status;
			numNumberOfFrames.Enabled = status;
			lblNumberOfPresetsUnits.Enabled = status;
			lblNumberOfPresetsText.Enabled = status;
			numNumberOfPresets.Enabled = status;
			lblNumberOfFramesUnits.Enabled = status;
			lblLowerLimitText.Enabled = status;
			numLowerLimit.Enabled = status;
			lblLowerLimitUnits.Enabled = status;
			lblUpperLimitText.Enabled = status;
			numUpperLimit.Enabled = status;
			lblUpperLimitUnits.Enabled = status;
		}

		private void AddNewPreset()
		{
			// The dialog starts from the last preset in the list if there is one, otherwise from
			// the defaults. Cancelling leaves the list unchanged.
			using (var editForm = new EditPresetForm(PresetParameters.Defaults))
			{
				var lastPreset = controllers.LastOrDefault();
				if (lastPreset != null)
				{
					editForm.Preset = lastPreset.Preset.Parameters;
				}

				if (editForm.ShowDialog(this) != DialogResult.OK)
				{
					return;
				}

				controllers.Add(new PresetController(new Preset(editForm.Preset)));
				UpdateButtonsStatus();

				Modify();
			}
		}

		private void EditSelectedPreset()
		{
			if (lstPresets.SelectedItem != null)
			{
				var controller = (PresetController)lstPresets.SelectedItem;

				using (var editForm = new EditPresetForm(controller.Preset.Parameters))
				{
					editForm.Preset = controller.Preset.Parameters;

					if (editForm.ShowDialog(this) != DialogResult.OK)
					{
						return;
					}

					controller.Preset.Parameters = editForm.Preset;
					// Changing the controller's parameters in place raises no list change, so
					// ResetItem makes the list box redraw that row's text.
					controllers.ResetItem(lstPresets.SelectedIndex);

					UpdateButtonsStatus();

					Modify();
				}
			}
		}

		private void RemoveSelectedPreset()
		{
			if (lstPresets.SelectedItem == null)
			{
				return;
			}

			// Removal happens only after a localized Yes/No confirmation.
			if (MessageBox.Show(this, GetLocalizedString("YouAreSure"), GetLocalizedString("MessageBoxCaption"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
			{
				controllers.Remove((PresetController)lstPresets.SelectedItem);

				UpdateButtonsStatus();

				Modify();
			}
		}

		/// <summary>
		/// The highest active preset count allowed: the number of presets in the list, but not
		/// below the control's Minimum.
		/// </summary>
		private decimal MaxNumberOfActivePresets => Math.Max(controllers.Count, numNumberOfPresets.Minimum);

		private void UpdateButtonsStatus()
		{
			// Add is capped at 20 items. Remove needs at least two items, so these buttons can
			// never empty the list.
			cmdAdd.Enabled = lstPresets.Items.Count < 20;
			cmdEdit.Enabled = lstPresets.SelectedItem != null;
			cmdRemove.Enabled = lstPresets.Items.Count > 1 && lstPresets.SelectedItem != null;

			// Example: with 3 presets and an active count of 5, the count drops to 3. With an
			// empty list the cap becomes the control's Minimum of 1.
			if (numNumberOfPresets.Value > MaxNumberOfActivePresets)
			{
				numNumberOfPresets.Value = MaxNumberOfActivePresets;
			}
		}

		private void OnListBoxPresetsKeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Delete)
			{
				RemoveSelectedPreset();
			}
		}

		private void OnChkAutoAdjustmentCheckedChanged(object sender, EventArgs e)
		{
			SetEnableStatusControls(chkAutoAdjustment.Checked);

			// Switching to manual mode trims the list from the end down to 20. For example, with
			// 23 items, indices 22, 21 and 20 are removed.
			if (!chkAutoAdjustment.Checked && lstPresets.Items.Count > 20)
			{
				for (int i = lstPresets.Items.Count - 1; i >= 20; i--)
				{
					controllers.RemoveAt(i);
				}

				controllers.ResetBindings();
			}

			UpdateButtonsStatus();
			Modify();
		}

		private void OnListBoxPresetsDoubleClick(object sender, EventArgs e)
		{
			EditSelectedPreset();
		}

		private void OnFrameCountWithoutPresetsValueChanged(object sender, EventArgs e)
		{
			Modify();
		}

		private void OnFrameCountWithoutPresetsValueScroll(object sender, ScrollEventArgs e)
		{
			Modify();
		}

		private void OnCmdAddLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			AddNewPreset();
		}

		private void OnCmdEditLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			EditSelectedPreset();
		}

		private void OnCmdRemoveLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			RemoveSelectedPreset();
		}

		private void OnNumAutoAdjasmentIntervalValueChanged(object sender, EventArgs e)
		{
			this.Modify();
		}

		private void _numNumberOfFrames_ValueChanged(object sender, EventArgs e)
		{
			this.Modify();
		}

		/// <summary>
		/// Caps the active preset count at the number of presets in the list, but not below the
		/// control's Minimum. Assigning the capped value fires this handler again, and that second
		/// pass calls Modify.
		/// </summary>
		private void OnNumNumberOfPresetsValueChanged(object sender, EventArgs e)
		{
			if (numNumberOfPresets.Value > MaxNumberOfActivePresets)
			{
				numNumberOfPresets.Value = MaxNumberOfActivePresets;

				return;
			}

			this.Modify();
		}

		private void OnNumLowerLimitValueChanged(object sender, EventArgs e)
		{
			// Keeps lower strictly below upper. Raising lower to 10 while upper is 10 sets upper
			// to 11, and the upper-limit handler then calls Modify. If lower reaches 255, the
			// upper maximum, lower is pulled back to 254 and this handler runs again. Returning
			// early prevents a second Modify call.
			if (numLowerLimit.Value >= numUpperLimit.Value)
			{
				if (numLowerLimit.Value < numUpperLimit.Maximum)
				{
					numUpperLimit.Value = numLowerLimit.Value + 1;
				}
				else
				{
					numLowerLimit.Value = numUpperLimit.Maximum - 1;
				}

				return;
			}

			this.Modify();
		}

		private void OnNumUpperLimitValueChanged(object sender, EventArgs e)
		{
			// This is the mirror rule. Lowering upper to equal lower pushes lower to one less. If
			// upper hits 0, the lower minimum, upper is reset to 1.
			if (numUpperLimit.Value <= numLowerLimit.Value)
			{
				if (numUpperLimit.Value > numLowerLimit.Minimum)
				{
					numLowerLimit.Value = numUpperLimit.Value - 1;
				}
				else
				{
					numUpperLimit.Value = numLowerLimit.Minimum + 1;
				}

				return;
			}

			this.Modify();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Layout and event wiring for all child controls. The minimum and maximum values set here
		/// also bound what InternalApply reads.
		/// </summary>
		private void InitializeComponent()
		{
			lstPresets = new ListBox();
			cmdAdd = new LinkLabel();
			cmdEdit = new LinkLabel();
			cmdRemove = new LinkLabel();
			chkAutoAdjustment = new CheckBox();
			lblAutoAdjastmentIntervalText = new Label();
			numAutoAdjasmentInterval = new NumericUpDown();
			lblAutoAdjasmentIntervalUnits = new Label();
			lblNumberOfFramesText = new Label();
			lblNumberOfFramesUnits = new Label();
			numNumberOfFrames = new NumericUpDown();
			lblLowerLimitText = new Label();
			lblLowerLimitUnits = new Label();
			numLowerLimit = new NumericUpDown();
			lblUpperLimitUnits = new Label();
			numUpperLimit = new NumericUpDown();
			lblUpperLimitText = new Label();
			gbAutoAdjastment = new GroupBox();
			lblNumberOfPresetsText = new Label();
			numNumberOfPresets = new NumericUpDown();
			lblNumberOfPresetsUnits = new Label();
			gbPresets = new GroupBox();
			((ISupportInitialize)numAutoAdjasmentInterval).BeginInit();
			((ISupportInitialize)numNumberOfFrames).BeginInit();
			((ISupportInitialize)numLowerLimit).BeginInit();
			((ISupportInitialize)numUpperLimit).BeginInit();
			gbAutoAdjastment.SuspendLayout();
			((ISupportInitialize)numNumberOfPresets).BeginInit();
			gbPresets.SuspendLayout();
			SuspendLayout();

			lstPresets.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			lstPresets.FormattingEnabled = true;
			lstPresets.IntegralHeight = false;
			lstPresets.ItemHeight = 15;
			lstPresets.Location = new Point(6, 37);
			lstPresets.Name = "_lstPresets";
			lstPresets.Size = new Size(442, 165);
			lstPresets.TabIndex = 4;
			lstPresets.DoubleClick += OnListBoxPresetsDoubleClick;
			lstPresets.KeyDown += OnListBoxPresetsKeyDown;

			cmdAdd.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			cmdAdd.Location = new Point(243, 19);
			cmdAdd.Name = "_cmdAdd";
			cmdAdd.Size = new Size(70, 15);
			cmdAdd.TabIndex = 8;
			cmdAdd.TabStop = true;
			cmdAdd.Text = "%Add%";
			cmdAdd.TextAlign = ContentAlignment.MiddleCenter;
			cmdAdd.LinkClicked += OnCmdAddLinkClicked;

			cmdEdit.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			cmdEdit.Location = new Point(312, 19);
			cmdEdit.Name = "_cmdEdit";
			cmdEdit.Size = new Size(70, 15);
			cmdEdit.TabIndex = 9;
			cmdEdit.TabStop = true;
			cmdEdit.Text = "%Edit%";
			cmdEdit.TextAlign = ContentAlignment.MiddleCenter;
			cmdEdit.LinkClicked += OnCmdEditLinkClicked;

			cmdRemove.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			cmdRemove.Location = new Point(378, 19);
			cmdRemove.Name = "_cmdRemove";
			cmdRemove.Size = new Size(70, 15);
			cmdRemove.TabIndex = 10;
			cmdRemove.TabStop = true;
			cmdRemove.Text = "%Remove%";
			cmdRemove.TextAlign = ContentAlignment.MiddleCenter;
			cmdRemove.LinkClicked += OnCmdRemoveLinkClicked;

			chkAutoAdjustment.AutoSize = true;
			chkAutoAdjustment.Location = new Point(6, 22);
			chkAutoAdjustment.Name = "_chkAutoAdjustment";
			chkAutoAdjustment.Size = new Size(134, 19);
			chkAutoAdjustment.TabIndex = 12;
			chkAutoAdjustment.Text = "%AutoAdjustment%";
			chkAutoAdjustment.UseVisualStyleBackColor = true;
			chkAutoAdjustment.CheckedChanged += OnChkAutoAdjustmentCheckedChanged;

			lblAutoAdjastmentIntervalText.AutoSize = true;
			lblAutoAdjastmentIntervalText.Location = new Point(26, 47);
			lblAutoAdjastmentIntervalText.Name = "_lblAutoAdjastmentIntervalText";
			lblAutoAdjastmentIntervalText.Size = new Size(154, 15);
			lblAutoAdjastmentIntervalText.TabIndex = 13;
			lblAutoAdjastmentIntervalText.Text = "%AutoAdjustmentInterval%";

			numAutoAdjasmentInterval.Location = new Point(236, 45);
			numAutoAdjasmentInterval.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
			numAutoAdjasmentInterval.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			numAutoAdjasmentInterval.Name = "_numAutoAdjasmentInterval";
			numAutoAdjasmentInterval.Size = new Size(50, 23);
			numAutoAdjasmentInterval.TabIndex = 14;
			numAutoAdjasmentInterval.Value = new decimal(new int[] { 1, 0, 0, 0 });
			numAutoAdjasmentInterval.ValueChanged += OnNumAutoAdjasmentIntervalValueChanged;

			lblAutoAdjasmentIntervalUnits.AutoSize = true;
			lblAutoAdjasmentIntervalUnits.Location = new Point(293, 47);
			lblAutoAdjasmentIntervalUnits.Name = "_lblAutoAdjasmentIntervalUnits";
			lblAutoAdjasmentIntervalUnits.Size = new Size(71, 15);
			lblAutoAdjasmentIntervalUnits.TabIndex = 15;
			lblAutoAdjasmentIntervalUnits.Text = "%Seconds%";

			lblNumberOfFramesText.AutoSize = true;
			lblNumberOfFramesText.Location = new Point(26, 76);
			lblNumberOfFramesText.Name = "_lblNumberOfFramesText";
			lblNumberOfFramesText.Size = new Size(122, 15);
			lblNumberOfFramesText.TabIndex = 16;
			lblNumberOfFramesText.Text = "%NumberOfFrames%";

			lblNumberOfFramesUnits.AutoSize = true;
			lblNumberOfFramesUnits.Location = new Point(293, 76);
			lblNumberOfFramesUnits.Name = "_lblNumberOfFramesUnits";
			lblNumberOfFramesUnits.Size = new Size(65, 15);
			lblNumberOfFramesUnits.TabIndex = 18;
			lblNumberOfFramesUnits.Text = "%Frames%";

			numNumberOfFrames.Location = new Point(236, 74);
			numNumberOfFrames.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
			numNumberOfFrames.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			numNumberOfFrames.Name = "_numNumberOfFrames";
			numNumberOfFrames.Size = new Size(50, 23);
			numNumberOfFrames.TabIndex = 17;
			numNumberOfFrames.Value = new decimal(new int[] { 1, 0, 0, 0 });
			numNumberOfFrames.ValueChanged += _numNumberOfFrames_ValueChanged;

			lblLowerLimitText.AutoSize = true;
			lblLowerLimitText.Location = new Point(26, 134);
			lblLowerLimitText.Name = "_lblLowerLimitText";
			lblLowerLimitText.Size = new Size(86, 15);
			lblLowerLimitText.TabIndex = 19;
			lblLowerLimitText.Text = "%LowerLimit%";

			lblLowerLimitUnits.AutoSize = true;
			lblLowerLimitUnits.Location = new Point(293, 134);
			lblLowerLimitUnits.Name = "_lblLowerLimitUnits";
			lblLowerLimitUnits.Size = new Size(76, 15);
			lblLowerLimitUnits.TabIndex = 21;
			lblLowerLimitUnits.Text = "%Anything%";

			numLowerLimit.Location = new Point(236, 132);
			numLowerLimit.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
			numLowerLimit.Name = "_numLowerLimit";
			numLowerLimit.Size = new Size(50, 23);
			numLowerLimit.TabIndex = 20;
			numLowerLimit.ValueChanged += OnNumLowerLimitValueChanged;

			lblUpperLimitUnits.AutoSize = true;
			lblUpperLimitUnits.Location = new Point(293, 163);
			lblUpperLimitUnits.Name = "_lblUpperLimitUnits";
			lblUpperLimitUnits.Size = new Size(76, 15);
			lblUpperLimitUnits.TabIndex = 24;
			lblUpperLimitUnits.Text = "%Anything%";

			numUpperLimit.Location = new Point(236, 161);
			numUpperLimit.Maximum = new decimal(new int[] { 255, 0, 0, 0 });
			numUpperLimit.Name = "_numUpperLimit";
			numUpperLimit.Size = new Size(50, 23);
			numUpperLimit.TabIndex = 23;
			numUpperLimit.Value = new decimal(new int[] { 10, 0, 0, 0 });
			numUpperLimit.ValueChanged += OnNumUpperLimitValueChanged;

			lblUpperLimitText.AutoSize = true;
			lblUpperLimitText.Location = new Point(26, 163);
			lblUpperLimitText.Name = "_lblUpperLimitText";
			lblUpperLimitText.Size = new Size(86, 15);
			lblUpperLimitText.TabIndex = 22;
			lblUpperLimitText.Text = "%UpperLimit%";

			gbAutoAdjastment.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			gbAutoAdjastment.Controls.Add(lblNumberOfPresetsText);
			gbAutoAdjastment.Controls.Add(numNumberOfPresets);
			gbAutoAdjastment.Controls.Add(lblNumberOfPresetsUnits);
			gbAutoAdjastment.Controls.Add(chkAutoAdjustment);
			gbAutoAdjastment.Controls.Add(lblUpperLimitUnits);
			gbAutoAdjastment.Controls.Add(lblAutoAdjastmentIntervalText);
			gbAutoAdjastment.Controls.Add(numUpperLimit);
			gbAutoAdjastment.Controls.Add(numAutoAdjasmentInterval);
			gbAutoAdjastment.Controls.Add(lblUpperLimitText);
			gbAutoAdjastment.Controls.Add(lblAutoAdjasmentIntervalUnits);
			gbAutoAdjastment.Controls.Add(lblLowerLimitUnits);
			gbAutoAdjastment.Controls.Add(lblNumberOfFramesText);
			gbAutoAdjastment.Controls.Add(numLowerLimit);
			gbAutoAdjastment.Controls.Add(numNumberOfFrames);
			gbAutoAdjastment.Controls.Add(lblLowerLimitText);
			gbAutoAdjastment.Controls.Add(lblNumberOfFramesUnits);
			gbAutoAdjastment.Location = new Point(4, 3);
			gbAutoAdjastment.Name = "_gbAutoAdjastment";
			gbAutoAdjastment.Size = new Size(454, 195);
			gbAutoAdjastment.TabIndex = 25;
			gbAutoAdjastment.TabStop = false;
			gbAutoAdjastment.Text = "%AutoAdjustmentTitle%";

			lblNumberOfPresetsText.AutoSize = true;
			lblNumberOfPresetsText.Location = new Point(26, 105);
			lblNumberOfPresetsText.Name = "_lblNumberOfPresetsText";
			lblNumberOfPresetsText.Size = new Size(121, 15);
			lblNumberOfPresetsText.TabIndex = 25;
			lblNumberOfPresetsText.Text = "%NumberOfPresets%";

			numNumberOfPresets.Location = new Point(236, 103);
			numNumberOfPresets.Maximum = new decimal(new int[] { 10, 0, 0, 0 });
			numNumberOfPresets.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			numNumberOfPresets.Name = "_numNumberOfPresets";
			numNumberOfPresets.Size = new Size(50, 23);
			numNumberOfPresets.TabIndex = 26;
			numNumberOfPresets.Value = new decimal(new int[] { 1, 0, 0, 0 });
			numNumberOfPresets.ValueChanged += OnNumNumberOfPresetsValueChanged;

			lblNumberOfPresetsUnits.AutoSize = true;
			lblNumberOfPresetsUnits.Location = new Point(293, 105);
			lblNumberOfPresetsUnits.Name = "_lblNumberOfPresetsUnits";
			lblNumberOfPresetsUnits.Size = new Size(91, 15);
			lblNumberOfPresetsUnits.TabIndex = 27;
			lblNumberOfPresetsUnits.Text = "%PresetsUnits%";

			gbPresets.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			gbPresets.Controls.Add(lstPresets);
			gbPresets.Controls.Add(cmdRemove);
			gbPresets.Controls.Add(cmdAdd);
			gbPresets.Controls.Add(cmdEdit);
			gbPresets.Location = new Point(4, 204);
			gbPresets.Name = "_gbPresets";
			gbPresets.Size = new Size(454, 208);
			gbPresets.TabIndex = 26;
			gbPresets.TabStop = false;
			gbPresets.Text = "%Presets%";

			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			Controls.Add(gbPresets);
			Controls.Add(gbAutoAdjastment);
			Font = new Font("Segoe UI", 9F, FontStyle.Regular, GraphicsUnit.Point, 204);
			Name = "PresetsSetupControl";
			Size = new Size(461, 415);
			((ISupportInitialize)numAutoAdjasmentInterval).EndInit();
			((ISupportInitialize)numNumberOfFrames).EndInit();
			((ISupportInitialize)numLowerLimit).EndInit();
			((ISupportInitialize)numUpperLimit).EndInit();
			gbAutoAdjastment.ResumeLayout(false);
			gbAutoAdjastment.PerformLayout();
			((ISupportInitialize)numNumberOfPresets).EndInit();
			gbPresets.ResumeLayout(false);
			ResumeLayout(false);
		}

		/// <summary>
		/// Missing keys return the fallback, which is null by default.
		/// </summary>
		private static string GetLocalizedString(string stringId, string fallback = null) => Locale.Current.GetString(LocalizationScope + stringId, fallback);

		/// <summary>
		/// Wraps a Preset for display in the list box, where its ToString builds the row text from
		/// the preset's parameters.
		/// </summary>
		private sealed class PresetController
		{
			#region Fields

			private Preset preset;

			#endregion

			#region Construktor

			public PresetController(Preset preset)
			{
				this.Preset = preset;
			}

			#endregion

			#region Properties

			public Preset Preset
			{
				get
				{
					return preset;
				}
				set
				{
					Verify.Argument.IsNotNull(value, nameof(value));

					if (preset != value)
					{
						preset = value;
					}
				}
			}
			#endregion

			#region Methods

			public override string ToString()
			{
				var sbPreset = new StringBuilder();

				// The row text is assembled in this order: the during-frames part, the
				// motion-detection delay only when detection is on, then the exposure time in the
				// current culture with its unit, then the gain.
				sbPreset.Append(string.Format(GetLocalizedString("DuringFrames"), Preset.Parameters.DuringFrames));
				if (Preset.Parameters.UseMotionDetection)
				{
					sbPreset.Append(string.Format(GetLocalizedString("MotionDetectionFormat"), Preset.Parameters.MotionDetectionDelayFrames));
				}

				sbPreset.Append(
					" " +
					GetLocalizedString("ExposureTime") + " " + Preset.Parameters.ExposureTime.ToString(Locale.Current.Culture) + " " + GetLocalizedString("Mks") + "."
				);

				sbPreset.Append($" {GetLocalizedString("Gain")} {Preset.Parameters.Gain.ToString(Locale.Current.Culture):0.00}.");

				return sbPreset.ToString();
			}

			#endregion
		}
	}
}
