using System.Linq;
using Dalledor.FFmpeg;
using Xunit;

namespace Recar2.Tests.DalledorFFmpeg
{
    /// <summary>
    /// The defaults of FFmpeg 5.1's options as Option reads them.
    /// </summary>
    public class OptionDefaultsTests
    {
        [Fact]
        public void RationalAndVideoRateDefaultsAreReadAsFractions()
        {
            // The testsrc filter's sar is a rational option with the default 1, and its rate a
            // video rate option with the default "25".
            var options = Library.Filters.First(filter => filter.Name == "testsrc").Class.Options;

            Assert.True(options.First(option => option.Name == "sar").TryGetDefaultValue(out Rational sar));
            Assert.Equal(new Rational(1, 1), sar);
            Assert.True(options.First(option => option.Name == "rate").TryGetDefaultValue(out Rational rate));
            Assert.Equal(new Rational(25, 1), rate);
        }

        [Fact]
        public void ColourDefaultIsReadAsRgba()
        {
            // The color filter's color is a colour option with the default "black".
            var color = Library.Filters.First(filter => filter.Name == "color").Class.Options.First(option => option.Name == "color");

            Assert.True(color.TryGetDefaultValue(out long rgba));
            Assert.Equal(0x000000FFL, rgba);
            Assert.True(color.TryGetDefaultValue(out ulong unsigned));
            Assert.Equal(0x000000FFUL, unsigned);
        }
    }
}
