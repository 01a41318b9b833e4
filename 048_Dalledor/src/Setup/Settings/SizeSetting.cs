/*
 * An integer Size setting whose Width and Height are each bounded by a minimum and a maximum Size,
 * with a step kept for the editing control. Constructors set the bounds, step and safe-mode flag
 * from metadata or arguments, and the shorter overloads pass defaults on to the longer ones.
 * SetMinMax replaces the bounds and forces the stored value inside them. FixValue clamps incoming
 * values only in safe mode. Persistence stores Width and Height as attributes of a child object
 * named after the setting.
 */
using Dalledor.Setup.Controls;
using Dalledor.Storage;
using System;
using System.Drawing;
using System.Windows.Forms;
using static Dalledor.Verify.Argument;

namespace Dalledor.Setup.Settings
{
	public sealed class SizeSetting : BaseSetting<Size>, IIntervalSetting<Size>
	{
		/// <summary>
		/// When false, FixValue passes values through without clamping.
		/// </summary>
		private readonly bool _safeMode;

		public SizeSetting(
			IntervalSettingMetadata<Size> metadata)
			: base(metadata)
		{
			Minimum = metadata.MinimumValue;
			Maximum = metadata.MaximumValue;
			Step = metadata.Step;
			_safeMode = metadata.SafeMode;
		}

		public SizeSetting(
			ISettingValueStorage<Size> storage,
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			Size min,
			Size max,
			Size step,
			Size def,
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
		/// The cast to the Size-typed storage throws InvalidCastException for storage that does not
		/// implement it.
		/// </summary>
		public SizeSetting(
			ISettingValueStorage storage,
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			Size min,
			Size max,
			Size step,
			Size def,
			bool safeMode)
			: base(
				  (ISettingValueStorage<Size>)storage,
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

		public SizeSetting(
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			Size min,
			Size max,
			Size step,
			Size def,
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
		/// Supplies a step of one pixel in each dimension. The shorter overloads also default safe
		/// mode, advanced and category.
		/// </summary>
		public SizeSetting(
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			Size min,
			Size max,
			Size def,
			bool safeMode)
			: this(
				  name,
				  displayName,
				  category,
				  advanced,
				  formatString,
				  min,
				  max,
				  new Size(1, 1),
				  def,
				  safeMode)
		{
		}

		public SizeSetting(
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			Size min,
			Size max,
			Size def)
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

		public SizeSetting(
			string name,
			string displayName,
			SettingCategory category,
			string formatString,
			Size min,
			Size max,
			Size def)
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

		public SizeSetting(
			string name,
			string displayName,
			string formatString,
			Size min,
			Size max,
			Size def)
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

		public SizeSetting(
			string name,
			string displayName,
			SettingCategory category,
			string formatString,
			Size min,
			Size max,
			Size def,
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

		public SizeSetting(
			string name,
			string displayName,
			string formatString,
			Size min,
			Size max,
			Size def,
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
		/// Bounds are applied first, then the step, and each event fires only if its part changed.
		/// </summary>
		public void SetMinMaxStep(Size min, Size max, Size step)
		{
			SetMinMax(min, max);
			SetStep(step);
		}

		public void SetMinMax(Size min, Size max)
		{
			// Each dimension of max must be at least the same dimension of min.
			IsTrue(
				max.Width >= min.Width && max.Height >= min.Height, nameof(max), "max must be >= min.");

			// Unchanged bounds mean no event and no clamping.
			if (!AreEqual(Minimum, min) || !AreEqual(Maximum, max))
			{
				Minimum = min;
				Maximum = max;
				// Fires before clamping, so handlers may still read an out-of-range stored value.
				RaiseMinMaxChanged();
				// The stored value is clamped directly, even when safe mode is off. Example: value
				// (300, 20) with min (100, 50) and max (200, 400) becomes (200, 50).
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
				// The value is written back only if it moved, and RaiseChanged receives the old
				// value.
				if (newWidth != val.Width || newHeight != val.Height)
				{
					_valueStorage.Value = new Size(newWidth, newHeight);
					RaiseChanged(val);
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
		/// Inclusive on both dimensions. Example: with min (1, 1) and max (640, 480), (640, 480)
		/// passes and (641, 1) fails.
		/// </summary>
		public override bool ValidateValue(Size value)
		{
			if (value.Width >= Minimum.Width && value.Height >= Minimum.Height &&
				value.Width <= Maximum.Width && value.Height <= Maximum.Height)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Size is a struct, so the edits below change only the returned copy.
		/// </summary>
		public override Size FixValue(Size value)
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
			// A default-valued setting is omitted unless ForceSaveDefaultValue is set.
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
			// With DoNotForceDefaultValue and no child object, nothing changes.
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
			// only Height = 30 with Default (800, 600) loads as (800, 30).
			int width = subReader.TryReadAttribute("Width", Default.Width);
			int height = subReader.TryReadAttribute("Height", Default.Height);
			SetValueSafe(new Size(width, height));
		}

		protected override SettingControlOptions CreateDefaultSettingControlOptions()
		{
			return SizeSettingControl.CreateSettingControlOptions();
		}
	}
}
