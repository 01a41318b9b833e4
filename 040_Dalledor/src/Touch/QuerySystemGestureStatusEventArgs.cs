/*
 * Event data for a system-gesture status query: the queried point in client coordinates, plus
 * flags that handlers set as the answer.
 */
using System;
using System.Drawing;

namespace Dalledor.Touch
{
    public class QuerySystemGestureStatusEventArgs : EventArgs
    {
        public QuerySystemGestureStatusEventArgs(int x, int y)
        {
            this.X = x;
            this.Y = y;
        }

        public Point Location
        {
            get { return new Point(X, Y); }
        }

        /// <summary>
        /// Stays zero unless a handler sets it. PointerHelper returns any nonzero value as the
        /// message result.
        /// </summary>
        public QuerySystemGestureStatusFlags Flags
        {
            get;
            set;
        }

        public int X
        {
            get;
        }

        public int Y
        {
            get;
        }
    }
}
