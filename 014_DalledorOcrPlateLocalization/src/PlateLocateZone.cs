/*
 * Carries one localized zone: its rectangle in frame pixels, the band score it came from, and the
 * expected plate size limits at its height.
 */
namespace Dalledor.Ocr.PlateLocalization
{
    using System;
    using System.Drawing;

    [Serializable]
    public struct PlateLocateZone
    {
        public readonly Rectangle Rect;

        public readonly double Weight;

        public int MinWidth;
        public int MaxWidth;
        public int MinHeight;
        public int MaxHeight;

        /// <summary>
        /// Takes heights before widths, the reverse of the field order.
        /// </summary>
        public PlateLocateZone(
            Rectangle rect, double weight,
            int minHeight, int maxHeight,
            int minWidth, int maxWidth)
        {
            Rect = rect;
            Weight = weight;
            MaxHeight = maxHeight;
            MinHeight = minHeight;
            MaxWidth = maxWidth;
            MinWidth = minWidth;
        }

        public override string ToString()
        {
            return $"rect={Rect}, weight={Weight}";
        }
    }
}
