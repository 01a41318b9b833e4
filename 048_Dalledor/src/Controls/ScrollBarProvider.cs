using System.Windows.Forms;
using Dalledor.Layout;

namespace Dalledor.Controls
{
	/// <summary>
	/// Base of the scroll bar providers: the bar sizes default to the system metrics, and each
	/// provider makes its own scroll bars. System gives the standard WinForms scroll bars.
	/// </summary>
	public abstract class ScrollBarProvider : IScrollBarProvider
	{
		public static IScrollBarProvider System { get; } = new SystemScrollBarProvider();

		public virtual IScalable<int> VerticalScrollBarWidth => Scalable.System.VerticalScrollBarWidth;

		public virtual IScalable<int> HorizontalScrollBarHeight => Scalable.System.HorizontalScrollBarHeight;

		public abstract IScrollBar CreateScrollBar(Orientation orientation);
	}
}
