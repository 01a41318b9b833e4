/*
 * Keeps a set of IWidgetResources in step with the render context of the host a widget currently
 * belongs to. It follows the widget's HostChanged event and, for each host, that host's
 * RenderContextChanging and RenderContextChanged events. Whenever the tracked context reference
 * changes, it passes the current context to every resource's Update.
 */
using System;

namespace Dalledor.Widgets
{
    public class WidgetResources
    {
        private readonly IWidgetResources[] _resources;
        private WidgetHost _widgetHost;
        private IWidgetRenderContext _renderContext;
        public WidgetResources(Widget widget, params IWidgetResources[] resources)
        {
            Verify.Argument.IsNotNull(widget, nameof(widget));

            _resources = resources;
            Widget = widget;
            Widget.HostChanged += OnWidgetHostChanged;
            // Assigning through the property subscribes to the current host and passes its render
            // context to the resources at once.
            WidgetHost = widget.Host;
        }
        private void OnWidgetHostChanged(object sender, EventArgs e)
        {
            WidgetHost = Widget.Host;
        }
        private Widget Widget { get; }
        private WidgetHost WidgetHost
        {
            get => _widgetHost;
            set
            {
                if (!ReferenceEquals(_widgetHost, value))
                {
                    if (_widgetHost != null)
                    {
                        _widgetHost.RenderContextChanging -= OnWidgetHostRenderContextChanging;
                        _widgetHost.RenderContextChanged -= OnWidgetHostRenderContextChanged;
                    }

                    _widgetHost = value;

                    if (_widgetHost != null)
                    {
                        _widgetHost.RenderContextChanging += OnWidgetHostRenderContextChanging;
                        _widgetHost.RenderContextChanged += OnWidgetHostRenderContextChanged;

                        UpdateRenderContext(_widgetHost.RenderContext);
                    }
                    else
                    {
                        // Without a host, the resources receive null.
                        UpdateRenderContext(null);
                    }
                }
            }
        }
        private void OnWidgetHostRenderContextChanging(object sender, EventArgs e)
        {
            // Resources receive null before the switch, so each one releases what it holds for the
            // old context before the new one arrives.
            UpdateRenderContext(null);
        }
        private void OnWidgetHostRenderContextChanged(object sender, EventArgs e)
        {
            UpdateRenderContext(Widget.Host?.RenderContext);
        }
        protected virtual void UpdateRenderContext(IWidgetRenderContext renderContext)
        {
            // The same context twice in a row is ignored, so resources are not updated again for
            // it.
            if (!ReferenceEquals(_renderContext, renderContext))
            {
                for (var i = 0; i < _resources.Length; i++)
                {
                    _resources[i].Update(renderContext);
                }

                _renderContext = renderContext;
            }
        }
    }
}
