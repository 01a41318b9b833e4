using System;




namespace Dalledor.Widgets
{
    [Flags]
    public enum WidgetFlags
    {
        None,
        /// <summary>
        /// The scroll optimization can be switched off from the child side or the parent side on
        /// its own.
        /// </summary>
        DisableChildrenScrollOptimization = 1 << 0,
        DisableParentScrollOptimization = 1 << 1,
        Opaque = 1 << 2
    }
}
