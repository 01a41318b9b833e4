/*
 * Holds an image still in encoded form: the encoded bytes, the width and height, and a format that
 * must have a registered service. Loading constructors read the bytes and ask that service's
 * ParseHeader for the dimensions; the bytes themselves are never decoded here. Conversions to and
 * from other matrices go through ColorSpaceConverter. LockData exposes the bytes as ImageData, and
 * disposing that ImageData writes the result back through UpdateData. Any change of width or
 * height raises SizeChanged after the fields are updated.
 */
using System;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using Dalledor.Primitives;

namespace Dalledor.Imaging
{
    public class CompressedMatrix : IImageMatrix, ICloneable
    {
        private int _width;
        private int _height;
        /// <summary>
        /// Set when the matrix is created empty or resized. IsEmpty also checks the dimensions and
        /// the data, so this flag alone does not decide emptiness.
        /// </summary>
        private bool _isEmpty;
        private byte[] _data;
        private readonly ImageDataFormat _dataFormat;
        /// <summary>
        /// Backs SizeChanged; it is not serialized, so handlers are not carried with the object.
        /// </summary>
        [NonSerialized] private EventHandler _sizeChanged;

        #region Constructors

        /// <summary>
        /// Builds a matrix with no data and zero size; the format must be compressed and already
        /// registered.
        /// </summary>
        public CompressedMatrix(ImageDataFormat dataFormat)
        {
            Verify.Argument.IsNotNull(dataFormat, "dataFormat");
            Verify.Argument.IsTrue(dataFormat.FormatType == ImageDataFormatType.Compressed, "dataFormat", "Compressed image format is required.");
            Verify.Argument.IsTrue(CompressedImageServices.GetService(dataFormat) != null, "dataFormat", "Compressed image format must be registered.");

            _dataFormat = dataFormat;
            _isEmpty = true;
        }

        public CompressedMatrix(string fileName)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(fileName, "fileName");

            // Path.GetExtension keeps the leading dot, and the lookup uses the extension in lower
            // case. An unmatched extension throws NotSupportedException before the file is read.
            string ext = Path.GetExtension(fileName).ToLowerInvariant();
            ICompressedFormatService service;
            _dataFormat = CompressedImageServices.FindFormatByFileExtension(ext, out service) ?? throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Can't find image format for '{0}' file.", ext));

            _data = File.ReadAllBytes(fileName);
            // Width and height come from the encoded header, not from the caller.
            Size size = service.ParseHeader(_data);
            _width = size.Width;
            _height = size.Height;
        }

        public CompressedMatrix(string fileName, ImageDataFormat dataFormat)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(fileName, "fileName");
            Verify.Argument.IsNotNull(dataFormat, "dataFormat");

            ICompressedFormatService service = CompressedImageServices.GetService(dataFormat);
            Verify.Argument.IsTrue(service != null, "dataFormat", "Compressed image format must be registered.");

            _dataFormat = dataFormat;
            _data = File.ReadAllBytes(fileName);
            Size size = service.ParseHeader(_data);
            _width = size.Width;
            _height = size.Height;
        }

        public CompressedMatrix(Stream stream, ImageDataFormat dataFormat)
        {
            Verify.Argument.IsNotNull(stream, "stream");
            Verify.Argument.IsNotNull(dataFormat, "dataFormat");

            ICompressedFormatService service = CompressedImageServices.GetService(dataFormat);
            Verify.Argument.IsTrue(service != null, "dataFormat", "Compressed image format must be registered.");

            _dataFormat = dataFormat;
            _data = stream.ReadToEnd();
            Size size = service.ParseHeader(_data);
            _width = size.Width;
            _height = size.Height;
        }

        public CompressedMatrix(byte[] data, int width, int height, ImageDataFormat dataFormat)
        {
            Verify.Argument.IsNotNull(data, "data");
            Verify.Argument.IsNotNull(dataFormat, "dataFormat");
            Verify.Argument.IsNotNegative(width, "width");
            Verify.Argument.IsNotNegative(height, "height");
            // Width and height must be both zero or both positive; they are taken as given, and
            // the header is not parsed.
            Verify.Argument.IsFalse(height == 0 && width != 0, "width");
            Verify.Argument.IsFalse(width == 0 && height != 0, "height");
            Verify.Argument.IsTrue(CompressedImageServices.GetService(dataFormat) != null, "dataFormat", "Compressed image format must be registered.");

            _dataFormat = dataFormat;
            _data = data;
            _width = width;
            _height = height;
        }

        public CompressedMatrix(byte[] data, ImageDataFormat dataFormat)
        {
            Verify.Argument.IsNotNull(data, "data");
            Verify.Argument.IsNotNull(dataFormat, "dataFormat");

            ICompressedFormatService service = CompressedImageServices.GetService(dataFormat);
            Verify.Argument.IsTrue(service != null, "dataFormat", "Compressed image format must be registered.");

            _dataFormat = dataFormat;
            _data = data;
            Size size = service.ParseHeader(_data);
            _width = size.Width;
            _height = size.Height;
        }

        /// <summary>
        /// Only the registration is checked here. RegisterService accepts only compressed formats,
        /// so a registered format is always compressed. Producing the bytes and the size is left to
        /// ColorSpaceConverter, which writes into this instance.
        /// </summary>
        public CompressedMatrix(IImageMatrix matrix, ImageDataFormat dataFormat)
        {
            Verify.Argument.IsNotNull(matrix, "matrix");
            Verify.Argument.IsNotNull(dataFormat, "dataFormat");
            Verify.Argument.IsTrue(CompressedImageServices.GetService(dataFormat) != null, "dataFormat", "Compressed image format must be registered.");

            _dataFormat = dataFormat;
            ColorSpaceConverter.Convert(matrix, this);
        }

        public CompressedMatrix(IImageMatrix matrix, ImageDataFormat dataFormat, CompressionParameters cparams)
        {
            Verify.Argument.IsNotNull(matrix, "matrix");
            Verify.Argument.IsNotNull(dataFormat, "dataFormat");
            Verify.Argument.IsTrue(CompressedImageServices.GetService(dataFormat) != null, "dataFormat", "Compressed image format must be registered.");

            _dataFormat = dataFormat;
            // Picks an ICompressor converter from the source format to this format so the
            // compression parameters can be passed along.
            ColorSpaceConverter.GetConverter<ICompressor>(matrix.DataFormat, _dataFormat).ConvertMatrix(matrix, this, cparams);
        }

        public CompressedMatrix(ImageData data, ImageDataFormat dataFormat)
        {
            Verify.Argument.IsNotNull(data, "data");
            Verify.Argument.IsNotNull(dataFormat, "dataFormat");
            Verify.Argument.IsTrue(CompressedImageServices.GetService(dataFormat) != null, "dataFormat", "Compressed image format must be registered.");

            _dataFormat = dataFormat;
            ColorSpaceConverter.Convert(data, this);
        }

        public CompressedMatrix(ImageData data, ImageDataFormat dataFormat, CompressionParameters cparams)
        {
            Verify.Argument.IsNotNull(data, "data");
            Verify.Argument.IsNotNull(dataFormat, "dataFormat");
            Verify.Argument.IsTrue(CompressedImageServices.GetService(dataFormat) != null, "dataFormat", "Compressed image format must be registered.");

            _dataFormat = dataFormat;
            ColorSpaceConverter.GetConverter<ICompressor>(data.Format, _dataFormat).ConvertToMatrix(data, this, cparams);
        }

        #endregion Constructors

        public ImageDataFormat DataFormat
        {
            get { return _dataFormat; }
        }

        public ImageData LockData()
        {
            return CompressedMatrixImageData.Create(this);
        }

        public ImageData LockData(Rectangle rect)
        {
            // A rectangle equal to the full image is treated as the plain LockData call; any other
            // region throws NotSupportedException.
            if (rect.X == 0 && rect.Y == 0 && rect.Width == _width && rect.Height == _height)
                return LockData();

            throw new NotSupportedException("Locking custom region of compressed image is not supported.");
        }

        /// <summary>
        /// Called when locked image data is disposed. The matrix counts as empty when the data is
        /// null or empty or either dimension is not positive. SizeChanged fires only when the size
        /// differs, so rewriting a 640x480 image with new 640x480 bytes raises nothing.
        /// </summary>
        internal void UpdateData(byte[] data, int width, int height)
        {
            _data = data;
            _isEmpty = _data == null || _data.Length == 0 || width <= 0 || height <= 0;
            if (_width != width || _height != height)
            {
                _width = width;
                _height = height;
                _sizeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        #region Loading / Saving

        private void LoadCore(Stream stream)
        {
            // Every constructor verifies that the format is registered, and the registry has no
            // removal, so this lookup finds a service.
            ICompressedFormatService service = CompressedImageServices.GetService(DataFormat);
            byte[] data = stream.ReadToEnd();
            // The header is parsed before any field changes, so if ParseHeader throws, the
            // previous data and size stay in place.
            Size size = service.ParseHeader(data);

            _data = data;
            _isEmpty = false;
            if (_width != size.Width || _height != size.Height)
            {
                _width = size.Width;
                _height = size.Height;
                _sizeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Load<T>(IImageMatrixReader<CompressedMatrix, T> reader, T source)
        {
            Verify.Argument.IsNotNull(reader, "reader");

            reader.Load(this, source);
        }

        public void Load(Stream stream)
        {
            Verify.Argument.IsNotNull(stream, "stream");
            Verify.Argument.IsTrue(stream.CanRead, "stream", "Readable stream is required.");

            LoadCore(stream);
        }

        public void Load(string fileName)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(fileName, "fileName");

            // FileMode.Open throws when the file does not exist; the stream is closed once the
            // bytes are read.
            using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                LoadCore(fs);
        }

        public void Save(Stream stream)
        {
            Verify.Argument.IsNotNull(stream, "stream");
            Verify.Argument.IsTrue(stream.CanWrite, "stream", "Writable stream is required.");

            // An empty matrix writes nothing to the stream.
            if (!IsEmpty)
                stream.Write(_data, 0, _data.Length);
        }

        public void Save(string fileName)
        {
            Verify.Argument.IsNeitherNullNorWhitespace(fileName, "fileName");

            // When the matrix is empty, no file is created or overwritten; otherwise
            // FileMode.Create replaces any existing file.
            if (!IsEmpty)
            {
                using (FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.Read))
                    fs.Write(_data, 0, _data.Length);
            }
        }

        #endregion Loading / Saving

        #region IImageMatrix Members

        public event EventHandler SizeChanged
        {
            // Synchronized on an instance accessor locks on this object, so concurrent subscribe
            // and unsubscribe calls are serialized.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add => _sizeChanged += value;

            [MethodImpl(MethodImplOptions.Synchronized)]
            remove => _sizeChanged -= value;
        }

        public int Width
        {
            get { return _width; }
        }

        public int Height
        {
            get { return _height; }
        }

        public int Stride
        {
            // Stride here is the total length of the encoded bytes, not a row width, and it is 0
            // when there is no data.
            get { return _data?.Length ?? 0; }
        }

        public Size Size
        {
            get { return new Size(_width, _height); }
        }

        public bool IsEmpty
        {
            // The matrix is empty when any one condition holds: the flag, a zero dimension, or
            // null or zero-length data.
            get { return _isEmpty || _width == 0 || _height == 0 || _data == null || _data.Length == 0; }
        }

        public Type ElementType
        {
            get { return typeof(byte); }
        }

        public byte[] Data
        {
            get { return _data; }
        }

        Array IMatrix.DataArray
        {
            get { return _data; }
        }

        public void Clear()
        {
            // Resizing to 0x0 drops the data and raises SizeChanged. If the matrix is already 0x0,
            // nothing changes, but IsEmpty is still true because of the zero size.
            ResizeCore(0, 0);
        }

        public void Clear(Rectangle rect)
        {
            if (rect.X == 0 && rect.Y == 0 && rect.Width == _width && rect.Height == _height)
            {
                ResizeCore(0, 0);
                return;
            }

            throw new NotSupportedException("CompressedMatrix does not support clearing region.");
        }

        private void ResizeCore(int width, int height)
        {
            // Any real size change discards the encoded bytes and marks the matrix empty; resizing
            // to the current size keeps them. Example: Resize(320, 240) on a 640x480 matrix clears
            // the data, while Resize(640, 480) does not.
            if (_width != width || height != _height)
            {
                _width = width;
                _height = height;
                _data = null;
                _isEmpty = true;

                _sizeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public void Resize(int width, int height)
        {
            Verify.Argument.IsNotNegative(width, "width");
            Verify.Argument.IsNotNegative(height, "height");
            // Zero in one dimension is allowed only with zero in the other.
            Verify.Argument.IsFalse(width == 0 && height != 0, "height");
            Verify.Argument.IsFalse(height == 0 && width != 0, "width");

            ResizeCore(width, height);
        }

        public void Resize(Size size)
        {
            Verify.Argument.IsTrue((size.Width >= 0), "size");
            Verify.Argument.IsTrue((size.Height >= 0), "size");
            Verify.Argument.IsFalse(size.Width == 0 && size.Height != 0, "size");
            Verify.Argument.IsFalse(size.Height == 0 && size.Width != 0, "size");

            ResizeCore(size.Width, size.Height);
        }

        /// <summary>
        /// Formats are compared by reference, so two distinct ImageDataFormat objects never match
        /// here. Two empty matrices are equal whatever their sizes; otherwise the width, the height
        /// and every byte must match.
        /// </summary>
        public bool BinaryCompare(IMatrix matrix)
        {
            if (ReferenceEquals(this, matrix))
                return true;

            CompressedMatrix compressedMatrix = matrix as CompressedMatrix;
            if (compressedMatrix == null)
                return false;

            if (!ReferenceEquals(DataFormat, compressedMatrix.DataFormat))
                return false;

            if (IsEmpty)
                return compressedMatrix.IsEmpty;

            if (Width != compressedMatrix.Width)
                return false;

            if (Height != compressedMatrix.Height)
                return false;

            return ImagingUtility.CompareArrays(Data, compressedMatrix.Data);
        }

        public void CopyTo(IMatrix matrix)
        {
            Verify.Argument.IsNotNull(matrix, "matrix");

            IImageMatrix dstMatrix = matrix as IImageMatrix;
            if (dstMatrix == null)
                throw new NotSupportedException();

            // An empty source makes the destination 0x0 instead of calling the converter.
            if (IsEmpty)
            {
                dstMatrix.Resize(0, 0);
                return;
            }

            // Turning the encoded bytes into the destination's format is left to
            // ColorSpaceConverter.
            ColorSpaceConverter.Convert(this, dstMatrix);
        }

        public void CopyTo(IMatrix matrix, Rectangle srcRect)
        {
            if (srcRect.X == 0 && srcRect.Y == 0 && srcRect.Width == _width && srcRect.Height == _height)
            {
                CopyTo(matrix);
                return;
            }

            throw new NotSupportedException("CompressedMatrix does not support custom source rectangle.");
        }

        public void CopyTo(IMatrix matrix, Rectangle srcRect, int destX, int destY)
        {
            if (srcRect.X == 0 && srcRect.Y == 0 && srcRect.Width == _width && srcRect.Height == _height)
            {
                if (!(matrix is IImageMatrix dstMatrix))
                    throw new NotSupportedException();

                // Locks a region of the destination the size of this whole image at destX, destY
                // and converts into it; the lock is disposed once the conversion returns.
                using (ImageData data = dstMatrix.LockData(new Rectangle(destX, destY, _width, _height)))
                    ColorSpaceConverter.Convert(this, data);

                return;
            }

            throw new NotSupportedException("CompressedMatrix does not support custom source rectangle.");
        }

        #endregion IImageMatrix Members

        #region ICloneable Members

        protected virtual CompressedMatrix CloneCore()
        {
            // Builds an empty matrix of the same format and fills it through CopyTo. An empty
            // source therefore yields an empty clone; otherwise the copy goes through
            // ColorSpaceConverter.
            CompressedMatrix clone = new CompressedMatrix(DataFormat);
            CopyTo(clone);
            return clone;
        }

        [NotNull]
        public CompressedMatrix Clone()
        {
            return (CompressedMatrix)CloneCore();
        }

        object ICloneable.Clone()
        {
            return CloneCore();
        }

        #endregion ICloneable Members
    }
}
