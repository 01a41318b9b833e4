/*
 * Carries a client-space query position to handlers, who answer through Flags; PointerHelper
 * returns any non-default Flags as the message result.
 */
using Dalledor.Primitives;
using System;
using System.Drawing;
using Point = System.Drawing.Point;

namespace Dalledor.Touch;

public class QuerySystemGestureStatusEventArgs : EventArgs
{
    public QuerySystemGestureStatusEventArgs(int x, int y)
    {
        X = x;
        Y = y;
    }

    public int X { get; }

    public int Y { get; }

    public Point Location => new(X, Y);

    public QuerySystemGestureStatusFlags Flags { get; set; }
}
