using System;
using System.Collections;
using System.Collections.Generic;
using Dalledor;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Предоставляет метод для перебора родительских виджетов одноимённой клиенту коллекции.
    /// </summary>
    internal sealed class WidgetAncestorEnumerator : IEnumerator<Widget>
    {

        private readonly Widget _widget;

        /// <summary>
        /// Инициализирует экземпляр WidgetAncestorEnumerator.
        /// </summary>
        /// <param name="widget">Виджет, для родителей которого будет выполняться перечисление.</param>
        public WidgetAncestorEnumerator(Widget widget)
        {
            Verify.Argument.IsNotNull(widget, "widget");

            _widget = widget;
            Current = null;
        }

        /// <summary>
        /// Возвращает элемент из коллекции, на который указывает перечислитель.
        /// </summary>
        public Widget Current { get; private set; }
        object IEnumerator.Current { get { return Current; } }
        /// <summary>
        /// Перемещает перечислитель на следующий элемент в коллекции.
        /// </summary>
        /// <returns>
        /// <c>true</c>, если перечислитель был успешно перемещен на следующий
        /// элемент; значение <c>false</c>, если перечислитель достиг корня иерархии.
        /// </returns>
        public bool MoveNext()
        {
            // A null Current means "before the first element", so the first step yields the
            // widget's parent, then its further ancestors up to the root.
            if (Current == null)
            {
                Current = _widget.Parent;
                return Current != null;
            }
            Widget next = Current.Parent;
            // Once false at the root, Current stays on the root and further calls keep returning
            // false.
            if (next == null) return false;
            Current = next;
            return true;
        }
        /// <summary>
        /// Сбрасывает положение перечислителя к его начальному положению, которое становится находится перед первым элементом коллекции.
        /// </summary>
        public void Reset()
        {
            Current = null;
        }

        void IDisposable.Dispose() { }
    }
}
