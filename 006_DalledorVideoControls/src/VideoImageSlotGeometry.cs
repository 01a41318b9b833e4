/*
 * Immutable placement of one video slot in grid cells: a slot id, the top-left cell, the span in
 * cells, and an optional DPI-scalable border padding.
 */
using Dalledor.Layout;
using System.Windows.Forms;

namespace Dalledor.Video.Controls
{
    public readonly struct VideoImageSlotGeometry
    {
        /// <summary>
        /// Shorthand that wraps one thickness into a uniform, constant Padding applied to all four
        /// sides.
        /// </summary>
        public VideoImageSlotGeometry(int slotId, int x, int y, int width, int height, int borderThickness = 1) : 
            this(slotId, x, y, width, height, Scalable.Constant(new Padding(borderThickness)))
        { }

        public VideoImageSlotGeometry(int slotId, int x, int y, int width, int height, IScalable<Padding>? borderThickness = null)
        {
            // The position must be non-negative, and the span must be at least one cell in each
            // direction.
            Verify.Argument.IsNotNegative(x, nameof(x));
            Verify.Argument.IsNotNegative(y, nameof(y));
            Verify.Argument.IsPositive(width, nameof(width));
            Verify.Argument.IsPositive(height, nameof(height));

            SlotId = slotId;
            X = x; Y = y;
            Width = width; Height = height;
            BorderThickness = borderThickness;
        }

        public int SlotId { get; }

        /// <summary>
        /// A SlotId of -1 marks the large control slot.
        /// </summary>
        public bool IsLargeControlSlot => SlotId == -1;

        public int X { get; }
        
        public int Y { get; }

        public int Width { get; }

        public int Height { get; }

        public IScalable<Padding>? BorderThickness { get; }
    }
}
