/*
 * Draws short tick marks hanging from the top of the widget for a decimal value range. It asks a
 * replaceable placement object for tick values and maps each one to a pixel column. The computed
 * positions are cached and rebuilt lazily, on the next render or lookup, after the placement,
 * Minimum, Maximum or size changes. A color change only repaints. TryFindValue maps a column back
 * to the tick value drawn there.
 */
namespace Dalledor.Widgets.Primitives;

using System.Collections.Generic;
using System.Drawing;
using Dalledor.OpenGL;

public class TrackTicksWidget : Widget
{
    private decimal _minimum;
    private decimal _maximum;
    /// <summary>
    /// False means _positions is stale. Only EnsurePositionsAreValid sets it back to true.
    /// </summary>
    private bool _positionsAreValid;
    private ITickPlacement? _tickPlacement;
    private Color _foreColor;

    /// <summary>
    /// Ticks in the order the placement yields them, with at most one per pixel column.
    /// </summary>
    private readonly List<TickPosition> _positions = new List<TickPosition>();

    public TrackTicksWidget()
        : base(WidgetFlags.None)
    {
        _foreColor = Color.FromArgb(196, 196, 196);
        _minimum = 0;
        _maximum = 100m;
        HandlesMouseEvents = false;
    }

    public ITickPlacement? TickPlacement
    {
        get => _tickPlacement;
        set
        {
            if (_tickPlacement != value)
            {
                _tickPlacement = value;
                _positionsAreValid = false;
                Invalidate();
            }
        }
    }

    public Color ForeColor
    {
        get => _foreColor;
        set
        {
            if (_foreColor != value)
            {
                _foreColor = value;
                Invalidate();
            }
        }
    }

    public decimal Minimum
    {
        get => _minimum;
        set
        {
            if (_minimum != value)
            {
                _minimum = value;
                _positionsAreValid = false;
                Invalidate();
            }
        }
    }

    public decimal Maximum
    {
        get => _maximum;
        set
        {
            if (_maximum != value)
            {
                _maximum = value;
                _positionsAreValid = false;
                Invalidate();
            }
        }
    }

    private void EnsurePositionsAreValid()
    {
        if (_positionsAreValid)
        {
            return;
        }

        _positions.Clear();
        // With no placement, or a range where Maximum is not greater than Minimum, the list stays
        // empty. This also keeps the division below from dividing by zero.
        if (TickPlacement != null && Maximum > Minimum)
        {
            HashSet<int>? offsetSet = null;

            foreach (var tick in TickPlacement.GetTicks(Minimum, Maximum, Width))
            {
                // Values outside the range are dropped rather than drawn past the edges.
                if (tick.Value < Minimum || tick.Value > Maximum)
                {
                    continue;
                }

                // Maps [Minimum, Maximum] linearly onto columns 0..Width-1, truncated toward zero.
                // For range 0–100 and Width 201, value 25 gives 200*25/100=50, and value 100 gives
                // column 200, the last one.
                var offset = (int)((Width - 1) * (tick.Value - Minimum) / (Maximum - Minimum));
                if (offsetSet == null)
                {
                    offsetSet = new HashSet<int>();
                }

                // When two ticks land in the same column, the first one yielded is kept, whether
                // it is big or small.
                if (offsetSet.Add(offset))
                {
                    _positions.Add(new TickPosition(tick.Value, offset, tick.IsBig));
                }
            }
        }

        _positionsAreValid = true;
    }

    /// <summary>
    /// Matches the column exactly. It returns null when no tick sits at that offset, which is every
    /// offset when there are no ticks.
    /// </summary>
    public decimal? TryFindValue(int offset)
    {
        this.EnsurePositionsAreValid();

        for (var i = 0; i < _positions.Count; i++)
        {
            if (_positions[i].Offset == offset)
            {
                return _positions[i].Value;
            }
        }

        return null;
    }

    protected override void OnSizeChanged(System.EventArgs e)
    {
        // Width feeds the offset mapping, so a resize makes the cached positions stale.
        _positionsAreValid = false;

        base.OnSizeChanged(e);
    }

    protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
    {
        this.EnsurePositionsAreValid();

        if (_positions.Count == 0)
        {
            return;
        }

        // Context types other than these two draw nothing.
        switch (context)
        {
            case GdiPlusRenderContext gdiPlus:
            {
                using (var pen = new Pen(ForeColor))
                {
                    var graphics = gdiPlus.Graphics;

                    for (var i = 0; i < _positions.Count; i++)
                    {
                        var x = _positions[i].Offset + location.X;
                        // Big ticks reach one unit further down than small ones.
                        var height = _positions[i].IsBig ? 3 : 2;

                        graphics.DrawLine(pen, x, location.Y, x, height + location.Y);
                    }
                }

                break;
            }

            case OpenGLRenderContext:
            {
                // Each pair of vertices forms a separate vertical segment.
                Gl.Begin(PrimitiveType.Lines);
                Gl.Color3(this.ForeColor.R, this.ForeColor.G, this.ForeColor.B);

                for (var i = 0; i < _positions.Count; i++)
                {
                    var x = _positions[i].Offset + location.X;
                    var height = _positions[i].IsBig ? 3 : 2;

                    Gl.Vertex2(x, location.Y);
                    Gl.Vertex2(x, location.Y + height);
                }

                Gl.End();

                break;
            }
        }
    }

    /// <summary>
    /// Keeps the value next to its pixel offset, so TryFindValue can return it without inverting
    /// the mapping.
    /// </summary>
    private readonly struct TickPosition
    {
        public TickPosition(decimal value, int offset, bool isBig)
        {
            this.Value = value;
            this.Offset = offset;
            this.IsBig = isBig;
        }

        public decimal Value { get; }

        public int Offset { get; }

        public bool IsBig { get; }
    }
}
