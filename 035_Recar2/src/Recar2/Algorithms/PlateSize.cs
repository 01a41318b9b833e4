/*
 * Pairs a size mode with a rectangle position. ToString prints only the position, so two values
 * differing only in mode print alike.
 */
using Dalledor.Primitives;

namespace Recar2.Algorithms;

public struct PlateSize
{
    public PlateSizeMode Mode { get; }

    public RectangleD Position { get; }

    public PlateSize(PlateSizeMode mode, RectangleD position)
    {
        Mode = mode;
        Position = position;
    }

    public override string ToString()
    {
        return $"{Position}";
    }
}
