using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Dalledor.Video.Controls;
using Xunit;

namespace Recar2.Tests.DalledorWidgets
{
	// Job: the video grid showing channels in a chosen layout. The layout gives each slot its cells
	// (KnownVideoGridLayouts), and the grid's SlotGrid turns them into pixel rectangles of the
	// grid's client size, as VideoGrid does for each slot control.
	public class VideoGridLayoutTests
	{
		private static Rectangle Bounds(SlotGrid grid, VideoImageSlotGeometry slot) =>
			grid.GetSlotBounds(slot.X, slot.Width, slot.Y, slot.Height);

		[Fact]
		public void PartialLayoutPlacesTwelveChannelsAroundTheLargeSlot()
		{
			IVideoGridLayout layout = KnownVideoGridLayouts.Partial4x4With2x2;
			var grid = new SlotGrid(layout.Columns, layout.Rows, new Size(400, 300));

			var slots = layout.GetSlots().ToArray();

			Assert.Equal("Partial4x4With2x2Large", layout.Name);
			Assert.Equal(13, slots.Length);
			Assert.Equal(Enumerable.Range(0, 12), slots.Where(s => !s.IsLargeControlSlot).Select(s => s.SlotId));
			var large = slots.Single(s => s.IsLargeControlSlot);
			Assert.Equal(new Rectangle(0, 0, 200, 150), Bounds(grid, large));
			// Slot 0 is the first cell right of the large block, slot 2 the first below its row.
			Assert.Equal(new Rectangle(200, 0, 100, 75), Bounds(grid, slots[0]));
			Assert.Equal(new Rectangle(200, 75, 100, 75), Bounds(grid, slots[2]));
			Assert.Equal(new Rectangle(300, 225, 100, 75), Bounds(grid, slots[11]));
			Assert.All(slots, s => Assert.Equal(new Padding(1), s.BorderThickness.GetValue(96)));
		}

		[Fact]
		public void UnevenSizeGivesTheRemainderToTheLastCell()
		{
			IVideoGridLayout layout = KnownVideoGridLayouts.Regular1x3;
			var grid = new SlotGrid(layout.Columns, layout.Rows, new Size(50, 100));

			var bounds = layout.GetSlots().Select(s => Bounds(grid, s)).ToArray();

			Assert.Equal(new[] { new Rectangle(0, 0, 50, 33), new Rectangle(0, 33, 50, 33), new Rectangle(0, 66, 50, 34) }, bounds);

			grid.Size = new Size(50, 10);
			Assert.Equal(new Rectangle(0, 6, 50, 4), Bounds(grid, layout.GetSlots().Last()));
		}

		[Fact]
		public void SingleCellHasNoBorderAndInnerBordersFaceOnlyNeighbours()
		{
			Assert.Null(KnownVideoGridLayouts.Regular1x1.GetSlots().Single().BorderThickness);

			var slots = new UniformGridLayout(2, 1, hasExternalBorders: false).GetSlots().ToArray();
			Assert.Equal(new Padding(0, 0, 1, 0), slots[0].BorderThickness.GetValue(96));
			Assert.Equal(new Padding(1, 0, 0, 0), slots[1].BorderThickness.GetValue(96));
		}

		// The grid sets each slot's control to its slot less the border, which it reads at the
		// control's DPI, and reads the borders again at its own DPI when it paints.
		[Fact]
		public void GridPlacesEachChannelInsideItsSlotBorderAndPaints()
		{
			using (var grid = new VideoGrid(DefaultVideoGridControlFactory.Instance, KnownVideoGridLayouts.Regular2x2) { Size = new Size(200, 100) })
			{
				Assert.Equal(new[] { new Rectangle(1, 1, 98, 48), new Rectangle(101, 1, 98, 48), new Rectangle(1, 51, 98, 48), new Rectangle(101, 51, 98, 48) },
					grid.Slots.Select(s => s.Control.Bounds));

				grid.VideoGridLayout = KnownVideoGridLayouts.Regular1x1;
				Assert.Equal(new Rectangle(0, 0, 200, 100), Assert.Single(grid.Slots).Control.Bounds);
				using (var bitmap = new Bitmap(200, 100))
					grid.DrawToBitmap(bitmap, new Rectangle(0, 0, 200, 100));
			}
		}

		// Each slot is bordered in the grid's back colour, the selected one (the first normal
		// slot) in SelectedBorderColor; the grid keeps painting across layout changes. At 400x300
		// x=0 is the left border of 2x2's selected slot and of the partial layout's large slot,
		// x=200 the left border of 2x2's slot 1 and of the partial layout's selected slot 0.
		[Fact]
		public void GridPaintsSlotBordersWithTheSelectedSlotInSelectedColor()
		{
			using (var grid = new VideoGrid(DefaultVideoGridControlFactory.Instance, KnownVideoGridLayouts.Regular2x2) { Size = new Size(400, 300) })
			using (var bitmap = new Bitmap(400, 300))
			{
				foreach (var (layout, left, middle) in new[] { (KnownVideoGridLayouts.Regular2x2, grid.SelectedBorderColor, grid.BackColor), (KnownVideoGridLayouts.Partial4x4With2x2, grid.BackColor, grid.SelectedBorderColor), (KnownVideoGridLayouts.Regular2x2, grid.SelectedBorderColor, grid.BackColor) })
				{
					grid.VideoGridLayout = layout;
					grid.DrawToBitmap(bitmap, new Rectangle(0, 0, 400, 300));
					Assert.Equal(left.ToArgb(), bitmap.GetPixel(0, 30).ToArgb());
					Assert.Equal(middle.ToArgb(), bitmap.GetPixel(200, 30).ToArgb());
				}
			}
		}

		// The grid control's toolbar paints its groups, and the checked layout button (1x1) with
		// its blue border.
		[Fact]
		public void ToolbarPaintsTheCheckedLayoutButton()
		{
			using (var control = new VideoGridControl())
			using (var bitmap = new Bitmap(control.Toolbar.Width, control.Toolbar.Height))
			{
				control.Toolbar.DrawToBitmap(bitmap, new Rectangle(Point.Empty, bitmap.Size));
				Assert.Contains(Enumerable.Range(0, 120).Select(x => bitmap.GetPixel(x, bitmap.Height / 2)), c => c.ToArgb() == Color.FromArgb(51, 153, 255).ToArgb());
			}
		}

		[Fact]
		public void LargeBlockWiderThanTheGridIsRejected()
		{
			Assert.Throws<ArgumentOutOfRangeException>(() => new PartialGridLayout(2, 2, 3, 1));
		}

		[Fact]
		public void SpanPastTheLastColumnIsRejected()
		{
			var grid = new SlotGrid(4, 4, new Size(400, 400));

			Assert.Throws<ArgumentOutOfRangeException>(() => grid.GetSlotBounds(3, 2, 0, 1));
		}
	}
}
