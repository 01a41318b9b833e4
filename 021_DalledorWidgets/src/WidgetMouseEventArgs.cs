/*
 * Mouse event data holding the buttons, the point and the wheel delta. The internal Update
 * overwrites all four values on an existing instance, and any argument left out resets to
 * MouseButtons.None or zero. Location builds a new Point from X and Y on each read.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Widgets
{
    public class WidgetMouseEventArgs : EventArgs
    {
        public WidgetMouseEventArgs()
        {
        }
        public WidgetMouseEventArgs(MouseButtons buttons, int x, int y, int delta)
        {
            Buttons = buttons;
            X = x;
            Y = y;
            Delta = delta;
        }
        public MouseButtons Buttons { get; internal set; }
        public int X { get; internal set; }
        public int Y { get; internal set; }
        public int Delta { get; internal set; }
        internal void Update(MouseButtons buttons = MouseButtons.None, int x = 0, int y = 0, int delta = 0)
        {
            Buttons = buttons;
            X = x;
            Y = y;
            Delta = delta;
        }
        public Point Location => new Point(X, Y);
    }
}
