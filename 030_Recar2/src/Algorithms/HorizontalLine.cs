/*
 * A run on row Y covering columns X1 through X2 inclusive, so X1 4 and X2 9 give a Length of 6.
 */
namespace Recar2.Algorithms;

public readonly struct HorizontalLine
{
    public readonly int X1;
    public readonly int X2;
    public readonly int Y;

    public int Length => this.X2 - this.X1 + 1;

    public HorizontalLine(int x1, int x2, int y)
    {
        this.X1 = x1;
        this.X2 = x2;
        this.Y = y;
    }

    public override string ToString() => $"X = [{X1}, {X2}], Y = {Y}";
}
