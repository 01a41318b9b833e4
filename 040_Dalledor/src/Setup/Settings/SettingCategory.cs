/*
 * Describes a named group of settings whose display name comes from a string source that is read
 * again on each access, so DisplayName and ToString reflect the source's current value.
 */
using Dalledor.Localization;

namespace Dalledor.Setup.Settings
{
	public sealed class SettingCategory : ISettingNameProvider
	{
		public SettingCategory(string name, string displayName) : this(name, new ConstantString(displayName)) { }

		public SettingCategory(string name, IStringSource displayNameSource)
		{
			Verify.Argument.IsNotNull(displayNameSource, nameof(displayNameSource));

			this.Name = name;
			this.DisplayNameSource = displayNameSource;
		}

		public string Name { get; }

		internal IStringSource DisplayNameSource { get; }

		public string DisplayName => this.DisplayNameSource.Value;

		public override string ToString() => this.DisplayName;

        public string SettingName => this.Name;

        /// <summary>
        /// Shared instance used by the shorter setting constructors in this namespace when no
        /// category is given.
        /// </summary>
        public static readonly SettingCategory Default = new SettingCategory("Default", string.Empty);
	}
}
