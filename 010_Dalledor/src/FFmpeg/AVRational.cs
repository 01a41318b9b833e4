/*
 * Holds a rational number as an integer numerator and denominator pair, which native calls take
 * and return by value.
 */
#region Using Directives


using static FFmpeg.macro;

#pragma warning disable format
#pragma warning disable IDE1006
#pragma warning disable IDE0040

#endregion

namespace FFmpeg;

internal struct AVRational
{
    public int num;
    public int den;

    public AVRational(int num, int den)
    {
        this.num = num;
        this.den = den;
    }
}
