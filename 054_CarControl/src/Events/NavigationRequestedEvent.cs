using System;
using Dalledor.Events;

namespace CarControl.Events
{
    /// <summary>
    /// Represents arguments for the NavigationRequested event.
    /// </summary>
    public class NavigationRequestedEventArgs : EventArgs
    {
        public NavigationRequestedEventArgs(Uri uri)
        {
            Uri = uri;
        }

        public Uri Uri { get; }

        /// <summary>
        /// Lets the first handler that navigates claim the request.
        /// </summary>
        public bool Handled { get; set; }

        public override string ToString()
        {
            // Returns null when Uri is null, instead of throwing.
            return Uri?.ToString();
        }
    }

    /// <summary>
    /// Occurs when a command to navigate to a different module is requested.
    /// </summary>
    public sealed class NavigationRequested : EventBase<NavigationRequestedEventArgs>
    {
    }
}
