/*
 * Backs a setting with a caller-supplied getter and setter, so the value lives wherever those
 * delegates read and write it.
 */
using System;

namespace Dalledor.Setup.Settings
{
    public sealed class VirtualSettingStorage<T> : ISettingValueStorage<T>
	{
		private readonly Func<T> _get;
		private readonly Action<T> _set;

		public VirtualSettingStorage(Func<T> getFunc, Action<T> setFunc)
		{
			Verify.Argument.IsNotNull(getFunc, "getFunc");
			Verify.Argument.IsNotNull(setFunc, "setFunc");

			_get = getFunc;
			_set = setFunc;
		}

		public T Value
		{
            get => _get();
            set => _set(value);
		}

        public object GetValue() => _get();

        /// <summary>
        /// Casts the object to T, so a value of another type throws InvalidCastException before the
        /// setter runs.
        /// </summary>
        public void SetValue(object value) => _set((T)value);
    }
}
