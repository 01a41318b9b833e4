using System;
using System.Drawing;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Provides the <see cref="EventArgs"/> for a <see cref="Widget.Invalidated"/> event notification.
    /// </summary>
    public class WidgetInvalidatedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WidgetInvalidatedEventArgs"/> class.
        /// </summary>
        public WidgetInvalidatedEventArgs()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="WidgetInvalidatedEventArgs"/> class.
        /// </summary>
        /// <param name="invalidRect">
        /// A <see cref="Rectangle"/> that represents the invalid region of the widget.
        /// </param>
        public WidgetInvalidatedEventArgs(Rectangle invalidRect)
        {
            // Without this argument, InvalidRect stays empty until it is set internally.
            InvalidRect = invalidRect;
        }

        /// <summary>
        /// Gets the invalid region of the <see cref="Widget"/>.
        /// </summary>
        /// <value>
        /// A <see cref="Rectangle"/> that represents the invalid region of the widget.
        /// </value>
        public Rectangle InvalidRect { get; internal set; }
    }
}
