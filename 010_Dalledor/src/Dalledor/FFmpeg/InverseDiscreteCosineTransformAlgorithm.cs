namespace Dalledor.FFmpeg {
    /// <summary>
    /// IDCT algorithms: the values of FFmpeg's FF_IDCT_* (FFmpeg 5.1).
    /// </summary>
    public enum InverseDiscreteCosineTransformAlgorithm {
        Auto = 0,
        Integer = 1,
        Simple = 2,
        SimpleMmx = 3,
        Arm = 7,
        AltiVec = 8,
        SimpleArm = 10,
        Xvid = 14,
        SimpleArmV5TE = 16,
        SimpleArmV6 = 17,
        Faan = 20,
        SimpleNeon = 22,
        None = 24,
        SimpleAuto = 128,
    }
}
