/*
 * Selects whether frame timing is given as a rate or as a period.
 */
namespace Recar2.Controls
{
    enum FrameRateControlMode
    {
        Rate = 0,
        Period = 1,
    }
}
