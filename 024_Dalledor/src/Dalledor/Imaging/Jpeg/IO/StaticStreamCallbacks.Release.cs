using System;

namespace Dalledor.Imaging.Jpeg.IO;

/// <summary>
/// Releases the handles a stream manager holds: the stream's, and the pinned buffer's. Each slot is
/// zeroed, so a second release (term_source and then Free) does nothing.
/// </summary>
internal static partial class StaticStreamReadCallbacks
{
	private static unsafe void ReleaseStreamHandle(jpeg_source_mgr_stream* mgr) =>
		InstanceHelper.FreePointer(&mgr->stream_handle);

	private static unsafe void FreeBuffer(jpeg_source_mgr_stream* mgr)
	{
		InstanceHelper.FreePointer(&mgr->buffer_handle);
		mgr->buffer = null;
	}
}

internal static partial class StaticStreamWriteCallbacks
{
	private static unsafe void ReleaseStreamHandle(jpeg_destination_mgr_stream* mgr) =>
		InstanceHelper.FreePointer(&mgr->stream_handle);

	private static unsafe void FreeBuffer(jpeg_destination_mgr_stream* mgr)
	{
		InstanceHelper.FreePointer(&mgr->buffer_handle);
		mgr->buffer = null;
	}
}
