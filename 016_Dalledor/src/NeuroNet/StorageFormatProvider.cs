/*
 * Maps file extensions and NeuroDataFormat values to the registered storage formats and builds
 * readers and writers for a stream. Each lookup scans Formats in order and uses the first match.
 * Extensions compare exactly and case-sensitively, so ".SNN" finds nothing. Unknown keys give null
 * from the factory methods, string.Empty from GetExtensionForFormat and NeuroDataFormat.None from
 * GetFormatForExtension.
 */
using System.IO;

namespace Dalledor.NeuroNet {
	/// <summary>
	/// Provides storage formats reader/writer.
	/// </summary>
	internal static class StorageFormatProvider {
		#region Data

		/// <summary>
		/// Order matters: the default factories take index 0, so RCN has to stay first to agree
		/// with DefaultFormat.
		/// </summary>
		private static readonly IStorageFormat[] Formats = new IStorageFormat[] {
			new RCNFormat(),
			new SNNFormat()
		};
		public static readonly NeuroDataFormat DefaultFormat = NeuroDataFormat.RCN;

		#endregion // Data
		#region Methods

		#region Reader

		/// <summary>
		/// The extension must match the stored string exactly, leading dot included; SNN's is
		/// ".snn".
		/// </summary>
		public static IStorageFormatReader CreateReader(Stream stream, string extension) {
			for (int i = 0; i < Formats.Length; ++i) {
				if (Formats[i].Extension == extension)
					return Formats[i].CreateReader(stream);
			}
			return null;
		}

		public static IStorageFormatReader CreateReader(Stream stream, NeuroDataFormat format) {
			for (int i = 0; i < Formats.Length; ++i) {
				if (Formats[i].Format == format)
					return Formats[i].CreateReader(stream);
			}
			return null;
		}

		/// <summary>
		/// Takes Formats[0] directly rather than looking up DefaultFormat, so it returns the RCN
		/// reader without a scan.
		/// </summary>
		public static IStorageFormatReader CreateDefaultReader(Stream stream) {
			return Formats[0].CreateReader(stream);
		}

		#endregion // Reader
		#region Writer

		public static IStorageFormatWriter CreateWriter(Stream stream, string extension) {
			for (int i = 0; i < Formats.Length; ++i) {
				if (Formats[i].Extension == extension)
					return Formats[i].CreateWriter(stream);
			}
			return null;
		}

		public static IStorageFormatWriter CreateWriter(Stream stream, NeuroDataFormat format) {
			for (int i = 0; i < Formats.Length; ++i) {
				if (Formats[i].Format == format)
					return Formats[i].CreateWriter(stream);
			}
			return null;
		}

		public static IStorageFormatWriter CreateDefaultWriter(Stream stream) {
			return Formats[0].CreateWriter(stream);
		}

		#endregion // Writer
		#region Helpers

		public static string GetExtensionForFormat(NeuroDataFormat format) {
			for (int i = 0; i < Formats.Length; ++i) {
				if (Formats[i].Format == format)
					return Formats[i].Extension;
			}
			return string.Empty;
		}

		public static NeuroDataFormat GetFormatForExtension(string extension) {
			for (int i = 0; i < Formats.Length; ++i) {
				if (Formats[i].Extension == extension)
					return Formats[i].Format;
			}
			return NeuroDataFormat.None;
		}

		#endregion // Helpers

		#endregion // Methods
	}
}
