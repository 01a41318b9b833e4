/*
 * Holds one labelled group: its runs, its pixel count and its inclusive bounding box. AverageX is
 * the box's horizontal midpoint, e.g. MinX 3 and MaxX 8 give 5.5.
 */
namespace Recar2.Algorithms;

public readonly struct FlatObject<T> where T : struct
{
    public readonly int Square;
    public readonly int MinX;
    public readonly int MaxX;
    public readonly int MinY;
    public readonly int MaxY;
    public readonly T[] Lines;

    public double AverageX => (MinX + MaxX) / 2.0;

    public FlatObject(T[] lines, int square, int minX, int maxX, int minY, int maxY)
    {
        Lines = lines;
        Square = square;
        MinX = minX;
        MaxX = maxX;
        MinY = minY;
        MaxY = maxY;
    }
}
