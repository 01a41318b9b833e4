/*
 * Setting limited to valid values, exposed as T or object, by index, count or copied into a list,
 * with an update event.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.Setup.Settings
{
	public interface IRestrictedSetting<T> : ISetting<T>, IRestrictedSetting
	{
		IEnumerable<T> ValidValues { get; }
		T GetValidValue(int index);
		void FillValues(IList<T> list);
	}

	public interface IRestrictedSetting : ISetting
	{
		event EventHandler ValidValuesUpdated;

		int ValidValuesCount { get; }

		IEnumerable<object> GetValidValues();
	}
}
