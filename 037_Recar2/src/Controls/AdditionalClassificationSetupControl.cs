/*
 * Settings page that lets the user switch vehicle-type classification and special-transport
 * classification on or off for a process unit configuration. The constructor keeps the
 * configuration, builds the two check boxes and localizes them. InternalUpdateControl loads the
 * stored flags into the boxes, InternalSetDefaults loads them from
 * CompositeAlgorithmParameters.Defaults, and InternalApply writes the boxes back into the
 * configuration. A change to either tick calls Modify.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Dalledor;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Setup;

using Recar2.Algorithms;
using Recar2.Core;

namespace Recar2.Controls
{
	/// <summary> Элемент управления для настройки дополнительной классификации. </summary>
	internal class AdditionalClassificationSetupControl: CommonSetupControl
	{
		private readonly ProcessUnitConfiguration _configuration;
		private static readonly LocalizationScope LocalizationScope = new LocalizationScope("Recar2.Core.AdditionalClassificationSetupControl");

		public override bool SupportsSetDefaults => true;

		public AdditionalClassificationSetupControl(ProcessUnitConfiguration configuration)
		{
			// The configuration is checked before InitializeComponent, so a null argument stops
			// construction before any child controls exist.
			Verify.Argument.IsNotNull(configuration, nameof(configuration));
			_configuration = configuration;

			InitializeComponent();
			this.Localize(LocalizationScope);
			// The page caption comes from the VehicleTypeClassificationTab string in the same
			// scope and is set after Localize.
			this.Text = Locale.Current.GetString(LocalizationScope.GetFullStringId("VehicleTypeClassificationTab"));
		}

		protected override void InternalUpdateControl()
		{
			UpdateControls(_configuration.CompositeConfiguration.CompositeAlgorithmConfiguration.Parameters);
		}

		protected override bool InternalApply()
		{
				// The parameters are rebuilt, not edited. Only the two enabled flags come from the
				// check boxes, and every other constructor argument is copied from the current
				// parameters so that it keeps its value.
				var composite = _configuration.CompositeConfiguration.CompositeAlgorithmConfiguration.Parameters;
				_configuration.CompositeConfiguration.CompositeAlgorithmConfiguration.Parameters = new CompositeAlgorithmParameters(_chkEnabledVT.Checked, _chkEnabledST.Checked, composite.ProcessingStrategy, composite.VehicleDetectionStrategy, composite.AllowedUnrecognizedSymbolCount, composite.UsePlateSizeSpecifiedLimitsInRecognitionStage, composite.RecognitionMethod, composite.IsInvertingColorsOnLPRNet, composite.QuadWarpType, composite.ConfidenceCalcType);
				// The vehicle type classification phase gets a newly constructed parameter object
				// on every apply, whatever it held before.
				var quantizationParameters = new VehicleTypeClassifierParameters();
				_configuration.CompositeConfiguration.VehicleTypeClassificationPhaseConfiguration.Parameters = quantizationParameters;

			return base.InternalApply();
		}

		protected override void InternalSetDefaults()
		{
			// Only the check boxes change here, and nothing reaches the configuration until
			// InternalApply runs.
			UpdateControls(CompositeAlgorithmParameters.Defaults);
		}

		private void UpdateControls(CompositeAlgorithmParameters composite)
		{
			_chkEnabledVT.Checked = composite.IsVehicleTypeClassificationEnabled;
			_chkEnabledST.Checked = composite.IsSpecialTransportClassificationEnabled;
		}

		private void OnModify(object sender, EventArgs a)
		{
			// Both boxes are bound to this handler in InitializeComponent, so a tick changed by
			// UpdateControls also reports a modification.
			Modify();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary> Required designer variable. </summary>
		private IContainer components = null;

		/// <summary> Required method for Designer support - do not modify
		/// the contents of this method with the code editor. </summary>
		private void InitializeComponent()
		{
			this._chkEnabledVT = new System.Windows.Forms.CheckBox();
			this._chkEnabledST = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// _chkEnabledVT
			// 
			this._chkEnabledVT.AutoSize = true;
			this._chkEnabledVT.Location = new System.Drawing.Point(1, 5);
			this._chkEnabledVT.Name = "_chkEnabledVT";
			this._chkEnabledVT.Size = new System.Drawing.Size(95, 17);
			this._chkEnabledVT.TabIndex = 1;
			this._chkEnabledVT.Text = "%EnabledVT%";
			this._chkEnabledVT.UseVisualStyleBackColor = true;
			this._chkEnabledVT.CheckedChanged += new System.EventHandler(this.OnModify);
			// 
			// _chkEnabledST
			// 
			this._chkEnabledST.AutoSize = true;
			this._chkEnabledST.Location = new System.Drawing.Point(1, 28);
			this._chkEnabledST.Name = "_chkEnabledST";
			this._chkEnabledST.Size = new System.Drawing.Size(95, 17);
			this._chkEnabledST.TabIndex = 2;
			this._chkEnabledST.Text = "%EnabledST%";
			this._chkEnabledST.UseVisualStyleBackColor = true;
			this._chkEnabledST.CheckedChanged += new System.EventHandler(this.OnModify);
			// 
			// VehicleTypeClassificationSetupControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.Controls.Add(this._chkEnabledST);
			this.Controls.Add(this._chkEnabledVT);
			this.Name = "VehicleTypeClassificationSetupControl";
			this.Size = new System.Drawing.Size(163, 52);
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		private System.Windows.Forms.CheckBox _chkEnabledVT;
		private System.Windows.Forms.CheckBox _chkEnabledST;
	}
}
