/*
 * Event data holding the rectangle that became invalid. The parameterless constructor leaves
 * InvalidRect as Rectangle.Empty, and code in this assembly can change it later.
 */
using System;
using System.Drawing;

namespace Dalledor.Widgets
{
    public class WidgetInvalidatedEventArgs : EventArgs
    {
        public WidgetInvalidatedEventArgs()
        {
        }
        public WidgetInvalidatedEventArgs(Rectangle invalidRect)
        {
            InvalidRect = invalidRect;
        }
        public Rectangle InvalidRect { get; internal set; }
    }
}
