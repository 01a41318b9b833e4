using System;
using System.IO;

namespace Dalledor.Imaging.Compressors
{
    /// <summary>
    /// The class provides the generic view of compressed stream.
    /// </summary>
    internal sealed class CompressStream : Stream
    {
        // temporary save linked to the compressed stream
        private readonly Stream _stream;
        /// <summary>
        /// Absolute position in the underlying stream that this view reports as 0. Example: with
        /// the underlying stream at 100 and 16 passed in, this is 116. Position 0 then maps to 116,
        /// and Length is the underlying length minus 116.
        /// </summary>
        private readonly long _position;

        /// <summary>
        /// The constructor creates a new instance of the CompressStream class based over the specified stream.
        /// </summary>
        /// <param name="stream">The stream from which to create the current stream.</param>
        public CompressStream(Stream stream)
            : this(stream, 0)
        {
        }

        /// <summary>
        /// The constructor creates a new instance of the CompressStream class based over the specified stream 
        /// with <paramref name="position"/>.
        /// </summary>
        /// <param name="stream">The stream from which to create the current stream.</param>
        /// <param name="position">The initial position of the stream.</param>
        public CompressStream(Stream stream, long position)
        {
            // Disposing this view does not close _stream, because the base Stream dispose logic
            // releases nothing it wraps. The caller keeps ownership of the underlying stream.
            _stream = stream;
            // The argument is an offset from the current position, and the underlying stream
            // itself is moved, so it must be seekable.
            _stream.Position += position;
            _position = _stream.Position;
        }

        /// <summary>
        /// When overridden in a derived class, flushes any buffered data in the current stream to the underlying data 
        /// store of that stream. Any software buffers holding a buffer of the current stream are flushed. 
        /// If the backing store supports flushing directly, this method will also request that any buffers held 
        /// directly by that store are also flushed. This will guarantee that all buffers are fully flushed. 
        /// This method is called by the Dispose method, so developers can dispose an object of a derived type and 
        /// also ensure that the object has been flushed.
        /// </summary>
        public override void Flush()
        {
            _stream.Flush();
        }

        /// <summary>
        /// When overridden in a derived class, sets the position within the current stream.
        /// </summary>
        /// <param name="offset">A byte offset relative to the origin parameter.</param>
        /// <param name="origin">A value of type SeekOrigin indicating the reference point used to obtain the new 
        /// position.</param>
        /// <returns>The new position within the current stream.</returns>
        public override long Seek(long offset, SeekOrigin origin)
        {
            // Only SeekOrigin.Begin needs the shift, because Current and End offsets are relative
            // and are passed as given. The result is converted back to view coordinates.
            long target = origin == SeekOrigin.Begin ? offset + _position : offset;
            return _stream.Seek(target, origin) - _position;
        }

        /// <summary>
        /// When overridden in a derived class, sets the length of the current stream.
        /// </summary>
        /// <param name="value">The desired length of the current stream in bytes.</param>
        public override void SetLength(long value)
        {
            _stream.SetLength(value + _position);
        }

        /// <summary>
        /// When overridden in a derived class, reads a sequence of bytes from the current stream and advances the 
        /// position within the stream by the number of bytes read.
        /// </summary>
        /// <param name="buffer">An array of bytes. When this method returns, the buffer contains the specified byte 
        /// array with the values between offset and (offset + count - 1) replaced by the bytes read from the 
        /// current source.</param>
        /// <param name="offset">The zero-based byte offset in buffer at which to begin storing the data read from 
        /// the current stream.</param>
        /// <param name="count">The maximum number of bytes to be read from the current stream.</param>
        /// <returns>The total number of bytes read into the buffer. This can be less than the number of bytes 
        /// requested if that many bytes are not currently available, or zero (0) if the end of the stream has been 
        /// reached.</returns>
        public override int Read(byte[] buffer, int offset, int count)
        {
            // Reads and writes pass straight through at the underlying position, which the
            // constructor has already moved past the header.
            return _stream.Read(buffer, offset, count);
        }

        /// <summary>
        /// When overridden in a derived class, writes a sequence of bytes to the current stream and advances the 
        /// current position within this stream by the number of bytes written.
        /// </summary>
        /// <param name="buffer">An array of bytes. This method copies count bytes from buffer to the current stream.</param>
        /// <param name="offset">The zero-based byte offset in buffer at which to begin copying bytes to the 
        /// current stream.</param>
        /// <param name="count">The number of bytes to be written to the current stream</param>
        public override void Write(byte[] buffer, int offset, int count)
        {
            _stream.Write(buffer, offset, count);
        }

        /// <summary>
        /// When overridden in a derived class, gets a value indicating whether the current stream supports reading.
        /// </summary>
        public override bool CanRead
        {
            get { return _stream.CanRead; }
        }

        /// <summary>
        /// When overridden in a derived class, gets a value indicating whether the current stream supports seeking.
        /// </summary>
        public override bool CanSeek
        {
            get { return _stream.CanSeek; }
        }

        /// <summary>
        /// When overridden in a derived class, gets a value indicating whether the current stream supports 
        /// writing.
        /// </summary>
        public override bool CanWrite
        {
            get { return _stream.CanWrite; }
        }

        /// <summary>
        /// When overridden in a derived class, gets the length in bytes of the stream.
        /// </summary>
        /// <exception cref="NotSupportedException">
        /// A class derived from Stream does not support seeking.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        /// Methods were called after the stream was closed.
        /// </exception>
        public override long Length
        {
            get { return _stream.Length - _position; }
        }

        /// <summary>
        /// When overridden in a derived class, Gets or sets the position within the current stream.
        /// </summary>
        /// <exception cref="IOException">
        /// An I/O error, such as the file being closed, occurred.
        /// </exception>
        /// <exception cref="NotSupportedException">
        /// The stream does not support seeking.
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        /// Methods were called after the stream was closed.
        /// </exception>
        public override long Position
        {
            // Both directions translate by _position, so setting Position to 0 seeks the
            // underlying stream to the end of the header.
            get { return _stream.Position - _position; }
            set { _stream.Position = _position + value; }
        }
    }
}
