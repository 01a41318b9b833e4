/*
 * Immutable summary of one connected object: its pixel runs, its pixel count and an inclusive
 * bounding box.
 */
namespace Recar2.IXRINO
{
    public struct FlatObject
    {
        public readonly int Square;
        public readonly int MinX;
        public readonly int MaxX;
        public readonly int MinY;
        public readonly int MaxY;
        public readonly VerticalLine[] VerticalLines;

        public double AverageX
        {
            // Midpoint of the column range, not the pixel centroid; e.g. MinX 3 and MaxX 8 give
            // 5.5.
            get => (MinX + MaxX) / 2d;
        }

        public FlatObject(
            VerticalLine[] verticalLines, 
            int square, 
            int minX, 
            int maxX, 
            int minY, 
            int maxY)
        {
            VerticalLines = verticalLines;
            Square = square;
            MinX = minX;
            MaxX = maxX;
            MinY = minY;
            MaxY = maxY;
        }
    }
}
