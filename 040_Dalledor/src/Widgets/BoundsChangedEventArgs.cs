using System;
using System.Drawing;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Provides arguments for an bounds changed event.
    /// </summary>
    public class BoundsChangedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BoundsChangedEventArgs" /> class.
        /// </summary>
        /// <param name="deltaX">The horizontal position change.</param>
        /// <param name="deltaY">The vertical position change.</param>
        /// <param name="deltaWidth">The distance change from the left edge of the bounds to where the component resizes.</param>
        /// <param name="deltaHeight">The distance change from the top edge of the bounds to where the component resizes.</param>
        public BoundsChangedEventArgs(int deltaX, int deltaY, int deltaWidth, int deltaHeight)
        {
            DeltaX = deltaX;
            DeltaY = deltaY;
            DeltaWidth = deltaWidth;
            DeltaHeight = deltaHeight;
        }

        /// <summary>
        /// Gets the horizontal position change.
        /// </summary>
        public Int32 DeltaX { get; }

        /// <summary>
        /// Gets the vertical position change.
        /// </summary>
        public Int32 DeltaY { get; }

        /// <summary>
        /// Gets the distance change from the left edge of the bounds to where the component resizes.
        /// </summary>
        public Int32 DeltaWidth { get; }

        /// <summary>
        /// Gets the distance change from the top edge of the bounds to where the component resizes.
        /// </summary>
        public Int32 DeltaHeight { get; }

        /// <summary>
        /// Gets the delta location.
        /// </summary>
        public Point DeltaLocation { get { return new Point(DeltaX, DeltaY); } }

        /// <summary>
        /// Gets the delta size.
        /// </summary>
        public Size DeltaSize { get { return new Size(DeltaWidth, DeltaHeight); } }

        /// <summary>
        /// Gets a value indicating whether the size has been changed.
        /// </summary>
        public Boolean SizeChanged { get { return DeltaWidth != 0 || DeltaHeight != 0; } }

        /// <summary>
        /// Gets a value indicating whether the location has been changed.
        /// </summary>
        public Boolean LocationChanged { get { return DeltaX != 0 || DeltaY != 0; } }

        /// <summary>
        /// Gets the old bounds.
        /// </summary>
        /// <param name="bounds">The bounds.</param>
        public Rectangle GetOldBounds(Rectangle bounds)
        {
            // Reverses the deltas; e.g. bounds (10,10,50,20) with deltas (2,0,5,0) gives
            // (8,10,45,20).
            return new Rectangle(bounds.X - DeltaX, bounds.Y - DeltaY, bounds.Width - DeltaWidth, bounds.Height - DeltaHeight);
        }
    }
}
