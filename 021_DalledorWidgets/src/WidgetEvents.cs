/*
 * Stores event handlers in a dictionary keyed by arbitrary objects and raises them by key,
 * alongside an event-args type that carries a widget. AddHandler combines a delegate into the one
 * stored under its key, and RemoveHandler takes it out, dropping the key once nothing is left.
 * Raise casts the stored delegate to EventHandler or EventHandler<T> before calling it.
 */
using System;
using System.Collections.Generic;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Предоставляет данные для события, в котором участвует виджет.
    /// </summary>
    public class WidgetEventArgs : EventArgs
    {
        /// <summary>
        /// Инициализирует экземпляр WidgetEventArgs
        /// </summary>
        /// <param name="widget">Виджет, предоставляемый аргументом события.</param>
        public WidgetEventArgs(Widget widget)
        {
            Widget = widget;
        }

        /// <summary>
        /// Возвращает виджет, связанный с событием.
        /// </summary>
        public Widget Widget { get; }

    }
    /// <summary>
    /// Представляет класс, управляющий обработчиками событий.
    /// </summary>
    public sealed class WidgetEvents
    {

        /// <summary>
        /// Holds one combined delegate per key; a key stays present only while at least one handler
        /// remains under it.
        /// </summary>
        private readonly Dictionary<object, Delegate> _handlers = new Dictionary<object, Delegate>();

        internal WidgetEvents()
        {

        }

        public void AddHandler(object eventKey, Delegate handler)
        {
            if (handler == null)
            {
                return;
            }
            Delegate eventHandler;
            if (_handlers.TryGetValue(eventKey, out eventHandler))
            {
                // Delegate.Combine throws when the two delegates differ in type, so every handler
                // under one key must share a delegate type.
                handler = Delegate.Combine(eventHandler, handler);
            }
            _handlers[eventKey] = handler;
        }
        public void RemoveHandler(object eventKey, Delegate handler)
        {
            if (handler == null)
            {
                return;
            }
            Delegate eventHandler;
            if (!_handlers.TryGetValue(eventKey, out eventHandler))
            {
                return;
            }
            // Delegate.Remove takes out the last occurrence of handler; if handler was never
            // added, the stored delegate stays as it was.
            handler = Delegate.Remove(eventHandler, handler);
            if (handler == null)
            {
                _handlers.Remove(eventKey);
                return;
            }
            _handlers[eventKey] = handler;
        }

        public Delegate this[object eventKey]
        {
            get
            {
                Delegate eventHandler;
                // A key with no handlers yields null instead of throwing.
                _handlers.TryGetValue(eventKey, out eventHandler);
                return eventHandler;
            }
        }

        public void Raise(object sender, object eventKey, EventArgs e)
        {
            // The cast throws InvalidCastException if the stored delegate is not an EventHandler;
            // a missing entry casts to null and nothing is called.
            var eventHandler = (EventHandler)this[eventKey];
            if (eventHandler != null)
            {
                eventHandler(sender, e);
            }
        }
        public void Raise<T>(object sender, object eventKey, T e)
            where T : EventArgs
        {
            var eventHandler = (EventHandler<T>)this[eventKey];
            if (eventHandler != null)
            {
                eventHandler(sender, e);
            }
        }
    }
}
