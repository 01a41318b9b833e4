using System;
using System.IO;
using Dalledor.Imaging;

namespace Dalledor.Video
{
    /// <summary>
    /// A video file: a sequence of frames of one size and pixel format, opened to read them or
    /// created to write them. The kind of file (AVI and others) does the work in the Do* methods.
    /// </summary>
    [Serializable]
    public abstract class VideoFile
    {
        /// <summary>State of the file, set by <see cref="Open"/>, <see cref="Create"/> and <see cref="Close"/>.</summary>
        protected VideoFileState _state;

        /// <summary>Frame width, set by the file when it is created or opened.</summary>
        protected int _width;

        /// <summary>Frame height, set by the file when it is created or opened.</summary>
        protected int _height;

        /// <summary>Bits per pixel of the frames.</summary>
        protected BitCount _bitCount;

        protected VideoFile(string path)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(path, nameof(path));

            OriginalPath = path;
            FullName = Path.GetFullPath(path);
        }

        /// <summary>Gets the path as it was given.</summary>
        public string OriginalPath { get; }

        /// <summary>Gets the full path of the file.</summary>
        public string FullName { get; }

        /// <summary>Gets the state of the file.</summary>
        public VideoFileState State => _state;

        /// <summary>Gets a value telling whether the file is open, for reading or writing.</summary>
        public bool IsOpen => _state != VideoFileState.Closed;

        public int Width => _width;

        public int Height => _height;

        public BitCount BitCount => _bitCount;

        /// <summary>Gets the number of frames in the file.</summary>
        public abstract int Count { get; }

        /// <summary>Gets the matrix type the frames are best read into.</summary>
        public abstract Type PreferredMatrixType { get; }

        public abstract IImageMatrix CreatePreferredMatrix();

        /// <summary>Creates the file (an existing one is overwritten) to write frames to it.</summary>
        public void Create(int width, int height, BitCount bitCount)
        {
            DoCreate(width, height, bitCount);
            _state = VideoFileState.Created;
        }

        /// <summary>Opens the file to read its frames.</summary>
        public void Open()
        {
            DoOpen();
            _state = VideoFileState.Opened;
        }

        /// <summary>Closes the file; a file that is not open is left as it is.</summary>
        public void Close()
        {
            // The file's own cleanup runs even when the open failed half-way.
            DoClose();
            _state = VideoFileState.Closed;
        }

        /// <summary>Copies the frame at the position into the matrix.</summary>
        public void GetFrame(IImageMatrix matrix, int position)
        {
            DoGetFrame(matrix, position);
        }

        /// <summary>Appends a frame to the file.</summary>
        public void AddFrame(IImageMatrix matrix)
        {
            DoAddFrame(matrix);
        }

        protected abstract void DoCreate(int width, int height, BitCount bitCount);

        protected abstract void DoOpen();

        protected abstract void DoClose();

        protected abstract void DoGetFrame(IImageMatrix matrix, int position);

        protected abstract void DoAddFrame(IImageMatrix matrix);
    }
}
