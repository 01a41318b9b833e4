/*
 * Creates zip-backed formatters for tech-support reports: each named entry the caller asks for
 * becomes an Optimal-compressed entry in a ZipArchive written to a caller-supplied stream.
 * CreateFormatter rejects null or non-writable streams and then wraps the stream. CreateEntry
 * returns the entry's write stream. Disposing the formatter finishes the archive but leaves the
 * caller's stream open.
 */
using System;
using System.IO;
using System.IO.Compression;

namespace Dalledor.AppServices
{
	public class ZipArchiveFormatterProvider : ITechSupportReportFormatterProvider
	{
		public ITechSupportReportFormatter CreateFormatter(Stream stream)
		{
			Verify.Argument.IsNotNull(stream, nameof(stream));
			Verify.Argument.IsTrue(stream.CanWrite, nameof(stream), "Stream is not writable.");

			return new ZipArchiveFormatter(stream);
		}

		protected class ZipArchiveFormatter : ITechSupportReportFormatter
		{
			public ZipArchiveFormatter(Stream stream)
			{
				Verify.Argument.IsNotNull(stream, nameof(stream));

				// The third argument, leaveOpen true, means disposing the archive writes the zip
				// directory but does not close the caller's stream, which stays the caller's to
				// close.
				ZipArchive = new ZipArchive(stream, ZipArchiveMode.Create, true);
			}

			~ZipArchiveFormatter()
			{
				this.Dispose(false);
			}

			[NotNull]
			protected ZipArchive ZipArchive { get; }

			public virtual Stream CreateEntry(string entryName)
			{
				Verify.Argument.IsNotNull(entryName, nameof(entryName));
				Verify.State.IsNotDisposed(this, this.IsDisposed);

				// In Create mode a ZipArchive allows only one open entry at a time, so the
				// returned stream must be closed before the next CreateEntry call.
				ZipArchiveEntry entry = this.ZipArchive.CreateEntry(entryName, CompressionLevel.Optimal);
				return entry.Open();
			}

			public bool IsDisposed { get; private set; }

			protected virtual void Dispose(bool disposing)
			{
				if (disposing)
				{
					this.ZipArchive.Dispose();
				}
			}

			public void Dispose()
			{
				if (!this.IsDisposed)
				{
					// The finalizer is suppressed before Dispose(true) runs, and IsDisposed is set
					// afterwards, so a second Dispose call does nothing.
					GC.SuppressFinalize(this);
					this.Dispose(true);
					this.IsDisposed = true;
				}
			}
		}
	}
}
