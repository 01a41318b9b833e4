/*
 * Sends raw bytes to a named printer through the Windows spooler. Open gets a printer handle,
 * PrintRaw wraps the data in one spool job and returns its id, and Dispose closes the handle.
 */
using System;
using System.Runtime.InteropServices;
using Dalledor.Verify;

namespace Native
{
	sealed class NativePrinter : IDisposable
	{
		public static NativePrinter Open(string printerName)
		{
			SafePrinterHandle handle = new SafePrinterHandle(printerName);
			return new NativePrinter(handle);
		}

		private NativePrinter(SafePrinterHandle handle)
		{
			Handle = handle;
		}

		public int PrintRaw(string documentName, byte[] data)
		{
			Argument.IsNotNull(data, "data");
			DOC_INFO_1 doc = new DOC_INFO_1 {
				pDocName = documentName,
				pDataType = "RAW"
			};

			int jobId = Winspool.StartDocPrinter(Handle, 1, ref doc);
			if (jobId == 0)
				throw new System.ComponentModel.Win32Exception();

			try
			{
				GCHandle dataPointer = GCHandle.Alloc(data, GCHandleType.Pinned);
				int offset = 0;
				try
				{
					// WritePrinter may accept fewer bytes than offered, so the loop advances by
					// the written count until all data is sent.
					do
					{
						IntPtr p = Marshal.UnsafeAddrOfPinnedArrayElement(data, offset);
						int count = data.Length - offset;
						int written;
						if (!Winspool.WritePrinter(Handle, p, count, out written))
						{
							throw new System.ComponentModel.Win32Exception();
						}
						offset += written;
					}
					while (offset < data.Length);
				}
				catch
				{
					// Any write failure deletes the partly written job before rethrowing;
					// EndDocPrinter still runs in the outer finally.
					Winspool.SetJob(Handle, jobId, 0, IntPtr.Zero, JOB_CONTROL.DELETE);
					throw;
				}
				finally
				{
					dataPointer.Free();
				}
			}
			finally
			{
				Winspool.EndDocPrinter(Handle);
			}

			return jobId;
		}

		public SafePrinterHandle Handle { get; }

		public void Dispose()
		{
			Handle.Dispose();
		}
	}
}
