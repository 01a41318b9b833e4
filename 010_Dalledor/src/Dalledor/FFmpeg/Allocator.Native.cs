using System;
using FFmpeg;

namespace Dalledor.FFmpeg;

// The allocations of the native objects the wrappers own, each from the FFmpeg function that
// creates it with its defaults; a null result means FFmpeg is out of memory.
internal static unsafe partial class Allocator {
	private static T* Check<T>(T* pointer) where T : unmanaged {
		if (pointer == null)
			throw new OutOfMemoryException();

		return pointer;
	}

	/// <summary>
	/// A zeroed block of FFmpeg's allocator, for native structs that have no allocation function of their own.
	/// </summary>
	private static T* AllocDefault<T>() where T : unmanaged
		=> Check((T*) lib.avutil.av_mallocz((nuint) sizeof(T)));

	public static AVFrame* AllocateFrame()
		=> Check(lib.avutil.av_frame_alloc());

	public static AVPacket* AllocatePacket()
		=> Check(lib.avcodec.av_packet_alloc());

	public static AVCodecParameters* AllocateCodecParameters()
		=> Check(lib.avcodec.avcodec_parameters_alloc());

	public static AVCodecContext* AllocateCodecContext(AVCodec* codec)
		=> Check(lib.avcodec.avcodec_alloc_context3(codec));

	public static SwsContext* AllocateSwsContext()
		=> Check(lib.swscale.sws_alloc_context());
}
