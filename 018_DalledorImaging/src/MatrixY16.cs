/*
 * Holds an image as a grid of 16-bit values, one ushort per pixel, on top of ImageMatrix<ushort>.
 * Only the generic Load<T>, Save<T> and LoadFrom<T> with an explicit reader or writer do any input
 * or output. The Stream and string overloads of Load and Save throw NotSupportedException, and so
 * do the static LoadFrom(string) and LoadFrom(Stream), which call them. CreateObjectCore and Clone
 * keep copies typed as MatrixY16.
 */
using System;
using System.IO;
using Dalledor.Primitives;

namespace Dalledor.Imaging {
    [Serializable]
    public class MatrixY16 : ImageMatrix<ushort> {
        [NonSerialized]
        public const ushort MinValue = 0;
        [NonSerialized]
        public const ushort MaxValue = 65535;
        [NotNull]
        public static ImageDataFormat ImageDataFormat {
            get {
                return ImageDataFormat.Y16;
            }
        }

        [NotNull]
        public static MatrixY16 LoadFrom<T>([NotNull] IImageMatrixReader<MatrixY16, T> reader, T source) {
            Verify.Argument.IsNotNull(reader, "reader");
            MatrixY16 y16 = new MatrixY16();
            reader.Load(y16, source);
            return y16;
        }
        [NotNull]
        public static MatrixY16 LoadFrom([NotNull] string fileName) {
            // Goes through the instance Load, which throws NotSupportedException, so this overload
            // never returns a matrix; use LoadFrom<T> with a reader instead.
            MatrixY16 y16 = new MatrixY16();
            y16.Load(fileName);
            return y16;
        }
        [NotNull]
        public static MatrixY16 LoadFrom([NotNull] Stream stream) {
            MatrixY16 y16 = new MatrixY16();
            y16.Load(stream);
            return y16;
        }

        public MatrixY16()
          : this(0, 0) {
        }
        public MatrixY16(int width, int height)
          : base(width, height) {
        }

        public MatrixY16(ImageData imageData)
                    : base(imageData) {
        }
        /// <summary>
        /// Sizes the matrix through the width-and-height constructor before copying; Array.Copy
        /// throws if data is longer than the backing array.
        /// </summary>
        public MatrixY16(int width, int height, ushort[] data)
          : this(width, height) {
            Array.Copy(data, this._arr, data.Length);
        }
        public sealed override ImageDataFormat DataFormat
        {
          get {
            return ImageDataFormat.Y16;
          }
        }

        /// <summary>
        /// Two bytes per ushort pixel and no row padding: width 640 gives 1280 bytes per row.
        /// </summary>
        public sealed override int Stride {
            get {
                return 2 * this._width;
            }
        }
        public void Save<T>([NotNull] IImageMatrixWriter<MatrixY16, T> writer, T target) {
                    Verify.Argument.IsNotNull(writer, "writer");
                    writer.Save(this, target);
        }
        /// <summary>
        /// No default format is wired in here; callers must pass a writer to Save&lt;T&gt;.
        /// </summary>
        public override void Save(Stream stream) {
            throw new NotSupportedException();
        }

        public override void Save(string fileName) {
            throw new NotSupportedException();
        }

                public void Load<T>([NotNull] IImageMatrixReader<MatrixY16, T> reader, T source) {
                    Verify.Argument.IsNotNull(reader, "reader");
                    reader.Load(this, source);
        }
        /// <summary>
        /// Likewise, reading needs an explicit reader passed to Load&lt;T&gt;.
        /// </summary>
        public override void Load(Stream stream) {
            throw new NotSupportedException();
        }

        public override void Load(string fileName) {
            throw new NotSupportedException();
        }
        [NotNull]
        protected override BaseMatrix<ushort> CreateObjectCore(int width, int height)
        {
          return (BaseMatrix<ushort>) new MatrixY16(width, height);
        }

        [NotNull]
        public MatrixY16 Clone() {
            return (MatrixY16)(object)this.InternalClone();
        }
        [NotNull]
        public MatrixY16 Clone(Rectangle bounds) {
            return (MatrixY16)(object)this.InternalClone(bounds);
        }
    }
}
