/*
 * Immutable result of plate localization: a frame rectangle, a score used as its weight, and
 * height and width limits interpolated at the zone's centre row.
 */
using System;
using Dalledor.Primitives;

namespace Recar2.Algorithms
{
    [Serializable]
    public readonly struct PlateLocateZone
    {
        public readonly Rectangle Rect;
        public readonly double Weight;
        public readonly int MinWidth;
        public readonly int MaxWidth;
        public readonly int MinHeight;
        public readonly int MaxHeight;

        /// <summary>
        /// Takes heights before widths, unlike the order of the fields.
        /// </summary>
        public PlateLocateZone(Rectangle rect, double weight, int minHeight, int maxHeight, int minWidth, int maxWidth)
        {
            Rect = rect;
            Weight = weight;
            MaxHeight = maxHeight;
            MinHeight = minHeight;
            MaxWidth = maxWidth;
            MinWidth = minWidth;
        }

        public override string ToString()
            => $"location={Rect}, weight={Weight}";
    }
}
