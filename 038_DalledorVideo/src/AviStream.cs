using System;
using Dalledor.Video.AVI;

namespace Dalledor.Video
{
    /// <summary>
    /// A stream of an AVI file opened by <see cref="AviManager"/>: it holds the file's handle, the
    /// stream's handle and, when frames are written through a codec, the compressed stream's handle.
    /// </summary>
    internal abstract class AviStream
    {
        /// <summary>Handle of the AVI file the stream belongs to.</summary>
        protected IntPtr _aviFile;

        /// <summary>Handle of the (uncompressed) stream.</summary>
        protected IntPtr _aviStream;

        /// <summary>Handle of the compressed stream the frames go through; zero when not compressed.</summary>
        protected IntPtr _compressedStream;

        /// <summary>Shows whether frames are written through the compressed stream.</summary>
        protected bool _writeCompressed;

        /// <summary>Gets the handle of the stream.</summary>
        public virtual IntPtr StreamPointer => _aviStream;

        /// <summary>Gets the handle of the file the stream belongs to.</summary>
        public IntPtr FilePointer => _aviFile;

        /// <summary>Gets a value telling whether frames are written through a codec.</summary>
        public bool WriteCompressed => _writeCompressed;

        /// <summary>Releases the stream's handles; the compressed stream goes before the stream under it.</summary>
        public virtual void Close()
        {
            if (_compressedStream != IntPtr.Zero)
            {
                AVIAPI.AVIStreamRelease(_compressedStream);
                _compressedStream = IntPtr.Zero;
            }
            if (_aviStream != IntPtr.Zero)
            {
                AVIAPI.AVIStreamRelease(_aviStream);
                _aviStream = IntPtr.Zero;
            }
        }
    }
}
