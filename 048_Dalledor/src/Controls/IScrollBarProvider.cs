/*
 * Factory creating an IScrollBar per orientation, exposing scroll bar thickness scaled by dpi
 * through IScalable.
 */
using System.Windows.Forms;
using Dalledor.Layout;

namespace Dalledor.Controls
{
	public interface IScrollBarProvider
	{
		IScalable<int> VerticalScrollBarWidth { get; }
		IScalable<int> HorizontalScrollBarHeight { get; }

		IScrollBar CreateScrollBar(Orientation orientation);
	}
}
