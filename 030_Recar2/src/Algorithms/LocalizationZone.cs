/*
 * Describes one zone of an image by its bounds and index, both fixed at construction, plus the
 * symbol rectangles found in it in normal and inverted form. Each setter stores its array and sets
 * the matching recognized flag, which no shown code clears. Until its setter runs, a symbol array
 * is null.
 */
using Dalledor.Primitives;
namespace Recar2.Algorithms;

public sealed class LocalizationZone
{
    public Rectangle Bounds
    {
        get;
    }

    public int Index
    {
        get;
    }

    public bool IsRecognized
    {
        get;
        private set;
    }

    public bool IsInvertRecognized
    {
        get;
        private set;
    }

    public Rectangle[] CoordSymbols
    {
        get;
        private set;
    }

    public Rectangle[] InvertCoordSymbols
    {
        get;
        private set;
    }

    public LocalizationZone(Rectangle bounds, int index)
    {
        // Verify checks require positive width and height and a non-negative index.
        Verify.Argument.IsInRange(bounds.Width > 0 && bounds.Height > 0, nameof(bounds), "Rectangle with positive width and height is required.");
        Verify.Argument.IsNotNegative(index);

        this.Bounds = bounds;
        this.Index = index;
    }

    public void SetCoordSymbols(Rectangle[] coordSymbols)
    {
        this.CoordSymbols = coordSymbols;
        this.IsRecognized = true;
    }

    public void SetInvertCoordSymbols(Rectangle[] coordInvertSymbols)
    {
        this.InvertCoordSymbols = coordInvertSymbols;
        this.IsInvertRecognized = true;
    }

    public override string ToString() => $"{Bounds}";
}
