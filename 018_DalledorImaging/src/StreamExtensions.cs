/*
 * Reads the rest of a stream into byte arrays. ReadToEnd allocates exactly the bytes left in a
 * seekable stream, reads in a loop until done and trims the buffer if the stream ends early. For
 * other streams it copies through a MemoryStream. FillBuffer reads until a buffer is full or the
 * stream ends.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace Dalledor.Imaging {
    internal static class StreamExtensions {
        [NotNull]
        public static byte[] ReadToEnd([NotNull] this Stream stream) {
            Verify.Argument.IsNotNull(stream, "stream");
            Verify.Argument.IsTrue(stream.CanRead, "stream", "Readable stream is required.");
            if (stream.CanSeek) {
                int offset = 0;
                // Sized from the current position, so bytes already consumed are skipped; Length
                // 1000 at Position 200 gives an 800-byte buffer.
                int remaining = (int)(stream.Length - stream.Position);
                var buffer = new byte[remaining];
                while (remaining > 0) {
                    // Read may return fewer bytes than asked, hence the loop.
                    int read = stream.Read(buffer, offset, remaining);
                    if (read == 0) {
                        if (remaining <= 0) {
                            break;
                        }
                        // The stream ended early, so only the bytes read are kept: 800 expected
                        // with 100 still missing yields 700.
                        var trimmed = new byte[buffer.Length - remaining];
                        Buffer.BlockCopy(buffer, 0, trimmed, 0, trimmed.Length);
                        buffer = trimmed;
                        break;
                    }
                    offset += read;
                    remaining -= read;
                }
                return buffer;
            }
            using (var memoryStream = new MemoryStream()) {
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int FillBuffer([NotNull] this Stream stream, [NotNull] byte[] buffer) {
            Verify.Argument.IsNotNull(stream, "stream");
            Verify.Argument.IsTrue(stream.CanRead, "stream", "Readable stream is required.");
            int offset = 0;
            int remaining = buffer.Length;
            while (remaining > 0) {
                int read = stream.Read(buffer, offset, remaining);
                // Returns the count actually read, which is less than buffer.Length when the
                // stream ends first.
                if (read <= 0)
                    return offset;
                remaining -= read;
                offset += read;
            }
            return offset;
        }
    }
}
