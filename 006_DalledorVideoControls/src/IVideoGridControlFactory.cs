using System.Windows.Forms;

namespace Dalledor.Video.Controls
{
    /// <summary>
    /// Makes the control shown in a slot of a VideoGrid; a null result leaves the slot out.
    /// </summary>
    public interface IVideoGridControlFactory
    {
        Control CreateControlForSlot(VideoImageSlotGeometry slotGeometry);
    }
}
