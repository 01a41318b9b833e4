using System.Diagnostics;
using System.Linq;
using Dalledor.Diagnostics.Logs;

namespace Dalledor.AppUtility
{
	/// <summary>
	/// Current Application process info.
	/// </summary>
	public static class AppProcess
	{
		private static readonly ILog Log = LogManager.GetCurrentClassLog();

		/// <summary>
		/// Close previous application copy.
		/// </summary>
		public static void CheckPreviousAppAndClose()
		{
			int processId = Process.GetCurrentProcess().Id;
			// Copies are matched by process name only; the current process is skipped by id.
			foreach (Process proc in Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Where(process => process.Id != processId))
			{
				Log.WarnFormat("Обнаружена предыдущая копия программы [{0}].", proc);
				// Tries a graceful close first. If no close message was sent, the process is
				// killed and awaited for up to 1 s.
				if (!proc.CloseMainWindow())
				{
					proc.Kill();
					proc.WaitForExit(1000);
				}
				Log.InfoFormat("Выгружена предыдущая копия программы.");
			}
		}

		/// <summary>
		/// Проверить наличие копии приложения в памяти.
		/// </summary>
		public static bool CheckPreviousApp()
		{
			// The count includes the current process, so more than one means another copy exists.
			return Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length > 1;
		}
	}
}
