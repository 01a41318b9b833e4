/*
 * Checks that a WildcardPattern has to match the whole value, so characters left over past the
 * pattern's end make the check fail.
 */
using Dalledor.Http;
using Xunit;

namespace Recar2.Tests.DalledorHttp
{
	public class WildcardPatternTests
	{
		[Fact]
		public void ValueLongerThanThePatternDoesNotMatch()
		{
			Assert.False(new WildcardPattern("/data/*.json").Check("/data/lanes.jsonp"));
			Assert.False(new WildcardPattern("/cam?").Check("/cam12"));
		}
	}
}
