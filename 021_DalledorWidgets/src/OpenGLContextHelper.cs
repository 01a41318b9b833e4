/*
 * Runs code with a chosen OpenGL context current. GetDefaultDC lazily builds a hidden overlay
 * control for each thread, sets its pixel format and returns its device context for use when no
 * widget window is involved. Execute switches to the requested context and restores the previous
 * context and DC afterwards.
 */
using System;
using Dalledor.OpenGL;
using Dalledor.Widgets.OpenGL;

namespace Dalledor.Widgets
{
    public static class OpenGLContextHelper
    {
        /// <summary>
        /// ThreadStatic gives each thread its own overlay, so it is created lazily in GetDefaultDC
        /// rather than by an initializer.
        /// </summary>
        [ThreadStatic]
        private static OverlayControl _overlay;

        public static IntPtr GetDefaultDC()
        {
            if (_overlay == null)
            {
                _overlay = new OverlayControl();
                _overlay.SetPixelFormat();
            }

            return _overlay.DeviceContext;
        }

        public static void Execute(RenderContext renderContext, IntPtr dc, Action action)
        {
            Verify.Argument.IsNotNull(renderContext, "renderContext");
            Verify.Argument.IsNotNull(action, "action");

            // If the context is already current, the action runs directly with no switch.
            if (ReferenceEquals(RenderContext.Current, renderContext))
            {
                action();
            }
            else
            {
                // When no context was current, RenderContext.Null is remembered instead, so the
                // restore below has an object to call MakeCurrent on.
                var oldContext = RenderContext.Current ?? RenderContext.Null;
                var oldDc = RenderContext.CurrentDC;
                // The finally block restores the previous context even when the action throws.
                try
                {
                    renderContext.MakeCurrent(dc);
                    action();
                }
                finally
                {
                    oldContext.MakeCurrent(oldDc);
                }
            }
        }
    }
}
