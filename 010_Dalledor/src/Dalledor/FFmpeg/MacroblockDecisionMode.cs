/*
 * Three macroblock decision modes: simple, bit count, or rate-distortion.
 */
namespace Dalledor.FFmpeg {
    public enum MacroblockDecisionMode {
        Simple = 0,
        Bits = 1,
        RateDistortion = 2,
    }
}
