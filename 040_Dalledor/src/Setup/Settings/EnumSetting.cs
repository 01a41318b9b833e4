/*
 * Provides a restricted setting whose value type must be an enum. The allowed values come from the
 * caller or, by default, from every value the enum declares. The static constructor checks the
 * enum requirement and caches the full value list once per closed type. Constructors without a
 * validItems argument pass that cached array, and the metadata constructor fills it in when the
 * metadata has none.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.Setup.Settings
{
	public sealed class EnumSetting<T> : BaseRestrictedSetting<T> where T : struct
	{
		static EnumSetting()
		{
			// Enum.GetValues returns the values ordered by their underlying value, and aliases
			// that share a value appear more than once.
			Verify.State.IsTrue(typeof(T).IsEnum, $"{typeof(T).Name} must be enum.");
			_defaultValidItems = (T[])Enum.GetValues(typeof(T));
		}

		/// <summary>
		/// Changes the caller's metadata object instead of copying it, so afterwards that same
		/// instance reports the full enum list as its ValidValues.
		/// </summary>
		private static RestrictedSettingMetadata<T> FixMetadata(RestrictedSettingMetadata<T> metadata)
		{
			Verify.Argument.IsNotNull(metadata, nameof(metadata));
			if (metadata.ValidValues == null)
				metadata.ValidValues = _defaultValidItems;
			return metadata;
		}

		/// <summary>
		/// Shared by every instance of one closed type, so the same array reference goes to each
		/// setting built without explicit items.
		/// </summary>
		private static readonly T[] _defaultValidItems;

		public EnumSetting(RestrictedSettingMetadata<T> metadata) : base(FixMetadata(metadata))
		{
		}

		/// <summary>
		/// Casts the non-generic storage to the typed interface, so a mismatched value type throws
		/// InvalidCastException.
		/// </summary>
		public EnumSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category, bool advanced, T def, IEnumerable<T> validItems)
			: base((ISettingValueStorage<T>)storage, name, displayName, category, advanced, def, validItems)
		{
		}

		public EnumSetting(ISettingValueStorage<T> storage, string name, string displayName, SettingCategory category, bool advanced, T def, IEnumerable<T> validItems)
			: base(storage, name, displayName, category, advanced, def, validItems)
		{
		}

		public EnumSetting(string name, string displayName, SettingCategory category, bool advanced, T def, IEnumerable<T> validItems)
			: base(name, displayName, category, advanced, def, validItems)
		{
		}

		public EnumSetting(ISettingValueStorage<T> storage, string name, string displayName, SettingCategory category, bool advanced, T def)
			: this(storage, name, displayName, category, advanced, def, _defaultValidItems)
		{
		}

		public EnumSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category, bool advanced, T def)
			: this(storage, name, displayName, category, advanced, def, _defaultValidItems)
		{
		}

		public EnumSetting(string name, string displayName, SettingCategory category, bool advanced, T def)
			: this(name, displayName, category, advanced, def, _defaultValidItems)
		{
		}

		public EnumSetting(string name, string displayName, SettingCategory category, T def, IEnumerable<T> validItems)
			: this(name, displayName, category, false, def, validItems)
		{
		}

		public EnumSetting(string name, string displayName, SettingCategory category, T def)
			: this(name, displayName, category, false, def, _defaultValidItems)
		{
		}

		public EnumSetting(string name, string displayName, T def, IEnumerable<T> validItems)
			: this(name, displayName, SettingCategory.Default, false, def, validItems)
		{
		}

		public EnumSetting(string name, string displayName, T def)
			: this(name, displayName, SettingCategory.Default, false, def, _defaultValidItems)
		{
		}
	}
}
