using Dalledor.Video;
using Xunit;

namespace Recar2.Tests.DalledorVideo
{
	public class TestVideoSourceTests
	{
		// Without IsRandom the dot moves one pixel a step and turns back at the raster's edge.
		[Fact]
		public void DotTurnsBackAtTheEdgeWhenNotRandom()
		{
			using (var source = new TestVideoSource { IsRandom = false, MatrixWidth = 3, MatrixHeight = 3 })
			{
				source.Open();
				source.GoNext();
				source.GoNext();
				Assert.Equal("X=2, Y=2", source.ToString());
				source.GoNext();
				Assert.Equal("X=1, Y=1", source.ToString());
			}
		}
	}
}
