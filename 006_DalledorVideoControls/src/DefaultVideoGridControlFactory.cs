/*
 * Builds one frame image control for each grid slot through a single shared instance. A private
 * constructor means that instance is the only one.
 */
using System.Windows.Forms;

namespace Dalledor.Video.Controls
{
	public sealed class DefaultVideoGridControlFactory : IVideoGridControlFactory
	{
		public static IVideoGridControlFactory Instance { get; } = new DefaultVideoGridControlFactory();

		private DefaultVideoGridControlFactory() { }
		public Control CreateControlForSlot(VideoImageSlotGeometry slotGeometry) {
			var frameImage = new ExtFrameImage(slotGeometry.SlotId) {
				SizeMode = Imaging.ImageSizeMode.Center,
				FastDraw = false,
				DoubleBuffer = true,
			};
			// The large slot of a partial layout is bound to channel 0, and every other slot is
			// bound to the channel equal to its slot id.
			frameImage.ChannelId = slotGeometry.IsLargeControlSlot ? 0 : slotGeometry.SlotId;
			return frameImage;
		}
	}
}
