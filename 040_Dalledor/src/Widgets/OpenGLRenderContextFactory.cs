/*
 * Creates OpenGLRenderContext instances for controls, all backed by a single shared render-context
 * provider held in static fields. The nested factory creates one hidden overlay with an OpenGL
 * pixel format and builds GL contexts on its device context, registering shared resources on each
 * context it creates. For each control, CreateCore makes a fresh overlay, gives its device context
 * a matching pixel format and passes it to the render context with the shared provider. If setting
 * the pixel format fails, the overlay's device context is released and the overlay disposed before
 * the exception propagates.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.OpenGL;
using Dalledor.Widgets.OpenGL;
using Native;

namespace Dalledor.Widgets
{
    public class OpenGLRenderContextFactory : WidgetRenderContextFactory<OpenGLRenderContext>
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(OpenGLRenderContextFactory));

        /// <summary>
        /// Static, so every render context created through this type draws on the same provider;
        /// the nested factory is asked for zero extra shared contexts.
        /// </summary>
        private static readonly IRenderContextFactory _factory = new RenderContextFactory(0);
        private static readonly IRenderContextProvider _provider = new SharedRenderContext(_factory);

        /// <summary>
        /// Owns a hidden overlay whose device context is used only to create GL contexts for the
        /// shared provider.
        /// </summary>
        protected class RenderContextFactory : IRenderContextFactory
        {
            private readonly OverlayControl _overlay;

            /// <summary>
            /// The overlay is kept only if its pixel format was set; on failure its device context
            /// is released and it is disposed before rethrowing.
            /// </summary>
            public RenderContextFactory(int requiredSharedContexts)
            {
                Verify.Argument.IsNotNegative(requiredSharedContexts, "requiredSharedContexts");

                RequiredSharedContexts = requiredSharedContexts;
                // create overlay - used to create shared OGL context
                var overlay = new OverlayControl();
                var hwnd = overlay.Handle;
                var hdc = overlay.DeviceContext;
                try
                {
                    SetPixelFormat(hdc);
                }
                catch
                {
                    User32.ReleaseDC(hwnd, hdc);
                    overlay.Dispose();
                    throw;
                }
                _overlay = overlay;
            }

            private int RequiredSharedContexts { get; }

            /// <summary>
            /// Chooses the nearest supported format for the default 2D descriptor, reads back that
            /// format's real descriptor, then applies it; each failed step throws.
            /// </summary>
            private void SetPixelFormat(IntPtr hdc)
            {
                PIXELFORMATDESCRIPTOR pfd = PIXELFORMATDESCRIPTOR.CreateOpenGL2DDefault();
                var format = Gdi32.ChoosePixelFormat(hdc, ref pfd);
                if (format == 0)
                {
                    throw new Win32Exception("ChoosePixelFormat() failed.");
                }
                if (Gdi32.DescribePixelFormat(hdc, format, pfd.Size, out pfd) == 0)
                {
                    throw new Win32Exception("DescribePixelFormat() failed.");
                }
                if (!Gdi32.SetPixelFormat(hdc, format, ref pfd))
                {
                    throw new Win32Exception("SetPixelFormat() failed.");
                }
            }

            [CLSCompliant(false)]
            public RenderContext Create()
            {
                // create GL context
                var context = RenderContext.Create(_overlay.DeviceContext, RequiredSharedContexts);

                Log.Debug($"OpenGL context created: {context.Renderer}, {context.GlVersion}, {context.GlslVersion}");

                RegisterResources(context);

                return context;
            }

            [CLSCompliant(false)]
            protected virtual void RegisterResources(RenderContext context)
            {
                // Registered lazily under a string key, so the font sprite is only allocated if
                // something requests it.
                context.Resources.RegisterResource(
                    "SystemFonts.MessageBoxFont",
                    new SpriteFontResource(SystemFonts.MessageBoxFont) { Allocation = ResourceAllocation.Lazy }
                );
            }
        }

        [CLSCompliant(false)]
        public static void CreateOpenGL([NotNull] Framework.Reference<RenderContext> renderContextReference)
        {
            _provider.Create(renderContextReference);
        }

        /// <summary>
        /// Each control gets its own overlay and device context, while the GL context comes from
        /// the shared provider.
        /// </summary>
        protected override OpenGLRenderContext CreateCore(Control control)
        {
            var overlay = CreateOpenGLOverlayControl(control);

            // useful values
            var h = overlay.Handle;
            var dc = overlay.DeviceContext;

            try
            {
                SetPixelFormat(dc);
            }
            catch
            {
                User32.ReleaseDC(h, dc);
                overlay.Dispose();
                throw;
            }

            // return widget render context
            return new OpenGLRenderContext(_provider, control, overlay, h, dc);
        }

        protected virtual OverlayControl CreateOpenGLOverlayControl(Control control)
        {
            return new OverlayControl();
        }

        /// <summary>
        /// Same three-step pixel-format sequence as the nested factory, applied to each control's
        /// overlay; it is virtual so subclasses can choose another format.
        /// </summary>
        protected virtual void SetPixelFormat(IntPtr hdc)
        {
            PIXELFORMATDESCRIPTOR pfd = PIXELFORMATDESCRIPTOR.CreateOpenGL2DDefault();
            var format = Gdi32.ChoosePixelFormat(hdc, ref pfd);
            if (format == 0)
            {
                throw new Exception("ChoosePixelFormat() failed.");
            }
            if (Gdi32.DescribePixelFormat(hdc, format, pfd.Size, out pfd) == 0)
            {
                throw new Exception("DescribePixelFormat() failed.");
            }
            if (!Gdi32.SetPixelFormat(hdc, format, ref pfd))
            {
                throw new Exception("SetPixelFormat() failed.");
            }
        }
    }
}
