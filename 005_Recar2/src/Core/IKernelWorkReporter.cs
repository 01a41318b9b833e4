using System;

namespace Recar2.Core
{
	/// <summary>
	/// Reports on the kernel's work while it runs. The kernel takes it in Initialize and disposes
	/// it when the kernel is disposed.
	/// </summary>
	public interface IKernelWorkReporter : IDisposable
	{
	}
}
