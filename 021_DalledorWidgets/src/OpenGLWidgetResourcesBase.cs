/*
 * OpenGL widget resources that make the right GL context current around allocation and release.
 * Allocate and Free are sealed. When the context is not current, each one switches to it, runs
 * AllocateCore or FreeCore, and restores the previous context and DC in a finally block.
 * Allocation binds the context to the widget's own DC, while freeing uses the helper's per-thread
 * default DC. Subclasses override only the Core methods.
 */
using Dalledor.OpenGL;

namespace Dalledor.Widgets
{
    public class OpenGLWidgetResourcesBase : WidgetResources<OpenGLRenderContext>
    {
        protected sealed override void Allocate(OpenGLRenderContext renderContext)
        {
            var gl = renderContext.RenderContext;
            if (!ReferenceEquals(RenderContext.Current, gl))
            {
                // When no context was current, RenderContext.Null is remembered so there is an
                // object to restore.
                var oldContext = RenderContext.Current ?? RenderContext.Null;
                var dc = RenderContext.CurrentDC;

                gl.MakeCurrent(renderContext.DeviceContext);
                try
                {
                    AllocateCore(renderContext);
                }
                finally
                {
                    oldContext.MakeCurrent(dc);
                }
            }
            else
            {
                AllocateCore(renderContext);
            }
        }

        protected sealed override void Free(OpenGLRenderContext renderContext)
        {
            var gl = renderContext.RenderContext;
            // A disposed context skips FreeCore entirely.
            if (gl.IsDisposed)
            {
                // Context is already disposed, all resources
                // are dispossed too, so just return.
                return;
            }
            if (!ReferenceEquals(RenderContext.Current, gl))
            {
                var oldContext = RenderContext.Current ?? RenderContext.Null;
                var dc = RenderContext.CurrentDC;

                // The default DC is used here rather than renderContext.DeviceContext.
                gl.MakeCurrent(OpenGLContextHelper.GetDefaultDC());
                try
                {
                    FreeCore(renderContext);
                }
                finally
                {
                    oldContext.MakeCurrent(dc);
                }
            }
            else
            {
                FreeCore(renderContext);
            }
        }

        protected virtual void AllocateCore(OpenGLRenderContext renderContext)
        {
        }

        protected virtual void FreeCore(OpenGLRenderContext renderContext)
        {
        }
    }
}
