/*
 * Sets up a non-scrolling image control with frame validation turned on, and tags it with a fixed
 * slot id and a settable channel id.
 */
namespace Dalledor.Video.Controls
{
	using System.ComponentModel;
	using Imaging;

	[DesignerCategory("")]
	public class ExtFrameImage : ScrollImage
	{
		public ExtFrameImage(int slotId)
		{
			SlotId = slotId;
			ScrollStyle = ScrollStyle.NoScroll;
			FrameValidation = true;
		}

		public int ChannelId { get; set; }
		public int SlotId { get; }
	}
}
