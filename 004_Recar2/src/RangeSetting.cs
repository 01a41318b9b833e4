/*
 * An interval setting with fixed minimum and maximum whose value is kept in a field or reached
 * through optional getter and setter delegates. It accepts any value and offers no editing
 * control.
 */
using System;
using Dalledor;
using Dalledor.Setup;
using Dalledor.Setup.Settings;
using Dalledor.Verify;

namespace Recar2
{
	public sealed class RangeSetting<T> : BaseSetting<T>, IIntervalSetting<T> where T : struct, IEquatable<T>
	{
		#region Поля

		private T _value;

		private readonly Func<T> _f1;

		private readonly Action<T> _a1;

		#endregion


		#region События

		public event EventHandler MinMaxChanged;

		public event EventHandler StepChanged;

		#endregion


		#region Свойства

		public T Minimum
		{
			get;
			private set;
		}

		public T Maximum
		{
			get;
			private set;
		}

		public T Value
		{
			get
			{
				// Reads and writes choose their source separately: a supplied getter serves reads,
				// a supplied setter serves writes, and the _value field serves whichever direction
				// has no delegate.
				if (_f1 != null)
				{
					return _f1();
				}
				return _value;
			}
			set
			{
				// Writes throw when the setting is read-only, before either store is touched.
				State.IsFalse(ReadOnly, "Setting is read-only.");

				if (_a1 != null)
				{
					_a1(value);
				}
				else
				{
					_value = value;
				}
			}
		}

		public T Step
		{
			get;
			private set;
		}

		#endregion


		/// <summary>
		/// The name is also used as the display name, with no category and not marked advanced.
		/// </summary>
		internal RangeSetting(string name, T minimum, T maximum, T @default, Func<T> f, Action<T> a) :
			base(name, name, null, false, @default)
		{
			Minimum = minimum;
			Maximum = maximum;
			_f1 = f;
			_a1 = a;
		}

		public override bool ValidateValue(T value)
		{
			return true;
		}

		#region IIntervalSetting Members

		public object GetMinimum()
		{
			return Minimum;
		}

		public object GetMaximum()
		{
			return Maximum;
		}

		public object GetStep()
		{
			// Returns a default T, such as 0 for int, not the Step property.
			return new T();
		}

		#endregion

		protected override SettingControlOptions CreateDefaultSettingControlOptions()
		{
			return new SettingControlOptions(new StubProvider());
		}

		private sealed class StubProvider : ISettingControlProvider
		{
			public Dalledor.Setup.Controls.BaseSettingControl CreateSettingControl(INamedParameter parameter, SettingControlOptions options)
			{
				// The provider always returns null, so no control is created for this setting.
				return null;
			}
		}

		public override string ToString()
		{
			return Value.ToString();
		}
	}
}
