using System;




namespace Dalledor.Widgets
{
    [Flags]
    public enum WidgetFlags
    {
        None,
        NoFlags = None,
        Default = None,
        /// <summary>
        /// The scroll optimization can be switched off from the child side or the parent side on
        /// its own.
        /// </summary>
        DisableChildrenScrollOptimization = 1 << 0,
        DisableParentScrollOptimization = 1 << 1,
        Opaque = 1 << 2,
        /// <summary>
        /// Starts enabled (every widget does: Widget sets IsEnabled in its constructor).
        /// </summary>
        Enabled = 1 << 3,
        /// <summary>
        /// Sizes and places its children itself (TabBarWidget arranges its tab headers).
        /// </summary>
        AutoSize = 1 << 4,
        /// <summary>
        /// Gets mouse moves outside its hit area while it holds capture (VertexWidget dragging);
        /// WidgetAdapter routes moves to the capturing widget.
        /// </summary>
        UntrackedMouseMove = 1 << 5,
        /// <summary>
        /// Paints itself in OnRender (ToolbarWidget's background).
        /// </summary>
        OwnerDraw = 1 << 6,
        /// <summary>
        /// Holds and lays out child widgets (VideoGridToolbar's widget of button groups).
        /// </summary>
        Container = 1 << 7,
        /// <summary>
        /// Starts visible: every widget does, so no bit of its own.
        /// </summary>
        Visible = None
    }
}
