/*
 * Managed versions of Win32 macros that unpack message parameters. They extract the 16-bit low and
 * high words, signed x and y coordinates, and the pointer id and flags of a pointer message
 * wParam. One more packs red, green and blue bytes into a uint.
 */
using System;
using System.Runtime.CompilerServices;

namespace Native
{
    internal static class Macro
    {
        /// <summary>
        /// Widens to Int64 before masking, so the result is the same on 32-bit and 64-bit
        /// processes; for 0x00250010 LOWORD is 0x10 and HIWORD is 0x25.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int LOWORD(IntPtr lp) =>
            unchecked((int)(lp.ToInt64() & 0xFFFF));

        /// <summary>
        /// Shifts right by 16 before masking, taking bits 16-31; any higher bits of a 64-bit value
        /// are dropped.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int HIWORD(IntPtr lp) =>
            unchecked((int)((lp.ToInt64() >> 16) & 0xFFFF));

        /// <summary>
        /// The short cast restores the sign, so a coordinate word of 0xFFFF yields -1 instead of
        /// 65535.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GET_X_LPARAM(nint lp) =>
            unchecked((short)LOWORD(lp));

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GET_Y_LPARAM(nint lp) =>
            unchecked((short)HIWORD(lp));

        /// <summary>
        /// True only if every bit of flag is set in the high word, where pointer messages carry
        /// their flags; the low word holds the pointer id read by GET_POINTERID_WPARAM.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IS_POINTER_FLAG_SET_WPARAM(nint wParam, POINTER_MESSAGE_FLAG flag) =>
            (HIWORD(wParam) & (int)flag) == (int)flag;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static int GET_POINTERID_WPARAM(nint wParam) =>
            LOWORD(wParam);

        /// <summary>
        /// Each wrapper from here on tests a single POINTER_MESSAGE_FLAG through
        /// IS_POINTER_FLAG_SET_WPARAM.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IS_POINTER_NEW_WPARAM(nint wParam) =>
            IS_POINTER_FLAG_SET_WPARAM(wParam, POINTER_MESSAGE_FLAG.NEW);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IS_POINTER_INRANGE_WPARAM(nint wParam) =>
            IS_POINTER_FLAG_SET_WPARAM(wParam, POINTER_MESSAGE_FLAG.INRANGE);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IS_POINTER_INCONTACT_WPARAM(nint wParam) =>
            IS_POINTER_FLAG_SET_WPARAM(wParam, POINTER_MESSAGE_FLAG.INCONTACT);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IS_POINTER_FIRSTBUTTON_WPARAM(nint wParam) =>
            IS_POINTER_FLAG_SET_WPARAM(wParam, POINTER_MESSAGE_FLAG.FIRSTBUTTON);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IS_POINTER_SECONDBUTTON_WPARAM(nint wParam) =>
            IS_POINTER_FLAG_SET_WPARAM(wParam, POINTER_MESSAGE_FLAG.SECONDBUTTON);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IS_POINTER_THIRDBUTTON_WPARAM(nint wParam) =>
            IS_POINTER_FLAG_SET_WPARAM(wParam, POINTER_MESSAGE_FLAG.THIRDBUTTON);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IS_POINTER_FOURTHBUTTON_WPARAM(nint wParam) =>
            IS_POINTER_FLAG_SET_WPARAM(wParam, POINTER_MESSAGE_FLAG.FOURTHBUTTON);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IS_POINTER_FIFTHBUTTON_WPARAM(nint wParam) =>
            IS_POINTER_FLAG_SET_WPARAM(wParam, POINTER_MESSAGE_FLAG.FIFTHBUTTON);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IS_POINTER_PRIMARY_WPARAM(nint wParam) =>
            IS_POINTER_FLAG_SET_WPARAM(wParam, POINTER_MESSAGE_FLAG.PRIMARY);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool HAS_POINTER_CONFIDENCE_WPARAM(nint wParam) =>
            IS_POINTER_FLAG_SET_WPARAM(wParam, POINTER_MESSAGE_FLAG.CONFIDENCE);

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static bool IS_POINTER_CANCELED_WPARAM(nint wParam) =>
            IS_POINTER_FLAG_SET_WPARAM(wParam, POINTER_MESSAGE_FLAG.CANCELED);

        /// <summary>
        /// Red occupies bits 0-7, green 8-15 and blue 16-23, and the top byte stays zero: RGB(0x12,
        /// 0x34, 0x56) gives 0x00563412.
        /// </summary>
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        public static uint RGB(byte byRed, byte byGreen, byte byBlue) =>
            unchecked((uint)(byRed | ((uint)byGreen << 8) | ((uint)byBlue << 16)));
    }
}
