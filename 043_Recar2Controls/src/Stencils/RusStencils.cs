/*
 * Registers each stencil type through the generic extension, which creates instances with the
 * type's parameterless constructor, under the listed ids. One type can serve many ids.
 */
using Dalledor;

namespace Recar2.Controls.Stencils {
    /// <summary>
    /// Трафареты для отрисовки российских номерных знаков
    /// </summary>
    internal static class RusStencils {
        /// <summary>
        /// Регистрация трафаретов в репозитории
        /// </summary>
        public static void Register(IStencilsRepositoryBuilder builder) {
            Verify.Argument.IsNotNull(builder, nameof(builder));
            // Each string after the type is a separate id passed in the params array.
            builder.RegisterStencil<DefaultRusStencil>("RU_N01_a000aa00", "RU_N02_a000aa100", "RU_N03_a000aa700", "RU_N18_a000aa77", "RU_N19_a000aa190", "RU_N20_a000aa777", "LPR_KZRU_a000aa00", "LPR_KZRU_a000aa000", "LPR_RU_a000aa00", "LPR_RU_a000aa000");
            builder.RegisterStencil<BusRusStencil>("RU_N06_aa00000", "LPR_KZRU_aa00000", "LPR_RU_aa00000");
            builder.RegisterStencil<PoliceRusStencil>("RU_N09_a000055", "LPR_RU_a000000");
            builder.RegisterStencil<MilitaryRusStencil>("RU_N10_0000aa55", "LPR_RU_0000aa00");
            builder.RegisterStencil<DiplomaticRusStencil>("RU_N07_000aD055", "RU_N08_000D00055", "LPR_RU_000a00000", "LPR_RU_000aa000");
            builder.RegisterStencil<DiplomaticRusStencil2>("RU_N14_000a00000");
            // Registered with an empty id array.
            builder.RegisterStencil<TransitRusStencil>();
            builder.RegisterStencil<TransitRusStencil2>("RU_N04_aa000a00", "LPR_KZRU_aa000a00", "LPR_RU_aa000a00");
            builder.RegisterStencil<TrailerRusStencil>("RU_N05_aa000000", "RU_N12_aa0000100", "LPR_KZRU_aa0000000", "LPR_RU_aa0000000", "LPR_KZRU_aa000000", "LPR_RU_aa000000");
            builder.RegisterStencil<TractorRusStencil>("RU_N11_0000_aa00", "RU_N13_0000_aa00", "LPR_KZRU_0000_aa00", "LPR_RU_0000_aa00", "LPR_RU_2L_0000_aa00", "LPR_RU_2L_0000_aa000");
            builder.RegisterStencil<NewRusStencil>("RU_N15_a000_aa00", "RU_N16_a000_aa000", "RU_N17_a000_aa700", "LPR_KZRU_a000_aa00", "LPR_RU_a000_aa00", "LPR_RU_a000_aa000", "LPR_RU_2L_a000_aa00", "LPR_RU_2L_a000_aa000");
        }
    }
}
