using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using Dalledor.Video.AVI;

namespace Dalledor.Video
{
    /// <summary>
    /// An AVI file opened to add video streams to it: the file is created (or cut to zero length)
    /// at once, each <see cref="AddVideoStream"/> adds a stream whose format is taken from its first
    /// frame, and <see cref="Close"/> releases the streams and then the file, which writes it out.
    /// </summary>
    internal sealed class AviManager
    {
        private IntPtr _aviFile;
        private readonly List<AviStream> _streams = new List<AviStream>();

        /// <param name="fileName">Path of the file.</param>
        /// <param name="open">True to open an existing file; false to create a new one.</param>
        public AviManager(string fileName, bool open)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(fileName, nameof(fileName));

            AVIAPI.AVIFileInit();
            var mode = open ? AVIFileMode.OF_READWRITE : AVIFileMode.OF_WRITE | AVIFileMode.OF_CREATE;
            var result = AVIAPI.AVIFileOpen(out _aviFile, fileName, mode, IntPtr.Zero);
            if (result != AVIErrorCode.AVIERR_OK)
            {
                AVIAPI.AVIFileExit();
                throw new AviException(string.Format(CultureInfo.InvariantCulture, "AVIAPI.AVIFileOpen failed: {0}", result));
            }
        }

        /// <summary>Adds a video stream whose size and pixel format are those of the first frame, which it holds as its first frame.</summary>
        public VideoStream AddVideoStream(bool isCompressed, double frameRate, Bitmap firstFrame, VideoCodecInfo codec)
        {
            Verify.State.IsTrue(_aviFile != IntPtr.Zero, "AVI file is closed.");

            var stream = new VideoStream(_aviFile, isCompressed, frameRate, firstFrame, codec);
            _streams.Add(stream);
            return stream;
        }

        /// <summary>Releases the streams and the file; the file is written out then.</summary>
        public void Close()
        {
            foreach (var stream in _streams)
            {
                stream.Close();
            }
            _streams.Clear();

            if (_aviFile != IntPtr.Zero)
            {
                AVIAPI.AVIFileRelease(_aviFile);
                _aviFile = IntPtr.Zero;
                AVIAPI.AVIFileExit();
            }
        }
    }
}
