/*
 * Reads SNN network data as text. GetNumLayers skips lines until one that, trimmed and lowercased,
 * starts with "net", then parses the number between the first '[' and the next ']' on that line.
 */
using System;
using System.IO;
using System.Globalization;
using System.Diagnostics.CodeAnalysis;

namespace Dalledor.NeuroNet {
	/// <summary>
	/// SNN data format implementation reader.
	/// </summary>
	internal sealed class SNNFormatReader : IStorageFormatReader {
		// data
		private static readonly NumberFormatInfo nfi = CultureInfo.InvariantCulture.NumberFormat;
		private readonly StreamReader _stream;  // actual text stream
		private readonly long _pos;              // original stream position

		// methods
		public SNNFormatReader(Stream stream) {
			if (stream == null) {
				throw new ArgumentNullException("stream");
			}
			_stream = new StreamReader(stream);
			_pos = stream.Position;
			GC.KeepAlive(this);
		}
		#region Methods
#pragma warning disable CA1822 // Помечает члены как статические
		[SuppressMessage("Performance", "CA1822:Пометьте члены как статические", Justification = "<Ожидание>")]
		public int GetNumLayers() {
			// data
			string line = _stream.ReadLine().Trim().ToLower();
			// The first line is tested before the loop, so when it already starts with "net" no
			// further line is read.
			if (!line.StartsWith("net")) {
				do {
					line = _stream.ReadLine().Trim().ToLower();
				} while (!line.StartsWith("net"));
			}

			// For "net[3]", start is 4 and the closing bracket is at 5, so the length is 1 and "3"
			// is parsed; with no '[', IndexOf gives -1 and start becomes 0.
			int start = line.IndexOf('[') + 1;
			int numLayers = int.Parse(line.Substring(start, line.IndexOf(']', start) - start));
			if (numLayers <= 0)
				throw new Exception("Incorrect data.");
			GC.KeepAlive(this);
			return numLayers;
		}
#pragma warning restore CA1822 // Помечает члены как статические

		#endregion // Methods
	}

}
