using System.Windows.Forms;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Provides a widget tree host control with multiple rendering backend support.
    /// </summary>
    /// <remarks>
    /// The control acts as a <see cref="WidgetHost"/> for a <see cref="Dalledor.Widgets.Widget"/> tree
    /// and provides multiple rendering and input stream transformation backends, which can be selected
    /// by a specific implementation of the window or frameworks utilizing the Widget framework.
    /// </remarks>
    public class WidgetHostControl : Control
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WidgetHostControl"/> class,
        /// optionally providing a flag that indicates whether it should support WM_TOUCH event and translate the touches into WM_LBUTTONDOWN/WM_MOUSEMOVE/WM_LBUTTONUP events
        /// </summary>
        /// <param name="enableTouchSupport">
        /// A <see cref="bool"/> value that indicates whether the WM_TOUCH events should be supported by the latter affixed on <see cref="Dalledor.Widgets.Widget"/> tree
        /// </param>
        public WidgetHostControl(bool enableTouchSupport = false)
        {
            // The control paints every pixel itself and double buffers, so background erasing is
            // skipped to avoid flicker.
            SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, false);

            // The adapter is created in the constructor, so Adapter is never null.
            Adapter = new ControlWidgetAdapter(this, enableTouchSupport);
        }

        /// <summary>
        /// Gets a <see cref="ControlWidgetAdapter"/> that managed the low-level window processing logic for the underlying <see cref="Control"/>.
        /// </summary>
        /// <value>
        /// A <see cref="ControlWidgetAdapter"/> instance that is responsible for managing the processing logic for <see cref="Control"/>'s lifecycle.
        /// </value>
        public ControlWidgetAdapter Adapter { get; }

        /// <summary>
        /// Gets or sets a rendering backend used by the widget host.
        /// </summary>
        /// <value>
        /// A <see cref="WidgetRenderContextType"/> enumeration value representing the rendering backend
        /// used to draw the widgets on the associated <see cref="Control"/>.
        /// </value>
        public WidgetRenderContextType RenderContextType
        {
            get
            {
                return Adapter.RenderContextType;
            }
            set
            {
                Adapter.RenderContextType = value;
            }
        }

        /// <summary>
        /// Gets or sets the root widget that is being hosted.
        /// </summary>
        /// <value>
        /// A <see cref="Widget"/> instance representing the root widget that is being hosted.
        /// </value>
        /// <remarks>
        /// If the Widget property value is <c>null</c>, then the control will stop receiving
        /// user interface events and will not be invalidated.
        /// </remarks>
        public Widget Widget
        {
            get
            {
                return Adapter.RootWidget;
            }
            set
            {
                Adapter.RootWidget = value;
            }
        }

        /// <summary>
        /// Performs a no-op.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }
    }
}
