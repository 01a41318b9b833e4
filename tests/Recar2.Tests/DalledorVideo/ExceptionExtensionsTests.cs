using System;
using System.Linq;
using Xunit;

namespace Recar2.Tests.DalledorVideo
{
	public class ExceptionExtensionsTests
	{
		[Fact]
		public void AggregateIsListedOnceWithItsInnerExceptions()
		{
			var first = new InvalidOperationException("first");
			var second = new ArgumentException("second");
			var aggregate = new AggregateException(first, second);

			var listed = Dalledor.Video.ExceptionExtensions.AsEnumerable(aggregate).Take(10).ToArray();

			Assert.Equal(new Exception[] { aggregate, first, second }, listed);
		}
	}
}
