/*
 * A plate rectangle given by its four edges. The constructor requires right > left and bottom >
 * top, so left 10 with right 10 is rejected.
 */
using Dalledor.Verify;

namespace Recar2.Algorithms;

[Serializable]
public sealed class StencilPlate
{
    public double Left { get; }

    public double Top { get; }

    public double Right { get; }

    public double Bottom { get; }

    public StencilPlate(double left, double top, double right, double bottom)
    {
        Argument.IsInRange(right > left, nameof(right), "right должен быть больше, чем left");
        Argument.IsInRange(bottom > top, nameof(bottom), "bottom должен быть больше, чем top");

        Left = left;
        Top = top;
        Right = right;
        Bottom = bottom;
    }
}
