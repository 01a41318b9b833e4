/*
 * Creates OpenGL widget render contexts. Every context comes through one static
 * SharedRenderContext provider that wraps a RenderContextFactory. That factory creates GL contexts
 * on the helper's per-thread default DC and registers a lazily allocated message-box font resource
 * on each. CreateCore builds an overlay control, reads its handle and DC and sets its pixel
 * format. It then passes these with the provider to OpenGLRenderContext. If setting the pixel
 * format fails, the DC is released and the overlay disposed before the exception is rethrown.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.OpenGL;
using Dalledor.Widgets.OpenGL;

namespace Dalledor.Widgets
{
    public class OpenGLRenderContextFactory : WidgetRenderContextFactory<OpenGLRenderContext>
    {
        static readonly ILog Log = LogManager.GetLog<OpenGLRenderContextFactory>();

        protected class RenderContextFactory : IRenderContextFactory
        {
            /// <summary>
            /// The count must not be negative; it is passed to RenderContext.Create.
            /// </summary>
            public RenderContextFactory(int requiredSharedContexts = 0)
            {
                Verify.Argument.IsNotNegative(requiredSharedContexts, "requiredSharedContexts");

                RequiredSharedContexts = requiredSharedContexts;
            }

            int RequiredSharedContexts { get; }

            public RenderContext Create()
            {
                // The context is created on the per-thread default DC, not on any widget's window.
                var result = RenderContext.Create(OpenGLContextHelper.GetDefaultDC(), RequiredSharedContexts);

                Log.DebugFormat("OpenGL context created: {0}, {1}, {2}", result.Renderer, result.GlslVersion, result.GlslVersion);

                RegisterResources(result);

                return result;
            }

            protected virtual void RegisterResources(RenderContext context)
            {
                var container = context.Resources;

                // DefaultFont is used when MessageBoxFont is null. Lazy allocation defers building
                // the sprite font until it is needed.
                container.RegisterResource("SystemFonts.MessageBoxFont", new SpriteFontResource(SystemFonts.MessageBoxFont ?? SystemFonts.DefaultFont)
                {
                    Allocation = ResourceAllocation.Lazy
                });
            }
        }

        /// <summary>
        /// Static initializers run in textual order, so _factory must be declared before _provider,
        /// which uses it.
        /// </summary>
        static readonly IRenderContextFactory _factory = new RenderContextFactory();
        static readonly IRenderContextProvider _provider = new SharedRenderContext(_factory);

        /// <summary>
        /// Gives other code a context from the same shared provider that widget contexts use.
        /// </summary>
        public static void CreateOpenGL(Reference<RenderContext> renderContextReference)
        {
            _provider.Create(renderContextReference);
        }

        protected override OpenGLRenderContext CreateCore(Control control)
        {
            var ctrl = CreateOpenGLOverlayControl(control);

            // Reading Handle creates the overlay's window before its DC is taken.
            var hwnd = ctrl.Handle;
            var hdc = ctrl.DeviceContext;
            try
            {
                ctrl.SetPixelFormat();
            }
            catch
            {
                Native.User32.ReleaseDC(hwnd, hdc);
                ctrl.Dispose();

                throw;
            }

            return new OpenGLRenderContext(_provider, control, ctrl, hwnd, hdc);
        }

        /// <summary>
        /// Override point for a customised overlay; the default ignores the control.
        /// </summary>
        protected virtual OverlayControl CreateOpenGLOverlayControl(Control control)
        {
            return new OverlayControl();
        }
    }
}
