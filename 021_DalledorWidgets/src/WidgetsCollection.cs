/*
 * Child list of a widget that keeps each child's Parent and Host in step with membership. Every
 * insert or replacement checks that the new widget is non-null, has no parent and is not the owner
 * itself. Every change first calls the owner's cross-thread check. Added widgets get the owner as
 * parent and the owner's host, removed ones lose both, and the internal WidgetAdded and
 * WidgetRemoved events fire after that.
 */
using System;
using System.Collections.ObjectModel;

namespace Dalledor.Widgets
{
    public sealed class WidgetsCollection : Collection<Widget>
    {
        internal WidgetsCollection(Widget owner)
        {
            Verify.Argument.IsNotNull(owner, nameof(owner));
            Owner = owner;
        }
        [NotNull]
        public Widget Owner { get; }
        internal event EventHandler<WidgetEventArgs> WidgetAdded;
        private void OnWidgetAdded(Widget widget)
        {
            widget.InternalSetParent(Owner);
            widget.Host = Owner.Host;
            WidgetAdded?.Invoke(this, new WidgetEventArgs(widget));
        }
        internal event EventHandler<WidgetEventArgs> WidgetRemoved;
        private void OnWidgetRemoved(Widget widget)
        {
            widget.InternalSetParent(null);
            widget.Host = null;
            WidgetRemoved?.Invoke(this, new WidgetEventArgs(widget));
        }
        protected override void SetItem(int index, Widget item)
        {
            Verify.Argument.IsNotNull(item, nameof(item));
            // Requiring a null Parent stops a widget from belonging to two collections at once.
            Verify.Argument.IsTrue(item.Parent == null, nameof(item), "Указанный виджет уже является дочерним.");
            Verify.Argument.IsTrue(!ReferenceEquals(item, Owner), nameof(item), "Виджет не может содержать себя самого.");

            Owner.CheckForCrossThreadCall();

            var oldWidget = Items[index];

            // The outgoing widget is detached before the slot is overwritten, and the new one is
            // attached after.
            OnWidgetRemoved(oldWidget);

            base.SetItem(index, item);

            OnWidgetAdded(item);
        }
        protected override void InsertItem(int index, Widget item)
        {
            Verify.Argument.IsNotNull(item, nameof(item));
            Verify.Argument.IsTrue(item.Parent == null, nameof(item), "Указанный виджет уже является дочерним.");
            Verify.Argument.IsTrue(!ReferenceEquals(item, Owner), nameof(item), "Виджет не может содержать себя самого.");

            Owner.CheckForCrossThreadCall();

            base.InsertItem(index, item);

            OnWidgetAdded(item);
        }
        protected override void RemoveItem(int index)
        {
            Owner.CheckForCrossThreadCall();

            var widget = Items[index];
            
            // Removed from the list first, so WidgetRemoved handlers already see the collection
            // without it.
            base.RemoveItem(index);

            OnWidgetRemoved(widget);
        }
        protected override void ClearItems()
        {
            Owner.CheckForCrossThreadCall();

            // Removes items from the end one at a time instead of calling base.ClearItems. Each
            // child is therefore detached, and WidgetRemoved is raised once per widget.
            while (Items.Count > 0)
            {
                var widget = Items[Items.Count - 1];
                
                Items.RemoveAt(Items.Count - 1);
                
                OnWidgetRemoved(widget);
            }
        }
    }
}
