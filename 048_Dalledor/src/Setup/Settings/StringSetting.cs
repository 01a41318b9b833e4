/*
 * A string setting whose validity is decided by a predicate supplied by the caller. When none is
 * given, the predicate accepts every value, including null. Equality uses plain string comparison,
 * so change detection follows content, not reference.
 */
using Dalledor.Setup.Controls;
using Dalledor.Storage;
using System;
using static Dalledor.Verify.Argument;

namespace Dalledor.Setup.Settings
{
	public sealed class StringSetting : BaseSetting<string>
	{
		/// <summary>
		/// Accepts every string and null, so settings built without a predicate never reject a
		/// value.
		/// </summary>
		public static bool DefaultPredicate(string? value)
		{
			return true;
		}

		private readonly Predicate<string?> _validatePredicate;

		public StringSetting(
			StringSettingMetadata metadata)
			: base(
				  metadata)
		{
			// Metadata without a predicate gets DefaultPredicate, so the field never ends up null
			// here.
			_validatePredicate = (metadata.ValidateValue != null ? metadata.ValidateValue : DefaultPredicate);
		}

		public StringSetting(
			ISettingValueStorage<string> storage,
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string? def,
			Predicate<string?> validatePredicate)
			: base(
				  storage,
				  name,
				  displayName,
				  category,
				  advanced,
				  def)
		{
			// The constructors that take an explicit predicate require it to be non-null through
			// IsNotNull.
			IsNotNull(validatePredicate, nameof(validatePredicate));
			_validatePredicate = validatePredicate;
		}

		public StringSetting(
			ISettingValueStorage storage,
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string? def,
			Predicate<string?> validatePredicate)
			: base(
				  (ISettingValueStorage<string>)storage,
				  name,
				  displayName,
				  category,
				  advanced,
				  def)
		{
			IsNotNull(validatePredicate, nameof(validatePredicate));
			_validatePredicate = validatePredicate;
		}

		public StringSetting(
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string? def,
			Predicate<string?> validatePredicate)
			: base(
				  name,
				  displayName,
				  category,
				  advanced,
				  def)
		{
			IsNotNull(validatePredicate, nameof(validatePredicate));
			_validatePredicate = validatePredicate;
		}

		public StringSetting(
			string name,
			string displayName,
			SettingCategory category,
			string? def,
			Predicate<string?> validatePredicate)
			: this(
				  name,
				  displayName,
				  category,
				  false,
				  def,
				  validatePredicate)
		{
		}

		public StringSetting(
			string name,
			string displayName,
			string? def,
			Predicate<string?> validatePredicate)
			: this(
				  name,
				  displayName,
				  SettingCategory.Default,
				  false,
				  def,
				  validatePredicate)
		{
		}

		/// <summary>
		/// Overloads without a predicate pass DefaultPredicate.
		/// </summary>
		public StringSetting(
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string? def)
			: this(
				  name,
				  displayName,
				  category,
				  advanced,
				  def,
				  DefaultPredicate)
		{
		}

		public StringSetting(
			string name,
			string displayName,
			SettingCategory category,
			string? def)
			: this(
				  name,
				  displayName,
				  category,
				  false,
				  def,
				  DefaultPredicate)
		{
		}

		public StringSetting(
			string name,
			string displayName,
			string? def)
			: this(
				  name,
				  displayName,
				  SettingCategory.Default,
				  false,
				  def,
				  DefaultPredicate)
		{
		}

		protected override SettingControlOptions CreateDefaultSettingControlOptions()
		{
			return TextBoxSettingControl.CreateSettingControlOptions();
		}

		public override bool ValidateValue(string? value)
		{
			// The result is exactly the predicate's answer, and null is passed through to it as
			// well.
			return (_validatePredicate(value));
		}

		/// <summary>
		/// C# == on strings compares contents ordinally and treats two nulls as equal. So "a" and
		/// "A" differ, and null differs from "".
		/// </summary>
		protected override bool AreEqual(string? val1, string? val2)
		{
			return val1 == val2;
		}
	}
}
