/*
 * Supplies the name, display name, description, category and advanced flag shared by every
 * parameter, taken either from loose constructor arguments or from a ParameterMetadata object.
 * Each constructor ends by asking the derived class for default control options.
 * CreateSettingControl hands this parameter and those options to the provider they name, and that
 * provider builds the editing control.
 */
using System;
using Dalledor.Localization;
using Dalledor.Setup.Controls;

namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// The most basic abstract parameter.
	/// </summary>
	public abstract class BaseParameter : INamedParameter {

		[CLSCompliant(false)]
		protected SettingControlOptions _settingControlOptions;

		private string _description;

		/// <summary>
		/// Called by the constructor to create default control options if none are specified explicitly. Must never return null.
		/// </summary>
		protected abstract SettingControlOptions CreateDefaultSettingControlOptions();

		protected BaseParameter(string name, string displayName, SettingCategory category, bool advanced) {

			Verify.Argument.IsNeitherNullNorWhitespace(name, "name");

			Name = name;
			// A null or empty display name falls back to the name itself.
			DisplayNameSource = new ConstantString(string.IsNullOrEmpty(displayName) ? name : displayName);
			Category = category ?? SettingCategory.Default;
			Advanced = advanced;

			// This calls a virtual method from the constructor, so an override runs before the
			// derived class's own constructor body and must not rely on fields set there.
			_settingControlOptions = CreateDefaultSettingControlOptions();
			Verify.State.IsTrue(_settingControlOptions != null, "CreateDefaultSettingControlOptions() must return a value.");
		}

		protected BaseParameter(ParameterMetadata metadata) {

			Verify.Argument.IsNotNull(metadata, "metadata");
			Verify.Argument.IsTrue(!string.IsNullOrWhiteSpace(metadata.Name), "metadata", "Name was not specified.");

			Name = metadata.Name;
			DisplayNameSource = metadata.DisplayNameSource ?? new ConstantString(metadata.Name);
			Category = metadata.Category ?? SettingCategory.Default;
			Advanced = metadata.IsAdvanced;
			DescriptionSource = metadata.DescriptionSource;

			_settingControlOptions = CreateDefaultSettingControlOptions();
			Verify.State.IsTrue(_settingControlOptions != null, "CreateDefaultSettingControlOptions() must return a value.");
		}

		/// <inheritdoc />
		public string Name { get; }

		private IStringSource DisplayNameSource { get; }

		/// <inheritdoc />
		public string DisplayName {
			get { return DisplayNameSource.Value; }
		}

		private IStringSource DescriptionSource { get; }

		/// <inheritdoc />
		public string Description {
			// A description assigned through the setter wins; assigning null goes back to the
			// metadata source, which may itself be null.
			get { return _description ?? DescriptionSource?.Value; }
			set { _description = value; }
		}

		/// <inheritdoc />
		public SettingCategory Category { get; }

		/// <inheritdoc />
		public bool Advanced { get; }

		/// <inheritdoc />
		public virtual SettingControlOptions SettingControlOptions {
			get { return _settingControlOptions; }
			set {
				Verify.Argument.IsNotNull(value, "value");
				_settingControlOptions = value;
			}
		}

		/// <inheritdoc />
		public BaseSettingControl CreateSettingControl() {
			return _settingControlOptions.SettingControlProvider.CreateSettingControl(this, _settingControlOptions);
		}

		/// <inheritdoc />
		public override string ToString() {
			return DisplayName;
		}
	}
}
