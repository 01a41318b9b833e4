/*
 * Main menu whose items can be added or removed; both changes raise events with MenuItemEventArgs.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace CarControl.Services
{
    public interface IMainMenuStrip
    {
        /// <summary>
        /// Subscribers are told about each item that is added or removed.
        /// </summary>
        event EventHandler<MenuItemEventArgs> MenuItemAdded;
        event EventHandler<MenuItemEventArgs> MenuItemRemoved;

        IReadOnlyList<ToolStripItem> MenuItems { get; }

        void AddMenuItem(ToolStripItem menuItem);

        void RemoveMenuItem(ToolStripItem menuItem);
    }
}
