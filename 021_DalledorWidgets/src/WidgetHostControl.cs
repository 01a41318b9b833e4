/*
 * Hosts a widget tree inside a Windows Forms control by handing the root widget, the render
 * context type and the touch setting to a ControlWidgetAdapter that the constructor creates.
 * Assigning Widget raises WidgetChanging, copies the control's Enabled state onto the new widget
 * when propagation is on, passes the widget to the adapter and then raises WidgetChanged. Later
 * Enabled changes follow the same propagation rule. The control is marked opaque and its
 * background painting is left empty.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Dalledor.Widgets
{
    [DesignerCategory("")]
    public class WidgetHostControl : Control
    {
        public WidgetHostControl()
        {
            SetStyles();
            Adapter = new ControlWidgetAdapter(this, false);
        }
        [NotNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public ControlWidgetAdapter Adapter { get; }
        [DefaultValue(WidgetRenderContextType.GdiPlus)]
        [Category("Appearance")]
        [Description("Тип контекста отрисовки.")]
        public WidgetRenderContextType RenderContextType
        {
            get => Adapter.RenderContextType;
            set => Adapter.RenderContextType = value;
        }
        [DefaultValue(false)]
        [Category("Behavior")]
        [Description("Улучшенная поддержка touch-дисплеев.")]
        public bool EnableTouchSupport
        {
            get => Adapter.EnableTouchSupport;
            set => Adapter.EnableTouchSupport = value;
        }
        /// <summary>
        /// Defaults to true, matching the DefaultValue attribute, so a newly assigned widget takes
        /// the control's Enabled state unless propagation is turned off.
        /// </summary>
        private bool _propagateEnabledState = true;
        [DefaultValue(true)]
        [Category("Behavior")]
        [Description("Передавать состояние Enabled контрола виджету.")]
        public bool PropagateEnabledState
        {
            get => _propagateEnabledState;
            // Turning propagation on copies Enabled to the widget at once. Turning it off leaves
            // the widget's current IsEnabled alone, so the two can differ afterwards.
            set
            {
                if (_propagateEnabledState != value)
                {
                    _propagateEnabledState = value;

                    if (value && Widget != null)
                    {
                        Widget.IsEnabled = Enabled;
                    }
                }
            }
        }
        [CanBeNull]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public Widget Widget
        {
            get => Adapter.RootWidget;
            set
            {
                // Assigning the instance that is already the root does nothing and raises neither
                // event.
                if (!ReferenceEquals(Adapter.RootWidget, value))
                {
                    OnWidgetChanging(EventArgs.Empty);

                    // IsEnabled is set before the adapter receives the widget, so the widget
                    // already has the right state when it becomes the root.
                    if (value != null && PropagateEnabledState)
                    {
                        value.IsEnabled = Enabled;
                    }

                    Adapter.RootWidget = value;

                    OnWidgetChanged(EventArgs.Empty);
                }
            }
        }
        [Description("Свойство Widget будет изменено.")]
        public event EventHandler WidgetChanging
        {
            // Handlers are stored in the control's Events list under a static key object, so a
            // control with no subscribers holds no delegate for this event.
            add => Events.AddHandler(WidgetChangingEvent, value);
            remove => Events.RemoveHandler(WidgetChangingEvent, value);
        }
        protected virtual void OnWidgetChanging(EventArgs e)
        {
            ((EventHandler)Events[WidgetChangingEvent])?.Invoke(this, e);
        }
        [Description("Свойство Widget изменено.")]
        public event EventHandler WidgetChanged
        {
            add => Events.AddHandler(WidgetChangedEvent, value);
            remove => Events.RemoveHandler(WidgetChangedEvent, value);
        }
        protected virtual void OnWidgetChanged(EventArgs e)
        {
            ((EventHandler)Events[WidgetChangedEvent])?.Invoke(this, e);
        }
        protected override void OnEnabledChanged(EventArgs e)
        {
            // The widget is updated before base raises EnabledChanged, so EnabledChanged handlers
            // already see the widget's new IsEnabled.
            if (PropagateEnabledState && Widget != null)
            {
                Widget.IsEnabled = Enabled;
            }

            base.OnEnabledChanged(e);
        }
        /// <summary>
        /// Left empty so nothing is erased before painting; together with the Opaque style, OnPaint
        /// alone produces the pixels.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs pevent)
        {
        }
        private void SetStyles()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint
                   | ControlStyles.UserPaint
                   | ControlStyles.OptimizedDoubleBuffer
                   | ControlStyles.Opaque, true);
            // Transparent back colors are turned off, in line with the Opaque style set just
            // above.
            SetStyle(ControlStyles.SupportsTransparentBackColor, false);
        }
        private static readonly object WidgetChangingEvent = new object();
        private static readonly object WidgetChangedEvent = new object();
    }
}
