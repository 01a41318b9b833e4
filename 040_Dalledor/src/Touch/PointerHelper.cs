/*
 * Turns Windows pointer messages into .NET events for the window whose handle this NativeWindow
 * wraps. WndProc decodes each WM_POINTER* message into PointerEventArgs (pointer id, state flags,
 * buttons and a client-area location) and raises the matching event. If a handler sets Handled,
 * the message ends here with result zero; otherwise it goes on to the default window procedure.
 * WM_TABLET_QUERYSYSTEMGESTURESTATUS is raised as QuerySystemGestureStatus, and any flags the
 * handlers set become the message's result.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Dalledor.Touch
{
    public class PointerHelper : NativeWindow
    {
        public event EventHandler<PointerEventArgs> PointerDown;

        /// <summary>
        /// The On* methods are protected virtual, so a subclass can react to a message without
        /// subscribing to the event.
        /// </summary>
        protected virtual void OnPointerDown(PointerEventArgs e)
        {
            PointerDown?.Invoke(this, e);
        }

        public event EventHandler<PointerEventArgs> PointerUp;

        protected virtual void OnPointerUp(PointerEventArgs e)
        {
            PointerUp?.Invoke(this, e);
        }

        public event EventHandler<PointerEventArgs> PointerEnter;

        protected virtual void OnPointerEnter(PointerEventArgs e)
        {
            PointerEnter?.Invoke(this, e);
        }

        public event EventHandler<PointerEventArgs> PointerLeave;

        protected virtual void OnPointerLeave(PointerEventArgs e)
        {
            PointerLeave?.Invoke(this, e);
        }

        public event EventHandler<PointerEventArgs> PointerUpdate;

        protected virtual void OnPointerUpdate(PointerEventArgs e)
        {
            PointerUpdate?.Invoke(this, e);
        }

        public event EventHandler<QuerySystemGestureStatusEventArgs> QuerySystemGestureStatus;

        protected virtual void OnQuerySystemGestureStatus(QuerySystemGestureStatusEventArgs e)
        {
            QuerySystemGestureStatus?.Invoke(this, e);
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static bool HasFlag(Native.POINTER_MESSAGE_FLAG flags, Native.POINTER_MESSAGE_FLAG flag)
        {
            // Returns true only when every bit of flag is set in flags, not just some of them.
            return (flags & flag) == flag;
        }

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        private static MouseButtons GetButtons(Native.POINTER_MESSAGE_FLAG flags)
        {
            // Maps the pointer's button flags to WinForms MouseButtons: first to fifth become
            // Left, Right, Middle, XButton1 and XButton2. Several buttons can be set at once.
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

        private static Native.POINT GetLocation(ref Message msg)
        {
            // lParam carries screen coordinates, which can be negative with several monitors,
            // hence the signed X/Y macros rather than plain low and high words.
            int x = Native.Macro.GET_X_LPARAM(msg.LParam);
            int y = Native.Macro.GET_Y_LPARAM(msg.LParam);
            Native.POINT point = new Native.POINT(x, y);
            // IntPtr.Zero as the source window means screen coordinates. The call converts the
            // point in place to client coordinates of the window that received the message.
            Native.User32.MapWindowPoints(IntPtr.Zero, msg.HWnd, ref point, 1);
            return point;
        }

        private static PointerEventArgs EventArgsFromMessage(ref Message msg)
        {
            IntPtr wParam = msg.WParam;
            // The high word of wParam holds the pointer flags; the low word holds the pointer id
            // read below.
            Native.POINTER_MESSAGE_FLAG flags = (Native.POINTER_MESSAGE_FLAG)Native.Macro.HIWORD(wParam);
            Native.POINT location = GetLocation(ref msg);
            return new PointerEventArgs(
                    Native.Macro.GET_POINTERID_WPARAM(wParam),
                    HasFlag(flags, Native.POINTER_MESSAGE_FLAG.NEW),
                    HasFlag(flags, Native.POINTER_MESSAGE_FLAG.INRANGE),
                    HasFlag(flags, Native.POINTER_MESSAGE_FLAG.INCONTACT),
                    GetButtons(flags),
                    HasFlag(flags, Native.POINTER_MESSAGE_FLAG.PRIMARY),
                    HasFlag(flags, Native.POINTER_MESSAGE_FLAG.CONFIDENCE),
                    HasFlag(flags, Native.POINTER_MESSAGE_FLAG.CANCELED),
                    location.X,
                    location.Y
                    );
        }

        protected override void WndProc(ref Message m)
        {
            switch ((Native.WM)m.Msg)
            {
                case Native.WM.POINTERDOWN:
                    PointerEventArgs pdargs = EventArgsFromMessage(ref m);
                    OnPointerDown(pdargs);

                    // Handled skips base.WndProc entirely, so the default window procedure never
                    // sees this message.
                    if (pdargs.Handled)
                    {
                        m.Result = IntPtr.Zero;
                        break;
                    }
                    // goto default passes an unhandled message on to the base window procedure.
                    goto default;

                case Native.WM.POINTERUP:
                    PointerEventArgs puargs = EventArgsFromMessage(ref m);
                    OnPointerUp(puargs);

                    if (puargs.Handled)
                    {
                        m.Result = IntPtr.Zero;
                        break;
                    }
                    goto default;

                case Native.WM.POINTERENTER:
                    PointerEventArgs peargs = EventArgsFromMessage(ref m);
                    OnPointerEnter(peargs);

                    if (peargs.Handled)
                    {
                        m.Result = IntPtr.Zero;
                        break;
                    }
                    goto default;

                case Native.WM.POINTERLEAVE:
                    PointerEventArgs plargs = EventArgsFromMessage(ref m);
                    OnPointerLeave(plargs);

                    if (plargs.Handled)
                    {
                        m.Result = IntPtr.Zero;
                        break;
                    }
                    goto default;

                case Native.WM.POINTERUPDATE:
                    PointerEventArgs puargs2 = EventArgsFromMessage(ref m);
                    OnPointerUpdate(puargs2);

                    if (puargs2.Handled)
                    {
                        m.Result = IntPtr.Zero;
                        break;
                    }
                    goto default;

                case Native.WM.TABLET_QUERYSYSTEMGESTURESTATUS:
                    // This message also carries a screen point in lParam, converted the same way,
                    // but it has no pointer flags.
                    Native.POINT location = GetLocation(ref m);
                    QuerySystemGestureStatusEventArgs qsgsargs = new QuerySystemGestureStatusEventArgs(location.X, location.Y);
                    OnQuerySystemGestureStatus(qsgsargs);

                    // Zero means no handler set anything, so the default procedure answers.
                    // Otherwise the flags themselves are returned to the system as the result.
                    if ((int)qsgsargs.Flags != 0)
                    {
                        m.Result = (IntPtr)(int)qsgsargs.Flags;
                        break;
                    }

                    goto default;

                default:
                    // Every message not handled above, including pointer messages no handler
                    // claimed, reaches the base NativeWindow procedure.
                    base.WndProc(ref m);
                    break;
            }
        }
    }
}
