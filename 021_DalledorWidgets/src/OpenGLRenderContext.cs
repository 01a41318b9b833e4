/*
 * Renders widgets with OpenGL into an overlay control docked over the host control. The
 * constructor gets a RenderContext from the provider and the state kept with it. It forwards the
 * host's invalidations to the overlay and turns the overlay's render callback into the Render
 * event. Begin and End are counted. The outermost Begin makes the GL context current on the
 * overlay's DC and applies VSync, projection and viewport when they changed. The outermost End
 * swaps buffers and makes the null context current. Dispose unhooks, releases the DC and disposes
 * the overlay.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.OpenGL;
using Dalledor.Widgets.OpenGL;

namespace Dalledor.Widgets
{
    public class OpenGLRenderContext : IWidgetRenderContext, IDisposable
    {
        static readonly ILog Log = LogManager.GetLog<OpenGLRenderContext>();

        /// <summary>
        /// Last VSync value and viewport applied to this GL context, so Begin issues GL calls only
        /// when they change.
        /// </summary>
        readonly OpenGLRenderContextState _state;
        readonly MatrixCache _projectionMatrix;
        /// <summary>
        /// Nesting depth of Begin calls not yet ended; zero means not rendering.
        /// </summary>
        int _counter;

        public OpenGLRenderContext(IRenderContextProvider renderContextProvider, Control control, OverlayControl overlay, IntPtr hwnd, IntPtr hdc)
        {
            Verify.Argument.IsNotNull(renderContextProvider, "renderContextProvider");
            Verify.Argument.IsNotNull(control, "control");
            Verify.Argument.IsNotNull(overlay, "overlay");

            // The provider fills this reference and its Value becomes RenderContext; Dispose
            // disposes the reference.
            Reference = new Reference<RenderContext>();

            Control = control;
            Overlay = overlay;
            WindowHandle = hwnd;
            DeviceContext = hdc;

            _projectionMatrix = new MatrixCache();
            // This is the same array that MatrixCache rewrites in place, so SetupViewport always
            // loads the latest projection.
            ProjectionMatrix = _projectionMatrix.Matrix;

            renderContextProvider.Create(Reference);
            RenderContext = Reference.Value;
            _state = RenderContext.States.Get<OpenGLRenderContextState>();

            // subscribe to events
            control.Invalidated += OnControlInvalidated;
            // The overlay calls OnRender when it paints, which raises Render.
            overlay.RenderCallback = OnRender;

            // attach overlay to parent control
            overlay.Dock = DockStyle.Fill;
            // The parent is set after Dock = Fill, so the overlay covers the host's client area.
            overlay.Parent = control;
        }

        public event EventHandler Render;

        public WidgetRenderContextType Type => WidgetRenderContextType.OpenGL;

        private Reference<RenderContext> Reference { get; }

        public Control Control { get; }

        public Control Overlay { get; }

        public IntPtr WindowHandle { get; }

        public IntPtr DeviceContext { get; }

        public RenderContext RenderContext { get; }

        public bool IsDisposed { get; private set; }

        public bool IsRendering => _counter > 0;

        public bool VSync { get; set; }

        public bool WaitForFinish { get; set; }

        public void Invalidate(Rectangle rect)
        {
            Overlay.Invalidate(rect);
        }

        public Rectangle Begin(EventArgs e)
        {
            Verify.State.IsNotDisposed(this, IsDisposed);

            ++_counter;

            // The context is made current on the outermost Begin, or when another context has
            // become current during nesting.
            if (_counter == 1 || RenderContext.Current != RenderContext)
            {
                // Up to three attempts, then give up. Example: three failures take forceCount 3 to
                // 2, 1 and 0, and the third returns an empty rectangle. _counter stays
                // incremented, so the caller's End still balances it.
                var forceCount = 3;
                while (!RenderContext.TryMakeCurrent(DeviceContext))
                {
                    Tracing.Tracer?.Write("OpenGLRenderContext: failed to set current context.");

                    System.Threading.Thread.Yield();

                    --forceCount;

                    if (IsDisposed || forceCount <= 0) // prevent infinite loop in the case of device removal
                    {
                        return Rectangle.Empty;
                    }
                }

                // _state.VSync starts as null, so this comparison is true on the first pass and
                // the setting is always applied once.
                if (VSync != _state.VSync)
                {
                    if (RenderContext.WglExtensions.SwapControl_EXT)
                    {
                        // A swap interval of 1 waits for vertical retrace and 0 does not.
                        if (Wgl.SwapIntervalEXT(VSync ? 1 : 0))
                        {
                            Tracing.Tracer?.WriteFormat("OpenGLRenderContext: VSYNC is {0}", VSync ? "enabled." : "disabled.");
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

                    // The value is recorded even when setting it failed, so the attempt is not
                    // repeated every frame.
                    _state.VSync = VSync;
                }
            }

            // The host control's client rectangle is both the drawing area and the return value.
            var bounds = Control.ClientRectangle;

            _projectionMatrix.Update(bounds);

            // The viewport is set up again only when the bounds differ from the last ones applied.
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

            // An End without a matching Begin is ignored.
            if (_counter <= 0)
            {
                return;
            }

            // Gl.Finish blocks until every issued GL command has completed.
            if (WaitForFinish)
            {
                Gl.Finish();
            }

            // bring current buffer to the foreground
            if (_counter == 1)
            {
                // Only the outermost End swaps, so nested passes show as one frame.
                Native.Gdi32.SwapBuffers(DeviceContext);
            }

            --_counter;

            // After the outermost End, the null context is made current, with up to three
            // attempts. A failure is only logged, and non-critical exceptions are swallowed.
            if (_counter <= 0)
            {
                try
                {
                    var forceCount = 3;
                    var succeeded = false;
                    while (forceCount > 0)
                    {
                        if (RenderContext.Null.TryMakeCurrent(DeviceContext))
                        {
                            succeeded = true;
                            break;
                        }

                        --forceCount;

                        System.Threading.Thread.Yield();
                    }

                    if (!succeeded)
                    {
                        Log.Debug("OpenGLRenderContext: failed to reset current context to null");
                    }
                }
                catch (Exception exception) when (!exception.IsCritical())
                {
                }
            }
        }

        public float[] ProjectionMatrix { get; }

        protected virtual void SetupViewport(Rectangle bounds)
        {
            // Sets the viewport and loads the cached orthographic projection. It resets modelview
            // to identity and offsets it by 0.375 pixel, the common OpenGL idiom for placing
            // integer coordinates on pixel centres.
            Gl.Viewport(bounds.X, bounds.Y, bounds.Width, bounds.Height);

            Gl.MatrixMode(Dalledor.OpenGL.MatrixMode.Projection);
            Gl.LoadMatrix(ProjectionMatrix);

            Gl.MatrixMode(Dalledor.OpenGL.MatrixMode.ModelView);
            Gl.LoadIdentity();
            Gl.Translate(0.375f, 0.375f, 0.0f);

            // The scissor test starts at the whole bounds; BeforeWidgetRender narrows it for each
            // widget.
            Gl.Enable(EnableCap.ScissorTest);
            Gl.Scissor(bounds.X, bounds.Y, bounds.Width, bounds.Height);
        }

        void OnRender()
        {
            if (!IsDisposed)
            {
                Render?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// The overlay covers the host, so areas invalidated on the host must be repainted on the
        /// overlay.
        /// </summary>
        void OnControlInvalidated(object sender, InvalidateEventArgs e)
        {
            Overlay.Invalidate(e.InvalidRect);
        }

        public void Dispose()
        {
            if (IsDisposed)
            {
                return;
            }

            Control.Invalidated -= OnControlInvalidated;
            // The overlay is removed from the host before it is disposed below.
            Overlay.Parent = null;

            // When disposed in the middle of rendering, the context is released from the thread
            // and the nesting count is reset.
            if (IsRendering)
            {
                try
                {
                    if (!RenderContext.Null.TryMakeCurrent(IntPtr.Zero))
                    {
                        Log.Debug("OpenGLRenderContext: failed to reset current context to null");
                    }
                }
                catch (Exception exception) when (!exception.IsCritical())
                {
                }

                _counter = 0;
            }

            Reference.Dispose();

            // The DC is released only while the host control is not yet disposed.
            if (!Control.IsDisposed)
            {
                Native.User32.ReleaseDC(WindowHandle, DeviceContext);
            }

            Overlay.Dispose();

            IsDisposed = true;
        }

        void IWidgetRenderContext.BeforeWidgetRender(Widget widget, Point location, Rectangle clipRectangle)
        {
            // GL scissor coordinates count from the bottom, so y is flipped. Example: viewport
            // height 200 and a clip rectangle with Y 10 and height 30 give 200 − 30 − 10 = 160.
            Gl.Scissor(clipRectangle.X, _state.Viewport.Height - clipRectangle.Height - clipRectangle.Y, clipRectangle.Width, clipRectangle.Height);
        }

        void IWidgetRenderContext.AfterWidgetRender(Widget widget, Point location, Rectangle clipRectangle)
        {
        }

        /// <summary>
        /// Holds the orthographic projection for the last bounds and recomputes it only when those
        /// bounds change.
        /// </summary>
        sealed class MatrixCache
        {
            int _left;
            int _top;
            int _right;
            int _bottom;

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

                if (_right != right || _bottom != bottom || _left != left || _top != top)
                {
                    // Maps left to −1 and right to +1, and maps top to +1 and bottom to −1, so y
                    // grows downward as in window coordinates. Example: bounds 0,0,100,50 send
                    // x=100 to +1 and y=50 to −1.
                    Ortho(Matrix, left, top, right, bottom, (1.0f), (-1.0f));

                    _left = left;
                    _top = top;
                    _right = right;
                    _bottom = bottom;
                }
            }

            /// <summary>
            /// Fills a column-major 4×4 matrix like glOrtho, with the translation at indices 12–14.
            /// With near 1 and far −1, fmn is −2, so z passes through unchanged. Zero width or
            /// height divides by zero, which in float gives infinities rather than an exception.
            /// </summary>
            private static void Ortho(float[] matrix, float left, float top, float right, float bottom, float near, float far)
            {
                var rpl = right + left;
                var rml = right - left;
                var tpb = top + bottom;
                var tmb = top - bottom;
                var fpn = far + near;
                var fmn = far - near;

                matrix[0 * 4 + 0] = (2.0f) / rml;
                matrix[0 * 4 + 1] = (0.0f);
                matrix[0 * 4 + 2] = (0.0f);
                matrix[0 * 4 + 3] = (0.0f);
                matrix[1 * 4 + 0] = (0.0f);
                matrix[1 * 4 + 1] = (2.0f) / tmb;
                matrix[1 * 4 + 2] = (0.0f);
                matrix[1 * 4 + 3] = (0.0f);
                matrix[2 * 4 + 0] = (0.0f);
                matrix[2 * 4 + 1] = (0.0f);
                matrix[2 * 4 + 2] = (-2.0f) / fmn;
                matrix[2 * 4 + 3] = (0.0f);
                matrix[3 * 4 + 0] = (-rpl) / rml;
                matrix[3 * 4 + 1] = (-tpb) / tmb;
                matrix[3 * 4 + 2] = (-fpn) / fmn;
                matrix[3 * 4 + 3] = (1.0f);
            }
        }
    }
}
