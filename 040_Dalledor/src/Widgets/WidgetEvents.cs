using System;
using System.Collections.Generic;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Provides the <see cref="EventArgs"/> for a <see cref="Widget"/> event notification.
    /// </summary>
    /// <remarks>
    /// This class is used as a base class for all user interface events which may be raised with a <see cref="Widget"/> instance.
    /// </remarks>
    public class WidgetEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WidgetEventArgs"/> class.
        /// </summary>
        /// <param name="widget">
        /// The <see cref="Widget"/> instance that raised the event.
        /// </param>
        public WidgetEventArgs(Widget widget)
        {
            Widget = widget;
        }

        /// <summary>
        /// Gets the <see cref="Widget"/> instance which raised the event.
        /// </summary>
        /// <value>
        /// A <see cref="Widget"/> that represents the widget which raised the event.
        /// </value>
        public Widget Widget { get; }
    }

    /// <summary>
    /// Provides the routing of event handlers added in the widget designer.
    /// </summary>
    public sealed class WidgetEvents
    {
        /// <summary>
        /// Maps event keys objects to their event handlers.
        /// </summary>
        private readonly Dictionary<object, Delegate> _handlers;

        /// <summary>
        /// Initializes a new instance of the <see cref="WidgetEvents"/> class.
        /// </summary>
        internal WidgetEvents()
        {
            _handlers = new Dictionary<object, Delegate>();
        }

        /// <summary>
        /// Adds the specified event handler.
        /// </summary>
        /// <param name="eventKey">
        /// A key object for the event to add the handler for.
        /// </param>
        /// <param name="handler">
        /// A <see cref="Delegate"/> that represents the event handler to add.
        /// </param>
        public void AddHandler(object eventKey, Delegate handler)
        {
            // Null handlers are ignored, so adding null never creates an entry for the key.
            if (handler != null)
            {
                Delegate currentHandler;
                if (_handlers.TryGetValue(eventKey, out currentHandler))
                {
                    // A repeated add combines the delegates, so each handler runs once for each
                    // time it was added.
                    handler = Delegate.Combine(currentHandler, handler);
                }

                _handlers[eventKey] = handler;
            }
        }

        /// <summary>
        /// Removes the specified event handler.
        /// </summary>
        /// <param name="eventKey">
        /// A key object for the event to remove the handler for.
        /// </param>
        /// <param name="handler">
        /// A <see cref="Delegate"/> that represents the event handler to remove.
        /// </param>
        public void RemoveHandler(object eventKey, Delegate handler)
        {
            if (handler != null)
            {
                Delegate currentHandler;
                if (_handlers.TryGetValue(eventKey, out currentHandler))
                {
                    handler = Delegate.Remove(currentHandler, handler);
                }
                else
                {
                    return;
                }

                // When the last handler is removed the key is dropped, so the indexer returns null
                // and Raise does nothing for that key.
                if (handler == null)
                {
                    _handlers.Remove(eventKey);
                }
                else
                {
                    _handlers[eventKey] = handler;
                }
            }
        }

        /// <summary>
        /// Gets the event handler at the specified event key.
        /// </summary>
        /// <param name="eventKey">
        /// A key object for the event to retrieve the handler for.
        /// </param>
        /// <returns>
        /// A <see cref="Delegate"/> that represents the event handler for the specified event key.
        /// </returns>
        public Delegate this[object eventKey]
        {
            get
            {
                Delegate handler;
                // An unknown key returns null instead of throwing.
                _handlers.TryGetValue(eventKey, out handler);

                return handler;
            }
        }

        /// <summary>
        /// Raises the specified event.
        /// </summary>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="eventKey">
        /// A key object for the event to raise.
        /// </param>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that provides the event arguments.
        /// </param>
        public void Raise(object sender, object eventKey, EventArgs e)
        {
            ((EventHandler)this[eventKey])?.Invoke(sender, e);
        }

        /// <summary>
        /// Raises the specified event.
        /// </summary>
        /// <typeparam name="T">
        /// The <see cref="EventArgs"/> type that represents the event arguments.
        /// </typeparam>
        /// <param name="sender">
        /// The source of the event.
        /// </param>
        /// <param name="eventKey">
        /// A key object for the event to raise.
        /// </param>
        /// <param name="e">
        /// An <see cref="EventArgs"/> that provides the event arguments.
        /// </param>
        public void Raise<T>(object sender, object eventKey, T e) where T : EventArgs
        {
            ((EventHandler<T>)this[eventKey])?.Invoke(sender, e);
        }
    }
}
