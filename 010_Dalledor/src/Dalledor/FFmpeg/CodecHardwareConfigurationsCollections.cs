/*
 * Enumerates the hardware configurations a native codec supports and wraps each entry as
 * CodecHardwareConfiguration. The enumerator walks the entries by integer index from zero.
 */
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using FFmpeg;

namespace Dalledor.FFmpeg;

[EditorBrowsable(EditorBrowsableState.Never)]
public sealed unsafe partial class CodecHardwareConfigurationsCollection : IEnumerable<CodecHardwareConfiguration> {
	private readonly AVCodec* _codec;
	private int? _count;

	private CodecHardwareConfigurationsCollection() { }
	internal CodecHardwareConfigurationsCollection(AVCodec* codec) {
		_codec = codec;
	}

	public Enumerator GetEnumerator()
		=> new(_codec);
	IEnumerator<CodecHardwareConfiguration> IEnumerable<CodecHardwareConfiguration>.GetEnumerator()
		=> GetEnumerator();
	IEnumerator IEnumerable.GetEnumerator()
		=> GetEnumerator();

	/// <summary>
	/// Empty is a shared instance built by the private constructor, so its codec pointer is null.
	/// </summary>
	internal static CodecHardwareConfigurationsCollection Empty { get; } = new();

	public partial struct Enumerator : IEnumerator<CodecHardwareConfiguration> {
		private readonly AVCodec* _codec;
		private int _index;

		internal Enumerator(AVCodec* codec) {
			_codec = codec;
			_index = 0;
			// Current is null until the first move.
			Current = null;
		}

		public CodecHardwareConfiguration? Current { get; private set; }
		object IEnumerator.Current => Current!;

		/// <summary>
		/// Reset only rewinds the index; Current keeps its last value until the next move.
		/// </summary>
		public void Reset()
			=> _index = 0;

		public void Dispose() { }
	}
}
