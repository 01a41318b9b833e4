using System;

namespace Recar2.Algorithms
{
    public sealed partial class MatrixPack
    {
        /// <summary>
        /// Maps an X coordinate of the processed matrix to the original matrix: undoes the scale,
        /// then adds the left edge of the area the processed matrix came from.
        /// </summary>
        private int GetX(int x)
        {
            return _originalBounds.X + (int)Math.Round(x / _scale.X);
        }


        /// <summary>
        /// Maps a Y coordinate of the processed matrix to the original matrix: undoes the scale,
        /// then adds the top edge of the area the processed matrix came from.
        /// </summary>
        private int GetY(int y)
        {
            return _originalBounds.Y + (int)Math.Round(y / _scale.Y);
        }
    }
}
