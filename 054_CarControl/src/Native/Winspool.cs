/*
 * P/Invoke declarations for the Windows print spooler in winspool.drv, plus the JOB_CONTROL
 * commands that SetJob accepts. A raw job runs in this order: OpenPrinter, StartDocPrinter with a
 * level 1 DOC_INFO_1, WritePrinter for the bytes, EndDocPrinter, then ClosePrinter. SetJob pauses,
 * resumes or cancels a job by the id that StartDocPrinter returned.
 */
using System;
using System.Runtime.InteropServices;

namespace Native
{
	/// <summary>
	/// The Command of SetJob.
	/// </summary>
	enum JOB_CONTROL : int
	{
		PAUSE = 1,
		RESUME = 2,
		CANCEL = 3,
		RESTART = 4,
		DELETE = 5,
		SENT_TO_PRINTER = 6,
		LAST_PAGE_EJECTED = 7,
		RETAIN = 8,
		RELEASE = 9,
	}

	/// <summary>
	/// The spooler calls <see cref="SafePrinterHandle"/> and <see cref="NativePrinter"/> use to send
	/// a raw document to a printer.
	/// </summary>
	static class Winspool
	{
		const string Dll = "winspool.drv";

		/// <summary>
		/// The W entry point is named explicitly and CharSet.Unicode passes the printer name as
		/// UTF-16; the handle comes back as a raw IntPtr, while the calls that follow take a
		/// SafePrinterHandle.
		/// </summary>
		[DllImport(Dll, EntryPoint = "OpenPrinterW", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool OpenPrinter(string pPrinterName, out IntPtr phPrinter, IntPtr pDefault);

		[DllImport(Dll, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool ClosePrinter(IntPtr hPrinter);

		/// <summary>
		/// Returns the job id, or 0 on failure; because of SetLastError, the reason can then be
		/// read with Marshal.GetLastWin32Error.
		/// </summary>
		[DllImport(Dll, EntryPoint = "StartDocPrinterW", CharSet = CharSet.Unicode, SetLastError = true)]
		public static extern int StartDocPrinter(SafePrinterHandle hPrinter, int level, ref DOC_INFO_1 pDocInfo);

		/// <summary>
		/// pcWritten reports how many bytes the spooler took, which can be fewer than cbBuf.
		/// </summary>
		[DllImport(Dll, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool WritePrinter(SafePrinterHandle hPrinter, IntPtr pBuf, int cbBuf, out int pcWritten);

		[DllImport(Dll, EntryPoint = "SetJobW", CharSet = CharSet.Unicode, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool SetJob(SafePrinterHandle hPrinter, int jobId, int level, IntPtr pJob, JOB_CONTROL command);

		[DllImport(Dll, SetLastError = true)]
		[return: MarshalAs(UnmanagedType.Bool)]
		public static extern bool EndDocPrinter(SafePrinterHandle hPrinter);
	}
}
