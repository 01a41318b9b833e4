using FFmpeg;

namespace Dalledor.FFmpeg;

// The release of the native objects that the wrappers own, each with the FFmpeg function that
// frees it; a borrowed pointer is left to its owner.

public unsafe partial class AudioConverter {
	protected override void Dispose(bool disposing) {
		var context = _context;
		_context = null;
		if (context != null)
			lib.swresample.swr_free(&context);
	}
}

public unsafe partial class BitStreamFilterContext {
	protected override void Dispose(bool disposing) {
		var context = _context;
		_context = null;
		if (_ownsPointer && context != null)
			lib.avcodec.av_bsf_free(&context);
	}
}

public partial class Chapter {
	protected override unsafe void Dispose(bool disposing) {
		if (disposing)
			Metadata.Dispose();

		// An owned chapter is a zeroed block of FFmpeg's allocator (Allocator.AllocateChapter).
		if (_ownsPointer && _chapter != null)
			lib.avutil.av_free(_chapter);
	}
}

public partial class FilterContext {
	protected override unsafe void Dispose(bool disposing) {
		var context = _context;
		_context = null;
		if (_ownsPointer && context != null)
			lib.avfilter.avfilter_free(context);
	}
}

public unsafe partial class HardwareDeviceContext {
	protected override void Dispose(bool disposing) {
		var bufferRef = _bufferRef;
		_bufferRef = null;
		if (_ownsPointer && bufferRef != null)
			lib.avutil.av_buffer_unref(&bufferRef);
	}
}

public unsafe partial class HardwareFramesContext {
	protected override void Dispose(bool disposing) {
		var bufferRef = _bufferRef;
		_bufferRef = null;
		if (bufferRef != null)
			lib.avutil.av_buffer_unref(&bufferRef);
	}
}

public partial class Subtitle {
	protected override unsafe void Dispose(bool disposing) {
		var subtitle = _subtitle;
		_subtitle = null;

		// An owned subtitle is a zeroed block of FFmpeg's allocator (Allocator.AllocateSubtitle);
		// its rectangles are freed first.
		if (_ownsPointer && subtitle != null) {
			lib.avcodec.avsubtitle_free(subtitle);
			lib.avutil.av_free(subtitle);
		}
	}
}

public partial class Subtitle {
	/// <summary>
	/// Frees the decoded rectangles and clears the fields (avsubtitle_free), so the subtitle can be
	/// decoded into again.
	/// </summary>
	public unsafe void Unreference() {
		lib.avcodec.avsubtitle_free(GetPointerSafe());
		_rects = Preallocated<SubtitleRect>.EmptyArray;
	}
}
