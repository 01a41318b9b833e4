using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using Dalledor.Verify;

namespace Native
{
	/// <summary>
	/// Provides a managed interface to <see cref="Winspool"/> native functions to manage printers under Windows NT.
	/// </summary>
	internal sealed class NativePrinter : IDisposable
	{
		#region Static Methods

		/// <summary>
		/// Allows a specified printer to be opened so that the printer handle can be used in calls to the GDI print functions.
		/// </summary>
		/// <param name="printerName">Specifies the name of the printer to open.</param>
		public static NativePrinter Open(string printerName)
		{
			// The handle constructor throws if the printer cannot be opened, so no instance holds
			// an unopened handle.
			var handle = new SafePrinterHandle(printerName);
			return new NativePrinter(handle);
		}

		#endregion

		#region Constructors

		private NativePrinter(SafePrinterHandle handle)
		{
			Handle = handle;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Returns the underlying <see cref="SafePrinterHandle"/>.
		/// </summary>
		public SafePrinterHandle Handle { get; private set; }

		#endregion

		#region Public Methods

		/// <summary>
		/// Writes data-type raw bytes to the printer.
		/// </summary>
		/// <param name="documentName">Name of the document in the print spooler.</param>
		/// <param name="data">Data to send to the printer.</param>
		public int PrintRaw(string documentName, byte[] data)
		{
			Argument.IsNotNull(data, "data");

			// Level 1 with data type "RAW" sends the bytes without spooler processing.
			var di = new DOC_INFO_1 { pDocName = documentName, pDataType = "RAW" };
			var jobId = Winspool.StartDocPrinter(Handle, 1, ref di);

			if (jobId == 0)
				throw new Win32Exception();

			try
			{
				// Pinned so the address stays valid while native code reads from it.
				var handle = GCHandle.Alloc(data, GCHandleType.Pinned);
				int remainingBytes = 0;

				try
				{
					do
					{
						// remainingBytes counts the bytes already written and is the offset of the
						// next chunk; bytesOffset is the count left. For 1000 bytes with 600
						// written first, the next call sends 400 from offset 600.
						var pUnmanagedBytes = Marshal.UnsafeAddrOfPinnedArrayElement(data, remainingBytes);
						var bytesOffset = data.Length - remainingBytes;
						int bytesWritten;

						if (!Winspool.WritePrinter(Handle, pUnmanagedBytes, bytesOffset, out bytesWritten))
							throw new Win32Exception();

						remainingBytes += bytesWritten;
					}
					while (remainingBytes < data.Length);
				}
				catch
				{
					// If not all of the data was successfully written to the print
					// spooler, cancel the job, as it means something disastrous went wrong.
					Winspool.SetJob(Handle, jobId, 0, IntPtr.Zero, JOB_CONTROL.DELETE);

					throw;
				}
				finally
				{
					handle.Free();
				}
			}
			finally
			{
				// Runs on every path, a cancelled job included.
				Winspool.EndDocPrinter(Handle);
			}

			return jobId;
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			Handle.Dispose();
		}

		#endregion
	}
}
