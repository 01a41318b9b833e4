using System;
using System.Collections;
using System.Collections.Generic;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Enumerates ancestors of a specified <see cref="Widget"/>.
    /// </summary>
    internal sealed class WidgetAncestorEnumerator : IEnumerator<Widget>
    {
        /// <summary>
        /// Represents the descendant widget whose ancestors to enumerate.
        /// </summary>
        private readonly Widget _widget;

        /// <summary>
        /// Initializes a new instance of the <see cref="WidgetAncestorEnumerator"/> class.
        /// </summary>
        /// <param name="widget">
        /// The descendant widget whose ancestors to enumerate.
        /// </param>
        public WidgetAncestorEnumerator(Widget widget)
        {
            Verify.Argument.IsNotNull(widget, "widget");

            _widget = widget;
        }

        /// <summary>
        /// Gets the element in the collection at the current position of the enumerator.
        /// </summary>
        /// <value>
        /// The element in the collection at the current position of the enumerator.
        /// </value>
        public Widget Current { get; private set; }

        /// <summary>
        /// Gets the element in the collection at the current position of the enumerator.
        /// </summary>
        /// <value>
        /// The element in the collection at the current position of the enumerator.
        /// </value>
        object IEnumerator.Current
        {
            get
            {
                return Current;
            }
        }

        /// <summary>
        /// Advances the enumerator to the next ancestor of the widget.
        /// </summary>
        /// <returns>
        /// <c>true</c> if the enumerator was successfully advanced to the next element;
        /// otherwise, <c>false</c> if the enumerator has passed the end of the collection.
        /// </returns>
        public bool MoveNext()
        {
            // Check the initial state.
            if (Current == null)
            {
                Current = _widget.Parent;

                return Current != null;
            }

            // Move on to the next parent.
            var parent = Current.Parent;
            if (parent == null)
            {
                return false;
            }

            Current = parent;

            return true;
        }

        /// <summary>
        /// Sets the enumerator to its initial position, which is before the parent of the widget.
        /// </summary>
        public void Reset()
        {
            // After a reset, enumeration starts again from the parent of the widget.
            Current = null;
        }

        /// <summary>
        /// Performs a no-op.
        /// </summary>
        void IDisposable.Dispose()
        {
        }
    }
}
