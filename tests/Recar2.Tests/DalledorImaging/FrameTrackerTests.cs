using System.Drawing;
using System.Windows.Forms;
using Dalledor.Imaging;
using Xunit;

namespace Recar2.Tests.DalledorImaging
{
	// Job: the user dragging a frame on a FrameImage, which hands each mouse move to its Tracker and
	// commits what StopTrack returns on release. Screen and matrix are one to one here.
	public class FrameTrackerTests
	{
		[Fact]
		public void FrameDraggedAwayAndBackEndsWhereItStarted()
		{
			var view = new Rectangle(0, 0, 200, 200);
			var tracker = new Tracker(new CoordConverter(view, view));
			var frame = new Rectangle(50, 50, 40, 30);

			tracker.StartTrack(new Point(70, 65), frame, view, Size.Empty, BoundsSpecified.All, FrameOutline.Normal, 0);
			tracker.MoveTrack(new Point(90, 75));
			Assert.Equal(new Rectangle(70, 60, 40, 30), tracker.FrameRect);

			tracker.MoveTrack(new Point(70, 65));
			Assert.Equal(frame, tracker.StopTrack());
		}
	}
}
