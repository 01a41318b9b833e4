/*
 * Holds the editable settings of the convenient recognition algorithm and converts them to and
 * from an immutable ConvenientAlgorithmParameters. The constructor creates one setting object per
 * registered value and lists them in base.Settings. Fetch copies a parameters object into those
 * settings, and GetSnapshot builds a new parameters object from their current values. Each setting
 * takes its name and default from the nested Metadata class, whose defaults come from
 * ConvenientAlgorithmParameters.Defaults. MatrixesCount and ConvenientPlateSize are plain
 * properties outside base.Settings, and in this class only Fetch and GetSnapshot carry them.
 */
namespace Recar2.Internal
{
    using Dalledor;
    using Dalledor.Diagnostics;
    using Dalledor.IPL.Primitives;
    using Dalledor.Primitives;
    using Dalledor.Setup.Settings;
    using Recar2.Algorithms;
    using Recar2.Algorithms.Settings;

    sealed class ConvenientAlgorithmSettings : AlgorithmSettingsBase<ConvenientAlgorithmParameters>
    {
        /// <summary>
        /// One mode serves both plate sizes: Fetch takes it from RealPlateSize1, and GetSnapshot
        /// applies it to both.
        /// </summary>
        public IRestrictedSetting<PlateSizeMode> PlateSizeMode { get; }

        public ISetting<AreaF> Roi { get; }

        /// <summary>
        /// Only the size of the first plate rectangle is kept; GetSnapshot rebuilds the rectangle
        /// with its corner at PointD.Empty.
        /// </summary>
        public ISetting<SizeD> RealZone1 { get; }

        public ISetting<SizeD> RealZone2 { get; }

        public Size ConvenientPlateSize { get; set; }

        public IRestrictedSetting<bool> IsProcessAllMatrixes { get; }

        public int MatrixesCount { get; set; }

        public IRestrictedSetting<bool> UseNativeResolution { get; set; }

        /// <summary>
        /// Overwrites every stored value from parameters. The mode of RealPlateSize2 and the
        /// positions of both plate rectangles are not read.
        /// </summary>
        public override void Fetch(ConvenientAlgorithmParameters parameters)
        {
            this.IsProcessAllMatrixes.Value = parameters.IsProcessAllMatrixes;
            this.MatrixesCount = parameters.MatrixesCount;
            this.Roi.Value = parameters.Roi;
            this.PlateSizeMode.Value = parameters.RealPlateSize1.Mode;
            this.RealZone1.Value = parameters.RealPlateSize1.Position.Size;
            this.RealZone2.Value = parameters.RealPlateSize2.Position.Size;
            this.ConvenientPlateSize = parameters.ConvenientPlateSize;
            this.UseNativeResolution.Value = parameters.UseNativeResolution;
        }

        /// <summary>
        /// Each property is assigned inside the array initializer, so base.Settings and the
        /// properties refer to the same setting objects. The array order is the order in which the
        /// settings are registered.
        /// </summary>
        public ConvenientAlgorithmSettings() =>
            base.Settings = new ISetting[]
            {
                this.PlateSizeMode  = new EnumSetting<PlateSizeMode>(Metadata.PlateSizeMode),
                this.RealZone1 = new Setting<SizeD>(Metadata.RealZone1),
                this.RealZone2 = new Setting<SizeD>(Metadata.RealZone2),
                this.Roi = new Setting<AreaF>(Metadata.Roi),
                this.IsProcessAllMatrixes = new BooleanSetting(Metadata.IsProcessAllMatrixes),
                this.UseNativeResolution = new BooleanSetting(Metadata.UseNativeResolution)
            };

        /// <summary>
        /// Builds a new parameters object from the current values. Example: a RealZone1 of 520×112
        /// becomes a PlateSize whose rectangle starts at (0,0) and measures 520×112, using the
        /// shared PlateSizeMode.
        /// </summary>
        public override ConvenientAlgorithmParameters GetSnapshot()
        {
            var mc = this.MatrixesCount;
            var pm = this.IsProcessAllMatrixes.Value;
            var roi = this.Roi.Value;
            var rs1 = new PlateSize(this.PlateSizeMode.Value, new RectangleD(PointD.Empty, this.RealZone1.Value));
            var rs2 = new PlateSize(this.PlateSizeMode.Value, new RectangleD(PointD.Empty, this.RealZone2.Value));

            return new ConvenientAlgorithmParameters(mc, pm, roi, this.ConvenientPlateSize, rs1, rs2, this.UseNativeResolution.Value);
        }

        /// <summary>
        /// Names and defaults for each registered setting. The default values are read from
        /// ConvenientAlgorithmParameters.Defaults rather than repeated here.
        /// </summary>
        static class Metadata
        {
            [NotNull]
            public static SettingMetadata<AreaF> Roi { get; } = new SettingMetadata<AreaF>
            {
                Name = "Roi",
                DefaultValue = ConvenientAlgorithmParameters.Defaults.Roi,
            };

            [NotNull]
            public static RestrictedSettingMetadata<PlateSizeMode> PlateSizeMode { get; } = new RestrictedSettingMetadata<PlateSizeMode>
            {
                Name = "PlateSizeMode",
                DefaultValue = ConvenientAlgorithmParameters.Defaults.RealPlateSize1.Mode,
            };

            [NotNull]
            public static RestrictedSettingMetadata<bool> IsProcessAllMatrixes { get; } = new RestrictedSettingMetadata<bool>
            {
                Name = "IsProcessAllMatrixes",
                DefaultValue = ConvenientAlgorithmParameters.Defaults.IsProcessAllMatrixes,
            };

            public static SettingMetadata<SizeD> RealZone1 { get; } = new SettingMetadata<SizeD>
            {
                Name = "RealZone1",
                DefaultValue = ConvenientAlgorithmParameters.Defaults.RealPlateSize1.Position.Size,
            };

            public static SettingMetadata<SizeD> RealZone2 { get; } = new SettingMetadata<SizeD>
            {
                Name = "RealZone2",
                DefaultValue = ConvenientAlgorithmParameters.Defaults.RealPlateSize2.Position.Size,
            };

            [NotNull]
            public static RestrictedSettingMetadata<bool> UseNativeResolution { get; } = new RestrictedSettingMetadata<bool>
            {
                Name = "UseNativeResolution",
                DefaultValue = ConvenientAlgorithmParameters.Defaults.UseNativeResolution,
            };
        }
    }
}
