namespace Dalledor.FFmpeg {
    /// <summary>
    /// DCT algorithms: the values of FFmpeg's FF_DCT_* (FFmpeg 5.1).
    /// </summary>
    public enum DiscreteCosineTransformAlgorithm {
        Auto = 0,
        FastInteger = 1,
        Integer = 2,
        Mmx = 3,
        AltiVec = 5,
        Faan = 6,
    }
}
