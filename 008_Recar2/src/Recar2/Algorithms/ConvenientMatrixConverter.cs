using System;
using System.Collections.Generic;
using Dalledor;
using Dalledor.Imaging;
using Dalledor.IPL.Primitives;
using Dalledor.Primitives;
using IMatrix = Dalledor.Imaging.IMatrix;
using Scale = Recar2.Algorithms.Preprocessing.Scale;

namespace Recar2.Algorithms
{
	/// <summary>
	/// Matrix size and converter.
	/// </summary>
	public sealed partial class ConvenientMatrixConverter
	{
		private readonly int _matrixWidth;
		private readonly int _matrixHeight;
		private readonly Size _target;
		[CanBeNull] private readonly int[] _transformData;
		private readonly ExtScale _scale;
		private readonly Rectangle _bounds;

		/// <summary>
		/// Gets the binarized mask of ROI area.
		/// </summary>
		[CanBeNull]
		public BinaryMatrix Mask { get; }

		public Size MinPlateSize { get; }

		public Size MaxPlateSize { get; }
		private readonly Dictionary<Type, IMatrix> _matrixCache = new Dictionary<Type, IMatrix>();

		/// <summary>
		/// Initializes a new instance of the <see cref="ConvenientMatrixConverter"/>.
		/// </summary>
		/// <param name="matrixSize">Original matrix size.</param>
		/// <param name="bounds">Matrix bounds.</param>
		/// <param name="scale">Resizing scale.</param>
		/// <param name="mask">Optional ROI mask.</param>
		public ConvenientMatrixConverter(Size matrixSize, Rectangle bounds, ExtScale scale, [CanBeNull] BinaryMatrix mask = null)
		{
			Dalledor.Verify.Argument.IsPositive(matrixSize.Width, "matrixSize");
			Dalledor.Verify.Argument.IsPositive(matrixSize.Height, "matrixSize");
			// A zero scale would cause division by zero in the offset and original-coordinate
			// calculations.
			Dalledor.Verify.Argument.IsFalse(scale.X == 0 || scale.Y == 0, "scale");

			_matrixWidth = matrixSize.Width;
			_matrixHeight = matrixSize.Height;
			_scale = scale;

			// The ROI offset is snapped so that it maps to a whole pixel at this scale. For
			// example, x=101 at scale 0.5 gives round(50.5)=50 (banker's rounding), and
			// 50/0.5=100.
			var offsetX = (int)(Math.Round(bounds.X * _scale.X) / _scale.X);
			var offsetY = (int)(Math.Round(bounds.Y * _scale.Y) / _scale.Y);
			_bounds = new Rectangle(offsetX, offsetY, bounds.Width, bounds.Height);

			_target = bounds.Size.ApplyScale(_scale);

			if (_target.Width < 0 || _target.Height < 0)
			{
				throw new ArgumentException("Size plate parameters is wrong.");
			}

			MinPlateSize = scale.MinPlateSize;
			MaxPlateSize = scale.MaxPlateSize;

			// At scale 1 no transform data is built, and the field stays null.
			if (!_scale.IsDefault)
			{
				_transformData = CreateTransformData();
			}

			if (mask != null)
			{
				// The mask is stored already cropped and scaled to this converter's target size.
				Mask = (BinaryMatrix)this.GetMatrix(mask);
			}
		}

		/// <summary>
		/// Get matrix by specified matrix.
		/// </summary>
		/// <typeparam name="T">Matrix data type.</typeparam>
		/// <param name="matrix">Part of the original matrix.</param>
		/// <returns>Scaled matrix.</returns>
		public BaseMatrix<T> GetMatrix<T>(BaseMatrix<T> matrix) where T : unmanaged => 
			this.Transform(matrix);

		/// <summary>
		/// Get matrix pack by specified data.
		/// </summary>
		/// <param name="matrix">Part of the original matrix.</param>
		/// <returns>Matrix pack.</returns>
		public MatrixPack GetMatrixPack(Matrix matrix) => 
			new MatrixPack(matrix, (Matrix)this.Transform<byte>(matrix), _bounds, new Scale(_scale.X, _scale.Y));

		public Rectangle GetOriginal(Rectangle rect) => Rectangle.FromLTRB(GetOriginalX(rect.X), GetOriginalY(rect.Y), GetOriginalX(rect.Right),
			GetOriginalY(rect.Bottom));

		public Point GetOriginal(Point point) => new Point(GetOriginalX(point.X), GetOriginalY(point.Y));

		private BaseMatrix<T> GetCacheMatrix<T>(BaseMatrix<T> matrix) where T : unmanaged
		{
			// One resized buffer is kept per element type and reused on every call, so earlier
			// results share the same object.
			if (_matrixCache.TryGetValue(typeof(T), out var cacheMatrix))
			{
				return (BaseMatrix<T>)cacheMatrix;
			}

			// A BinaryMatrix is cloned through its own Clone so the cached copy keeps the
			// BinaryMatrix type.
			var result = matrix is BinaryMatrix binaryMatrix ? (BaseMatrix<T>)(object)binaryMatrix.Clone() : matrix.Clone();
			
			_matrixCache.Add(typeof(T), result);

			result.Resize(_target);

			return result;
		}

		public override string ToString()
		{
			return $"scale: {_scale}";
		}
	}
}
