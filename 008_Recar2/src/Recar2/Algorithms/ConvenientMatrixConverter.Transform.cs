using System;
using Dalledor.Imaging;

namespace Recar2.Algorithms
{
	/// <summary>
	/// The transform half of the converter: a matrix of the original frame size is cut to the ROI
	/// bounds and resized to the target size by nearest neighbour, and converted coordinates map
	/// back to the original frame.
	/// </summary>
	public sealed partial class ConvenientMatrixConverter
	{
		/// <summary>
		/// For each target pixel, row by row, the index of its source pixel in the original matrix.
		/// </summary>
		private int[] CreateTransformData()
		{
			var data = new int[_target.Width * _target.Height];
			int index = 0;
			for (int y = 0; y < _target.Height; y++)
			{
				int sourceY = Math.Min(_bounds.Y + (int)(y / _scale.Y), _matrixHeight - 1);
				for (int x = 0; x < _target.Width; x++)
				{
					int sourceX = Math.Min(_bounds.X + (int)(x / _scale.X), _matrixWidth - 1);
					data[index++] = sourceY * _matrixWidth + sourceX;
				}
			}

			return data;
		}

		/// <summary>
		/// Returns the cached matrix of the target size filled from the original matrix.
		/// </summary>
		private BaseMatrix<T> Transform<T>(BaseMatrix<T> matrix) where T : unmanaged
		{
			Dalledor.Verify.Argument.IsTrue(matrix.Width == _matrixWidth && matrix.Height == _matrixHeight, nameof(matrix),
				"The matrix size differs from the converter's.");

			var result = GetCacheMatrix(matrix);
			T[] source = matrix.Data;
			T[] target = result.Data;

			if (_transformData == null)
			{
				// Scale 1: the bounds are copied row by row.
				int width = Math.Min(_target.Width, _matrixWidth - _bounds.X);
				for (int y = 0; y < _target.Height && _bounds.Y + y < _matrixHeight; y++)
					Array.Copy(source, (_bounds.Y + y) * _matrixWidth + _bounds.X, target, y * _target.Width, width);
			}
			else
			{
				for (int i = 0; i < _transformData.Length; i++)
					target[i] = source[_transformData[i]];
			}

			return result;
		}

		private int GetOriginalX(int x) => _bounds.X + (int)Math.Round(x / _scale.X);

		private int GetOriginalY(int y) => _bounds.Y + (int)Math.Round(y / _scale.Y);
	}
}
