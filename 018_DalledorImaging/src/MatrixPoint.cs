/*
 * A plain pair of integer X and Y coordinates.
 */
namespace Dalledor.Imaging
{
	public struct MatrixPoint
	{
		public int X;
		public int Y;

		public MatrixPoint(int x, int y)
		{
			X = x;
			Y = y;
		}
	}
}
