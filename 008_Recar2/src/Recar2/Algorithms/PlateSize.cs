/*
 * Describes a plate size as a rectangle plus a mode that says whether the rectangle holds relative
 * values or pixels. ToString prints only the rectangle, not the mode.
 */
using System;
using Dalledor.Primitives;

namespace Recar2.Algorithms
{
    public enum PlateSizeMode
    {
        Relative = 0,
        Pixel
    }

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
            return String.Format("{0}", Position);
        }
    }
}
