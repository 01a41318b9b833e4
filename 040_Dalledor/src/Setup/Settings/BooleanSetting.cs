/*
 * Defines a boolean setting whose only allowed values are true and false. Those values are exposed
 * both through the generic base setting and through the restricted-setting interfaces, so
 * choice-based consumers can enumerate them. Constructors differ only in how storage, category,
 * advanced flag and format string are supplied, and the shorter ones fill in the Default category,
 * non-advanced and the "{0}" format. Both interface views list true first and false second, and
 * ValidValues, GetValidValue, FillValues and GetValidValues keep that order.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.Setup.Settings
{
	public sealed class BooleanSetting : BaseSetting<bool>, IRestrictedSetting<bool>
	{
		private readonly string _formatString;

		public BooleanSetting(SettingMetadata<bool> metadata) : base(metadata)
		{
			// Metadata may omit a format string, so "{0}" is used instead and FormatValue prints
			// the plain value; for example, true formats as "True".
			_formatString = metadata.FormatString ?? "{0}";
		}

		public BooleanSetting(ISettingValueStorage<bool> storage, string name, string displayName, SettingCategory category, bool advanced, string formatString, bool def)
			: base(storage, name, displayName, category, advanced, def)
		{
			_formatString = formatString;
		}

		public BooleanSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category, bool advanced, string formatString, bool def)
			: base((ISettingValueStorage<bool>)storage, name, displayName, category, advanced, def)
		{
			_formatString = formatString;
		}

		public BooleanSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString, bool def)
			: base(name, displayName, category, advanced, def)
		{
			_formatString = formatString;
		}

		public BooleanSetting(string name, string displayName, SettingCategory category, string formatString, bool def)
			: this(name, displayName, category, false, formatString, def)
		{
		}

		public BooleanSetting(string name, string displayName, SettingCategory category, bool def)
			: this(name, displayName, category, false, "{0}", def)
		{
		}

		public BooleanSetting(string name, string displayName, string formatString, bool def)
			: this(name, displayName, SettingCategory.Default, false, formatString, def)
		{
		}

		public BooleanSetting(string name, string displayName, bool def)
			: this(name, displayName, SettingCategory.Default, false, "{0}", def)
		{
		}

		protected override bool AreEqual(bool val1, bool val2) => val1 == val2;


		/// <summary>
		/// Every bool is accepted because both possible values are valid.
		/// </summary>
		public override bool ValidateValue(bool value) => true;

		protected override SettingControlOptions CreateDefaultSettingControlOptions() => Controls.CheckBoxSettingControl.CreateSettingControlOptions();

		public override string FormatValue(bool value) => string.Format(_formatString, value);

		#region IRestrictedSetting<bool>

		IEnumerable<bool> IRestrictedSetting<bool>.ValidValues
		{
			get
			{
				return new[] {true, false};
			}
		}

		/// <summary>
		/// The index follows the same order as ValidValues: 0 gives true, 1 gives false, and
		/// anything else, such as 2 or -1, throws.
		/// </summary>
		bool IRestrictedSetting<bool>.GetValidValue(int index)
		{
			switch (index)
			{
				case 0:
					return true;
				case 1:
					return false;
				default:
					throw new ArgumentOutOfRangeException("index");
			}
		}

		/// <summary>
		/// Appends to the caller's list without clearing it, so a list that already holds items
		/// ends with true and false after them.
		/// </summary>
		void IRestrictedSetting<bool>.FillValues(IList<bool> list)
		{
			Verify.Argument.IsNotNull(list, "list");
			list.Add(true);
			list.Add(false);
		}
		#endregion

        #region IRestrictedSetting
        /// <summary>
        /// The set of valid values never changes, so subscriptions are accepted and dropped, and
        /// the event is never raised.
        /// </summary>
        event EventHandler IRestrictedSetting.ValidValuesUpdated
        {
            add{}
            remove{}
        }

        int IRestrictedSetting.ValidValuesCount => 2;

        IEnumerable<object> IRestrictedSetting.GetValidValues() => new object[] { true, false };
        
        #endregion
    }
}
