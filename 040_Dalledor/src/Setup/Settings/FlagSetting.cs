/*
 * Defines a setting whose value is a combination of flags, and keeps the list of individual flags
 * beside the stored value for a flags control to offer. When T is an enum, the static constructor
 * caches all of its declared values as the default flag list; otherwise that cache stays null.
 * Each constructor picks the flag list from one of three sources: explicit validItems, the
 * metadata's ValidValues, or the cached default.
 */
using System.Collections.Generic;

namespace Dalledor.Setup.Settings
{
    public sealed class FlagSetting<T> : BaseSetting<T> where T : struct
    {
        private static readonly T[] _defaultFlagList;

        static FlagSetting()
        {
            // For a struct T that is not an enum, the cache is left null, so settings built
            // without explicit items get a null FlagList.
            if (typeof(T).IsEnum)
                _defaultFlagList = (T[]) System.Enum.GetValues(typeof(T));
        }

        public FlagSetting(RestrictedSettingMetadata<T> metadata) : base(metadata)
        {
            // Metadata without ValidValues falls back to the enum's declared values.
            this.FlagList = metadata.ValidValues ?? _defaultFlagList;
        }

        public FlagSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category, bool advanced, T def, IEnumerable<T> validItems)
            : base((ISettingValueStorage<T>)storage, name, displayName, category, advanced, def)
        {
            this.FlagList = validItems;
        }

        public FlagSetting(ISettingValueStorage<T> storage, string name, string displayName, SettingCategory category, bool advanced, T def, IEnumerable<T> validItems)
            : base(storage, name, displayName, category, advanced, def)
        {
            this.FlagList = validItems;
        }

        public FlagSetting(string name, string displayName, SettingCategory category, bool advanced, T def, IEnumerable<T> validItems)
            : base(name, displayName, category, advanced, def)
        {
            this.FlagList = validItems;
        }

        public FlagSetting(ISettingValueStorage<T> storage, string name, string displayName, SettingCategory category, bool advanced, T def)
            : this(storage, name, displayName, category, advanced, def, _defaultFlagList)
        {
        }

        public FlagSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category, bool advanced, T def)
            : this(storage, name, displayName, category, advanced, def, _defaultFlagList)
        {
        }

        public FlagSetting(string name, string displayName, SettingCategory category, bool advanced, T def)
            : this(name, displayName, category, advanced, def, _defaultFlagList)
        {
        }

        public FlagSetting(string name, string displayName, SettingCategory category, T def, IEnumerable<T> validItems)
            : this(name, displayName, category, false, def, validItems)
        {
        }

        public FlagSetting(string name, string displayName, SettingCategory category, T def)
            : this(name, displayName, category, false, def, _defaultFlagList)
        {
        }

        public FlagSetting(string name, string displayName, T def, IEnumerable<T> validItems)
            : this(name, displayName, SettingCategory.Default, false, def, validItems)
        {
        }

        public FlagSetting(string name, string displayName, T def)
            : this(name, displayName, SettingCategory.Default, false, def, _defaultFlagList)
        {
        }

        /// <summary>
        /// No value is rejected, so any combination passes, including bits outside FlagList.
        /// </summary>
        public override bool ValidateValue(T value) => true;

        /// <summary>
        /// The list is stored as given rather than copied, so later changes to a passed-in list
        /// show through FlagList and FlagCount.
        /// </summary>
        public IEnumerable<T> FlagList { get; }

        public int FlagCount
        {
            get
            {
                // Uses the collection's Count without enumerating when it can; for example, an
                // array of four flags returns 4 directly, while any other sequence is enumerated
                // once to count its items.
                if (this.FlagList is ICollection<T> col)
                    return col.Count;
                if (this.FlagList is IList<T> lst)
                    return lst.Count;
                var count = 0;
                foreach (T o in this.FlagList)
                    count++;
                return count;
            }
        }

        protected override SettingControlOptions CreateDefaultSettingControlOptions() => Controls.FlagsControl<T>.CreateSettingControlOptions();
    }
}
