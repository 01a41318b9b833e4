/*
 * Holds an image as a grid of bytes, one per pixel, on top of ImageMatrix<byte>, and adds
 * construction, loading, saving and cloning. Every load and save goes through the generic Load<T>,
 * Save<T> or static LoadFrom<T>, which take an explicit reader or writer; the Stream and string
 * overloads just supply the MatrixBmpReader or MatrixBmpWriter singleton. Static loading starts
 * from an empty 0×0 matrix, so the reader must size it.
 */
using System;
using System.IO;
using Dalledor.Primitives;

namespace Dalledor.Imaging {
    [Serializable]
    public class Matrix : ImageMatrix<byte> {
        [NonSerialized]
        public const byte MinValue = 0;
        [NonSerialized]
        public const byte MaxValue = 255;
        /// <summary>
        /// Type-level format for code that has no instance; it matches the instance DataFormat
        /// below.
        /// </summary>
        [NotNull]
        public static ImageDataFormat ImageDataFormat {
            get {
                return ImageDataFormat.Y8;
            }
        }

        [NotNull]
        public static Matrix LoadFrom<T>([NotNull] IImageMatrixReader<Matrix, T> reader, T source) {
            Verify.Argument.IsNotNull(reader, "reader");
            // Created at 0×0; the reader resizes and fills it, so a reader that does nothing
            // returns an empty matrix.
            Matrix matrix = new Matrix();
            reader.Load(matrix, source);
            return matrix;
        }
        [NotNull]
        public static Matrix LoadFrom([NotNull] string fileName) {
            return Matrix.LoadFrom((IImageMatrixReader<Matrix, string>)MatrixBmpReader.Instance, fileName);
        }
        [NotNull]
        public static Matrix LoadFrom([NotNull] Stream stream) {
            return Matrix.LoadFrom((IImageMatrixReader<Matrix, Stream>)MatrixBmpReader.Instance, stream);
        }

        public Matrix()
          : this(0, 0) {
        }
        public Matrix(int width, int height)
          : base(width, height) {
        }

        public Matrix(ImageData imageData)
                    : base(imageData) {
        }
        /// <summary>
        /// Array.Copy throws if data holds more elements than the backing array after Resize; a
        /// shorter array fills only the leading pixels.
        /// </summary>
        public Matrix(int width, int height, byte[] data) {
            Resize(width, height);
            Array.Copy(data, _arr, data.Length);
        }
        public sealed override ImageDataFormat DataFormat
        {
          get {
            return ImageDataFormat.Y8;
          }
        }

        /// <summary>
        /// One byte per pixel and no row padding, so a row of width 640 spans 640 bytes.
        /// </summary>
        public sealed override int Stride {
            get {
                return _width;
            }
        }

                public void Load<T>([NotNull] IImageMatrixReader<Matrix, T> reader, T source) {
                    Verify.Argument.IsNotNull(reader, "reader");
                    reader.Load(this, source);
        }
        public override void Load(Stream stream) {
                    this.Load<Stream>((IImageMatrixReader<Matrix, Stream>)MatrixBmpReader.Instance, stream);
        }

        public override void Load(string fileName) {
                    this.Load<string>((IImageMatrixReader<Matrix, string>)MatrixBmpReader.Instance, fileName);
        }
                public void Save<T>([NotNull] IImageMatrixWriter<Matrix, T> writer, T target) {
                    Verify.Argument.IsNotNull(writer, "writer");
                    writer.Save(this, target);
        }
        public override void Save(Stream stream) {
                    this.Save<Stream>((IImageMatrixWriter<Matrix, Stream>)MatrixBmpWriter.Instance, stream);
        }

        public override void Save(string fileName) {
                    this.Save<string>((IImageMatrixWriter<Matrix, string>)MatrixBmpWriter.Instance, fileName);
        }
        /// <summary>
        /// Lets base-class code that makes new matrices get a Matrix rather than a bare
        /// BaseMatrix&lt;byte&gt;.
        /// </summary>
        [NotNull]
        protected override BaseMatrix<byte> CreateObjectCore(int width, int height)
        {
          return (BaseMatrix<byte>) new Matrix(width, height);
        }

        /// <summary>
        /// The cast through object throws InvalidCastException unless the base clone is actually a
        /// Matrix.
        /// </summary>
        [NotNull]
        public Matrix Clone() {
            return (Matrix)(object)this.InternalClone();
        }
        [NotNull]
        public Matrix Clone(Rectangle bounds) {
            return (Matrix)(object)this.InternalClone(bounds);
        }
    }
}
