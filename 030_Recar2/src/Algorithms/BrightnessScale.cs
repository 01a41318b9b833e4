/*
 * Snaps a brightness range to multiples of step. Max rounds up to a multiple and drops one step if
 * it reaches 255; Min rounds down and rises one step while below 255. E.g. min 10, max 240 and
 * step 32 give 32..224.
 */
namespace Recar2.Algorithms;

public readonly struct BrightnessScale
{
    public readonly int Min;
    public readonly int Max;
    public readonly int Step;

    public BrightnessScale(byte min, byte max, int step)
    {
        Verify.Argument.IsInRange(min <= max, nameof(max), $"minBrightness ({min}) > maxBrightness ({max}).");
        Verify.Argument.IsPositive(step);

        double upper = Math.Ceiling((double)max / step);
        this.Max = (int)(upper * step);
        if (this.Max >= 255)
        {
            this.Max -= step;
        }

        double lower = Math.Floor((double)min / step);
        this.Min = (int)(lower * step);
        if (this.Min < 255)
        {
            this.Min += step;
        }

        this.Step = step;
    }

    public override string ToString() => $"{Min}..{Max}, step: {Step}";
}
