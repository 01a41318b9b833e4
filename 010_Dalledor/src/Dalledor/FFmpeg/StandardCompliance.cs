/*
 * Compliance levels ordered by value: higher is stricter, negatives allow more.
 */
namespace Dalledor.FFmpeg {
    public enum StandardCompliance {
        VeryStrict = 2,
        Strict = 1,
        Normal = 0,
        Unofficial = -1,
        Experimental = -2,
    }
}
