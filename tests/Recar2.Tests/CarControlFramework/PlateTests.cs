using CarControl.Services;
using Xunit;

namespace Recar2.Tests.CarControlFramework
{
    public class PlateTests
    {
        [Fact]
        public void NormalizeTurnsCyrillicLookAlikesIntoLatinAndDropsSpaces()
        {
            // Cyrillic а, в, с, к and lower-case Latin x; spaces and tabs go away.
            Assert.Equal("A123BC77KX", new PlateNormalizer().Normalize(" а123 вс\t77 кx "));
        }

        [Fact]
        public void NormalizeKeepsAnAlreadyNormalPlate()
        {
            Assert.Equal("A123BC77", new PlateNormalizer().Normalize("A123BC77"));
        }

        [Fact]
        public void LatinToCyrillicMapsLookAlikesAndUpperCasesTheRest()
        {
            // The 'z' has no Cyrillic look-alike, so it is only upper-cased; inner spaces stay.
            Assert.Equal("А123ВС 77Z", new LatinToCyrilicConverter().Convert(" A123BC 77z "));
        }
    }
}
