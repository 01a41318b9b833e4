/*
 * String setting whose validity is decided by a predicate and which is edited with a text box
 * control. When no predicate is given, DefaultPredicate is used and accepts every value, null
 * included. Value equality is plain string equality, so comparison is case-sensitive and null
 * differs from an empty string.
 */
using System;

using Dalledor.Setup.Controls;
using Dalledor.Storage;

namespace Dalledor.Setup.Settings
{
	public sealed class StringSetting : BaseSetting<String>
	{
		/// <summary>
		/// Public and static so it can be passed as a Predicate&lt;string&gt; in the constructor
		/// chains below.
		/// </summary>
		public static bool DefaultPredicate(string value)
		{
			return true;
		}
		public StringSetting(StringSettingMetadata metadata) : base(metadata)
		{
			// Here a missing predicate falls back to DefaultPredicate, while the constructors that
			// take an explicit predicate reject null instead.
			_validatePredicate = metadata.ValidateValue ?? DefaultPredicate;
		}
		public StringSetting(ISettingValueStorage<string> storage, string name, string displayName, SettingCategory category, bool advanced, string def, Predicate<string> validatePredicate) : base(storage, name, displayName, category, advanced, def)
		{
			Verify.Argument.IsNotNull(validatePredicate, "validatePredicate");
			_validatePredicate = validatePredicate;
		}
		/// <summary>
		/// The storage is cast through object. A storage that does not implement
		/// ISettingValueStorage&lt;string&gt; fails with InvalidCastException during construction.
		/// </summary>
		public StringSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category, bool advanced, string def, Predicate<string> validatePredicate) : base((ISettingValueStorage<string>)(object)storage, name, displayName, category, advanced, def)
		{
			Verify.Argument.IsNotNull(validatePredicate, "validatePredicate");
			_validatePredicate = validatePredicate;
		}
		public StringSetting(string name, string displayName, SettingCategory category, bool advanced, string def, Predicate<string> validatePredicate) : base(name, displayName, category, advanced, def)
		{
			Verify.Argument.IsNotNull(validatePredicate, "validatePredicate");
			_validatePredicate = validatePredicate;
		}
		public StringSetting(string name, string displayName, SettingCategory category, string def, Predicate<string> validatePredicate) : this(name, displayName, category, false, def, validatePredicate)
		{

		}
		public StringSetting(string name, string displayName, string def, Predicate<string> validatePredicate) : this(name, displayName, SettingCategory.Default, false, def, validatePredicate)
		{

		}
		/// <summary>
		/// Overloads without a predicate use DefaultPredicate, so every value is valid. They also
		/// default advanced to false and use SettingCategory.Default where no category is given.
		/// </summary>
		public StringSetting(string name, string displayName, SettingCategory category, bool advanced, string def) : this(name, displayName, category, advanced, def, DefaultPredicate)
		{

		}
		public StringSetting(string name, string displayName, SettingCategory category, string def) : this(name, displayName, category, false, def, DefaultPredicate)
		{

		}
		public StringSetting(string name, string displayName, string def) : this(name, displayName, SettingCategory.Default, false, def, DefaultPredicate)
		{

		}
		protected override SettingControlOptions CreateDefaultSettingControlOptions()
		{
			return TextBoxSettingControl.CreateSettingControlOptions();
		}
		public override bool ValidateValue(string value)
		{
			return _validatePredicate(value);
		}
		protected override bool AreEqual(string val1, string val2)
		{
			// Ordinal and case-sensitive: "a" differs from "A", and null equals only null.
			return val1 == val2;
		}
		private readonly Predicate<String> _validatePredicate;
	}
}
