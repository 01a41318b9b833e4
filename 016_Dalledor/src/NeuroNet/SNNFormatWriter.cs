using System;
using System.IO;
using System.Globalization;

namespace Dalledor.NeuroNet {
	/// <summary>
	/// SNN data format implementation writer.
	/// </summary>
	internal class SNNFormatWriter : IStorageFormatWriter {
		// data
		private static readonly NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;
		private readonly StreamWriter _stream;  // actual text stream

		// methods
		public SNNFormatWriter(Stream stream) {
			if (stream == null) {
				throw new ArgumentNullException("stream");
			}
			// The StreamWriter buffers text, so data reaches the stream only after a flush.
			_stream = new StreamWriter(stream);
		}
	}
}
