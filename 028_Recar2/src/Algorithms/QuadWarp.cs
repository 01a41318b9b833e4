using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Primitives;

namespace Recar2.Algorithms;

/// <summary>
/// A quadrilateral given by its corners in the order top-left, top-right, bottom-right, bottom-left (the
/// order of <see cref="PlateCornersDetectionResult.Points"/>).
/// </summary>
public readonly struct Quad
{
	public Quad(IReadOnlyList<Point> points)
	{
		Verify.Argument.IsTrue(points.Count == 4, nameof(points));
		TopLeft = points[0];
		TopRight = points[1];
		BottomRight = points[2];
		BottomLeft = points[3];
	}

	/// <summary> The corners of the rectangle x, y, width, height. </summary>
	public Quad(int x, int y, int width, int height)
	{
		TopLeft = new Point(x, y);
		TopRight = new Point(x + width, y);
		BottomRight = new Point(x + width, y + height);
		BottomLeft = new Point(x, y + height);
	}

	public Point TopLeft { get; }
	public Point TopRight { get; }
	public Point BottomRight { get; }
	public Point BottomLeft { get; }

	public static implicit operator QuadF(Quad quad) =>
		new(quad.TopLeft.X, quad.TopLeft.Y, quad.TopRight.X, quad.TopRight.Y,
			quad.BottomRight.X, quad.BottomRight.Y, quad.BottomLeft.X, quad.BottomLeft.Y);
}

/// <summary>
/// A quadrilateral with fractional corners, in the order of <see cref="Quad"/>.
/// </summary>
public readonly struct QuadF
{
	private readonly float[] _xy;

	/// <summary> The corners of the rectangle x, y, width, height. </summary>
	public QuadF(float x, float y, float width, float height)
		: this(x, y, x + width, y, x + width, y + height, x, y + height)
	{
	}

	public QuadF(float x0, float y0, float x1, float y1, float x2, float y2, float x3, float y3)
	{
		_xy = new[] { x0, y0, x1, y1, x2, y2, x3, y3 };
	}

	public float X(int corner) => _xy[2 * corner];

	public float Y(int corner) => _xy[2 * corner + 1];

	public float Width => Extent(0);

	public float Height => Extent(1);

	private float Extent(int axis)
	{
		var values = new[] { _xy[axis], _xy[axis + 2], _xy[axis + 4], _xy[axis + 6] };
		return values.Max() - values.Min();
	}

	/// <summary>
	/// The projective transform (3x3, last element 1) that takes the corners of <paramref name="from"/> to
	/// those of <paramref name="to"/>.
	/// </summary>
	internal static double[] Homography(QuadF from, QuadF to)
	{
		// Eight equations in the eight unknowns h0..h7, solved by Gaussian elimination.
		var a = new double[8, 9];
		for (var i = 0; i < 4; i++)
		{
			double x = from.X(i), y = from.Y(i), u = to.X(i), v = to.Y(i);
			var r = 2 * i;
			a[r, 0] = x; a[r, 1] = y; a[r, 2] = 1; a[r, 6] = -x * u; a[r, 7] = -y * u; a[r, 8] = u;
			a[r + 1, 3] = x; a[r + 1, 4] = y; a[r + 1, 5] = 1; a[r + 1, 6] = -x * v; a[r + 1, 7] = -y * v; a[r + 1, 8] = v;
		}

		for (var col = 0; col < 8; col++)
		{
			var pivot = col;
			for (var row = col + 1; row < 8; row++)
			{
				if (Math.Abs(a[row, col]) > Math.Abs(a[pivot, col]))
					pivot = row;
			}

			if (Math.Abs(a[pivot, col]) < 1e-12)
				throw new ArgumentException("The quadrilateral is degenerate.");

			for (var k = 0; k < 9; k++)
				(a[col, k], a[pivot, k]) = (a[pivot, k], a[col, k]);

			for (var row = 0; row < 8; row++)
			{
				if (row == col)
					continue;
				var f = a[row, col] / a[col, col];
				for (var k = col; k < 9; k++)
					a[row, k] -= f * a[col, k];
			}
		}

		var h = new double[9];
		for (var i = 0; i < 8; i++)
			h[i] = a[i, 8] / a[i, i];
		h[8] = 1;
		return h;
	}
}

/// <summary>
/// Warps the source quadrilateral of an image onto the destination quadrilateral of a new image whose size
/// is that of the destination quadrilateral's bounds; pixels are sampled bilinearly.
/// </summary>
public static class QuadWarp
{
	public static void Transform(ImageData source, Reference<ImageData> target, QuadF sourceQuad, QuadF targetQuad, IImageDataAllocator allocator)
	{
		var size = new Size((int)Math.Round(targetQuad.Width), (int)Math.Round(targetQuad.Height));
		Warp.Run(source, target, QuadF.Homography(targetQuad, sourceQuad), size, allocator, bilinear: true);
	}
}

/// <summary>
/// Warps the source quadrilateral of an image onto a whole new image of the given size, taking the nearest
/// pixel.
/// </summary>
public static class FastQuadWarp
{
	public static void RunTransform(ImageData source, Reference<ImageData> target, Quad sourceQuad, Size size, IImageDataAllocator allocator)
	{
		Warp.Run(source, target, QuadF.Homography(new Quad(0, 0, size.Width, size.Height), sourceQuad), size, allocator, bilinear: false);
	}
}

internal static class Warp
{
	/// <summary>
	/// Fills a new image of <paramref name="size"/> in the source's format: each pixel takes the source pixel
	/// that <paramref name="h"/> maps it to; pixels mapped outside the source are black.
	/// </summary>
	public static unsafe void Run(ImageData source, Reference<ImageData> target, double[] h, Size size, IImageDataAllocator allocator, bool bilinear)
	{
		Verify.Argument.IsNotNull(source, nameof(source));
		Verify.Argument.IsNotNull(target, nameof(target));
		Verify.Argument.IsNotNull(allocator, nameof(allocator));

		var format = source.Format;
		if (format.Planes != 1 || format.Bpp % 8 != 0)
			throw new NotSupportedException($"Image format '{format}' is not supported.");
		if (!allocator.TryAllocate(target, format, size.Width, size.Height))
			throw new InvalidOperationException("Image allocation failed.");

		var channels = format.Bpp / 8;
		var dst = target.Value;
		var src = (byte*)source.Scan0;
		for (var y = 0; y < size.Height; y++)
		{
			var row = (byte*)dst.Scan0 + y * dst.Stride;
			for (var x = 0; x < size.Width; x++)
			{
				var w = h[6] * x + h[7] * y + h[8];
				var sx = (h[0] * x + h[1] * y + h[2]) / w;
				var sy = (h[3] * x + h[4] * y + h[5]) / w;
				for (var c = 0; c < channels; c++)
					row[x * channels + c] = bilinear ? Bilinear(source, src, channels, c, sx, sy) : Nearest(source, src, channels, c, sx, sy);
			}
		}
	}

	private static unsafe byte Nearest(ImageData image, byte* data, int channels, int c, double x, double y)
	{
		var ix = (int)Math.Round(x);
		var iy = (int)Math.Round(y);
		if (ix < 0 || iy < 0 || ix >= image.Width || iy >= image.Height)
			return 0;
		return data[iy * image.Stride + ix * channels + c];
	}

	private static unsafe byte Bilinear(ImageData image, byte* data, int channels, int c, double x, double y)
	{
		if (x < 0 || y < 0 || x > image.Width - 1 || y > image.Height - 1)
			return Nearest(image, data, channels, c, x, y);

		var x0 = (int)x;
		var y0 = (int)y;
		var x1 = Math.Min(x0 + 1, image.Width - 1);
		var y1 = Math.Min(y0 + 1, image.Height - 1);
		double fx = x - x0, fy = y - y0;
		double p00 = data[y0 * image.Stride + x0 * channels + c], p10 = data[y0 * image.Stride + x1 * channels + c];
		double p01 = data[y1 * image.Stride + x0 * channels + c], p11 = data[y1 * image.Stride + x1 * channels + c];
		var value = (p00 * (1 - fx) + p10 * fx) * (1 - fy) + (p01 * (1 - fx) + p11 * fx) * fy;
		return (byte)Math.Round(value);
	}
}
