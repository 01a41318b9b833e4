using System.Runtime.InteropServices;
using System.Text;

namespace Native
{
	/// <summary>
	/// The kernel32 call <see cref="Dalledor.Diagnostics.Utility.PathHelper"/> uses to find the
	/// executable when there is no managed entry assembly.
	/// </summary>
	static partial class Kernel32
	{
		/// <summary>
		/// Writes the full path of <paramref name="hModule"/> (the executable for a null handle)
		/// to <paramref name="lpFilename"/>; returns the number of characters written.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int GetModuleFileName(HandleRef hModule, StringBuilder lpFilename, int nSize);
	}
}
