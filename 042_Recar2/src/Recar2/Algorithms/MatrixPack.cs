using System.Globalization;

using Dalledor.Imaging;
using Dalledor.Primitives;
using Dalledor.Verify;

using Recar2.Algorithms.Preprocessing;
using Scale = Recar2.Algorithms.Preprocessing.Scale;


namespace Recar2.Algorithms
{
    public sealed partial class MatrixPack
    {
        /// <summary>
        /// Area of the original matrix that the processed matrix came from.
        /// </summary>
        private readonly Rectangle _originalBounds;

        private readonly Scale _scale;


        public MatrixPack(Matrix originalMatrix, Matrix matrix, Rectangle originalBounds, Scale scale)
        {
            Argument.IsNotNull(originalMatrix, nameof(originalMatrix));
            Argument.IsNotNull(matrix, nameof(matrix));

            OriginalMatrix = originalMatrix;
            Matrix = matrix;
            _originalBounds = originalBounds;
            _scale = scale;
        }


        /// <summary>
        /// No sub-area and no scaling: the processed matrix is the original.
        /// </summary>
        public MatrixPack(Matrix matrix)
            : this(
                matrix,
                matrix,
                new Rectangle(0, 0, matrix.Width, matrix.Height),
                Scale.Default)
        {
        }


        /// <summary>
        /// Gets the original matrix.
        /// </summary>
        /// <remarks>
        /// It's the matrix that a client passes for processing.
        /// </remarks>
        public Matrix OriginalMatrix { get; }


        /// <summary>
        /// Gets the matrix actually used by a processing algorithm.
        /// </summary>
        /// <remarks>
        /// The same as <see cref="OriginalMatrix"/> unless the client is requesting area processing.
        /// </remarks>
        public Matrix Matrix { get; }


        /// <summary>
        /// Projects coordinates of the processing matrix or subregion to the coordinates
        /// of the original unscaled matrix and/or scaled to the initial subregion.
        /// </summary>
        public Rectangle GetOriginal(Rectangle rect)
        {
            int left = GetX(rect.X);
            int top = GetY(rect.Y);
            int right = GetX(rect.Right);
            int bottom = GetY(rect.Bottom);

            // Both corners are mapped separately, so the size is rescaled along with the position.
            return Rectangle.FromLTRB(left, top, right, bottom);
        }


        public override string ToString()
        {
            return string.Format(
                CultureInfo.InvariantCulture,
                "{0:0.0###} x {1:0.0###}, scale: {2:0.0###} x {3:0.0###}",
                Matrix.Width,
                Matrix.Height,
                _scale.X,
                _scale.Y);
        }
    }
}
