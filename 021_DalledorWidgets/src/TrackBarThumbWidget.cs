/*
 * Horizontal thumb whose hit area narrows along diagonals at the bottom, following its alignment.
 * HitTest first requires a hit from the base class and then rejects points cut off by the diagonal
 * edge.
 */
using System.Windows.Forms;
using Dalledor.Widgets.Primitives;

namespace Dalledor.Widgets
{
    public class TrackBarThumbWidget : ThumbWidget
    {
        public TrackBarThumbWidget(HorizontalAlignment alignment)
            : base(Orientation.Horizontal)
        {
            Alignment = alignment;
            Renderer = TrackBarThumbWidgetRenderer.Instance;
        }

        public HorizontalAlignment Alignment
        {
            get;
        }

        public override bool HitTest(int x, int y)
        {
            if (!base.HitTest(x, y))
            {
                return false;
            }

            switch (Alignment)
            {
                case HorizontalAlignment.Left:
                    {
                        // The diagonal starts where y equals Height minus Width. Example: Width 10
                        // and Height 20 give offset 10, so (0,10) hits because 0 ≤ 0, and (0,15)
                        // misses because 5 > 0. This cuts off the bottom-left corner.
                        var offset = Height - Width;

                        return (y - offset <= x);
                    }
                case HorizontalAlignment.Right:
                    {
                        // Mirrors x to cut off the bottom-right corner instead. Example: Width 10
                        // and Height 20 make (9,15) become y 5 and x 1, which misses, while (1,15)
                        // becomes x 9, which hits.
                        var offset = Height - Width;
                        y -= offset;
                        x = Width - x;

                        return (y <= 0) || (y <= x);
                    }
                case HorizontalAlignment.Center:
                    {
                        // Forms a point at the bottom centre. x is folded about the middle, so it
                        // becomes the distance from the nearer side. Example: Width 10 and Height
                        // 20 give vOffset 15. The tip (5,20) hits because 5 ≤ 5, and (2,18) misses
                        // because 3 > 2.
                        var offset = Width / 2;
                        var vOffset = Height - Width / 2;
                        y -= vOffset;

                        if (y <= 0)
                        {
                            return true;
                        }

                        if (x > offset)
                        {
                            x = offset - (x - offset);
                        }

                        return (y <= x);
                    }
            }

            // Any other alignment value accepts every point the base class accepted.
            return true;
        }
    }
}
