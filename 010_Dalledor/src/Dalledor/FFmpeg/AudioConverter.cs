/*
 * Wraps a native SwrContext from libswresample. ObjectOptions and ChildObjects receive this object
 * as an IPointerProvider, so they read the current context pointer on each use.
 */
using FFmpeg;
using Dalledor.FFmpeg.Common;

namespace Dalledor.FFmpeg;

public unsafe partial class AudioConverter : DisposableBase, IPointerProvider, IOptionsContainer {
	private SwrContext* _context;
	private AudioFormat _inputFormat;
	private AudioFormat _outputFormat;

	public AudioConverter() {
		Options = new ObjectOptions(this);
		Children = new ChildObjects(this);
	}

	public AudioFormat InputFormat
		=> _inputFormat;
	public AudioFormat OutputFormat
		=> _outputFormat;

	void* IPointerProvider.Pointer => _context;

	public Class Class
		=> GetClass();
	public ObjectOptions Options { get; }
	public ChildObjects Children { get; }
}
