using System.Windows.Forms;

namespace Dalledor.Controls
{
	/// <summary>
	/// A page of a tab strip, named by the tab strip's item events.
	/// </summary>
	public class TabStripItem : Panel
	{
	}
}
