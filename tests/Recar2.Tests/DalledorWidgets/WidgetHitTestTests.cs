/*
 * Each test builds a small tree with Make and runs one WidgetLocator over it, checking both the
 * widget Locate returns and the path it leaves in Widgets. The last test checks a different rule:
 * a widget's own hidden or disabled state still holds after it is attached to a parent.
 */
using System.Drawing;
using Dalledor.Widgets;
using Xunit;

namespace Recar2.Tests.DalledorWidgets
{
	// Job: a widget tree taking the mouse. WidgetLocator finds the deepest visible widget under a
	// point of the root, moving the point into each child's coordinates on the way down, as
	// WidgetAdapter does for every mouse event.
	public class WidgetHitTestTests
	{
		/// <summary>
		/// Bounds are in the parent's coordinates, so a child's point is the parent's point minus
		/// the child's X and Y.
		/// </summary>
		private static Widget Make(int x, int y, int width, int height) =>
			new Widget { Bounds = new Rectangle(x, y, width, height) };

		[Fact]
		public void PointFindsTheDeepestWidgetUnderIt()
		{
			var root = Make(0, 0, 200, 100);
			var left = Make(10, 10, 80, 80);
			var inner = Make(20, 20, 20, 20);
			var right = Make(110, 10, 80, 80);
			left.Children.Add(inner);
			root.Children.Add(left);
			root.Children.Add(right);
			var locator = new WidgetLocator();

			// At (35,35), left's local point is (25,25), which falls inside inner's 20..39 square.
			Assert.Same(inner, locator.Locate(root, 35, 35));
			Assert.Equal(new[] { root, left, inner }, locator.Widgets);
			// At (15,80), left's local point is (5,70), outside inner, so left itself is the hit.
			Assert.Same(left, locator.Locate(root, 15, 80));
			Assert.Same(right, locator.Locate(root, 150, 50));
			// x 100 lies in the gap between left (10..89) and right (110..189).
			Assert.Same(root, locator.Locate(root, 100, 50));
			Assert.Null(locator.Locate(root, 250, 50));
		}

		[Fact]
		public void OverlappingLaterSiblingIsNotAddedAfterTheFirstHitsPath()
		{
			var root = Make(0, 0, 200, 100);
			var first = Make(10, 10, 80, 80);
			var inner = Make(20, 20, 20, 20);
			var second = Make(40, 10, 80, 80);
			first.Children.Add(inner);
			root.Children.Add(first);
			root.Children.Add(second);
			var locator = new WidgetLocator();

			// Both first and second contain x 45; the path shows the earlier child in Children
			// wins.
			Assert.Same(inner, locator.Locate(root, 45, 35));
			Assert.Equal(new[] { root, first, inner }, locator.Widgets);
		}

		[Fact]
		public void HiddenChildIsPassedOverAndPointOfParentIsMovedIn()
		{
			var root = Make(50, 50, 200, 100);
			var child = Make(10, 10, 80, 80);
			root.Children.Add(child);
			var locator = new WidgetLocator();

			// With the flag set, (65,65) is first moved by root's (50,50) to (15,15), then by
			// child's (10,10) to (5,5).
			Assert.Same(child, locator.Locate(root, 65, 65, locationIsRelativeToRootParent: true));

			child.IsVisible = false;
			// Without the flag, (15,15) is already in root's coordinates; the child still covers
			// it but is hidden.
			Assert.Same(root, locator.Locate(root, 15, 15));
		}

		[Fact]
		public void HiddenOrDisabledWidgetMovedUnderAParentKeepsItsOwnState()
		{
			var root = Make(0, 0, 200, 100);
			var hidden = Make(10, 10, 80, 80);
			var disabled = Make(110, 10, 80, 80);
			hidden.IsVisible = false;
			disabled.IsEnabled = false;

			hidden.Parent = root;
			disabled.Parent = root;

			Assert.False(hidden.IsEffectiveVisible);
			Assert.False(disabled.IsEffectiveEnabled);
		}
	}
}
