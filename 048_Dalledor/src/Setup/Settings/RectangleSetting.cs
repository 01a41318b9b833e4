/*
 * A Rectangle-valued setting whose X, Y, Width and Height are each bounded by the same component
 * of a minimum and a maximum rectangle, with a step kept for the editing control. Constructors set
 * Minimum, Maximum, Step and the safe-mode flag, either from interval metadata or from arguments,
 * and the shorter overloads pass defaults on to the longer ones. SetMinMax swaps in new bounds and
 * pulls the stored value inside them. FixValue clamps an incoming value only in safe mode. Saving
 * and loading write the four components as attributes of a child object named after the setting.
 */
using Dalledor.Setup.Controls;
using Dalledor.Storage;
using System;
using System.Drawing;
using System.Windows.Forms;
using static Dalledor.Verify.Argument;

namespace Dalledor.Setup.Settings
{
	public sealed class RectangleSetting : BaseSetting<Rectangle>, IIntervalSetting<Rectangle>
	{
		/// <summary>
		/// When true, FixValue clamps each out-of-range component to the bounds; when false,
		/// FixValue returns values unchanged.
		/// </summary>
		private readonly bool _safeMode;

		/// <summary>
		/// Bounds, step and safe mode come from the metadata, and everything else goes to the base
		/// constructor.
		/// </summary>
		public RectangleSetting(
			IntervalSettingMetadata<Rectangle> metadata)
			: base(metadata)
		{
			Minimum = metadata.MinimumValue;
			Maximum = metadata.MaximumValue;
			Step = metadata.Step;
			_safeMode = metadata.SafeMode;
		}

		public RectangleSetting(
			ISettingValueStorage<Rectangle> storage,
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			Rectangle min,
			Rectangle max,
			Rectangle step,
			Rectangle def,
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
		/// Casts the untyped storage to the Rectangle-typed interface. Storage that does not
		/// implement that interface makes the cast throw InvalidCastException.
		/// </summary>
		public RectangleSetting(
			ISettingValueStorage storage,
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			Rectangle min,
			Rectangle max,
			Rectangle step,
			Rectangle def,
			bool safeMode)
			: base(
				  (ISettingValueStorage<Rectangle>)storage,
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

		public RectangleSetting(
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			Rectangle min,
			Rectangle max,
			Rectangle step,
			Rectangle def,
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
		/// Supplies a step of one unit for X, Y, Width and Height. The shorter overloads below also
		/// fill in safe mode off, non-advanced and SettingCategory.Default as needed.
		/// </summary>
		public RectangleSetting(
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			Rectangle min,
			Rectangle max,
			Rectangle def,
			bool safeMode)
			: this(
				  name,
				  displayName,
				  category,
				  advanced,
				  formatString,
				  min,
				  max,
				  new Rectangle(1, 1, 1, 1),
				  def,
				  safeMode)
		{
		}

		public RectangleSetting(
			string name,
			string displayName,
			SettingCategory category,
			bool advanced,
			string formatString,
			Rectangle min,
			Rectangle max,
			Rectangle def)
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

		public RectangleSetting(
			string name,
			string displayName,
			SettingCategory category,
			string formatString,
			Rectangle min,
			Rectangle max,
			Rectangle def)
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

		public RectangleSetting(
			string name,
			string displayName,
			string formatString,
			Rectangle min,
			Rectangle max,
			Rectangle def)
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

		public RectangleSetting(
			string name,
			string displayName,
			SettingCategory category,
			string formatString,
			Rectangle min,
			Rectangle max,
			Rectangle def,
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

		public RectangleSetting(
			string name,
			string displayName,
			string formatString,
			Rectangle min,
			Rectangle max,
			Rectangle def,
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
		/// Bounds are applied before the step, so MinMaxChanged, and any base change event from
		/// clamping, fires before StepChanged. Each event fires only if its own part actually
		/// changed.
		/// </summary>
		public void SetMinMaxStep(Rectangle min, Rectangle max, Rectangle step)
		{
			SetMinMax(min, max);
			SetStep(step);
		}

		public void SetMinMax(Rectangle min, Rectangle max)
		{
			// Each component of max must be at least the same component of min. Equal components
			// allow a single value for that component.
			IsTrue(
				max.X >= min.X && max.Y >= min.Y &&
				max.Width >= min.Width && max.Height >= min.Height, nameof(max), "max must be >= min.");

			// If the bounds are identical to the current ones, no event is raised and the stored
			// value is not touched.
			if (!AreEqual(Minimum, min) || !AreEqual(Maximum, max))
			{
				Minimum = min;
				Maximum = max;
				// MinMaxChanged is raised before clamping, so handlers may still read a stored
				// value that lies outside the new bounds.
				RaiseMinMaxChanged();
				// The stored value is clamped directly whatever the safe-mode flag says. Example:
				// value (5, 50, 10, 10) with min (0, 0, 20, 20) and max (40, 40, 100, 100) keeps X
				// at 5, lowers Y to 40, and raises Width and Height to 20.
				var val = _valueStorage.Value;
				var newX = val.X;
				var newY = val.Y;
				var newWidth = val.Width;
				var newHeight = val.Height;
				if (newX < Minimum.X)
				{
					newX = Minimum.X;
				}
				else if (newX > Maximum.X)
				{
					newX = Maximum.X;
				}
				if (newY < Minimum.Y)
				{
					newY = Minimum.Y;
				}
				else if (newY > Maximum.Y)
				{
					newY = Maximum.Y;
				}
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
				// The value is written back only if a component moved, and RaiseChanged receives
				// the value from before the clamp.
				if (newX != val.X || newY != val.Y || newWidth != val.Width || newHeight != val.Height)
				{
					_valueStorage.Value = new Rectangle(newX, newY, newWidth, newHeight);
					RaiseChanged(val);
				}
			}
		}

		public void SetStep(Rectangle step)
		{
			// Setting the same step again raises no event.
			if (!AreEqual(Step, step))
			{
				Step = step;
				RaiseStepChanged();
			}
		}

		public Rectangle Minimum { get; private set; }
		public Rectangle Maximum { get; private set; }
		public Rectangle Step { get; private set; }

		/// <summary>
		/// Boxes the bound so that callers holding only the non-generic interface can read it.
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

		/// <summary>
		/// Every check is inclusive and per component, and safe mode plays no part here. Example:
		/// with min (0, 0, 1, 1) and max (10, 10, 50, 50), (10, 0, 50, 1) passes and (11, 0, 5, 5)
		/// fails on X.
		/// </summary>
		public override bool ValidateValue(Rectangle value)
		{
			if (value.X >= Minimum.X && value.Y >= Minimum.Y &&
				value.X <= Maximum.X && value.Y <= Maximum.Y &&
				value.Width >= Minimum.Width && value.Height >= Minimum.Height &&
				value.Width <= Maximum.Width && value.Height <= Maximum.Height)
			{
				return true;
			}
			return false;
		}

		public override Rectangle FixValue(Rectangle value)
		{
			// Rectangle is a struct, so the changes below affect only the local copy that is
			// returned.
			if (_safeMode)
			{
				if (value.X < Minimum.X)
				{
					value.X = Minimum.X;
				}
				else if (value.X > Maximum.X)
				{
					value.X = Maximum.X;
				}
				if (value.Y < Minimum.Y)
				{
					value.Y = Minimum.Y;
				}
				else if (value.Y > Maximum.Y)
				{
					value.Y = Maximum.Y;
				}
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
			// A value equal to the default is left out unless ForceSaveDefaultValue is set.
			if ((flags & SerializationFlags.ForceSaveDefaultValue) == SerializationFlags.ForceSaveDefaultValue || !AreEqual(_valueStorage.Value, _default))
			{
				var val = _valueStorage.Value;
				var subWriter = writer.BeginChildObject(Name);
				subWriter.WriteAttribute("X", val.X);
				subWriter.WriteAttribute("Y", val.Y);
				subWriter.WriteAttribute("Width", val.Width);
				subWriter.WriteAttribute("Height", val.Height);
				writer.EndChildObject(subWriter);
			}
		}

		protected override void LoadFromConfigCore(IObjectStorageReader reader, DeserializationFlags flags)
		{
			var subReader = reader.TryGetChildStorage(Name);
			// With DoNotForceDefaultValue and no child object, the current value is kept.
			if ((flags & DeserializationFlags.DoNotForceDefaultValue) == DeserializationFlags.DoNotForceDefaultValue && subReader == null)
			{
				return;
			}
			// Without that flag, a missing child object resets the setting to Default.
			if (subReader == null)
			{
				SetValueSafe(Default);
				return;
			}
			// Each missing attribute falls back to the same component of Default. For example, a
			// child holding only X = 3, with Default (0, 0, 100, 50), loads as (3, 0, 100, 50).
			int x = subReader.TryReadAttribute("X", Default.X);
			int y = subReader.TryReadAttribute("Y", Default.Y);
			int width = subReader.TryReadAttribute("Width", Default.Width);
			int height = subReader.TryReadAttribute("Height", Default.Height);
			SetValueSafe(new Rectangle(x, y, width, height));
		}

		protected override SettingControlOptions CreateDefaultSettingControlOptions()
		{
			return RectangleSettingControl.CreateSettingControlOptions();
		}
	}
}
