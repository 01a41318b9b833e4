/*
 * Reads RCN network data from a binary stream. The layer count is stored as a double, truncated to
 * an int, and a count of zero or less is rejected.
 */
using System;
using System.IO;
using System.Diagnostics.CodeAnalysis;

namespace Dalledor.NeuroNet {
	/// <summary>
	/// RCN data format implementation reader.
	/// </summary>
	internal sealed class RCNFormatReader : IStorageFormatReader {
		// data
		private readonly BinaryReader _stream;  // actual binary stream
		// methods
		public RCNFormatReader(Stream stream) {
			if (stream == null) {
				throw new ArgumentNullException("stream");
			}
			_stream = new BinaryReader(stream);
		}
		#region Properties
		#endregion // Properties
		#region Methods
#pragma warning disable CA1822 // Помечает члены как статические
		[SuppressMessage("Performance", "CA1822:Пометьте члены как статические", Justification = "<Ожидание>")]
		public int GetNumLayers() {
			// ReadDouble consumes eight bytes, and the cast truncates, so a stored 3.9 becomes 3;
			// a stream that ends early throws EndOfStreamException.
			int numLayers = (int)_stream.ReadDouble();
			if (numLayers <= 0)
				throw new Exception("Incorrect stream format or data.");
			GC.KeepAlive(this);
			return numLayers;
		}

		#endregion // Methods
	}
#pragma warning restore CA1822 // Помечает члены как статические
}
