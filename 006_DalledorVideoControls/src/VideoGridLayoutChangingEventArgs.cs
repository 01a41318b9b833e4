/*
 * Immutable payload raised before a layout switch; setting the inherited Cancel flag lets a
 * handler veto the change from OldLayout to NewLayout.
 */
using System.ComponentModel;

namespace Dalledor.Video.Controls
{
    public class VideoGridLayoutChangingEventArgs : CancelEventArgs
    {
        public VideoGridLayoutChangingEventArgs(IVideoGridLayout oldLayout, IVideoGridLayout newLayout) => (OldLayout, NewLayout) = (oldLayout, newLayout);

        public IVideoGridLayout OldLayout { get; }

        public IVideoGridLayout NewLayout { get; }
    }

}
