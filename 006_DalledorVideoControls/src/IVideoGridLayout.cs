using System.Collections.Generic;

namespace Dalledor.Video.Controls
{
    /// <summary>
    /// A grid of columns and rows and the slots placed on it; VideoGrid, the toolbar's layout
    /// buttons and VideoGridLayoutRenderer read it.
    /// </summary>
    public interface IVideoGridLayout
    {
        string Name { get; }

        int Columns { get; }

        int Rows { get; }

        IEnumerable<VideoImageSlotGeometry> GetSlots();
    }
}
