/*
 * Tray context menu whose items can be added or removed, with events of the same shape as
 * IMainMenuStrip.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using CarControl.Services;

namespace CarControl.Views
{
    public interface ISystemTrayContextMenu
    {
        /// <summary>
        /// Uses the MenuItemEventArgs type from CarControl.Services.
        /// </summary>
        event System.EventHandler<MenuItemEventArgs> MenuItemAdded;
        event System.EventHandler<MenuItemEventArgs> MenuItemRemoved;

        /// <summary>
        /// Read-only view; changes go through AddMenuItem and RemoveMenuItem.
        /// </summary>
        IReadOnlyList<ToolStripItem> MenuItems { get; }

        void AddMenuItem(ToolStripItem menuItem);

        void RemoveMenuItem(ToolStripItem menuItem);
    }
}
