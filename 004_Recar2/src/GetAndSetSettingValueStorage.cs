/*
 * Adapts a getter and setter delegate pair into ISettingValueStorage<TValue>. The typed Value,
 * GetValue/SetValue and the interface's untyped Value all route to these same two delegates.
 */
using System;
using Dalledor;
using Dalledor.Setup.Settings;

namespace Recar2
{
	internal sealed class GetAndSetSettingValueStorage<TValue> : ISettingValueStorage<TValue>
	{
		private readonly Func<TValue> _getter;
		private readonly Action<TValue> _setter;

		public GetAndSetSettingValueStorage(Func<TValue> getter, Action<TValue> setter)
		{
			_getter = getter;
			_setter = setter;
		}

		public object GetValue()
		{
			return _getter();
		}

		public void SetValue(object value)
		{
			// Untyped writes are cast to TValue, so an object of another type throws
			// InvalidCastException before the setter runs.
			_setter((TValue)value);
		}

		public TValue Value
		{
			get
			{
				return (TValue)GetValue();
			}
			set
			{
				SetValue(value);
			}
		}

		object ISettingValueStorage.Value
		{
			get
			{
				return Value;
			}
			set
			{
				Value = (TValue)value;
			}
		}
	}
}
