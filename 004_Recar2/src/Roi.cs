/*
 * Region of interest as an array of floating-point points; copies of the struct share the same
 * array.
 */
namespace Recar2
{
	public struct Roi
	{
		public System.Drawing.PointF[] Points
		{
			get;
			set;
		}
	}
}
