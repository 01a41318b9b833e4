using System.Collections.ObjectModel;
using Dalledor;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Предоставляет базовую реализацию поведения виджетов, вынуждая их таковыми не являться,
    /// а поддерживать интерфейсы IWidgetBehavior&lt;T&gt; и IWidgetBehavior.
    /// </summary>
    public abstract class WidgetBehavior : IWidgetBehavior
    {

        /// <summary>
        /// Инициализирует экземпляр WidgetBehavior.
        /// </summary>
        protected WidgetBehavior()
        {
        }

        [CanBeNull]
        public Widget Widget
        {
            get
            {
                return _widget;
            }
            set
            {
                // Detach is called on the old widget before the field changes and Attach on the
                // new one after, so no widget is ever attached twice.
                if (_widget != value)
                {
                    if (_widget != null)
                    {
                        Detach(_widget);
                    }
                    _widget = value;
                    if (_widget != null)
                    {
                        Attach(_widget);
                    }
                }
            }
        }

        private Widget _widget;
        /// <summary>
        /// Вызывается при отключении поведения от виджета.
        /// </summary>
        /// <param name="widget">Виджет, от которого выполняется отключение.</param>
        protected virtual void Detach(Widget widget)
        {
        }
        /// <summary>
        /// Вызывается при подключении поведения к виджету.
        /// </summary>
        /// <param name="widget">Виджет, к которому выполняется подключение.</param>
        protected virtual void Attach(Widget widget)
        {
        }

    }
    /// <summary>
    /// Предоставляет типизированную реализацию поведения виджетов.
    /// </summary>
    /// <typeparam name="T">Тип виджетов, с которыми будет использоваться поведение.</typeparam>
    public abstract class WidgetBehavior<T> : IWidgetBehavior
        where T : Widget
    {

        /// <summary>
        /// Инициализирует экземпляр WidgetBehavior&lt;T&gt;.
        /// </summary>
        protected WidgetBehavior()
        {
        }

        /// <summary>
        /// Receives any widget from the collection; a widget that is not a T leaves the typed
        /// Widget null, so Attach is never called for it.
        /// </summary>
        Widget IWidgetBehavior.Widget
        {
            get
            {
                return _attached;
            }
            set
            {
                if (_attached != value)
                {
                    // _attached keeps the untyped widget so IWidgetBehavior.Widget reports
                    // attachment even when the cast fails.
                    _attached = value;
                    Widget = value as T;
                }
            }
        }

        /// <summary>
        /// Возвращает указатель на виджет, к которому подключено данное поведение.
        /// </summary>
        public T Widget
        {
            get
            {
                return _widget;
            }
            private set
            {
                if (_widget != value)
                {
                    if (_widget != null)
                    {
                        Detach(_widget);
                    }
                    _widget = value;
                    if (_widget != null)
                    {
                        Attach(_widget);
                    }
                }
            }
        }

        private Widget _attached;
        private T _widget;
        /// <summary>
        /// Вызывается при отключении поведения от виджета.
        /// </summary>
        /// <param name="widget">Виджет, от которого выполняется отключение.</param>
        protected virtual void Detach(T widget)
        {
        }
        /// <summary>
        /// Вызывается при подключении поведения к виджету.
        /// </summary>
        /// <param name="widget">Виджет, к которому выполняется подключение.</param>
        protected virtual void Attach(T widget)
        {
        }

    }
    /// <summary>
    /// Представляет типизированную коллекцию для взаимодействия с поведением виджетов.
    /// </summary>
    public sealed class WidgetBehaviorsCollection : Collection<IWidgetBehavior>
    {

        /// <summary>
        /// Инициализирует экземпляр WidgetBehaviorsCollection.
        /// </summary>
        /// <param name="owner">Виджет, для которого будет действовать коллекция.</param>
        internal WidgetBehaviorsCollection(Widget owner)
        {
            Verify.Argument.IsNotNull(owner, "owner");
            Owner = owner;
        }

        private Widget Owner { get; }

        protected override void InsertItem(int index, IWidgetBehavior item)
        {
            Verify.Argument.IsNotNull(item, "item");
            // A behavior can belong to only one widget at a time; adding an attached behavior
            // throws.
            Verify.Argument.IsTrue(item.Widget == null, "Specified behavior is already attached to a widget.");
            base.InsertItem(index, item);
            // Attachment happens after the item is stored, so Attach already sees it in the
            // collection.
            item.Widget = Owner;
        }

        protected override void SetItem(int index, IWidgetBehavior item)
        {
            Verify.Argument.IsNotNull(item, "item");
            Verify.Argument.IsTrue(item.Widget == null, "Specified behavior is already attached to a widget.");
            // The replaced behavior is detached before the new one takes its slot.
            Items[index].Widget = null;
            base.SetItem(index, item);
            item.Widget = Owner;
        }

        protected override void RemoveItem(int index)
        {
            // Detached before removal while it is still reachable by index.
            Items[index].Widget = null;
            base.RemoveItem(index);
        }
        protected override void ClearItems()
        {
            foreach (IWidgetBehavior behavior in Items)
            {
                behavior.Widget = null;
            }
            base.ClearItems();
        }

    }
}
