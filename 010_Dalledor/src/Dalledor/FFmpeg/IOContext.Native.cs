using System;
using FFmpeg;

namespace Dalledor.FFmpeg
{
    // The IO context over managed callbacks (avio_alloc_context with a buffer of FFmpeg's
    // allocator), and the release of the native context it owns.
    public unsafe partial class IOContext
    {
        internal IOContext(IOContextCallbacks callbacks, bool writable, int initialBufferSize)
        {
            Verify.Argument.IsNotNull(callbacks, nameof(callbacks));
            Verify.Argument.IsPositive(initialBufferSize, nameof(initialBufferSize));

            _callbacks = callbacks;
            _ownsPointer = true;

            var buffer = (byte*)Memory.Allocate((nuint)initialBufferSize);
            _context = lib.avformat.avio_alloc_context(buffer, initialBufferSize, writable ? 1 : 0, callbacks.Opaque,
                GetFunctionPointer(callbacks.read_packet_callback),
                GetFunctionPointer(callbacks.write_packet_callback),
                GetFunctionPointer(callbacks.seek_callback));
            if (_context == null)
            {
                Memory.Free(buffer);
                throw new OutOfMemoryException();
            }

            // avio_alloc_context leaves av_class unset (FFmpeg 5.1), so a context over callbacks
            // may have no class.
            Class = Library.ClassesLookup.GetWrapper(_context->av_class);
            Options = new ObjectOptions(this);
            Children = new ChildObjects(this, (InstanceLookupDelegate?)null);
        }

        protected override void Dispose(bool disposing)
        {
            var context = _context;
            _context = null;

            if (_ownsPointer && context != null)
            {
                if (context->write_flag != 0)
                    lib.avformat.avio_flush(context);

                // The buffer may have been replaced by FFmpeg; the context's own pointer is freed.
                lib.avutil.av_freep(&context->buffer);
                lib.avformat.avio_context_free(&context);
            }

            if (disposing)
                _callbacks?.Dispose();
        }
    }
}
