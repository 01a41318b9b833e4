/*
 * Kinds of side data a packet can carry, from palettes to HDR metadata.
 */
namespace Dalledor.FFmpeg {
    public enum PacketSideDataType {
        Palette,
        NewExtraData,
        ParamChange,
        H263MacroblocksInfo,
        ReplayGain,
        DisplayMatrix,
        Stereo3D,
        AudioServiceType,
        QualityStats,
        FallbackTrack,
        CPBProperties,
        SkipSamples,
        JPDualMono,
        StringsMetadata,
        SubtitlePosition,
        MatroskaBlockAdditional,
        WebVTTIdentifier,
        WebVTTSettings,
        MetadataUpdate,
        MPEGTSStreamId,
        MasteringDisplayMetadata,
        SphericalMapping,
        ContentLightLevel,
        A53_CC,
        EncryptionInitInfo,
        EncryptionInfo,
        ActiveFormatDescription,
        ProducerReferenceTime,
        ICCProfile,
        DOVIConfiguration,
        S12MTimecode,
        /// <summary>
        /// Values are implicit from 0 in declaration order, so Palette is 0 and this is 31;
        /// inserting or reordering a member shifts every later number.
        /// </summary>
        DynamicHDR10Plus,
    }
}
