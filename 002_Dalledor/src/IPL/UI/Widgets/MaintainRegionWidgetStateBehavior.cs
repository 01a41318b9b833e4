using System;
using Dalledor.Widgets;

namespace Dalledor.IPL.UI.Widgets
{
    /// <summary>
    /// Keeps the state a region was given (see <see cref="IRegionWidgetState"/>) and puts the region
    /// back from it whenever the region or image bounds or the host change, so a region set before
    /// the view is laid out, or before a resize, lands where it belongs. A vertex dragged by the user
    /// makes the region on screen the current one, and the stored state is dropped.
    /// </summary>
    public class MaintainRegionWidgetStateBehavior : WidgetBehavior<RegionWidget>
    {
        [CanBeNull]
        public IRegionWidgetState State { get; set; }

        /// <summary>
        /// Restores the region from <see cref="State"/>.
        /// </summary>
        /// <returns>false when there is no state, no widget, or the state can't be restored yet.</returns>
        public bool TryRestoreState()
        {
            if (State == null || Widget == null)
                return false;

            return State.TryRestore();
        }

        protected override void Attach(RegionWidget widget)
        {
            base.Attach(widget);
            widget.RegionBoundsChanged += OnWidgetBoundsChanged;
            widget.ImageBoundsChanged += OnWidgetBoundsChanged;
            widget.HostChanged += OnWidgetBoundsChanged;
            widget.VertexMoved += OnWidgetVertexMoved;
            TryRestoreState();
        }

        protected override void Detach(RegionWidget widget)
        {
            widget.RegionBoundsChanged -= OnWidgetBoundsChanged;
            widget.ImageBoundsChanged -= OnWidgetBoundsChanged;
            widget.HostChanged -= OnWidgetBoundsChanged;
            widget.VertexMoved -= OnWidgetVertexMoved;
            base.Detach(widget);
        }

        private void OnWidgetBoundsChanged(object sender, EventArgs e)
        {
            TryRestoreState();
        }

        private void OnWidgetVertexMoved(object sender, VertexMovedEventArgs e)
        {
            State = null;
        }
    }
}
