using System;

namespace Dalledor.FFmpeg
{
	/// <summary>
	/// Display matrix structure.
	/// </summary>
	public struct DisplayMatrix
	{
		/// <summary>
		/// 3x3 matrix - element a.
		/// </summary>
		public Int32 A;

		/// <summary>
		/// 3x3 matrix - element b.
		/// </summary>
		public Int32 B;

		/// <summary>
		/// 3x3 matrix - element u.
		/// </summary>
		public Int32 U;

		/// <summary>
		/// 3x3 matrix - element c.
		/// </summary>
		public Int32 C;

		/// <summary>
		/// 3x3 matrix - element d.
		/// </summary>
		public Int32 D;

		/// <summary>
		/// 3x3 matrix - element v.
		/// </summary>
		public Int32 V;

		/// <summary>
		/// 3x3 matrix - element x.
		/// </summary>
		public Int32 X;

		/// <summary>
		/// 3x3 matrix - element y.
		/// </summary>
		public Int32 Y;

		/// <summary>
		/// 3x3 matrix - element w.
		/// </summary>
		public Int32 W;

		/// <summary>
		/// Reads nine consecutive Int32 values in row-major order a, b, u, c, d, v, x, y, w; the
		/// pointer must reference at least nine readable elements.
		/// </summary>
		internal unsafe DisplayMatrix(Int32* matrix)
		{
			A = *(matrix);
			B = *(matrix + 1);
			U = *(matrix + 2);
			C = *(matrix + 3);
			D = *(matrix + 4);
			V = *(matrix + 5);
			X = *(matrix + 6);
			Y = *(matrix + 7);
			W = *(matrix + 8);
		}
	}
}
