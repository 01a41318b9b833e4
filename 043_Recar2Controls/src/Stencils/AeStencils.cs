/*
 * Registers the Ae plate stencils with a repository builder under fixed string keys. Each entry
 * passes a factory lambda that builds a new AeStencilParameters with the default brushes. The
 * lambda then overrides the flag type, region-line setting and segment template, and wraps the
 * parameters in either a single-line BaseAeStencilImpl or a TwoLinesAeStencilImpl. Stencils are
 * therefore created only when a lambda runs, and each run gets its own parameters object.
 */
namespace Recar2.Controls.Stencils
{
    using Dalledor;

    internal static class AeStencils
    {
        /// <summary>
        /// Checks the builder before the first registration. Twelve keys follow: six go to
        /// BaseAeStencilImpl and six to TwoLinesAeStencilImpl.
        /// </summary>
        public static void Register(IStencilsRepositoryBuilder builder)
        {
            Verify.Argument.IsNotNull(builder, "builder");

            builder.RegisterStencil(() =>
            {
                // N01 to N03 use letter-then-digits templates on the default black-on-white look
                // and differ only in digit count: five, four and three.
                var t = new AeStencilParameters
                {
                    FlagType = AeFlagType.IsForegroundBlackDubai,
                    Segments = new PlateSegment[]
                    {
                        new PlateSegment(1, 'X'),
                        new PlateSegment(5, '9')
                    }
                };
                // The same segment template can appear under several keys; the implementation
                // class, flag type and region setting tell them apart.
                return new BaseAeStencilImpl(t);
            }, "AE_N01_a00000");

            builder.RegisterStencil(() =>
            {
                var t = new AeStencilParameters
                {
                    FlagType = AeFlagType.IsForegroundBlackDubai,
                    Segments = new PlateSegment[]
                    {
                        new PlateSegment(1, 'X'),
                        new PlateSegment(4, '9')
                    }
                };
                return new BaseAeStencilImpl(t);
            }, "AE_N02_a0000");

            builder.RegisterStencil(() =>
            {
                var t = new AeStencilParameters
                {
                    FlagType = AeFlagType.IsForegroundBlackDubai,
                    Segments = new PlateSegment[]
                    {
                        new PlateSegment(1, 'X'),
                        new PlateSegment(3, '9')
                    }
                };
                return new BaseAeStencilImpl(t);
            }, "AE_N03_a000");

            builder.RegisterStencil(() =>
            {
                var t = new AeStencilParameters
                {
                    FlagType = AeFlagType.IsForegroundBlackDubai,
                    Segments = new PlateSegment[]
                    {
                        new PlateSegment(1, 'X'),
                        new PlateSegment(5, '9')
                    }
                };
                // N04 and N05 reuse the N01 and N02 templates but draw them with the two-line
                // implementation.
                return new TwoLinesAeStencilImpl(t);
            }, "AE_N04_a00000");

            builder.RegisterStencil(() =>
            {
                var t = new AeStencilParameters
                {
                    FlagType = AeFlagType.IsForegroundBlackDubai,
                    Segments = new PlateSegment[]
                    {
                        new PlateSegment(1, 'X'),
                        new PlateSegment(4, '9')
                    }
                };
                return new TwoLinesAeStencilImpl(t);
            }, "AE_N05_a0000");

            builder.RegisterStencil(() =>
            {
                // N06 to N08 are all-digit templates with IsRegionLine set, still single-line.
                // Their segments hold 1+5, 2+5 and 1+4 digits.
                var t = new AeStencilParameters
                {
                    FlagType = AeFlagType.IsForegroundBlackSymbol,
                    IsRegionLine = true,
                    Segments = new PlateSegment[]
                    {
                        new PlateSegment(1, '9'),
                        new PlateSegment(5, '9')
                    }
                };
                return new BaseAeStencilImpl(t);
            }, "AE_N06_000000");

            builder.RegisterStencil(() =>
            {
                var t = new AeStencilParameters
                {
                    FlagType = AeFlagType.IsForegroundBlackSymbol,
                    IsRegionLine = true,
                    Segments = new PlateSegment[]
                    {
                        new PlateSegment(2, '9'),
                        new PlateSegment(5, '9')
                    }
                };
                return new BaseAeStencilImpl(t);
            }, "AE_N07_0000000");

            builder.RegisterStencil(() =>
            {
                var t = new AeStencilParameters
                {
                    FlagType = AeFlagType.IsForegroundBlackSymbol,
                    IsRegionLine = true,
                    Segments = new PlateSegment[]
                    {
                        new PlateSegment(1, '9'),
                        new PlateSegment(4, '9')
                    }
                };
                return new BaseAeStencilImpl(t);
            }, "AE_N08_000000");

            builder.RegisterStencil(() =>
            {
                // N09 to N11 repeat the N06 to N08 templates on the two-line implementation with
                // the IsForegroundWhiteSymbolAD flag type.
                var t = new AeStencilParameters
                {
                    FlagType = AeFlagType.IsForegroundWhiteSymbolAD,
                    IsRegionLine = true,
                    Segments = new PlateSegment[]
                    {
                        new PlateSegment(1, '9'),
                        new PlateSegment(5, '9')
                    }
                };
                return new TwoLinesAeStencilImpl(t);
            }, "AE_N09_0_00000");

            builder.RegisterStencil(() =>
            {
                var t = new AeStencilParameters
                {
                    FlagType = AeFlagType.IsForegroundWhiteSymbolAD,
                    IsRegionLine = true,
                    Segments = new PlateSegment[]
                    {
                        new PlateSegment(2, '9'),
                        new PlateSegment(5, '9')
                    }
                };
                return new TwoLinesAeStencilImpl(t);
            }, "AE_N10_00_00000");

            builder.RegisterStencil(() =>
            {
                var t = new AeStencilParameters
                {
                    FlagType = AeFlagType.IsForegroundWhiteSymbolAD,
                    IsRegionLine = true,
                    Segments = new PlateSegment[]
                    {
                        new PlateSegment(1, '9'),
                        new PlateSegment(4, '9')
                    }
                };
                return new TwoLinesAeStencilImpl(t);
            }, "AE_N11_0_0000");

            builder.RegisterStencil(() =>
            {
                // The only entry that overrides the brushes: white foreground and white border on
                // the shared blue background, one five-digit segment, and the IsExport flag type.
                var t = new AeStencilParameters
                {
                    BackgroundBrush = AeStencilParameters.BlueBackgroundBrush,
                    ForegroundBrush = AeStencilParameters.WhiteForegroundBrush,
                    BorderBrush = AeStencilParameters.WhiteBorderBrush,
                    FlagType = AeFlagType.IsExport,
                    Segments = new PlateSegment[]
                    {
                        new PlateSegment(5, '9')
                    }
                };
                return new TwoLinesAeStencilImpl(t);
            }, "AE_N12_000000");

        }
    }
}
