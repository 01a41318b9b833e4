using System;
using System.Windows.Forms;

namespace Dalledor.Framework
{
	public static class DisposableExtensions
	{
		/// <summary>
		/// Disposes the object when the application's message loop next goes idle, so that an
		/// object still in use by the event being handled is not disposed under it.
		/// </summary>
		public static void DisposeOnApplicationIdle(IDisposable disposable)
		{
			Verify.Argument.IsNotNull(disposable, nameof(disposable));

			EventHandler onIdle = null;
			onIdle = (s, e) =>
			{
				Application.Idle -= onIdle;
				disposable.Dispose();
			};
			Application.Idle += onIdle;
		}
	}
}
