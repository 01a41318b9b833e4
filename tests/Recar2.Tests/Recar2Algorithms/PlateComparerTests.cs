using Recar2.Algorithms.Preprocessing;
using Xunit;

namespace Recar2.Tests.Recar2Algorithms
{
    // Comparing a read plate with a known one, as KnownPlatesAlgorithm does, through the
    // character similarity table embedded in the assembly.
    public class PlateComparerTests
    {
        [Fact]
        public void LookAlikeCharactersCountAsPartlyTheSame()
        {
            Assert.Equal(1.0, PlateComparer.CalcSimilarity("A123BC77", "A123BC77", 1));
            // 8 and B look alike: 7 equal characters, and the 8/B pair scores half.
            Assert.Equal(7.5 / 8, PlateComparer.CalcSimilarity("A123BC77", "A1238C77", 1));
            // K and B do not: only the 7 equal characters count.
            Assert.Equal(7.0 / 8, PlateComparer.CalcSimilarity("A123BC77", "A123KC77", 1));
        }
    }
}
