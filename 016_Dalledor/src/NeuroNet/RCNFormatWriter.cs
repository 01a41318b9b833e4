using System;
using System.IO;

namespace Dalledor.NeuroNet {
	/// <summary>
	/// RCN data format implementation writer.
	/// </summary>
	internal class RCNFormatWriter : IStorageFormatWriter {
		// data
		private readonly BinaryWriter _stream;  // actual binary stream
		// methods
		public RCNFormatWriter(Stream stream) {
			if (stream == null) {
				throw new ArgumentNullException("stream");
			}
			// The writer wraps the caller's stream; writes go straight to the caller's stream.
			_stream = new BinaryWriter(stream);
		}
	}
}
