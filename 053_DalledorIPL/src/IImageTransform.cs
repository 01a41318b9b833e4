/*
 * Defines the geometry types the spatial transforms share. TransformedImageBounds is an immutable
 * rectangle with a float location and an integer size. Its Calculate overloads map the four
 * corners of a source area through a Matrix3x3 and take their bounding box. TransformedImageMap
 * holds one PointF per pixel of such bounds in row-major order, and each entry starts at that
 * pixel's own coordinate. Modifiers and Transform then rewrite entries in place, Reset reuses the
 * buffer and Clone copies it. A factory exposes the public constructor through
 * ITransformedImageMapFactory.
 */
using System;

namespace Dalledor.IPL
{
	using Math = System.Math;
	public readonly struct TransformedImageBounds : IEquatable<TransformedImageBounds>
	{
		/// <summary>
		/// Every Calculate overload returns this when the input, or its mapped size, is not
		/// positive.
		/// </summary>
		public static readonly TransformedImageBounds Empty = new TransformedImageBounds(0, 0, 0, 0);

		/// <summary>
		/// Location uses the last pixel on each side (X + Width - 1), while GetSize uses the outer
		/// edge (X + Width). For an identity matrix and a 10×10 area at the origin this yields
		/// location (0,0) and size 10×10, not 9×9.
		/// </summary>
		private static Dalledor.Primitives.PointF GetLocation(Dalledor.Primitives.RectangleF sourceImageBounds, Matrix3x3 transformMatrix)
		{
			Dalledor.Primitives.PointF pLeftTop = transformMatrix.Transform(sourceImageBounds.X, sourceImageBounds.Y);
			Dalledor.Primitives.PointF pRightTop = transformMatrix.Transform(sourceImageBounds.X + sourceImageBounds.Width - 1, sourceImageBounds.Y);
			Dalledor.Primitives.PointF pRightBottom = transformMatrix.Transform(
				sourceImageBounds.X + sourceImageBounds.Width - 1,
				sourceImageBounds.Y + sourceImageBounds.Height - 1);
			Dalledor.Primitives.PointF pLeftBottom = transformMatrix.Transform(sourceImageBounds.X, sourceImageBounds.Y + sourceImageBounds.Height - 1);

			// The box's top-left is the minimum over all four mapped corners, so it stays correct
			// when the matrix rotates or flips the area.
			float minX = Math.Min(Math.Min(pLeftTop.X, pRightTop.X), Math.Min(pRightBottom.X, pLeftBottom.X));
			float minY = Math.Min(Math.Min(pLeftTop.Y, pRightTop.Y), Math.Min(pRightBottom.Y, pLeftBottom.Y));

			return new Dalledor.Primitives.PointF(minX, minY);
		}

		private static Dalledor.Primitives.Size GetSize(Dalledor.Primitives.RectangleF sourceImageBounds, Matrix3x3 transformMatrix)
		{
			Dalledor.Primitives.PointF pLeftTop = transformMatrix.Transform(sourceImageBounds.X, sourceImageBounds.Y);
			Dalledor.Primitives.PointF pRightTop = transformMatrix.Transform(sourceImageBounds.X + sourceImageBounds.Width, sourceImageBounds.Y);
			Dalledor.Primitives.PointF pRightBottom = transformMatrix.Transform(
				sourceImageBounds.X + sourceImageBounds.Width,
				sourceImageBounds.Y + sourceImageBounds.Height);
			Dalledor.Primitives.PointF pLeftBottom = transformMatrix.Transform(sourceImageBounds.X, sourceImageBounds.Y + sourceImageBounds.Height);

			float minX = Math.Min(Math.Min(pLeftTop.X, pRightTop.X), Math.Min(pRightBottom.X, pLeftBottom.X));
			float maxX = Math.Max(Math.Max(pLeftTop.X, pRightTop.X), Math.Max(pRightBottom.X, pLeftBottom.X));
			float minY = Math.Min(Math.Min(pLeftTop.Y, pRightTop.Y), Math.Min(pRightBottom.Y, pLeftBottom.Y));
			float maxY = Math.Max(Math.Max(pLeftTop.Y, pRightTop.Y), Math.Max(pRightBottom.Y, pLeftBottom.Y));

			float width = maxX - minX;
			float height = maxY - minY;

			// Fractional extents round up, so a width of 4.5 from scaling 3 by 1.5 becomes 5.
			return new Dalledor.Primitives.Size((int)MathF.Ceiling(width), (int)MathF.Ceiling(height));
		}

		/// <summary>
		/// Same corner logic as the RectangleF overload, applied to an existing
		/// TransformedImageBounds.
		/// </summary>
		private static Dalledor.Primitives.PointF GetLocation(TransformedImageBounds bounds, Matrix3x3 transformMatrix)
		{
			Dalledor.Primitives.PointF pLeftTop = transformMatrix.Transform(bounds.X, bounds.Y);
			Dalledor.Primitives.PointF pRightTop = transformMatrix.Transform(bounds.X + bounds.Width - 1, bounds.Y);
			Dalledor.Primitives.PointF pRightBottom = transformMatrix.Transform(
				bounds.X + bounds.Width - 1,
				bounds.Y + bounds.Height - 1);
			Dalledor.Primitives.PointF pLeftBottom = transformMatrix.Transform(bounds.X, bounds.Y + bounds.Height - 1);

			float minX = Math.Min(Math.Min(pLeftTop.X, pRightTop.X), Math.Min(pRightBottom.X, pLeftBottom.X));
			float minY = Math.Min(Math.Min(pLeftTop.Y, pRightTop.Y), Math.Min(pRightBottom.Y, pLeftBottom.Y));

			return new Dalledor.Primitives.PointF(minX, minY);
		}

		private static Dalledor.Primitives.Size GetSize(TransformedImageBounds bounds, Matrix3x3 transformMatrix)
		{
			Dalledor.Primitives.PointF pLeftTop = transformMatrix.Transform(bounds.X, bounds.Y);
			Dalledor.Primitives.PointF pRightTop = transformMatrix.Transform(bounds.X + bounds.Width, bounds.Y);
			Dalledor.Primitives.PointF pRightBottom = transformMatrix.Transform(
				bounds.X + bounds.Width,
				bounds.Y + bounds.Height);
			Dalledor.Primitives.PointF pLeftBottom = transformMatrix.Transform(bounds.X, bounds.Y + bounds.Height);

			float minX = Math.Min(Math.Min(pLeftTop.X, pRightTop.X), Math.Min(pRightBottom.X, pLeftBottom.X));
			float maxX = Math.Max(Math.Max(pLeftTop.X, pRightTop.X), Math.Max(pRightBottom.X, pLeftBottom.X));
			float minY = Math.Min(Math.Min(pLeftTop.Y, pRightTop.Y), Math.Min(pRightBottom.Y, pLeftBottom.Y));
			float maxY = Math.Max(Math.Max(pLeftTop.Y, pRightTop.Y), Math.Max(pRightBottom.Y, pLeftBottom.Y));

			float width = maxX - minX;
			float height = maxY - minY;

			return new Dalledor.Primitives.Size((int)MathF.Ceiling(width), (int)MathF.Ceiling(height));
		}

		/// <summary>
		/// Treats the size as an area anchored at the origin, otherwise following the same corner
		/// logic.
		/// </summary>
		private static Dalledor.Primitives.PointF GetLocation(Dalledor.Primitives.SizeF sourceImageSize, Matrix3x3 transformMatrix)
		{
			Dalledor.Primitives.PointF pLeftTop = transformMatrix.Transform(0, 0);
			Dalledor.Primitives.PointF pRightTop = transformMatrix.Transform(sourceImageSize.Width - 1, 0);
			Dalledor.Primitives.PointF pRightBottom = transformMatrix.Transform(sourceImageSize.Width - 1, sourceImageSize.Height - 1);
			Dalledor.Primitives.PointF pLeftBottom = transformMatrix.Transform(0, sourceImageSize.Height - 1);

			float minX = Math.Min(Math.Min(pLeftTop.X, pRightTop.X), Math.Min(pRightBottom.X, pLeftBottom.X));
			float minY = Math.Min(Math.Min(pLeftTop.Y, pRightTop.Y), Math.Min(pRightBottom.Y, pLeftBottom.Y));

			return new Dalledor.Primitives.PointF(minX, minY);
		}

		private static Dalledor.Primitives.Size GetSize(Dalledor.Primitives.SizeF sourceImageSize, Matrix3x3 transformMatrix)
		{
			Dalledor.Primitives.PointF pLeftTop = transformMatrix.Transform(0, 0);
			Dalledor.Primitives.PointF pRightTop = transformMatrix.Transform(sourceImageSize.Width, 0);
			Dalledor.Primitives.PointF pRightBottom = transformMatrix.Transform(sourceImageSize.Width, sourceImageSize.Height);
			Dalledor.Primitives.PointF pLeftBottom = transformMatrix.Transform(0, sourceImageSize.Height);

			float minX = Math.Min(Math.Min(pLeftTop.X, pRightTop.X), Math.Min(pRightBottom.X, pLeftBottom.X));
			float maxX = Math.Max(Math.Max(pLeftTop.X, pRightTop.X), Math.Max(pRightBottom.X, pLeftBottom.X));
			float minY = Math.Min(Math.Min(pLeftTop.Y, pRightTop.Y), Math.Min(pRightBottom.Y, pLeftBottom.Y));
			float maxY = Math.Max(Math.Max(pLeftTop.Y, pRightTop.Y), Math.Max(pRightBottom.Y, pLeftBottom.Y));

			float width = maxX - minX;
			float height = maxY - minY;

			return new Dalledor.Primitives.Size((int)MathF.Ceiling(width), (int)MathF.Ceiling(height));
		}

		/// <summary>
		/// Empty input is rejected first. The mapped size is then checked before the location is
		/// computed, so a matrix that collapses the area returns Empty early. Example: a 100×50
		/// area at the origin under a translation by (10.5, 3) gives size 100×50 at (10.5, 3).
		/// </summary>
		public static TransformedImageBounds Calculate(Dalledor.Primitives.RectangleF sourceImageBounds, Matrix3x3 transformMatrix)
		{
			Verify.Argument.IsNotNull(transformMatrix, nameof(transformMatrix));

			if (sourceImageBounds.Width <= 0 || sourceImageBounds.Height <= 0)
				return Empty;

			Dalledor.Primitives.Size newSize = GetSize(sourceImageBounds, transformMatrix);

			if (newSize.Width <= 0 || newSize.Height <= 0)
				return Empty;

			Dalledor.Primitives.PointF newLocation = GetLocation(sourceImageBounds, transformMatrix);

			return new TransformedImageBounds(newLocation, newSize);
		}

		public static TransformedImageBounds Calculate(TransformedImageBounds bounds, Matrix3x3 transformMatrix)
		{
			Verify.Argument.IsNotNull(transformMatrix, nameof(transformMatrix));

			if (bounds.Width <= 0 || bounds.Height <= 0)
				return Empty;

			Dalledor.Primitives.Size newSize = GetSize(bounds, transformMatrix);

			if (newSize.Width <= 0 || newSize.Height <= 0)
				return Empty;

			Dalledor.Primitives.PointF newLocation = GetLocation(bounds, transformMatrix);

			return new TransformedImageBounds(newLocation, newSize);
		}

		/// <summary>
		/// Integer rectangles are converted to RectangleF and follow that path.
		/// </summary>
		public static TransformedImageBounds Calculate(Dalledor.Primitives.Rectangle sourceImageBounds, Matrix3x3 transformMatrix)
		{
			Verify.Argument.IsNotNull(transformMatrix, nameof(transformMatrix));

			if (sourceImageBounds.Width <= 0 || sourceImageBounds.Height <= 0)
				return Empty;

			Dalledor.Primitives.Size newSize = GetSize((Dalledor.Primitives.RectangleF)sourceImageBounds, transformMatrix);

			if (newSize.Width <= 0 || newSize.Height <= 0)
				return Empty;

			Dalledor.Primitives.PointF newLocation = GetLocation((Dalledor.Primitives.RectangleF)sourceImageBounds, transformMatrix);

			return new TransformedImageBounds(newLocation, newSize);
		}

		public static TransformedImageBounds Calculate(Dalledor.Primitives.SizeF sourceImageSize, Matrix3x3 transformMatrix)
		{
			Verify.Argument.IsNotNull(transformMatrix, nameof(transformMatrix));

			if (sourceImageSize.Width <= 0 || sourceImageSize.Height <= 0)
				return Empty;

			Dalledor.Primitives.Size newSize = GetSize(sourceImageSize, transformMatrix);

			if (newSize.Width <= 0 || newSize.Height <= 0)
				return Empty;

			Dalledor.Primitives.PointF newLocation = GetLocation(sourceImageSize, transformMatrix);

			return new TransformedImageBounds(newLocation, newSize);
		}

		/// <summary>
		/// Integer sizes are converted to SizeF and follow that path.
		/// </summary>
		public static TransformedImageBounds Calculate(Dalledor.Primitives.Size sourceImageSize, Matrix3x3 transformMatrix)
		{
			Verify.Argument.IsNotNull(transformMatrix, nameof(transformMatrix));

			if (sourceImageSize.Width <= 0 || sourceImageSize.Height <= 0)
				return Empty;

			Dalledor.Primitives.Size newSize = GetSize((Dalledor.Primitives.SizeF)sourceImageSize, transformMatrix);

			if (newSize.Width <= 0 || newSize.Height <= 0)
				return Empty;

			Dalledor.Primitives.PointF newLocation = GetLocation((Dalledor.Primitives.SizeF)sourceImageSize, transformMatrix);

			return new TransformedImageBounds(newLocation, newSize);
		}

		/// <summary>
		/// The location keeps the fractional minimum corner; the size is whole pixels after
		/// Calculate rounds it up.
		/// </summary>
		public float X { get; }

		public float Y { get; }

		public Dalledor.Primitives.PointF Location => new Dalledor.Primitives.PointF(X, Y);

		public int Width { get; }

		public int Height { get; }

		public Dalledor.Primitives.Size Size => new Dalledor.Primitives.Size(Width, Height);

		public TransformedImageBounds(float x, float y, int width, int height)
		{
			X = x;
			Y = y;
			Width = width;
			Height = height;
		}

		public TransformedImageBounds(Dalledor.Primitives.PointF location, Dalledor.Primitives.Size size)
		{
			X = location.X;
			Y = location.Y;
			Width = size.Width;
			Height = size.Height;
		}

		/// <summary>
		/// Exact float comparison: bounds that differ only by rounding in X or Y are unequal.
		/// </summary>
		public static bool operator ==(TransformedImageBounds left, TransformedImageBounds right)
		{
			return left.X == right.X && left.Y == right.Y && left.Width == right.Width && left.Height == right.Height;
		}

		public static bool operator !=(TransformedImageBounds left, TransformedImageBounds right)
		{
			return left.X != right.X || left.Y != right.Y || left.Width != right.Width || left.Height != right.Height;
		}

		public override bool Equals(object obj)
		{
			if (obj is TransformedImageBounds bounds)
				return this == bounds;

			return false;
		}

		public bool Equals(TransformedImageBounds other)
		{
			return this == other;
		}

		/// <summary>
		/// Each field is truncated to an integer and rotated by a different amount (Y by 13, Width
		/// by 26, Height by 7) before XOR, so equal bounds always hash equally.
		/// </summary>
		public override int GetHashCode()
		{
			return (int)(uint)X ^ ((int)(uint)Y << 13 | (int)(uint)Y >>> 19) ^ (Width << 26 | Width >>> 6) ^ (Height << 7 | Height >>> 25);
		}

		public override string ToString()
		{
			return $"{{X={this.X},Y={this.Y},Width={this.Width},Height={this.Height}}}";
		}
	}

	/// <summary>
	/// Holds one PointF per pixel of Bounds. The modifiers shown apply to every entry the same
	/// mapping their TransformedToOriginal applies to one point.
	/// </summary>
	public class TransformedImageMap : ICloneable
	{
		private sealed class FactoryImpl : ITransformedImageMapFactory
		{
			public TransformedImageMap Create(
				Dalledor.Primitives.Size sourceImageSize,
				TransformedImageBounds bounds,
				ITransformedImageMapInitializer? initializer = null)
			{
				return new TransformedImageMap(sourceImageSize, bounds, initializer);
			}
		}

		public Dalledor.Primitives.PointF[] Data { get; private set; }

		public Dalledor.Primitives.Size SourceImageSize { get; private set; }

		public TransformedImageBounds Bounds { get; private set; }

		/// <summary>
		/// Indexers return references so callers can update an entry in place. x and y are offsets
		/// inside Bounds, not absolute coordinates.
		/// </summary>
		public ref Dalledor.Primitives.PointF this[int x, int y] => ref Data[y * Bounds.Width + x];

		public ref Dalledor.Primitives.PointF this[Dalledor.Primitives.Point p] => ref Data[p.Y * Bounds.Width + p.X];

		/// <summary>
		/// Used by Clone to wrap an already filled array without validation or re-initialization.
		/// </summary>
		private TransformedImageMap(
			Dalledor.Primitives.Size sourceImageSize,
			TransformedImageBounds bounds,
			Dalledor.Primitives.PointF[] data)
		{
			SourceImageSize = sourceImageSize;
			Bounds = bounds;
			Data = data;
		}

		public TransformedImageMap(
			Dalledor.Primitives.Size sourceImageSize,
			TransformedImageBounds bounds,
			ITransformedImageMapInitializer? initializer = null)
		{
			Verify.Argument.IsInRange(sourceImageSize.Width > 0 && sourceImageSize.Height > 0,
				nameof(sourceImageSize), "Positive size required.");
			Verify.Argument.IsInRange(bounds.Width > 0 && bounds.Height > 0,
				nameof(bounds), "Positive size bounds required.");

			SourceImageSize = sourceImageSize;
			Bounds = bounds;
			// The array is exactly Width·Height long here; Reset may later leave it longer.
			Data = new Dalledor.Primitives.PointF[bounds.Width * bounds.Height];
			Reset(initializer);
		}

		/// <summary>
		/// Inverts the matrix and uses only its first two rows, so every stored point is mapped
		/// affinely by the inverse.
		/// </summary>
		public unsafe void Transform(Matrix3x3 transformMatrix)
		{
			Verify.Argument.IsNotNull(transformMatrix, nameof(transformMatrix));
			transformMatrix = transformMatrix.GetInverse();
			fixed (Dalledor.Primitives.PointF* fixedData = Data)
			{
				Dalledor.Primitives.PointF* p = fixedData;
				Dalledor.Primitives.PointF* pEnd = fixedData + Bounds.Width * Bounds.Height;
				float m00 = transformMatrix.M00;
				float m01 = transformMatrix.M01;
				float m02 = transformMatrix.M02;
				float m10 = transformMatrix.M10;
				float m11 = transformMatrix.M11;
				float m12 = transformMatrix.M12;

				// Row-major walk: each outer pass handles one row of Bounds.Width entries and
				// stops at Width·Height, past which any extra buffer is left alone.
				while (p != pEnd)
				{
					for (Dalledor.Primitives.PointF* pp = p + Bounds.Width; p != pp; ++p)
						*p = new Dalledor.Primitives.PointF(
							m00 * p->X + m01 * p->Y + m02,
							m10 * p->X + m11 * p->Y + m12);
				}
			}
		}

		public void Reset(
			Dalledor.Primitives.Size sourceImageSize,
			TransformedImageBounds bounds,
			ITransformedImageMapInitializer? initializer = null)
		{
			Verify.Argument.IsInRange(sourceImageSize.Width > 0 && sourceImageSize.Height > 0,
				nameof(sourceImageSize), "Positive size required.");
			Verify.Argument.IsInRange(bounds.Width > 0 && bounds.Height > 0,
				nameof(bounds), "Positive size bounds required.");

			SourceImageSize = sourceImageSize;
			Bounds = bounds;

			// The buffer grows only when too small and never shrinks. Loops stop at Width·Height,
			// so any trailing entries are ignored.
			if (Data.Length < bounds.Width * bounds.Height)
				Data = new Dalledor.Primitives.PointF[bounds.Width * bounds.Height];

			Reset(initializer);
		}

		public void Reset(ITransformedImageMapInitializer? initializer = null)
		{
			// Null selects the default initializer, which sets each entry back to its own pixel
			// coordinate.
			if (initializer is null)
				initializer = DefaultTransformedImageMapInitializer.Instance;

			initializer.Initialize(Data, Bounds);
		}

		public TransformedImageMap Clone()
		{
			// Array.Clone gives the copy its own buffer of PointF values, unused tail included, so
			// changing the clone leaves this map untouched.
			return new TransformedImageMap(SourceImageSize, Bounds, (Dalledor.Primitives.PointF[])Data.Clone());
		}

		object ICloneable.Clone() => Clone();

		public static ITransformedImageMapFactory Factory { get; } = new FactoryImpl();

		private sealed class DefaultTransformedImageMapInitializer : ITransformedImageMapInitializer
		{
			public static ITransformedImageMapInitializer Instance { get; } = new DefaultTransformedImageMapInitializer();

			/// <summary>
			/// Fills row-major: entry (col, row) becomes (bounds.X + col, bounds.Y + row). With X =
			/// 10.5, Y = 3 and a 2×2 size the entries are (10.5,3), (11.5,3), (10.5,4) and
			/// (11.5,4).
			/// </summary>
			public unsafe void Initialize(Dalledor.Primitives.PointF[] data, TransformedImageBounds bounds)
			{
				float dy = bounds.Y;
				int boundsWidth = bounds.Width;
				float x0 = bounds.X;
				fixed (Dalledor.Primitives.PointF* fixedData = data)
				{
					Dalledor.Primitives.PointF* p = fixedData;
					Dalledor.Primitives.PointF* pEnd = fixedData + boundsWidth * bounds.Height;
					while (p != pEnd)
					{
						Dalledor.Primitives.PointF* pRowEnd = p + boundsWidth;
						float dx = x0;
						while (p != pRowEnd)
						{
							*p++ = new Dalledor.Primitives.PointF(dx, dy);
							dx++;
						}

						dy++;
					}
				}
			}
		}
	}
}
