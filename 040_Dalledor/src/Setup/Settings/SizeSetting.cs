/*
 * Integer Size setting bounded separately in width and height by Minimum and Maximum, with a Step
 * that editors can read. ValidateValue checks both dimensions against inclusive bounds, and
 * FixValue clamps them only in safe mode. Saving writes a child object named after the setting
 * with Width and Height attributes, and skips it when the value equals the default unless saving
 * is forced. SetMinMax raises MinMaxChanged, then pulls the stored value into the new range and
 * raises Changed only if the value moved.
 */
using System;
using System.Drawing;

using Dalledor.Storage;
using Dalledor.Setup.Controls;

namespace Dalledor.Setup.Settings
{
	public sealed class SizeSetting : BaseSetting<Size>, IIntervalSetting<Size>
	{
		private readonly bool _safeMode;
		/// <summary>
		/// Bounds, step and safe mode all come from the metadata.
		/// </summary>
		public SizeSetting(IntervalSettingMetadata<Size> metadata) : base(metadata)
		{
			Minimum = metadata.MinimumValue;
			Maximum = metadata.MaximumValue;
			Step = metadata.Step;
			_safeMode = metadata.SafeMode;
		}
		public SizeSetting(ISettingValueStorage<Size> storage, string name, string displayName, SettingCategory category, bool advanced, string formatString, Size min, Size max, Size step, Size def, bool safeMode)
			: base(storage, name, displayName, category, advanced, def)
		{
			Minimum = min;
			Maximum = max;
			Step = step;
			_safeMode = safeMode;
		}
		/// <summary>
		/// The storage is cast through object. A storage that does not implement
		/// ISettingValueStorage&lt;Size&gt; fails with InvalidCastException during construction.
		/// </summary>
		public SizeSetting(ISettingValueStorage storage, string name, string displayName, SettingCategory category, bool advanced, string formatString, Size min, Size max, Size step, Size def, bool safeMode)
			: base((ISettingValueStorage<Size>)(object)storage, name, displayName, category, advanced, def)
		{
			Minimum = min;
			Maximum = max;
			Step = step;
			_safeMode = safeMode;
		}
		public SizeSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString, Size min, Size max, Size step, Size def, bool safeMode)
			: base(name, displayName, category, advanced, def)
		{
			Minimum = min;
			Maximum = max;
			Step = step;
			_safeMode = safeMode;
		}
		/// <summary>
		/// The step defaults to (1, 1).
		/// </summary>
		public SizeSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString, Size min, Size max, Size def, bool safeMode)
			: this(name, displayName, category, advanced, formatString, min, max, new Size(1, 1), def, safeMode)
		{

		}
		/// <summary>
		/// These shorter overloads default safe mode and advanced to false and, where no category
		/// is given, use SettingCategory.Default.
		/// </summary>
		public SizeSetting(string name, string displayName, SettingCategory category, bool advanced, string formatString, Size min, Size max, Size def)
			:this(name, displayName, category, advanced, formatString, min, max, def, false)
		{

		}
		public SizeSetting(string name, string displayName, SettingCategory category, string formatString, Size min, Size max, Size def)
			: this(name, displayName, category, false, formatString, min, max, def, false)
		{

		}
		public SizeSetting(string name, string displayName, string formatString, Size min, Size max, Size def)
			: this(name, displayName, SettingCategory.Default, false, formatString, min, max, def, false)
		{

		}
		public SizeSetting(string name, string displayName, SettingCategory category, string formatString, Size min, Size max, Size def, bool safeMode)
			: this(name, displayName, category, false, formatString, min, max, def, safeMode)
		{

		}
		public SizeSetting(string name, string displayName, string formatString, Size min, Size max, Size def, bool safeMode)
			: this(name, displayName, SettingCategory.Default, false, formatString, min, max, def, safeMode)
		{

		}
		public override bool ValidateValue(Size value)
		{
			// Both bounds are inclusive. With Minimum (640, 480) and Maximum (1920, 1080), (1920,
			// 1080) is valid and (1920, 1081) is not.
			return value.Width >= Minimum.Width
				&& value.Height >= Minimum.Height
				&& value.Width <= Maximum.Width
				&& value.Height <= Maximum.Height;
		}
		public override Size FixValue(Size value)
		{
			// Without safe mode an out-of-range value is returned unchanged. With Minimum (640,
			// 480) and Maximum (1920, 1080), (300, 2000) becomes (640, 1080). The parameter is a
			// struct copy, so the caller's value is not touched.
			if (_safeMode)
			{
				if (value.Width < Minimum.Width)
					value.Width = Minimum.Width;
				else if (value.Width > Maximum.Width)
					value.Width = Maximum.Width;
				if (value.Height < Minimum.Height)
					value.Height = Minimum.Height;
				else if (value.Height > Maximum.Height)
					value.Height = Maximum.Height;
			}
			return value;
		}
		protected override void SaveToConfigCore(IObjectStorageWriter writer, SerializationFlags flags)
		{
			// Writes when the ForceSaveDefaultValue flag is set or the current value differs from
			// _default. Otherwise no child object is written.
			if ((flags & SerializationFlags.ForceSaveDefaultValue) == SerializationFlags.ForceSaveDefaultValue || !AreEqual(_valueStorage.Value, _default))
			{
				var value = _valueStorage.Value;
				var child = writer.BeginChildObject(Name);
				child.WriteAttribute("Width", value.Width);
				child.WriteAttribute("Height", value.Height);
				writer.EndChildObject(child);
			}
		}
		protected override void LoadFromConfigCore(IObjectStorageReader reader, DeserializationFlags flags)
		{
			var child = reader.TryGetChildStorage(Name);
			// With DoNotForceDefaultValue, a missing child leaves the current value as it is.
			// Without the flag, a missing child resets the value to Default.
			if ((flags & DeserializationFlags.DoNotForceDefaultValue) == DeserializationFlags.DoNotForceDefaultValue && child == null)
				return;
			if(child == null)
			{
				SetValueSafe(Default);
			}
			else
			{
				// Each attribute falls back to the default separately. A child with only Height =
				// 600 loads as (Default.Width, 600).
				var w = child.TryReadAttribute("Width", Default.Width);
				var h = child.TryReadAttribute("Height", Default.Height);
				var val = new Size(w, h);
				SetValueSafe(val);
			}
		}
		protected override SettingControlOptions CreateDefaultSettingControlOptions()
		{
			return SizeSettingControl.CreateSettingControlOptions();
		}
		private void RaiseMinMaxChanged()
		{
			MinMaxChanged?.Invoke(this, EventArgs.Empty);
		}
		private void RaiseStepChanged()
		{
			StepChanged?.Invoke(this, EventArgs.Empty);
		}
		/// <summary>
		/// The bounds are applied before the step, so MinMaxChanged and any value change are raised
		/// before StepChanged.
		/// </summary>
		public void SetMinMaxStep(Size min, Size max, Size step)
		{
			SetMinMax(min, max);
			SetStep(step);
		}
		public void SetMinMax(Size min, Size max)
		{
			// Each dimension is checked on its own. Equal min and max are accepted and pin that
			// dimension to one value.
			Verify.Argument.IsTrue(max.Width >= min.Width && max.Height >= min.Height, "max", "max must be >= min.");
			// Unchanged bounds do nothing and raise no events.
			if (!AreEqual(Minimum, min) || !AreEqual(Maximum, max))
			{
				Minimum = min;
				Maximum = max;
				// Raised before clamping, so handlers can still see a value outside the new range.
				RaiseMinMaxChanged();
				var currentValue = _valueStorage.Value;
				var newW = currentValue.Width;
				var newH = currentValue.Height;
				// Clamps whether or not safe mode is on. Example: value (800, 300) with new bounds
				// (640, 480)–(1024, 768) becomes (800, 480).
				if (newW < Minimum.Width)
					newW = Minimum.Width;
				else if (newW > Maximum.Width)
					newW = Maximum.Width;
				if (newH < Minimum.Height)
					newH = Minimum.Height;
				else if (newH > Maximum.Height)
					newH = Maximum.Height;
				if (newW != currentValue.Width || newH != currentValue.Height)
				{
					// Writes to the storage directly, without ValidateValue or FixValue, and
					// passes the previous value to RaiseChanged.
					_valueStorage.Value = new Size(newW, newH);
					RaiseChanged(currentValue);
				}
			}
		}
		public void SetStep(Size step)
		{
			if (!AreEqual(Step, step))
			{
				Step = step;
				RaiseStepChanged();
			}
		}
		public Size Minimum { get; private set; }
		public Size Maximum { get; private set; }
		public Size Step { get; private set; }
		public event EventHandler MinMaxChanged;
		public event EventHandler StepChanged;
		/// <summary>
		/// The non-generic interface members return the bounds and step as boxed Size.
		/// </summary>
		object IIntervalSetting.GetMinimum()
		{
			return Minimum;
		}
		object IIntervalSetting.GetMaximum()
		{
			return Maximum;
		}
		object IIntervalSetting.GetStep()
		{
			return Step;
		}
	}
}
