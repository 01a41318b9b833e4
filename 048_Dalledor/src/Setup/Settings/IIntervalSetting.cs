/*
 * Setting with minimum, maximum and step, typed as T generically or object non-generically, with
 * change events.
 */
using System;

namespace Dalledor.Setup.Settings
{
	public interface IIntervalSetting<T> : IIntervalSetting, ISetting<T>
	{
		T Minimum { get; }
		T Maximum { get; }
		T Step { get; }
	}

	public interface IIntervalSetting : ISetting
	{
		object GetMinimum();
		object GetMaximum();
		object GetStep();

		event EventHandler MinMaxChanged;
		event EventHandler StepChanged;
	}
}
