/*
 * Event data carrying a single index, fixed when constructed.
 */
using System;

namespace Dalledor.Imaging
{
    public sealed class TextLabelEventArgs : EventArgs
    {
        public TextLabelEventArgs(int index)
        {
            Index = index;
        }

        public int Index { get; }
    }
}
