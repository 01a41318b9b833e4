/*
 * Holds a 24-bit colour image as a flat row-major array of Color24 pixels, three bytes each with
 * blue first, and reports its format as BGR24. Static LoadFrom and the instance Load and Save
 * methods hand the matrix to a reader or writer, and default to the BMP reader and writer
 * singletons. Constructors can build the matrix empty or from a size. They can also fill it from
 * locked ImageData or another Matrix through a ColorSpaceConverter, wrap a caller's pixel array,
 * or interleave three single-channel matrices. GetColors and GetRed, GetGreen and GetBlue split
 * the image back into channel matrices of the same size.
 */
using System;
using System.IO;

namespace Dalledor.Imaging
{
    [Serializable]
    public class ColorMatrix : ImageMatrix<Color24>
    {
        /// <summary>
        /// Shared by every instance; the DataFormat override returns it, so all ColorMatrix objects
        /// report BGR24.
        /// </summary>
        public static ImageDataFormat ImageDataFormat
        {
            get { return ImageDataFormat.BGR24; }
        }

        /// <summary>
        /// Creates an empty 0x0 matrix and lets the reader size and fill it from source; a null
        /// reader throws before anything is allocated.
        /// </summary>
        public static ColorMatrix LoadFrom<T>(IImageMatrixReader<ColorMatrix, T> reader, T source)
        {
            Verify.Argument.IsNotNull(reader, "reader");

            ColorMatrix matrix = new ColorMatrix();
            reader.Load(matrix, source);

            return matrix;
        }

        [NotNull]
        public static ColorMatrix LoadFrom([NotNull] string fileName)
        {
            return LoadFrom(ColorMatrixBmpReader.Instance, fileName);
        }

        [NotNull]
        public static ColorMatrix LoadFrom([NotNull] Stream stream)
        {
            return LoadFrom(ColorMatrixBmpReader.Instance, stream);
        }

        // Конструкторы
        public ColorMatrix()
            : base(0, 0)
        {
        }

        public ColorMatrix(int width, int height)
            : base(width, height)
        {
        }

        public ColorMatrix(Primitives.Size size)
            : base(size.Width, size.Height)
        {
        }

        public ColorMatrix([NotNull] ImageData imageData)
            : base(imageData)
        {
        }

        /// <summary>
        /// Sizes the pixel array from matrix first, then lets the converter from the matrix's
        /// format to BGR24 write the pixels into this instance, so the array must exist before the
        /// call.
        /// </summary>
        public ColorMatrix([NotNull] Matrix matrix)
        {
            Verify.Argument.IsNotNull(matrix, "matrix");

            _height = matrix.Height;
            _width = matrix.Width;
            _arr = new Color24[_width * _height];
            ColorSpaceConverter.GetConverter(matrix.DataFormat, DataFormat).ConvertMatrix(matrix, this);
        }

        public ColorMatrix([NotNull] Color24[] data, int width, int height)
        {
            Verify.Argument.IsNotNull(data, "data");
            // Only the product is checked, so a 6-element array passes as 2x3 or 3x2 alike.
            Verify.Argument.IsTrue(data.Length == width * height, "width", "Размерность данных задана неправильно");

            _height = height;
            _width = width;
            // The caller's array is kept, not copied, so later writes through either reference
            // change this image.
            _arr = data;
        }

        public unsafe ColorMatrix([NotNull] Matrix r, [NotNull] Matrix g, [NotNull] Matrix b)
        {
            Verify.Argument.IsNotNull(r, "r");
            Verify.Argument.IsNotNull(g, "g");
            Verify.Argument.IsNotNull(b, "b");
            // Only g and b are compared with r; the width and height are then taken from r.
            Verify.Argument.IsTrue(g.Size == r.Size, "g", "Invalid size");
            Verify.Argument.IsTrue(b.Size == r.Size, "b", "Invalid size");

            _height = r.Height;
            _width = r.Width;

            _arr = new Color24[_width * _height];

            fixed (byte* pr = r.Data)
            {
                fixed (byte* pg = g.Data)
                {
                    fixed (byte* pb = b.Data)
                    {
                        fixed (Color24* p = _arr)
                        {
                            byte* ptrR = pr;
                            byte* ptrG = pg;
                            byte* ptrB = pb;
                            byte* ptrColor = (byte*)p;

                            // The loop takes one step per pixel. The end pointer marks
                            // width*height bytes past the start of the red plane, and each pass
                            // writes blue, green and red into the three bytes of one Color24.
                            // Example: a 2x1 image fills 6 bytes from 2 bytes of each plane.
                            byte* end = ptrR + _width * _height;
                            while (ptrR != end)
                            {
                                *ptrColor = *ptrB++;
                                ptrColor[1] = *ptrG++;
                                ptrColor[2] = *ptrR++;

                                // Advancing by 3 bytes assumes a Color24 occupies exactly three
                                // bytes with no padding.
                                ptrColor += 3;
                            }
                        }
                    }
                }
            }
        }

        public unsafe void GetColors([NotNull] Matrix r, [NotNull] Matrix g, [NotNull] Matrix b)
        {
            Verify.Argument.IsNotNull(r, "r");
            Verify.Argument.IsNotNull(g, "g");
            Verify.Argument.IsNotNull(b, "b");

            // Resizing the targets first gives them this image's width and height, so the write
            // loop below stays within their data, provided Resize leaves width*height bytes in
            // Data.
            r.Resize(_width, _height);
            g.Resize(_width, _height);
            b.Resize(_width, _height);

            fixed (byte* pr = r.Data)
            {
                fixed (byte* pg = g.Data)
                {
                    fixed (byte* pb = b.Data)
                    {
                        fixed (Color24* p = _arr)
                        {
                            byte* ptrR = pr;
                            byte* ptrG = pg;
                            byte* ptrB = pb;
                            byte* ptrColor = (byte*)p;
                            // Pointer arithmetic on Color24* moves in whole pixels, so end lies
                            // 3*width*height bytes past the start; each pass reads three bytes in
                            // blue, green, red order.
                            byte* end = (byte*)(p + _width * _height);
                            while (ptrColor != end)
                            {
                                *ptrB++ = *ptrColor++;
                                *ptrG++ = *ptrColor++;
                                *ptrR++ = *ptrColor++;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Allocates three new matrices of this image's size and fills them through the overload
        /// above.
        /// </summary>
        public void GetColors(out Matrix r, out Matrix g, out Matrix b)
        {
            r = new Matrix(_width, _height);
            g = new Matrix(_width, _height);
            b = new Matrix(_width, _height);
            GetColors(r, g, b);
        }

        public void GetRed([NotNull] Matrix m)
        {
            Verify.Argument.IsNotNull(m, "m");

            // The loop indexes data with the same index as _arr, so m.Data must hold at least
            // _arr.Length bytes after the resize.
            m.Resize(_width, _height);
            byte[] data = m.Data;
            for (int i = 0; i < _arr.Length; ++i)
                data[i] = _arr[i].R;
        }

        public void GetGreen([NotNull] Matrix m)
        {
            Verify.Argument.IsNotNull(m, "m");

            m.Resize(_width, _height);
            byte[] data = m.Data;
            for (int i = 0; i < _arr.Length; ++i)
                data[i] = _arr[i].G;
        }

        public void GetBlue([NotNull] Matrix m)
        {
            Verify.Argument.IsNotNull(m, "m");

            m.Resize(_width, _height);
            byte[] data = m.Data;
            for (int i = 0; i < _arr.Length; ++i)
                data[i] = _arr[i].B;
        }

        public Matrix GetRed()
        {
            Matrix m = new Matrix(_width, _height);
            GetRed(m);
            return m;
        }

        public Matrix GetGreen()
        {
            Matrix m = new Matrix(_width, _height);
            GetGreen(m);
            return m;
        }

        public Matrix GetBlue()
        {
            Matrix m = new Matrix(_width, _height);
            GetBlue(m);
            return m;
        }

        /// <summary>
        /// Creates a single-channel matrix of the same size and lets CopyTo produce its contents
        /// from the colour pixels; any format conversion happens in the copy path, not here.
        /// </summary>
        public Matrix GetHalftoneMatrix()
        {
            Matrix matrix = new Matrix(_width, _height);

            CopyTo(matrix);

            return matrix;
        }

        #region IImageMatrix Members

        public sealed override ImageDataFormat DataFormat
        {
            get { return ImageDataFormat; }
        }

        public sealed override int Stride
        {
            // Rows are packed with no padding at three bytes per pixel, so a 10-pixel-wide image
            // has a stride of 30.
            get { return _width * 3; }
        }

        /// <summary>
        /// Fills this existing instance from source; the reader decides the resulting size.
        /// </summary>
        public void Load<T>(IImageMatrixReader<ColorMatrix, T> reader, T source)
        {
            Verify.Argument.IsNotNull(reader, "reader");

            reader.Load(this, source);
        }

        /// <summary>
        /// Uses the BMP reader singleton, as does the file name overload below.
        /// </summary>
        public override void Load(Stream stream)
        {
            Load(ColorMatrixBmpReader.Instance, stream);
        }

        public override void Load(string fileName)
        {
            Load(ColorMatrixBmpReader.Instance, fileName);
        }

        public void Save<T>(IImageMatrixWriter<ColorMatrix, T> writer, T target)
        {
            Verify.Argument.IsNotNull(writer, "writer");

            writer.Save(this, target);
        }

        /// <summary>
        /// Uses the BMP writer singleton, as does the file name overload below.
        /// </summary>
        public override void Save(Stream stream)
        {
            Save(ColorMatrixBmpWriter.Instance, stream);
        }

        public override void Save(string fileName)
        {
            Save(ColorMatrixBmpWriter.Instance, fileName);
        }

        #endregion IImageMatrix Members

        /// <summary>
        /// Clone casts the InternalClone result to ColorMatrix, which succeeds only if the object
        /// created is a ColorMatrix; this override returns one of the requested size.
        /// </summary>
        protected override BaseMatrix<Color24> CreateObjectCore(int width, int height)
        {
            // Uses the width and height passed in.
            return new ColorMatrix(width, height);
        }

        [NotNull]
        public new ColorMatrix Clone(Primitives.Rectangle rect)
        {
            return (ColorMatrix)InternalClone(rect);
        }

        [NotNull]
        public new ColorMatrix Clone()
        {
            return (ColorMatrix)InternalClone();
        }
    }
}
