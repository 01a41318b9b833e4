/*
 * Describes the text .snn format for StorageFormatProvider, pairing that extension and
 * NeuroDataFormat.SNN with factories that wrap a stream in an SNN reader or writer.
 */
using System.IO;

namespace Dalledor.NeuroNet {
	/// <summary>
	/// SNN data format implementation.
	/// </summary>
	internal class SNNFormat : IStorageFormat {
		public virtual string Extension {
			get { return ".snn"; }
		}

		public virtual NeuroDataFormat Format {
			get { return NeuroDataFormat.SNN; }
		}

		public virtual IStorageFormatReader CreateReader(Stream stream) {
			return new SNNFormatReader(stream);
		}

		public virtual IStorageFormatWriter CreateWriter(Stream stream) {
			return new SNNFormatWriter(stream);
		}
	}
}
