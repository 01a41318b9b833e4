/*
 * Stores a System.Drawing color setting and persists it as a child object that holds its four
 * channel bytes rather than a single attribute. Saving skips a value equal to the default unless
 * forced. Loading either keeps the current value, resets it to the default, or rebuilds the color
 * from the stored A, R, G and B bytes. Constructors only choose how storage, category, advanced
 * flag and format string are supplied.
 */
using System.Drawing;
using Dalledor.Storage;

namespace Dalledor.Setup.Settings
{
	public sealed class ColorSetting : BaseSetting<Color>
	{
		private readonly string _formatString;

		public ColorSetting(SettingMetadata<Color> metadata) : base(metadata)
		{
			// Falls back to "{0}" when the metadata has no format string.
			_formatString = metadata.FormatString ?? "{0}";
		}

		public ColorSetting(ISettingValueStorage<Color> storage, string name, string displayName, SettingCategory category, bool advanced, string formatString, Color def)
			: base(storage, name, displayName, category, advanced, def)
		{
			_formatString = formatString;
		}

		public ColorSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category, bool advanced, string formatString, Color def)
			: base((ISettingValueStorage<Color>)storage, name, displayName, category, advanced, def)
		{
			_formatString = formatString;
		}

		public ColorSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString, Color def)
			: base(name, displayName, category, advanced, def)
		{
			_formatString = formatString;
		}

		public ColorSetting(string name, string displayName, SettingCategory category, string formatString, Color def)
			: this(name, displayName, category, false, formatString, def)
		{
		}

		public ColorSetting(string name, string displayName, SettingCategory category, Color def)
			: this(name, displayName, category, false, "{0}", def)
		{
		}

		public ColorSetting(string name, string displayName, string formatString, Color def)
			: this(name, displayName, SettingCategory.Default, false, formatString, def)
		{
		}

		public ColorSetting(string name, string displayName, Color def)
			: this(name, displayName, SettingCategory.Default, false, "{0}", def)
		{
		}

		public override bool ValidateValue(Color value) => true;

		protected override void SaveToConfigCore(IObjectStorageWriter writer, SerializationFlags flags)
		{
			// Unless ForceSaveDefaultValue is set, a value equal to the default writes nothing, so
			// a later load finds no child object for this setting.
			if ((flags & SerializationFlags.ForceSaveDefaultValue) == SerializationFlags.ForceSaveDefaultValue || !AreEqual(_valueStorage.Value, _default))
			{
				var color = _valueStorage.Value;
				// The child is keyed by the setting name, and each channel becomes a separate
				// attribute; for example, opaque red is written as A=255, R=255, G=0, B=0.
				var subwriter = writer.BeginChildObject(this.Name);
				subwriter.WriteAttribute("A", color.A);
				subwriter.WriteAttribute("R", color.R);
				subwriter.WriteAttribute("G", color.G);
				subwriter.WriteAttribute("B", color.B);
				writer.EndChildObject(subwriter);
			}
		}

		protected override void LoadFromConfigCore(IObjectStorageReader reader, DeserializationFlags flags)
		{
			var subreader = reader.TryGetChildStorage(this.Name);

			// With DoNotForceDefaultValue, a missing child leaves the current value untouched;
			// without that flag, the value is reset to Default.
			if ((flags & DeserializationFlags.DoNotForceDefaultValue) == DeserializationFlags.DoNotForceDefaultValue && subreader == null)
				return;

			if (subreader == null)
			{
				SetValueSafe(Default);
			}
			else
			{
				var a = subreader.ReadAttribute<byte>("A");
				var r = subreader.ReadAttribute<byte>("R");
				var g = subreader.ReadAttribute<byte>("G");
				var b = subreader.ReadAttribute<byte>("B");
				// The color is rebuilt from raw ARGB bytes, so a named color such as Color.Red
				// comes back as an unnamed color with the same channel values.
				SetValueSafe(Color.FromArgb(a, r, g, b));
			}
		}

		protected override SettingControlOptions CreateDefaultSettingControlOptions() => Controls.ColorSettingControl.CreateSettingControlOptions();

		public override string FormatValue(Color value) => string.Format(_formatString, value);
	}
}
