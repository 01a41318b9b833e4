/*
 * Exposes a configuration node's order, display name, tooltip and icon, raising a separate event
 * when each of the last three changes; callers dispose it.
 */
using System;
using System.Drawing;

namespace CarControl.Configuration
{
    public interface IConfigurationGuiController : IDisposable
    {
        event EventHandler DisplayNameChanged;
        
        event EventHandler IconChanged;
        
        event EventHandler ToolTipTextChanged;

        int OrderId { get; }

        string DisplayName { get; }

        string ToolTipText { get; }

        Image Icon { get; }
    }
}
