/*
 * Checks that a FilterBuilder keeps its criteria across Create calls, so the filter from the
 * second call requires both the prefix and the length.
 */
using CarControl.DataStorage;
using Xunit;

namespace Recar2.Tests.CarControlFramework
{
    public class FilterBuilderTests
    {
        // Two criteria written with different parameter names both apply.
        [Fact]
        public void CriteriaWithDifferentParameterNamesCombine()
        {
            var builder = new FilterBuilder<string>();
            builder.Create(plate => plate.StartsWith("A"));
            IFilter<string> filter = builder.Create(p => p.Length == 6);

            // A123BC meets both criteria, B123BC fails the prefix and A123B fails the length of
            // six.
            Assert.True(filter.Predicate("A123BC"));
            Assert.False(filter.Predicate("B123BC"));
            Assert.False(filter.Predicate("A123B"));
        }
    }
}
