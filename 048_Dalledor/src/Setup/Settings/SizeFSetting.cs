/*
 * A SizeF setting whose Width and Height are each bounded by a minimum and a maximum SizeF, with a
 * step kept for the editing control. Constructors set the bounds, step and safe-mode flag from
 * metadata or arguments, and the shorter overloads pass defaults on to the longer ones. SetMinMax
 * replaces the bounds and pulls the stored value inside them. FixValue clamps only in safe mode.
 * Persistence writes Width and Height as float attributes of a child object named after the
 * setting.
 */
using Dalledor.Setup.Controls;
using Dalledor.Storage;
using System;
using System.Drawing;
using System.Windows.Forms;
using static Dalledor.Verify.Argument;

namespace Dalledor.Setup.Settings
{
	public sealed class SizeFSetting : BaseSetting<SizeF>, IIntervalSetting<SizeF>
	{
		/// <summary>
		/// Decides whether FixValue clamps out-of-range components or returns the value unchanged.
		/// </summary>
		private readonly bool _safeMode;

		public SizeFSetting(
			IntervalSettingMetadata<SizeF> metadata)
			: base(metadata)
		{
			Minimum = metadata.MinimumValue;
			Maximum = metadata.MaximumValue;
			Step = metadata.Step;
			_safeMode = metadata.SafeMode;
		}

		public SizeFSetting(
			ISettingValueStorage<SizeF> storage,
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			SizeF min,
			SizeF max,
			SizeF step,
			SizeF def,
			bool safeMode)
			: base(
				  storage,
				  name,
				  displayName,
				  category,
				  advanced,
				  def)
		{
			Minimum = min;
			Maximum = max;
			Step = step;
			_safeMode = safeMode;
		}

		/// <summary>
		/// The cast to the SizeF-typed storage throws InvalidCastException for storage that does
		/// not implement it.
		/// </summary>
		public SizeFSetting(
			ISettingValueStorage storage,
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			SizeF min,
			SizeF max,
			SizeF step,
			SizeF def,
			bool safeMode)
			: base(
				  (ISettingValueStorage<SizeF>)storage,
				  name,
				  displayName,
				  category,
				  advanced,
				  def)
		{
			Minimum = min;
			Maximum = max;
			Step = step;
			_safeMode = safeMode;
		}

		public SizeFSetting(
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			SizeF min,
			SizeF max,
			SizeF step,
			SizeF def,
			bool safeMode)
			: base(
				  name,
				  displayName,
				  category,
				  advanced,
				  def)
		{
			Minimum = min;
			Maximum = max;
			Step = step;
			_safeMode = safeMode;
		}

		/// <summary>
		/// Supplies a step of 1 in both dimensions. The shorter overloads also default safe mode,
		/// advanced and category.
		/// </summary>
		public SizeFSetting(
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			SizeF min,
			SizeF max,
			SizeF def,
			bool safeMode)
			: this(
				  name,
				  displayName,
				  category,
				  advanced,
				  formatString,
				  min,
				  max,
				  new SizeF(1f, 1f),
				  def,
				  safeMode)
		{
		}

		public SizeFSetting(
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			SizeF min,
			SizeF max,
			SizeF def)
			: this(
				  name,
				  displayName,
				  category,
				  advanced,
				  formatString,
				  min,
				  max,
				  def,
				  false)
		{
		}

		public SizeFSetting(
			string name,
			string displayName,
			SettingCategory category,
			string formatString,
			SizeF min,
			SizeF max,
			SizeF def)
			: this(
				  name,
				  displayName,
				  category,
				  false,
				  formatString,
				  min,
				  max,
				  def,
				  false)
		{
		}

		public SizeFSetting(
			string name,
			string displayName,
			string formatString,
			SizeF min,
			SizeF max,
			SizeF def)
			: this(
				  name,
				  displayName,
				  SettingCategory.Default,
				  false,
				  formatString,
				  min,
				  max,
				  def,
				  false)
		{
		}

		public SizeFSetting(
			string name,
			string displayName,
			SettingCategory category,
			string formatString,
			SizeF min,
			SizeF max,
			SizeF def,
			bool safeMode)
			: this(
				  name,
				  displayName,
				  category,
				  false,
				  formatString,
				  min,
				  max,
				  def,
				  safeMode)
		{
		}

		public SizeFSetting(
			string name,
			string displayName,
			string formatString,
			SizeF min,
			SizeF max,
			SizeF def,
			bool safeMode)
			: this(
				  name,
				  displayName,
				  SettingCategory.Default,
				  false,
				  formatString,
				  min,
				  max,
				  def,
				  safeMode)
		{
		}

		public event EventHandler? MinMaxChanged;
		public event EventHandler? StepChanged;

		private void RaiseMinMaxChanged()
		{
			MinMaxChanged?.Invoke(this, EventArgs.Empty);
		}

		private void RaiseStepChanged()
		{
			StepChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Bounds are applied before the step, so MinMaxChanged fires before StepChanged, and each
		/// fires only on a real change.
		/// </summary>
		public void SetMinMaxStep(SizeF min, SizeF max, SizeF step)
		{
			SetMinMax(min, max);
			SetStep(step);
		}

		public void SetMinMax(SizeF min, SizeF max)
		{
			// Width and Height of max must each be at least those of min.
			IsTrue(
				max.Width >= min.Width && max.Height >= min.Height, nameof(max), "max must be >= min.");

			// Identical bounds raise nothing and leave the value alone.
			if (!AreEqual(Minimum, min) || !AreEqual(Maximum, max))
			{
				Minimum = min;
				Maximum = max;
				// Raised before clamping, so handlers may see a stored value outside the new
				// bounds.
				RaiseMinMaxChanged();
				// Clamping happens here regardless of safe mode. Example: value (2.5, 80) with min
				// (10, 10) and max (60, 60) becomes (10, 60).
				var val = _valueStorage.Value;
				var newWidth = val.Width;
				var newHeight = val.Height;
				if (newWidth < Minimum.Width)
				{
					newWidth = Minimum.Width;
				}
				else if (newWidth > Maximum.Width)
				{
					newWidth = Maximum.Width;
				}
				if (newHeight < Minimum.Height)
				{
					newHeight = Minimum.Height;
				}
				else if (newHeight > Maximum.Height)
				{
					newHeight = Maximum.Height;
				}
				// The value is written only if a dimension moved, and RaiseChanged gets the
				// pre-clamp value.
				if (newWidth != val.Width || newHeight != val.Height)
				{
					_valueStorage.Value = new SizeF(newWidth, newHeight);
					RaiseChanged(val);
				}
			}
		}

		public void SetStep(SizeF step)
		{
			if (!AreEqual(Step, step))
			{
				Step = step;
				RaiseStepChanged();
			}
		}

		public SizeF Minimum { get; private set; }
		public SizeF Maximum { get; private set; }
		public SizeF Step { get; private set; }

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

		/// <summary>
		/// The bounds are inclusive. A NaN component fails because every comparison with NaN is
		/// false.
		/// </summary>
		public override bool ValidateValue(SizeF value)
		{
			if (value.Width >= Minimum.Width && value.Height >= Minimum.Height &&
				value.Width <= Maximum.Width && value.Height <= Maximum.Height)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// SizeF is a struct, so only the returned copy changes. A NaN component matches neither
		/// branch and comes back unchanged.
		/// </summary>
		public override SizeF FixValue(SizeF value)
		{
			if (_safeMode)
			{
				if (value.Width < Minimum.Width)
				{
					value.Width = Minimum.Width;
				}
				else if (value.Width > Maximum.Width)
				{
					value.Width = Maximum.Width;
				}
				if (value.Height < Minimum.Height)
				{
					value.Height = Minimum.Height;
				}
				else if (value.Height > Maximum.Height)
				{
					value.Height = Maximum.Height;
				}
			}
			return value;
		}

		protected override void SaveToConfigCore(IObjectStorageWriter writer, SerializationFlags flags)
		{
			// A value equal to the default is skipped unless ForceSaveDefaultValue is set.
			if ((flags & SerializationFlags.ForceSaveDefaultValue) == SerializationFlags.ForceSaveDefaultValue || !AreEqual(_valueStorage.Value, _default))
			{
				var val = _valueStorage.Value;
				var subWriter = writer.BeginChildObject(Name);
				subWriter.WriteAttribute("Width", val.Width);
				subWriter.WriteAttribute("Height", val.Height);
				writer.EndChildObject(subWriter);
			}
		}

		protected override void LoadFromConfigCore(IObjectStorageReader reader, DeserializationFlags flags)
		{
			var subReader = reader.TryGetChildStorage(Name);
			// With DoNotForceDefaultValue and no child object, the current value stays.
			if ((flags & DeserializationFlags.DoNotForceDefaultValue) == DeserializationFlags.DoNotForceDefaultValue && subReader == null)
			{
				return;
			}
			// Otherwise, a missing child object resets the setting to Default.
			if (subReader == null)
			{
				SetValueSafe(Default);
				return;
			}
			// A missing attribute falls back to the matching dimension of Default. For example,
			// only Width = 4.5 with Default (10, 20) loads as (4.5, 20).
			float width = subReader.TryReadAttribute("Width", Default.Width);
			float height = subReader.TryReadAttribute("Height", Default.Height);
			SetValueSafe(new SizeF(width, height));
		}

		protected override SettingControlOptions CreateDefaultSettingControlOptions()
		{
			return SizeFSettingControl.CreateSettingControlOptions();
		}
	}
}
