/*
 * Checks RectangleF.Inflate with both an integer Size and a floating SizeF.
 */
using Dalledor.Primitives;
using Xunit;

namespace Recar2.Tests.DalledorGeometry
{
	public class RectangleFTests
	{
		[Fact]
		public void InflateBySizeGivesTheEnlargedRectangle()
		{
			var rectangle = new RectangleF(10, 10, 4, 4);
			// Each side moves out by the size, so x 10-1=9, y 10-2=8, width 4+2·1=6 and height
			// 4+2·2=8.
			Assert.Equal(new RectangleF(9, 8, 6, 8), rectangle.Inflate(new Size(1, 2)));
			Assert.Equal(new RectangleF(9, 8, 6, 8), rectangle.Inflate(new SizeF(1, 2)));
		}
	}
}
