/*
 * Disposable link between a source and a target setting with a BindingDirection.
 */
using System;

namespace Dalledor.Setup.Settings
{
	public interface ISettingBinding : IDisposable
	{
		ISetting Source { get; }
		ISetting Target { get; }
		BindingDirection Direction { get; }
	}
}
