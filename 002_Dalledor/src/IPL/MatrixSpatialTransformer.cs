/*
 * Resamples a byte or Color24 image through a per-pixel map of fractional source coordinates,
 * using bilinear weights. ApplyTransform must run first. It stores the TransformData and fills a
 * Width × Height table of floor coordinates and double weights. It also sorts each output pixel
 * into one of five arrays of flat offsets, with weights scaled to 16.16 fixed point, by whether
 * its source lies outside, inside, on the last column, on the last row, or in the last corner. The
 * Process overloads that take an output matrix use those arrays and integer arithmetic, while the
 * overloads that return a new matrix, and Process1, walk the double table and test the edges per
 * pixel. Every Process path first checks that ApplyTransform has run and that the image size
 * equals the transform size.
 */
using System;
using System.Collections.Generic;
using Dalledor.Imaging;

namespace Dalledor.IPL
{
    /// <summary>
    /// Матричный пространственный преобразователь.
    /// </summary>
    public sealed class MatrixSpatialTransformer
    {
        /// <summary>
        /// Матрица позиций.
        /// </summary>
        private MatrixSpatialTransformer.Position[,] _posMatrix;

        /// <summary>
        /// Позиции, находящиеся вне изображения.
        /// </summary>
        private MatrixSpatialTransformer.Position2[] _outside;

        /// <summary>
        /// Позиции, не находящиеся на правом и нижнем краю изображения.
        /// </summary>
        private MatrixSpatialTransformer.Position2[] _inside;

        /// <summary>
        /// Позиции на правом краю изображения.
        /// </summary>
        private MatrixSpatialTransformer.Position2[] _right;

        /// <summary>
        /// Позиции на нижнем краю изображения.
        /// </summary>
        private MatrixSpatialTransformer.Position2[] _bottom;

        /// <summary>
        /// Все позиции в правом нижнем углу изображения.
        /// </summary>
        private MatrixSpatialTransformer.Position2[] _rightBottom;

        /// <summary>
        /// Применяемая матрица позиций.
        /// </summary>
        public TransformData TransformData { get; private set; }

        /// <summary>
        /// Значение вне изображения.
        /// </summary>
        public byte OutsideValue { get; set; }

        /// <summary>
        /// Позиция, которая вычисляется после деформации для каждого пикселя.
        /// </summary>
        private struct Position
        {
            /// <summary>
            /// Позиция находится вне изображения.
            /// </summary>
            public readonly bool Outside;
            /// <summary>
            /// Позиция по оси X.
            /// </summary>
            public readonly int X;
            /// <summary>
            /// Позиция по оси Y.
            /// </summary>
            public readonly int Y;

            /// <summary>
            /// Весовой коэффициент левого-верхнего.
            /// </summary>
            public readonly double SLT;
            /// <summary>
            /// Весовой коэффициент правого-верхнего.
            /// </summary>
            public readonly double SRT;
            /// <summary>
            /// Весовой коэффициент левого-нижнего.
            /// </summary>
            public readonly double SLB;
            /// <summary>
            /// Весовой коэффициент правого-нижнего.
            /// </summary>
            public readonly double SRB;

            /// <summary>
            /// Инициализирует новый экземпляр указанными значениями.
            /// </summary>
            /// <param name="x">Позиция по оси X.</param>
            /// <param name="y">Позиция по оси Y.</param>
            /// <param name="slt">Весовой коэффициент левого-верхнего.</param>
            /// <param name="srt">Весовой коэффициент правого-верхнего.</param>
            /// <param name="slb">Весовой коэффициент левого-нижнего.</param>
            /// <param name="srb">Весовой коэффициент правого-нижнего.</param>
            /// <param name="outside">Позиция находится вне изображения.</param>
            public Position(int x, int y, double slt, double srt, double slb, double srb, bool outside)
            {
                X = x;
                Y = y;
                SLT = slt;
                SRT = srt;
                SLB = slb;
                SRB = srb;
                Outside = outside;
            }

            /// <summary>
            /// Prints the coordinates and weights but not Outside, so an outside position reads
            /// like any other.
            /// </summary>
            public override string ToString()
            {
                return string.Format("X={0}, Y={1}, SLT={2}, SRT={3}, SLB={4}, SRB={5}", X, Y, SLT, SRT, SLB, SRB);
            }
        }

        /// <summary>
        /// Позиция со смещениями и целочисленными весовыми коэффициентами, используемая при преобразовании.
        /// </summary>
        private struct Position2
        {
            /// <summary>
            /// Смещение во входных данных.
            /// </summary>
            public readonly int InputOffset;
            /// <summary>
            /// Смещение в выходных данных.
            /// </summary>
            public readonly int OutputOffset;
            /// <summary>
            /// Весовой коэффициент левого-верхнего, умноженный на 65536.
            /// </summary>
            public readonly int SLT;
            /// <summary>
            /// Весовой коэффициент правого-верхнего, умноженный на 65536.
            /// </summary>
            public readonly int SRT;
            /// <summary>
            /// Весовой коэффициент левого-нижнего, умноженный на 65536.
            /// </summary>
            public readonly int SLB;
            /// <summary>
            /// Весовой коэффициент правого-нижнего, умноженный на 65536.
            /// </summary>
            public readonly int SRB;

            /// <summary>
            /// Инициализирует новый экземпляр указанными значениями.
            /// </summary>
            /// <param name="inputOffset">Смещение во входных данных.</param>
            /// <param name="outputOffset">Смещение в выходных данных.</param>
            /// <param name="slt">Весовой коэффициент левого-верхнего.</param>
            /// <param name="srt">Весовой коэффициент правого-верхнего.</param>
            /// <param name="slb">Весовой коэффициент левого-нижнего.</param>
            /// <param name="srb">Весовой коэффициент правого-нижнего.</param>
            public Position2(int inputOffset, int outputOffset, int slt, int srt, int slb, int srb)
            {
                // Offsets are flat row-major indices (x + y * width) into the input and output
                // Data arrays, so Process can read neighbours at +1 and +width without recomputing
                // coordinates.
                InputOffset = inputOffset;
                OutputOffset = outputOffset;
                SLT = slt;
                SRT = srt;
                SLB = slb;
                SRB = srb;
            }
        }

        /// <summary>
        /// Типы интерполяции.
        /// </summary>
        public enum Interpolation
        {
            /// <summary>
            /// Билинейная интерполяция.
            /// </summary>
            Bilinear
        }

        /// <summary>
        /// Применяет указанные данные преобразований к матрице позиций.
        /// </summary>
        /// <param name="transform">Данные преобразований.</param>
        public void ApplyTransform(TransformData transform)
        {
            // The argument check comes before any field is replaced.
            Verify.Argument.IsNotNull(transform, nameof(transform));

            TransformData = transform;

            // Indexed [x, y], so GetLength(0) is the width and GetLength(1) the height, which
            // Process compares with the image size. The table is rebuilt on every call, replacing
            // the previous transform.
            _posMatrix = new MatrixSpatialTransformer.Position[TransformData.Width, TransformData.Height];

            // Each output pixel is added to exactly one of these five lists. Together they cover
            // every output offset once, so the fixed-point Process overloads write every pixel of
            // the resized output.
            var outside = new List<MatrixSpatialTransformer.Position2>();
            var inside = new List<MatrixSpatialTransformer.Position2>();
            var right = new List<MatrixSpatialTransformer.Position2>();
            var bottom = new List<MatrixSpatialTransformer.Position2>();
            var rightBottom = new List<MatrixSpatialTransformer.Position2>();
            for (int y = 0; y < TransformData.Height; y++)
            {
                for (int x = 0; x < TransformData.Width; x++)
                {
                    // TransformData[x, y] holds the source coordinate sampled for output pixel (x,
                    // y). A freshly constructed TransformData holds (x, y) itself, which maps
                    // every pixel onto itself.
                    double dx = TransformData[x, y].X;
                    double dy = TransformData[x, y].Y;
                    // Math.Floor rather than a plain cast keeps negative coordinates on the lower
                    // cell: -0.5 floors to -1, while (int)-0.5 would give 0.
                    int tx = (int)(Math.Floor(dx));
                    int ty = (int)Math.Floor(dy);
                    // w1 and h1 are the fractional parts, in [0, 1). Example: (2.25, 3.5) gives tx
                    // = 2, ty = 3, w1 = 0.25, h1 = 0.5.
                    double w1 = dx - tx;
                    double h1 = dy - ty;
                    // A coordinate is outside when it is negative or its floor reaches past the
                    // last column or row. A coordinate in [Width - 1, Width) still counts as
                    // inside and falls on the right edge.
                    bool outside1 = dx < 0 || dy < 0 || tx >= TransformData.Width || ty >= TransformData.Height;
                    // The weights pair with neighbours as Process uses them: SRB multiplies (tx,
                    // ty), SLB (tx + 1, ty), SRT (tx, ty + 1) and SLT (tx + 1, ty + 1). For (2.25,
                    // 3.5): SRB = 0.75 * 0.5 = 0.375, SLB = 0.25 * 0.5 = 0.125, SRT = 0.375, SLT =
                    // 0.125, which sum to 1.
                    Position position = new Position(tx, ty, w1 * h1, (1 - w1) * h1, w1 * (1 - h1), (1 - w1) * (1 - h1), outside1);
                    _posMatrix[x, y] = position;

                    // Weights are scaled by 65536 and truncated, so the integer weights sum to at
                    // most 65536 and a later >> 16 divides back. For the example, 0.375 * 65536 =
                    // 24576 and 0.125 * 65536 = 8192. The largest possible sum of products, 255 *
                    // 65536 = 16,711,680, fits in an int.
                    Position2 position2 = new Position2(tx + (ty * TransformData.Width), x + (y * TransformData.Width), (int)(position.SLT * 65536.0), (int)(position.SRT * 65536.0), (int)(position.SLB * 65536.0), (int)(position.SRB * 65536.0));
                    // Outside positions keep an InputOffset, but only their OutputOffset is read
                    // later.
                    if (outside1)
                        outside.Add(position2);
                    else
                    {
                        // The split keeps every neighbour read in range. Inside positions read +1
                        // and +width, right-edge positions skip the +1 column, bottom-edge
                        // positions skip the +width row, and the corner reads only its own pixel.
                        // With the identity map, pixel (Width - 1, 0) goes to right with SRB =
                        // 65536, giving an exact copy.
                        if (tx == TransformData.Width - 1)
                        {
                            if (ty != TransformData.Height - 1)
                                right.Add(position2);
                            else
                                rightBottom.Add(position2);
                        }
                        else
                        {
                            if (ty == TransformData.Height - 1)
                                bottom.Add(position2);
                            else
                                inside.Add(position2);
                        }
                    }
                }
            }

            // The five arrays are replaced in the same call as _posMatrix, so once this loop
            // completes, the double-based and fixed-point overloads follow the same transform.
            _outside = outside.ToArray();
            _inside = inside.ToArray();
            _right = right.ToArray();
            _bottom = bottom.ToArray();
            _rightBottom = rightBottom.ToArray();
        }

        /// <summary>
        /// Выполняет преобразование над матрицей.
        /// </summary>
        /// <param name="matrix">Входная матрица.</param>
        /// <returns>Преобразованная матрица.</returns>
        public Dalledor.Imaging.Matrix Process(Dalledor.Imaging.Matrix matrix)
        {
            // Unlike the two-argument overload, this one walks the double table and tests the
            // edges per pixel instead of using the five offset arrays.
            Verify.Argument.IsNotNull(matrix, nameof(matrix));

            // _posMatrix stays null until ApplyTransform has run, so this check guards every later
            // read of the tables.
            if (_posMatrix == null)
                throw new InvalidOperationException("Не применена матрица преобразований.");
            if (((BaseMatrix<byte>)matrix).Width != _posMatrix.GetLength(0) || ((BaseMatrix<byte>)matrix).Height != _posMatrix.GetLength(1))
                throw new ArgumentException("Размер изображения и матрицы преобразований не совпадают.");

            int width = ((BaseMatrix<byte>)matrix).Width;
            int height = ((BaseMatrix<byte>)matrix).Height;

            // A new output matrix is allocated on every call. index advances once per pixel in the
            // same row-major order as the output Data array.
            Dalledor.Imaging.Matrix matrix1 = new Dalledor.Imaging.Matrix(width, height);
            byte[] data1 = ((BaseMatrix<byte>)matrix1).Data;

            int index = 0;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    MatrixSpatialTransformer.Position position = _posMatrix[x, y];
                    if (position.Outside)
                        data1[index++] = OutsideValue;
                    else
                    {
                        // num1 is the flat input offset of (tx, ty). The edge tests below take the
                        // place of the list split in ApplyTransform, dropping neighbours past the
                        // last column or row.
                        int num1 = position.X + width * position.Y;
                        double num2 = (double)((BaseMatrix<byte>)matrix).Data[num1] * position.SRB;
                        if (position.X < width - 1)
                            num2 += (double)((BaseMatrix<byte>)matrix).Data[num1 + 1] * position.SLB;
                        if (position.Y < height - 1)
                        {
                            num2 += (double)((BaseMatrix<byte>)matrix).Data[num1 + width] * position.SRT;
                            if (position.X < width - 1)
                                num2 += (double)((BaseMatrix<byte>)matrix).Data[num1 + width + 1] * position.SLT;
                        }
                        // The cast truncates toward zero. Example: pixels 100, 200, 50, 150 at
                        // (tx, ty), (tx + 1, ty), (tx, ty + 1), (tx + 1, ty + 1) with the weights
                        // above give 37.5 + 25 + 18.75 + 18.75 = 100.
                        data1[index++] = (byte)num2;
                    }
                }
            }
            return matrix1;
        }

        /// <summary>
        /// Выполняет преобразование над матрицей.
        /// </summary>
        /// <param name="input">Входная матрица.</param>
        /// <param name="output">Выходная матрица.</param>
        public void Process(Dalledor.Imaging.Matrix input, Dalledor.Imaging.Matrix output)
        {
            // The input size is checked against the transform and the output is resized to match,
            // so the output may start at any size.
            Verify.Argument.IsNotNull(input, nameof(input));
            Verify.Argument.IsNotNull(output, nameof(output));

            if (_posMatrix == null)
                throw new InvalidOperationException("Не применена матрица преобразований.");
            if (((BaseMatrix<byte>)input).Width != _posMatrix.GetLength(0) || ((BaseMatrix<byte>)input).Height != _posMatrix.GetLength(1))
                throw new ArgumentException("Размер изображения и матрицы преобразований не совпадают.");

            int width = ((BaseMatrix<byte>)input).Width;
            int height = ((BaseMatrix<byte>)input).Height;
            ((BaseMatrix<byte>)output).Resize(width, height);

            byte[] data1 = ((BaseMatrix<byte>)output).Data;
            byte[] data2 = ((BaseMatrix<byte>)input).Data;
            byte outsideValue = OutsideValue;

            // Outside pixels receive OutsideValue, and the four loops that follow handle the rest.
            // Each output offset belongs to exactly one array, so the order of the loops does not
            // change the result.
            for (int index = 0; index < _outside.Length; ++index)
                data1[_outside[index].OutputOffset] = outsideValue;
            foreach (var position2 in _inside)
            {
                int inputOffset = position2.InputOffset;
                // This is the bilinear sum in 16.16 fixed point. With weights 24576, 8192, 24576,
                // 8192 and pixels 100, 200, 50, 150 the sum is 2,457,600 + 1,638,400 + 1,228,800 +
                // 1,228,800 = 6,553,600.
                int values1 = position2.SRB * data2[inputOffset] + position2.SLB * data2[inputOffset + 1] + position2.SRT * data2[inputOffset + width] + position2.SLT * data2[inputOffset + width + 1];
                // Shifting right by 16 divides by 65536 and truncates, so 6,553,600 becomes 100.
                // Because the truncated weights sum to at most 65536, the shifted value never
                // exceeds 255.
                data1[position2.OutputOffset] = (byte)(values1 >> 16);
            }
            foreach (var position2 in _right)
            {
                var num5 = position2.InputOffset;
                // Right-edge positions have no column tx + 1, so only SRB and SRT are applied and
                // SLB and SLT are left out.
                var values1 = position2.SRB * data2[num5] + position2.SRT * data2[num5 + width];
                data1[position2.OutputOffset] = (byte)(values1 >> 16);
            }
            foreach (var position2 in _bottom)
            {
                var num5 = position2.InputOffset;
                // Bottom-edge positions have no row ty + 1, so only the pixel and its right
                // neighbour contribute, through SRB and SLB.
                var values1 = position2.SRB * data2[num5] + position2.SLB * data2[num5 + 1];
                data1[position2.OutputOffset] = (byte)(values1 >> 16);
            }
            foreach (var position2 in _rightBottom)
            {
                var num5 = position2.InputOffset;
                // The corner position reads only (tx, ty). For an integer coordinate SRB is 65536
                // and the pixel is copied unchanged.
                var num3 = position2.SRB * data2[num5];
                data1[position2.OutputOffset] = (byte)(num3 >> 16);
            }
        }

        /// <summary>
        /// Выполняет преобразование над цветной матрицей.
        /// </summary>
        /// <param name="input">Входная матрица.</param>
        /// <param name="output">Выходная матрица.</param>
        public void Process(Dalledor.Imaging.ColorMatrix input, Dalledor.Imaging.ColorMatrix output)
        {
            // Uses the same fixed-point scheme and the same five arrays as the byte overload,
            // applied separately to the B, G and R channels.
            Verify.Argument.IsNotNull(input, nameof(input));

            if (_posMatrix == null)
                throw new InvalidOperationException("Не применена матрица преобразований");
            if (((BaseMatrix<Color24>)input).Width != _posMatrix.GetLength(0) || ((BaseMatrix<Color24>)input).Height != _posMatrix.GetLength(1))
                throw new ArgumentException("Размер изображения и матрицы преобразований не совпадают");

            int width = ((BaseMatrix<Color24>)input).Width;
            int height = ((BaseMatrix<Color24>)input).Height;
            ((BaseMatrix<Color24>)output).Resize(width, height);

            Color24[] data1 = ((BaseMatrix<Color24>)output).Data;
            Color24[] data2 = ((BaseMatrix<Color24>)input).Data;
            // color24O is built once from OutsideValue and written to every outside pixel.
            // color24E has its channels refilled for each pixel before it is stored.
            Color24 color24O = new Color24(OutsideValue);
            Color24 color24E = new Color24();
            for (int index = 0; index < _outside.Length; ++index)
                data1[_outside[index].OutputOffset] = color24O;
            foreach (var position2 in _inside)
            {
                int srb = position2.SRB;
                int slb = position2.SLB;
                int srt = position2.SRT;
                int slt = position2.SLT;
                int inputOffset = position2.InputOffset;
                Color24 color24_1 = data2[inputOffset];
                Color24 color24_2 = data2[inputOffset + 1];
                Color24 color24_3 = data2[inputOffset + width];
                Color24 color24_4 = data2[inputOffset + width + 1];
                // The >> 16 applies to the whole sum, because shift binds more loosely than + and
                // *. Each channel follows the byte computation exactly.
                color24E.B = (byte)(color24_1.B * srb + color24_2.B * slb + color24_3.B * srt + color24_4.B * slt >> 16);
                color24E.G = (byte)(color24_1.G * srb + color24_2.G * slb + color24_3.G * srt + color24_4.G * slt >> 16);
                color24E.R = (byte)(color24_1.R * srb + color24_2.R * slb + color24_3.R * srt + color24_4.R * slt >> 16);
                data1[position2.OutputOffset] = color24E;
            }
            foreach (var position2 in _right)
            {
                int srb = position2.SRB;
                int srt = position2.SRT;
                int inputOffset = position2.InputOffset;
                Color24 color24_1 = data2[inputOffset];
                Color24 color24_2 = data2[inputOffset + width];
                // As in the byte overload, right-edge pixels blend only the column at tx, across
                // rows ty and ty + 1.
                color24E.B = (byte)(color24_1.B * srb + color24_2.B * srt >> 16);
                color24E.G = (byte)(color24_1.G * srb + color24_2.G * srt >> 16);
                color24E.R = (byte)(color24_1.R * srb + color24_2.R * srt >> 16);
                data1[position2.OutputOffset] = color24E;
            }
            foreach (var position2 in _bottom)
            {
                int srb = position2.SRB;
                int slb = position2.SLB;
                int inputOffset = position2.InputOffset;
                Color24 color24_1 = data2[inputOffset];
                Color24 color24_2 = data2[inputOffset + 1];
                // Bottom-edge pixels blend only row ty, across columns tx and tx + 1.
                color24E.B = (byte)(color24_1.B * srb + color24_2.B * slb >> 16);
                color24E.G = (byte)(color24_1.G * srb + color24_2.G * slb >> 16);
                color24E.R = (byte)(color24_1.R * srb + color24_2.R * slb >> 16);
                data1[position2.OutputOffset] = color24E;
            }
            foreach (var position2 in _rightBottom)
            {
                var srb = position2.SRB;
                var inputOffset = position2.InputOffset;
                Color24 color24_1 = data2[inputOffset];
                color24E.B = (byte)(color24_1.B * srb >> 16);
                color24E.G = (byte)(color24_1.G * srb >> 16);
                color24E.R = (byte)(color24_1.R * srb >> 16);
                data1[position2.OutputOffset] = color24E;
            }
        }

        /// <summary>
        /// Выполняет преобразование над матрицей.
        /// </summary>
        /// <param name="matrix">Входная матрица.</param>
        /// <returns>Преобразованная матрица.</returns>
        public IImageMatrix Process(IImageMatrix matrix)
        {
            // Dispatches on the runtime type. A null matrix matches neither pattern and ends in
            // NotSupportedException rather than an argument check.
            if (matrix is ColorMatrix matrix1)
                return Process(matrix1);
            if (matrix is Dalledor.Imaging.Matrix matrix2)
                return Process(matrix2);
            throw new NotSupportedException("Неподдерживаемый тип матриц.");
        }

        /// <summary>
        /// Выполняет преобразование над матрицей.
        /// </summary>
        /// <param name="input">Входная матрица.</param>
        /// <param name="output">Выходная матрица.</param>
        public void Process(IImageMatrix input, IImageMatrix output)
        {
            // Both arguments must be the same kind. A ColorMatrix input with a Matrix output, or
            // the reverse, throws NotSupportedException.
            if (input is ColorMatrix input1 && output is ColorMatrix output1)
                Process(input1, output1);
            else if (input is Dalledor.Imaging.Matrix input2 && output is Dalledor.Imaging.Matrix output2)
                Process(input2, output2);
            else
                throw new NotSupportedException("Неподдерживаемый тип матриц.");
        }

        /// <summary>
        /// Выполняет преобразование над цветной матрицей.
        /// </summary>
        /// <param name="matrix">Входная матрица.</param>
        /// <returns>Преобразованная матрица.</returns>
        public ColorMatrix Process(ColorMatrix matrix)
        {
            // This is the double-based colour counterpart of Process(Matrix). Each channel is
            // weighted separately, and the edge tests drop neighbours past the last column or row.
            Verify.Argument.IsNotNull(matrix, nameof(matrix));

            if (_posMatrix == null)
                throw new InvalidOperationException("Не применена матрица преобразований.");
            if (((BaseMatrix<Color24>)matrix).Width != _posMatrix.GetLength(0) || ((BaseMatrix<Color24>)matrix).Height != _posMatrix.GetLength(1))
                throw new ArgumentException("Размер изображения и матрицы преобразований не совпадают.");

            int width = ((BaseMatrix<Color24>)matrix).Width;
            int height = ((BaseMatrix<Color24>)matrix).Height;
            ColorMatrix matrix1 = new ColorMatrix(width, height);
            Color24[] data = ((BaseMatrix<Color24>)matrix1).Data;

            int index = 0;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    Position position = _posMatrix[x, y];
                    if (position.Outside)
                    {
                        // Outside pixels get OutsideValue in all three channels, which gives a
                        // grey level.
                        data[index].R = OutsideValue;
                        data[index].G = OutsideValue;
                        data[index].B = OutsideValue;
                        ++index;
                    }
                    else
                    {
                        // num1 is the flat input offset of (tx, ty). The three accumulators hold
                        // R, G and B in that order.
                        int num1 = position.X + width * position.Y;
                        double num2 = (double)((BaseMatrix<Color24>)matrix).Data[num1].R * position.SRB;
                        double num3 = (double)((BaseMatrix<Color24>)matrix).Data[num1].G * position.SRB;
                        double num4 = (double)((BaseMatrix<Color24>)matrix).Data[num1].B * position.SRB;
                        if (position.X < width - 1)
                        {
                            num2 += (double)((BaseMatrix<Color24>)matrix).Data[num1 + 1].R * position.SLB;
                            num3 += (double)((BaseMatrix<Color24>)matrix).Data[num1 + 1].G * position.SLB;
                            num4 += (double)((BaseMatrix<Color24>)matrix).Data[num1 + 1].B * position.SLB;
                        }
                        if (position.Y < height - 1)
                        {
                            num2 += (double)((BaseMatrix<Color24>)matrix).Data[num1 + width].R * position.SRT;
                            num3 += (double)((BaseMatrix<Color24>)matrix).Data[num1 + width].G * position.SRT;
                            num4 += (double)((BaseMatrix<Color24>)matrix).Data[num1 + width].B * position.SRT;
                            if (position.X < width - 1)
                            {
                                num2 += (double)((BaseMatrix<Color24>)matrix).Data[num1 + width + 1].R * position.SLT;
                                num3 += (double)((BaseMatrix<Color24>)matrix).Data[num1 + width + 1].G * position.SLT;
                                num4 += (double)((BaseMatrix<Color24>)matrix).Data[num1 + width + 1].B * position.SLT;
                            }
                        }
                        // Each channel is truncated by the byte cast, as in the single-channel
                        // version.
                        data[index].R = (byte)num2;
                        data[index].G = (byte)num3;
                        data[index].B = (byte)num4;
                        ++index;
                    }
                }
            }
            return matrix1;
        }

        /// <summary>
        /// Выполняет преобразование над матрицей.
        /// </summary>
        /// <param name="matrix">Входная матрица.</param>
        /// <returns>Преобразованная матрица.</returns>
        public Dalledor.Imaging.Matrix Process1(Dalledor.Imaging.Matrix matrix)
        {
            // Computes the same weighted sum as Process(Matrix), but reads and writes through the
            // two-dimensional [x, y] indexer of BaseMatrix instead of flat offsets into Data.
            Verify.Argument.IsNotNull(matrix, nameof(matrix));

            if (_posMatrix == null)
                throw new InvalidOperationException("Не применена матрица преобразований");
            if (((BaseMatrix<byte>)matrix).Width != _posMatrix.GetLength(0) || ((BaseMatrix<byte>)matrix).Height != _posMatrix.GetLength(1))
                throw new ArgumentException("Размер изображения и матрицы преобразований не совпадают");

            // Each output pixel is written at its own (x, y), so no running index is needed.
            Dalledor.Imaging.Matrix matrix1 = new Dalledor.Imaging.Matrix(((BaseMatrix<byte>)matrix).Width, ((BaseMatrix<byte>)matrix).Height);
            int width = ((BaseMatrix<byte>)matrix).Width;
            int height = ((BaseMatrix<byte>)matrix).Height;
            for (int y = 0; y < height; y++)
            {
                for (int x = 0; x < width; x++)
                {
                    MatrixSpatialTransformer.Position position = _posMatrix[x, y];
                    if (position.Outside)
                        ((BaseMatrix<byte>)matrix1)[x, y] = OutsideValue;
                    else
                    {
                        // SRB weights (tx, ty). The checks below add the right neighbour only when
                        // tx is not the last column, and the lower row only when ty is not the
                        // last row.
                        double num1 = (double)((BaseMatrix<byte>)matrix)[position.X, position.Y] * position.SRB;
                        if (position.X < width - 1)
                            num1 += (double)((BaseMatrix<byte>)matrix)[position.X + 1, position.Y] * position.SLB;
                        if (position.Y < height - 1)
                        {
                            num1 += (double)((BaseMatrix<byte>)matrix)[position.X, position.Y + 1] * position.SRT;
                            if (position.X < width - 1)
                                num1 += (double)((BaseMatrix<byte>)matrix)[position.X + 1, position.Y + 1] * position.SLT;
                        }
                        ((BaseMatrix<byte>)matrix1)[x, y] = (byte)num1;
                    }
                }
            }
            return matrix1;
        }
    }
}
