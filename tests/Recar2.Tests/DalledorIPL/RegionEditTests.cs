using System.Drawing;
using System.Windows.Forms;
using Dalledor.IPL.UI.Widgets;
using Dalledor.Widgets;
using Xunit;

namespace Recar2.Tests.DalledorIPL
{
	// Job: editing a region on an image, as 051's RoiRegionController joins it: a RegionController
	// with an EditablePolygonBehavior over a widget showing the image, the user dragging a vertex
	// with the mouse through the widgets' own mouse handling (WidgetAdapter). The image's place is
	// given as SyncBoundsToImageBehavior gives it (RegionBounds); the adapter here only routes the
	// mouse.
	public class RegionEditTests
	{
		private sealed class MouseAdapter : WidgetAdapter
		{
			protected override void Invalidate(Rectangle invalidRect)
			{
			}

			public void Drag(Point from, Point to)
			{
				HandleMouseDown(new MouseEventArgs(MouseButtons.Left, 1, from.X, from.Y, 0));
				HandleMouseMove(new MouseEventArgs(MouseButtons.Left, 0, to.X, to.Y, 0));
				HandleMouseUp(new MouseEventArgs(MouseButtons.Left, 1, to.X, to.Y, 0));
			}
		}

		[Fact]
		public void DraggedVertexMovesAndStaysOnTheImage()
		{
			var root = new Widget { Bounds = new Rectangle(0, 0, 300, 100) };
			using var region = new RegionController { ShowVertices = true };
			var editor = new EditablePolygonBehavior();
			int moves = 0;
			editor.VertexMoved += (s, e) => moves++;
			region.Widget.Behaviors.Add(editor);
			root.Children.Add(region.Widget);
			var mouse = new MouseAdapter { RootWidget = root };
			region.Widget.RegionBounds = new Rectangle(0, 0, 200, 100);
			region.Vertices = new[] { new Point(20, 20), new Point(120, 20), new Point(120, 80) };

			mouse.Drag(new Point(120, 20), new Point(150, 30));
			Assert.Equal(new[] { new Point(20, 20), new Point(150, 30), new Point(120, 80) }, region.Vertices);

			// Dragged past the image's right edge, the vertex stops on it.
			mouse.Drag(new Point(150, 30), new Point(260, 40));
			Assert.Equal(new Point(200, 40), region.Vertices[1]);
			Assert.Equal(2, moves);

			// A press off every vertex, inside the region, moves none.
			mouse.Drag(new Point(100, 50), new Point(110, 60));
			Assert.Equal(2, moves);
		}

		[Fact]
		public void RectangleCornerDragKeepsItsEdgesAndMinimumSize()
		{
			// The plate frame of 051's EditablePlateBehavior: a corner drags both neighbours along.
			var root = new Widget { Bounds = new Rectangle(0, 0, 200, 100) };
			using var region = new RegionController { ShowVertices = true };
			region.Widget.Behaviors.Add(new EditableRectangleBehavior { MinimumSize = new Size(50, 30) });
			root.Children.Add(region.Widget);
			var mouse = new MouseAdapter { RootWidget = root };
			region.Widget.RegionBounds = new Rectangle(0, 0, 200, 100);
			region.Vertices = new[] { new Point(20, 20), new Point(120, 20), new Point(120, 80), new Point(20, 80) };

			mouse.Drag(new Point(120, 80), new Point(150, 90));
			Assert.Equal(new[] { new Point(20, 20), new Point(150, 20), new Point(150, 90), new Point(20, 90) }, region.Vertices);

			// Dragged nearly onto the opposite corner, it stops at the minimum size.
			mouse.Drag(new Point(150, 90), new Point(40, 30));
			Assert.Equal(new[] { new Point(20, 20), new Point(70, 20), new Point(70, 50), new Point(20, 50) }, region.Vertices);
		}
	}
}
