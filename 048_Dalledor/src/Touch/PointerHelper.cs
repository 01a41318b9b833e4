/*
 * Turns Windows pointer messages (down, up, update, enter, leave) and tablet gesture-status
 * queries received by a subclassed native window into .NET events. WndProc decodes each pointer
 * message into PointerEventArgs, taking flags and pointer id from wParam and a position from
 * lParam mapped into the window's client coordinates, then raises the matching event. A handler
 * that sets Handled makes the message return zero without reaching base.WndProc. For
 * gesture-status queries, a non-default Flags value set by a handler becomes the message result.
 */
using Dalledor.Touch;
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Dalledor.Touch;

public class PointerHelper : NativeWindow
{
    /// <summary>
    /// Raised on WM_POINTERDOWN before the window's own processing; setting Handled on the args
    /// suppresses that processing.
    /// </summary>
    public event EventHandler<PointerEventArgs>? PointerDown;

    /// <summary>
    /// Derived classes can override the On methods to act before subscribers or to replace them;
    /// each raises its event only when a handler is attached.
    /// </summary>
    protected virtual void OnPointerDown(PointerEventArgs e)
    {
        PointerDown?.Invoke(this, e);
    }

    public event EventHandler<PointerEventArgs>? PointerUp;

    protected virtual void OnPointerUp(PointerEventArgs e)
    {
        PointerUp?.Invoke(this, e);
    }

    public event EventHandler<PointerEventArgs>? PointerEnter;

    protected virtual void OnPointerEnter(PointerEventArgs e)
    {
        PointerEnter?.Invoke(this, e);
    }

    public event EventHandler<PointerEventArgs>? PointerLeave;

    protected virtual void OnPointerLeave(PointerEventArgs e)
    {
        PointerLeave?.Invoke(this, e);
    }

    public event EventHandler<PointerEventArgs>? PointerUpdate;

    protected virtual void OnPointerUpdate(PointerEventArgs e)
    {
        PointerUpdate?.Invoke(this, e);
    }

    /// <summary>
    /// Raised when the system asks which gestures to allow at a point; handlers answer by setting
    /// Flags on the args.
    /// </summary>
    public event EventHandler<QuerySystemGestureStatusEventArgs>? QuerySystemGestureStatus;

    protected virtual void OnQuerySystemGestureStatus(QuerySystemGestureStatusEventArgs e)
    {
        QuerySystemGestureStatus?.Invoke(this, e);
    }

    /// <summary>
    /// Requires every bit of flag to be set, so a combined flag matches only when all its bits are
    /// present.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static bool HasFlag(Native.POINTER_MESSAGE_FLAG flags, Native.POINTER_MESSAGE_FLAG flag)
    {
        return (flags & flag) == flag;
    }
    
    /// <summary>
    /// Several buttons can be reported at once: FIRSTBUTTON plus SECONDBUTTON yields Left | Right,
    /// and no button flags yields None.
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    static MouseButtons GetButtons(Native.POINTER_MESSAGE_FLAG flags)
    {
        MouseButtons buttons = MouseButtons.None;

        if (HasFlag(flags, Native.POINTER_MESSAGE_FLAG.FIRSTBUTTON))
            buttons |= MouseButtons.Left;
        if (HasFlag(flags, Native.POINTER_MESSAGE_FLAG.SECONDBUTTON))
            buttons |= MouseButtons.Right;
        if (HasFlag(flags, Native.POINTER_MESSAGE_FLAG.THIRDBUTTON))
            buttons |= MouseButtons.Middle;
        if (HasFlag(flags, Native.POINTER_MESSAGE_FLAG.FOURTHBUTTON))
            buttons |= MouseButtons.XButton1;
        if (HasFlag(flags, Native.POINTER_MESSAGE_FLAG.FIFTHBUTTON))
            buttons |= MouseButtons.XButton2;

        return buttons;
    }

    /// <summary>
    /// Reads x and y from lParam as screen coordinates and maps them into the client space of the
    /// receiving window; a zero source handle in MapWindowPoints stands for the screen.
    /// </summary>
    private static Native.POINT GetLocation(ref Message msg)
    {
        int x = Native.Macro.GET_X_LPARAM(msg.LParam);
        int y = Native.Macro.GET_Y_LPARAM(msg.LParam);

        Native.POINT position = new(x, y);
        Native.User32.MapWindowPoints(IntPtr.Zero, msg.HWnd, ref position, 1);

        return position;
    }

    private static PointerEventArgs EventArgsFromMessage(ref Message msg)
    {
        IntPtr wParam = msg.WParam;
        // The pointer flags sit in the high word of wParam; the pointer id is read from the same
        // wParam below.
        Native.POINTER_MESSAGE_FLAG flags = (Native.POINTER_MESSAGE_FLAG)Native.Macro.HIWORD(wParam);
        Native.POINT position = GetLocation(ref msg);

        return new(
            Native.Macro.GET_POINTERID_WPARAM(wParam),
            HasFlag(flags, Native.POINTER_MESSAGE_FLAG.NEW),
            HasFlag(flags, Native.POINTER_MESSAGE_FLAG.INRANGE),
            HasFlag(flags, Native.POINTER_MESSAGE_FLAG.INCONTACT),
            GetButtons(flags),
            HasFlag(flags, Native.POINTER_MESSAGE_FLAG.PRIMARY),
            HasFlag(flags, Native.POINTER_MESSAGE_FLAG.CONFIDENCE),
            HasFlag(flags, Native.POINTER_MESSAGE_FLAG.CANCELED),
            position.X,
            position.Y);
    }

    protected override void WndProc(ref Message m)
    {
        Native.WM uMsg = (Native.WM)m.Msg;
        switch (uMsg)
        {
            case Native.WM.POINTERDOWN:
            {
                PointerEventArgs e = EventArgsFromMessage(ref m);
                OnPointerDown(e);
                if (e.Handled)
                {
                    // Zero marks the message as processed; returning here skips base.WndProc, so
                    // the previous window procedure never sees it.
                    m.Result = IntPtr.Zero;
                    return;
                }
                break;
            }
            case Native.WM.POINTERUP:
            {
                PointerEventArgs e = EventArgsFromMessage(ref m);
                OnPointerUp(e);
                if (e.Handled)
                {
                    m.Result = IntPtr.Zero;
                    return;
                }
                break;
            }
            case Native.WM.POINTERUPDATE:
            {
                PointerEventArgs e = EventArgsFromMessage(ref m);
                OnPointerUpdate(e);
                if (e.Handled)
                {
                    m.Result = IntPtr.Zero;
                    return;
                }
                break;
            }
            case Native.WM.POINTERENTER:
            {
                PointerEventArgs e = EventArgsFromMessage(ref m);
                OnPointerEnter(e);
                if (e.Handled)
                {
                    m.Result = IntPtr.Zero;
                    return;
                }
                break;
            }
            case Native.WM.POINTERLEAVE:
            {
                PointerEventArgs e = EventArgsFromMessage(ref m);
                OnPointerLeave(e);
                if (e.Handled)
                {
                    m.Result = IntPtr.Zero;
                    return;
                }
                break;
            }
            case Native.WM.TABLET_QUERYSYSTEMGESTURESTATUS:
            {
                // Gesture queries carry no pointer flags, so only the position is decoded.
                Native.POINT position = GetLocation(ref m);
                QuerySystemGestureStatusEventArgs e = new(position.X, position.Y);
                OnQuerySystemGestureStatus(e);
                // Flags left at default means no handler answered, so the message falls through to
                // the base procedure for its normal reply.
                if (e.Flags != default)
                {
                    m.Result = (IntPtr)(int)e.Flags;
                    return;
                }
                break;
            }
        }
        // Reached by every message not handled above, including pointer messages whose Handled
        // stayed false.
        base.WndProc(ref m);
    }
}
