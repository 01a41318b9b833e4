using System;
using CarControl.Localization;
using Xunit;

namespace Recar2.Tests.CarControlFramework
{
    public class EnumFlagLocalizationTests
    {
        [Flags]
        public enum Lanes : byte { Entry = 1, Exit = 2 }

        // A combined value of a byte flags enum is named by its flags.
        [Fact]
        public void CombinedFlagsOfAByteEnumAreNamedByTheirFlags()
        {
            Assert.Equal("Entry, Exit", EnumFlagLocalization.GetDisplayName(Lanes.Entry | Lanes.Exit).Value);
        }
    }
}
