/*
 * Bridges libjpeg compression output to a managed IBufferWriter<byte>. Alloc creates a native
 * destination manager that stores a handle to the writer. libjpeg fills a native buffer of
 * buffer_size bytes, and each time that buffer fills, empty_output_buffer copies all of it into
 * the writer and starts the buffer over.
 */
using System.Buffers;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using Dalledor.Imaging.Jpeg.Native;

namespace Dalledor.Imaging.Jpeg.IO;

static unsafe partial class StaticBufferWriterWriteCallbacks
{
  /// <summary>
  /// The libjpeg manager must stay the first field, so one pointer can be read as either type;
  /// Alloc and GetManager cast between the two.
  /// </summary>
  private struct jpeg_destination_mgr_buffer_writer
  {
    public jpeg_destination_mgr jpeg_mgr;
    public byte* buffer;
    public int buffer_size;
    public nint buffer_writer_handle;
  }

  public static readonly delegate*<jpeg_destination_mgr*, void> FreeMethod = &Free;

  public static jpeg_destination_mgr* Alloc(IBufferWriter<byte> bufferWriter,
                                            int bufferSize)
  {
    var result = Library.AllocStruct<jpeg_destination_mgr_buffer_writer>();

    Init(result, bufferWriter, bufferSize);

    return (jpeg_destination_mgr*)result;
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private static jpeg_destination_mgr_buffer_writer* GetManager(jpeg_compress_struct* cinfo) =>
    (jpeg_destination_mgr_buffer_writer*)cinfo->dest;

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private static void FreeBuffer(jpeg_destination_mgr_buffer_writer* mgr)
  {
    // Clearing the pointer after freeing turns a repeated call into a no-op instead of a second
    // free.
    if (mgr->buffer != null)
    {
      Library.Free(mgr->buffer);

      mgr->buffer = default;
    }
  }

  [MethodImpl(MethodImplOptions.AggressiveInlining)]
  private static void Write(jpeg_destination_mgr_buffer_writer* mgr,
                            int count) =>
    mgr
    ->buffer_writer_handle
    .GetInstance<IBufferWriter<byte>>()
    .Write(new ReadOnlySpan<byte>(mgr->buffer, count));

  [UnmanagedCallersOnly(CallConvs = [typeof(System.Runtime.CompilerServices.CallConvCdecl)])]
  private static void init_destination(jpeg_compress_struct* cinfo)
  {
    var mgr = GetManager(cinfo);

    // The buffer is native memory, so libjpeg can write into it directly; its length is
    // buffer_size.
    mgr->buffer = (byte*)Library.Alloc(mgr->buffer_size);

    ResetBuffer(mgr);
  }

  [UnmanagedCallersOnly(CallConvs = [typeof(System.Runtime.CompilerServices.CallConvCdecl)])]
  private static byte empty_output_buffer(jpeg_compress_struct* cinfo)
  {
    var mgr = GetManager(cinfo);

    // libjpeg calls this when the buffer is full, so all buffer_size bytes are flushed; with 4096,
    // for example, each call appends 4096 bytes to the writer.
    Write(mgr, mgr->buffer_size);

    ResetBuffer(mgr);

    // Returning 1 (TRUE) tells libjpeg that space was freed and compression goes on without
    // suspending.
    return 1;
  }
}
