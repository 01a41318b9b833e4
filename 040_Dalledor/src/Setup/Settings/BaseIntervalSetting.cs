/*
 * Implements a setting whose value lies between a Minimum and a Maximum with a Step, on top of
 * BaseSetting<T>. The bounds and step come from metadata or constructor arguments and can be
 * changed later through SetMinMax and SetStep, which raise MinMaxChanged or StepChanged only on a
 * real change. Writes through the Value setter pass FixValue and then ValidateValue, so
 * out-of-range input is clamped in safe mode and rejected otherwise. Values loaded from config go
 * through SetValueSafe and are always clamped.
 */
using System;

namespace Dalledor.Setup.Settings
{
	/// <summary>
	/// The base class for a setting holding a value on an interval.
	/// </summary>
	public abstract class BaseIntervalSetting<T> : BaseSetting<T>, IIntervalSetting<T> where T : struct, IEquatable<T>, IComparable<T> {

		/// <summary>
		/// Composite format string that FormatValue applies, with the value as argument {0}.
		/// </summary>
		[CLSCompliant(false)]
		protected readonly string _formatString;
		/// <summary>
		/// When true, FixValue clamps out-of-range values instead of leaving them for ValidateValue
		/// to reject.
		/// </summary>
		[CLSCompliant(false)]
		protected readonly bool _safeMode;

		protected BaseIntervalSetting(IntervalSettingMetadata<T> metadata) : base(metadata) {
			Minimum = metadata.MinimumValue;
			Maximum = metadata.MaximumValue;
			Step = metadata.Step;
			_formatString = metadata.FormatString;
			_safeMode = metadata.SafeMode;
		}

		protected BaseIntervalSetting(ISettingValueStorage<T> storage, string name, string displayName,
			SettingCategory category, bool advanced, string formatString, T min, T max, T step, T def, bool safeMode) :
			base(storage, name, displayName, category, advanced, def) {

			// Throws when max is below min; equal bounds are allowed and give a single-value
			// range.
			Verify.Argument.IsInRange((max.CompareTo(min) >= 0), "max", "max must be >= min.");

			Minimum = min;
			Maximum = max;
			Step = step;
			_formatString = formatString;
			_safeMode = safeMode;
		}

		protected BaseIntervalSetting(string name, string displayName, SettingCategory category, bool advanced,
			string formatString, T min, T max, T step, T def, bool safeMode) :
			base(name, displayName, category, advanced, def) {

			Verify.Argument.IsInRange((max.CompareTo(min) >= 0), "max", "max must be >= min.");

			Minimum = min;
			Maximum = max;
			Step = step;
			_formatString = formatString;
			_safeMode = safeMode;
		}

		/// <summary>
		/// Clamps to the current bounds before storing, e.g. with range 0..10 a loaded 15 is stored
		/// as 10; no ReadOnly or ValidateValue check is made here.
		/// </summary>
		protected override void SetValueSafe(T value) {

			if (Maximum.CompareTo(value) < 0) {
				value = Maximum;
			} else if (Minimum.CompareTo(value) > 0) {
				value = Minimum;
			}

			T oldValue = _valueStorage.Value;
			_valueStorage.Value = value;
			RaiseChanged(oldValue);
		}

		/// <inheritdoc />
		public override T FixValue(T value) {

			// Example with range 0..10: in safe mode 15 becomes 10 and -3 becomes 0; without safe
			// mode 15 is returned unchanged and the Value setter then throws because ValidateValue
			// fails.
			if (_safeMode) {
				if (Maximum.CompareTo(value) < 0) {
					return Maximum;
				}

				if (Minimum.CompareTo(value) > 0) {
					return Minimum;
				}
			}

			return value;
		}

		/// <inheritdoc />
		public override bool ValidateValue(T value) {

			if (Maximum.CompareTo(value) < 0) {
				return false;
			}

			if (Minimum.CompareTo(value) > 0) {
				return false;
			}

			return true;
		}

		public event EventHandler MinMaxChanged;

		protected void RaiseMinMaxChanged() {

			var handler = MinMaxChanged;
			if (handler != null) { handler(this, EventArgs.Empty); }
		}

		public event EventHandler StepChanged;

		protected void RaiseStepChanged() {

			var handler = StepChanged;
			if (handler != null) { handler(this, EventArgs.Empty); }
		}

		/// <inheritdoc />
		public void SetMinMaxStep(T min, T max, T step) {

			SetMinMax(min, max);
			SetStep(step);
		}

		/// <inheritdoc />
		public void SetMinMax(T min, T max) {

			Verify.Argument.IsInRange((max.CompareTo(min) >= 0), "max", "max must be >= min.");

			if (!AreEqual(Minimum, min) || !AreEqual(Maximum, max)) {

				Minimum = min;
				Maximum = max;

				// Listeners get MinMaxChanged before the current value is pulled into the new
				// range, so for that moment they may see a value outside it.
				RaiseMinMaxChanged();

				// Clamps the stored value directly, bypassing ReadOnly; e.g. a value of 15 with a
				// new range 0..10 becomes 10 and Changed reports 15 as the old value.
				T currentValue = _valueStorage.Value;

				if (currentValue.CompareTo(Minimum) < 0) {
					_valueStorage.Value = Minimum;
					RaiseChanged(currentValue);
				} else if (currentValue.CompareTo(Maximum) > 0) {
					_valueStorage.Value = Maximum;
					RaiseChanged(currentValue);
				}
			}
		}

		/// <inheritdoc />
		public void SetStep(T step) {

			if (!AreEqual(Step, step)) {
				Step = step;
				RaiseStepChanged();
			}
		}

		/// <inheritdoc />
		public override string FormatValue(T value) {
			return string.Format(_formatString, value);
		}

		/// <summary>
		/// These non-generic accessors return the bounds and the step boxed as object.
		/// </summary>
		object IIntervalSetting.GetMinimum() {
			return Minimum;
		}

		object IIntervalSetting.GetMaximum() {
			return Maximum;
		}

		object IIntervalSetting.GetStep() {
			return Step;
		}

		/// <inheritdoc />
		public T Minimum { get; private set; }

		/// <inheritdoc />
		public T Maximum { get; private set; }

		/// <inheritdoc />
		public T Step { get; private set; }
	}
}
