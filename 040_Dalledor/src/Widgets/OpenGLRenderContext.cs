/*
 * Hosts OpenGL drawing for a WinForms control by placing a docked overlay child over it and
 * binding a shared GL render context to the overlay's window and device context. Callers wrap each
 * frame in Begin and End. Begin makes the context current on the calling thread, applies the VSync
 * preference and keeps the orthographic projection and viewport in step with the control's client
 * area. End presents the frame and releases the context once the outermost Begin is closed.
 * Invalidations of the host control are forwarded to the overlay, and the overlay's paint callback
 * raises Render. Per-context GL settings are cached in a state object obtained from the render
 * context, so they are not reapplied on every frame.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.OpenGL;
using Dalledor.Widgets.OpenGL;
using Native;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Widget render context that nests Begin/End calls through a counter and owns the overlay, its
    /// device context and the render-context reference until Dispose.
    /// </summary>
    public class OpenGLRenderContext : IWidgetRenderContext, IDisposable
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(OpenGLRenderContext));

        /// <summary>
        /// Per-GL-context cache of the last applied VSync setting and viewport, used to skip
        /// redundant GL calls.
        /// </summary>
        private readonly OpenGLRenderContextState _state;

        /// <summary>
        /// Holds the projection array handed out as ProjectionMatrix; Begin refreshes it in place
        /// whenever the client bounds change.
        /// </summary>
        private readonly MatrixCache _projectionMatrix;
        /// <summary>
        /// Nesting depth of Begin calls not yet closed by End; the context is made current at depth
        /// 1 and released on returning to 0.
        /// </summary>
        private int _counter;

        public event EventHandler Render;

        public OpenGLRenderContext(
            [NotNull] IRenderContextProvider renderContextProvider,
            [NotNull] Control control,
            [NotNull] OverlayControl overlay,
            IntPtr hwnd,
            IntPtr hdc)
        {
            Verify.Argument.IsNotNull(renderContextProvider, "renderContextProvider");
            Verify.Argument.IsNotNull(control, "control");
            Verify.Argument.IsNotNull(overlay, "overlay");

            // The provider fills this reference, so it must exist before Create is called.
            Reference = new Framework.Reference<RenderContext>();
            Control = control;
            Overlay = overlay;
            WindowHandle = hwnd;
            DeviceContext = hdc;
            _projectionMatrix = new MatrixCache();
            // Exposes the cache's own array, so later updates made by MatrixCache.Update are
            // visible through ProjectionMatrix without reassigning it.
            ProjectionMatrix = _projectionMatrix.Matrix;

            // creating the renderer may throw
            renderContextProvider.Create(Reference);

            // only after we did successfully create the renderer do we set RenderContext
            RenderContext = Reference.Value;
            // Depends on RenderContext already being set, which is why it comes after the provider
            // call.
            _state = RenderContext.States.Get<OpenGLRenderContextState>();

            // wiring of event handlers
            control.Invalidated += OnControlInvalidated;
            // The overlay fills the host control and paints through OnRender, which raises Render
            // for subscribers.
            overlay.RenderCallback = OnRender;
            overlay.Dock = DockStyle.Fill;
            overlay.Parent = control;
        }

        public WidgetRenderContextType Type
        {
            get { return WidgetRenderContextType.OpenGL; }
        }

        private Framework.Reference<RenderContext> Reference { get; }

        public Control Control { get; }

        public Control Overlay { get; }

        public IntPtr WindowHandle { get; }

        public IntPtr DeviceContext { get; }

        public RenderContext RenderContext { get; }

        public bool IsDisposed { get; private set; }

        public bool IsRendering
        {
            get { return _counter > 0; }
        }

        public bool VSync { get; set; }

        public bool WaitForFinish { get; set; }

        public void Invalidate(Rectangle rect)
        {
            Overlay.Invalidate(rect);
        }

        public Rectangle Begin(EventArgs e)
        {
            Verify.State.IsNotDisposed(this, IsDisposed);

            _counter++;
            // A nested Begin normally finds the context already current; the check also catches
            // the case where another context became current on this thread in between.
            if (_counter == 1 || RenderContext.Current != RenderContext)
            {
                // try make current until it succeeds or the context is disposed
                while (!RenderContext.TryMakeCurrent(DeviceContext))
                {
                    Tracing.Tracer?.Write("OpenGLRenderContext: failed to set current context.");

                    // Yields before retrying, and leaves with an empty rectangle if Dispose ran
                    // meanwhile, so the loop cannot spin against a released context.
                    System.Threading.Thread.Yield();
                    if (IsDisposed)
                    {
                        return Rectangle.Empty;
                    }
                }

                // to ensure (fragile) correct control of VSync, we have the VSync preference stored within the GL context
                if (VSync != _state.VSync)
                {
                    if (RenderContext.WglExtensions.SwapControl_EXT)
                    {
                        if (Wgl.SwapIntervalEXT(VSync ? 1 : 0))
                        {
                            Tracing.Tracer?.Write("OpenGLRenderContext: VSYNC is " + (VSync ? "enabled." : "disabled."));
                        }
                        else
                        {
                            Tracing.Tracer?.Write("OpenGLRenderContext: wglSwapIntervalEXT() failed, cannot set VSYNC.");
                        }
                    }
                    else
                    {
                        Tracing.Tracer?.Write("OpenGLRenderContext: cannot set VSYNC, WGL_EXT_swap_control is not supported.");
                    }
                    // Recorded even when the swap-interval call failed or the extension is
                    // missing, so the attempt is not repeated every frame until VSync changes.
                    _state.VSync = VSync;
                }
            }

            var bounds = Control.ClientRectangle;

            // Recomputes the orthographic matrix only when the bounds differ from the last call.
            _projectionMatrix.Update(bounds);

            // Viewport, projection and scissor are reloaded only on a size change; otherwise the
            // GL state kept from the previous frame is reused.
            if (_state.Viewport != bounds)
            {
                SetupViewport(bounds);
                _state.Viewport = bounds;
            }

            return bounds;
        }

        public void End()
        {
            Verify.State.IsNotDisposed(this, IsDisposed);

            if (_counter > 0)
            {
                if (WaitForFinish)
                {
                    Gl.Finish();
                }

                // Buffers are swapped on every End call, including nested ones, while the context
                // is only released when the outermost End runs.
                Gdi32.SwapBuffers(DeviceContext);

                if (--_counter == 0)
                {
                    try
                    {
                        // Making the Null context current detaches this context from the thread so
                        // another thread can make it current.
                        if (!RenderContext.Null.TryMakeCurrent(IntPtr.Zero))
                        {
                            Log.DebugFormat("OpenGLRenderContext: failed to reset current context to null");
                        }
                    }
                    catch (Exception e) when (!e.IsCritical())
                    {
                        // catch access violation exception that may be caused by context being released in the
                        // main thread before we finish rendering in this thread
                    }
                }
            }
        }

        public float[] ProjectionMatrix { get; }

        /// <summary>
        /// Resets the viewport, projection and modelview, and enables scissoring across the full
        /// bounds; widgets narrow the scissor later in BeforeWidgetRender.
        /// </summary>
        protected virtual void SetupViewport(Rectangle bounds)
        {
            Gl.Viewport(bounds.X, bounds.Y, bounds.Width, bounds.Height);

            Gl.MatrixMode(MatrixMode.Projection);
            Gl.LoadMatrix(ProjectionMatrix);

            Gl.MatrixMode(MatrixMode.Modelview);
            Gl.LoadIdentity();
            // The 0.375 shift is a common GL offset that makes integer pixel coordinates rasterize
            // consistently onto pixel centres.
            Gl.Translate(0.375f, 0.375f, 0.0f);

            Gl.Enable(EnableCap.ScissorTest);
            Gl.Scissor(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        }

        private void OnRender()
        {
            // Paint callbacks may still arrive after disposal; they are dropped so that handlers
            // never see a released context.
            if (!IsDisposed)
            {
                Render?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Repaints the matching area of the overlay whenever the host control is invalidated,
        /// because the overlay covers it completely.
        /// </summary>
        private void OnControlInvalidated(object sender, InvalidateEventArgs e)
        {
            Overlay.Invalidate(e.InvalidRect);
        }

        #region Disposable

        /// <summary>
        /// Teardown order: unhook events, detach the overlay, release the context if a frame is
        /// still open, dispose the GL context, release the device context, then dispose the
        /// overlay.
        /// </summary>
        public void Dispose()
        {
            if (!IsDisposed)
            {
                Control.Invalidated -= OnControlInvalidated;
                Overlay.Parent = null;

                if (IsRendering)
                {
                    try
                    {
                        if (!RenderContext.Null.TryMakeCurrent(IntPtr.Zero))
                        {
                            Log.DebugFormat("OpenGLRenderContext: failed to reset current context to null");
                        }
                    }
                    catch (Exception e) when (!e.IsCritical())
                    {
                        // catch access violation exception that may be caused by context being released in the
                        // main thread before we finish rendering in this thread
                    }
                    // Clears the nesting depth so IsRendering reports false after disposal.
                    _counter = 0;
                }

                // NOTE: releasing render-context before freeing overlay's device-context. 
                // this works as long as GL device-context is the Overlay's device-context.
                Reference.Dispose();

                // we might be in the middle of disposing whole control system. in this
                // case overlay's device-context might become invalid. check this here,
                // since we still needed to release OpenGL context above
                if (!Control.IsDisposed)
                {
                    User32.ReleaseDC(WindowHandle, DeviceContext);
                }

                Overlay.Dispose();

                IsDisposed = true;
            }
        }

        #endregion

        #region IWidgetRenderContext

        /// <summary>
        /// GL scissor coordinates start at the bottom-left, so Y is flipped using the viewport
        /// height; for example, height 600 with a clip at Y 100 and height 50 gives a scissor Y of
        /// 450.
        /// </summary>
        void IWidgetRenderContext.BeforeWidgetRender(Widget widget, Point location, Rectangle clipRectangle)
        {
            Gl.Scissor(clipRectangle.X, _state.Viewport.Height - clipRectangle.Height - clipRectangle.Y, clipRectangle.Width, clipRectangle.Height);
        }

        void IWidgetRenderContext.AfterWidgetRender(Widget widget, Point location, Rectangle clipRectangle)
        {
        }

        #endregion

        /// <summary>
        /// Caches a column-major orthographic projection for the last bounds and rebuilds it only
        /// when an edge changes.
        /// </summary>
        private sealed class MatrixCache
        {
            private int _left;
            private int _top;
            private int _right;
            private int _bottom;

            public MatrixCache()
            {
                Matrix = new float[16];
            }

            public float[] Matrix { get; }

            public void Update(Rectangle bounds)
            {
                var left = bounds.Left;
                var top = bounds.Top;
                var right = bounds.Right;
                var bottom = bounds.Bottom;

                if ((_right != right) || (_bottom != bottom) || (_left != left) || (_top != top))
                {
                    // Passing top as the bottom argument and bottom as the top argument flips Y,
                    // so client row 0 maps to +1 at the top of clip space.
                    Ortho(Matrix, left, top, right, bottom, 1f, -1f);
                    _left = left;
                    _top = top;
                    _right = right;
                    _bottom = bottom;
                }
            }

            /// <summary>
            /// Builds the matrix in the layout Gl.LoadMatrix reads, with the translation in
            /// elements 12 to 14. For bounds (0,0,800,600): m[0]=2/800=0.0025,
            /// m[5]=2/(0-600)≈-0.00333, m[12]=-1 and m[13]=1. With near 1 and far -1, m[10]=1 and
            /// m[14]=0.
            /// </summary>
            private static void Ortho(float[] matrix, float left, float top, float right, float bottom, float near, float far)
            {
                var sumX = right + left;
                var diffX = right - left;
                var sumY = top + bottom;
                var diffY = top - bottom;
                var sumZ = far + near;
                var diffZ = far - near;
                matrix[0] = 2f / diffX;
                matrix[1] = 0f;
                matrix[2] = 0f;
                matrix[3] = 0f;
                matrix[4] = 0f;
                matrix[5] = 2f / diffY;
                matrix[6] = 0f;
                matrix[7] = 0f;
                matrix[8] = 0f;
                matrix[9] = 0f;
                matrix[10] = -2f / diffZ;
                matrix[11] = 0f;
                matrix[12] = -sumX / diffX;
                matrix[13] = -sumY / diffY;
                matrix[14] = -sumZ / diffZ;
                matrix[15] = 1f;
            }
        }
    }
}
