/*
 * Event arguments that carry the menu item a handler acts on.
 */
using System;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Framework;

namespace CarControl.Services
{
	public sealed class MenuItemEventArgs : EventArgs
	{
		/// <summary>
		/// The NotNull annotation is not checked here; the item is stored as given.
		/// </summary>
		public MenuItemEventArgs([NotNull] ToolStripItem menuItem)
		{
			MenuItem = menuItem;
		}

		public ToolStripItem MenuItem { get; }
	}
}
