using System;
using System.Drawing;

namespace Dalledor.IPL.UI.Widgets
{
    /// <summary>
    /// Carries the offset a vertex was dragged by, measured from the point where the press began.
    /// </summary>
    public class VertexMovedEventArgs : EventArgs
    {
        public VertexMovedEventArgs(Point offset)
        {
            Offset = offset;
        }

        public Point Offset { get; }
    }
}
