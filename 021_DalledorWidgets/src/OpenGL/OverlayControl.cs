/*
 * Hosts a native window that OpenGL can draw into, while mouse hit testing passes through it. The
 * window class asks for a private device context. DeviceContext fetches that DC lazily, creating
 * the handle first if needed, and SetPixelFormat applies a pixel format to it. WinForms painting
 * is bypassed: WndProc validates each WM_PAINT and calls RenderCallback, with a guard against
 * reentry, and it reports background erasing as already done.
 */
namespace Dalledor.Widgets.OpenGL;

using System;
using System.ComponentModel;
using System.Windows.Forms;

[DesignerCategory("")]
public class OverlayControl : Control
{
    /// <summary>
    /// Cached result of GetDC. It stays zero until DeviceContext is first read and is then kept and
    /// never released. The CS_OWNDC style set in CreateParams gives the window a private DC, so
    /// holding it across paints is allowed.
    /// </summary>
    private IntPtr _deviceContext;
    /// <summary>
    /// Set while RenderCallback runs, so a WM_PAINT dispatched from inside the callback skips
    /// rendering instead of recursing into it.
    /// </summary>
    private bool _isPainting;

    public OverlayControl()
    {
        // All painting is handled in WndProc().
        this.SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.Opaque | ControlStyles.UserPaint, true);

        // No WinForms offscreen buffer is used, the control never takes focus, and resizing does
        // not force a repaint by itself.
        this.SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.Selectable | ControlStyles.ResizeRedraw, false);
    }

    public IntPtr DeviceContext
    {
        get
        {
            if (_deviceContext == IntPtr.Zero)
            {
                // Reading Handle needs a created window, so the control is created first. The DC
                // obtained here is cached and returned on every later read.
                if (!IsHandleCreated)
                {
                    this.CreateControl();
                }

                _deviceContext = Native.User32.GetDC(this.Handle);
            }

            return _deviceContext;
        }
    }

    /// <summary>
    /// Picks the closest pixel format to the default descriptor, reads back its full description
    /// and applies it to the DC, throwing Win32Exception at the first failing step. Win32 lets a
    /// window's pixel format be set only once.
    /// </summary>
    public virtual void SetPixelFormat()
    {
        var deviceContext = this.DeviceContext;
        var desc = Native.PIXELFORMATDESCRIPTOR.CreateOpenGL2DDefault();

        var result = Native.Gdi32.ChoosePixelFormat(deviceContext, ref desc);
        if (result == 0)
        {
            throw new Win32Exception("ChoosePixelFormat() failed.");
        }

        // Overwrites desc with the description of the format actually chosen, so SetPixelFormat
        // receives that instead of the original request.
        if (Native.Gdi32.DescribePixelFormat(deviceContext, result, desc.Size, out desc) == 0)
        {
            throw new Win32Exception("DescribePixelFormat() failed.");
        }

        if (!Native.Gdi32.SetPixelFormat(deviceContext, result, ref desc))
        {
            throw new Win32Exception("SetPixelFormat() failed.");
        }
    }

    public Action? RenderCallback { get; set; }

    protected override CreateParams CreateParams
    {
        get
        {
            var createParams = base.CreateParams;
            // Gives each window its own DC, which is what makes caching it in DeviceContext
            // possible.
            createParams.ClassStyle |= 0x20; // CS_OWNDC

            return createParams;
        }
    }

    /// <summary>
    /// Left empty, since drawing happens only through RenderCallback in WndProc.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
    }

    protected override void OnPaintBackground(PaintEventArgs e)
    {
    }

    protected override void WndProc(ref Message m)
    {
        var msg = (Native.WM)m.Msg;
        switch (msg)
        {
            // A nonzero result tells Windows the background is already erased, so GDI does not
            // clear it between frames.
            case Native.WM.ERASEBKGND:
                m.Result = (IntPtr)1;
                break;

            case Native.WM.PAINT:
                // Clearing the whole update region stops Windows from re-sending WM_PAINT. The
                // message never reaches base.WndProc, so OnPaint is not raised.
                if (!Native.User32.ValidateRect(m.HWnd, IntPtr.Zero))
                {
                    Dalledor.Diagnostics.Logs.Tracing.Tracer?.Write("OverlayControl: ValidateRect() failed.");
                }

                // the message has already been processed
                m.Result = IntPtr.Zero;

                if (!_isPainting)
                {
                    _isPainting = true;
                    try
                    {
                        this.RenderCallback?.Invoke();
                    }
                    catch (Exception ex) when (ex is not OutOfMemoryException)
                    {
                        // Exceptions from the callback go to the application's thread exception
                        // handler instead of escaping the window procedure. OutOfMemoryException
                        // is left to propagate.
                        Application.OnThreadException(ex);
                    }
                    finally
                    {
                        _isPainting = false;
                    }
                }

                break;

            // With HTTRANSPARENT, Win32 sends the mouse message to the window underneath in the
            // same thread.
            case Native.WM.NCHITTEST:
                // Hide us from hit tests. This allows windows renders us as transparent.
                m.Result = (IntPtr)(-1); // HTTRANSPARENT
                break;

            default:
                base.WndProc(ref m);
                break;
        }
    }
}
