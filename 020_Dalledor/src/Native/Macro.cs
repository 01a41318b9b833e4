/*
 * Unpacks Win32 message parameters and packs colors. Pointer-sized values are split into their low
 * and high 16-bit words, which are sign-extended into coordinates or tested against
 * pointer-message flags carried in the high word of wParam. Every unpacking helper goes through
 * LOWORD or HIWORD, so only bits 0 to 31 of the value are ever read.
 */
using System.Runtime.CompilerServices;

namespace Native;
internal static class Macro {
	/// <summary>
	/// Masks to bits 0 to 15 and returns them unsigned, in the range 0 to 65535.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int LOWORD(System.IntPtr lp) => (int)(lp.ToInt64() & 0xFFFF);
	/// <summary>
	/// Shifts right by 16 before masking, so bits 32 and up of a 64-bit value are dropped.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int HIWORD(System.IntPtr lp) => (int)((lp.ToInt64() >> 16) & 0xFFFF);
	/// <summary>
	/// The unchecked cast to short sign-extends the word instead of throwing. For lp 0x0005FFFE,
	/// LOWORD gives 65534, so X is -2, and Y is 5.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int GET_X_LPARAM(nint lp) => unchecked((short)Macro.LOWORD(lp));
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int GET_Y_LPARAM(nint lp) => unchecked((short)Macro.HIWORD(lp));
	/// <summary>
	/// True only when every bit of flag is set in the high word, so a flag value with several bits
	/// needs all of them present.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IS_POINTER_FLAG_SET_WPARAM(nint wParam, POINTER_MESSAGE_FLAG flag) => (Macro.HIWORD(wParam) & (int)flag) == (int)flag;
	/// <summary>
	/// The pointer id is the low word, so it ranges from 0 to 65535.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static int GET_POINTERID_WPARAM(nint wParam) => Macro.LOWORD(wParam);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IS_POINTER_NEW_WPARAM(nint wParam) => Macro.IS_POINTER_FLAG_SET_WPARAM(wParam, POINTER_MESSAGE_FLAG.NEW);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IS_POINTER_INRANGE_WPARAM(nint wParam) => Macro.IS_POINTER_FLAG_SET_WPARAM(wParam, POINTER_MESSAGE_FLAG.INRANGE);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IS_POINTER_INCONTACT_WPARAM(nint wParam) => Macro.IS_POINTER_FLAG_SET_WPARAM(wParam, POINTER_MESSAGE_FLAG.INCONTACT);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IS_POINTER_FIRSTBUTTON_WPARAM(nint wParam) => Macro.IS_POINTER_FLAG_SET_WPARAM(wParam, POINTER_MESSAGE_FLAG.FIRSTBUTTON);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IS_POINTER_SECONDBUTTON_WPARAM(nint wParam) => Macro.IS_POINTER_FLAG_SET_WPARAM(wParam, POINTER_MESSAGE_FLAG.SECONDBUTTON);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IS_POINTER_THIRDBUTTON_WPARAM(nint wParam) => Macro.IS_POINTER_FLAG_SET_WPARAM(wParam, POINTER_MESSAGE_FLAG.THIRDBUTTON);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IS_POINTER_FOURTHBUTTON_WPARAM(nint wParam) => Macro.IS_POINTER_FLAG_SET_WPARAM(wParam, POINTER_MESSAGE_FLAG.FOURTHBUTTON);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IS_POINTER_FIFTHBUTTON_WPARAM(nint wParam) => Macro.IS_POINTER_FLAG_SET_WPARAM(wParam, POINTER_MESSAGE_FLAG.FIFTHBUTTON);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IS_POINTER_PRIMARY_WPARAM(nint wParam) => Macro.IS_POINTER_FLAG_SET_WPARAM(wParam, POINTER_MESSAGE_FLAG.PRIMARY);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool HAS_POINTER_CONFIDENCE_WPARAM(nint wParam) => Macro.IS_POINTER_FLAG_SET_WPARAM(wParam, POINTER_MESSAGE_FLAG.CONFIDENCE);
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static bool IS_POINTER_CANCELED_WPARAM(nint wParam) => Macro.IS_POINTER_FLAG_SET_WPARAM(wParam, POINTER_MESSAGE_FLAG.CANCELED);
	/// <summary>
	/// Red fills bits 0 to 7, green bits 8 to 15 and blue bits 16 to 23, with the top byte left
	/// zero. For example, RGB(255, 128, 0) is 0x000080FF.
	/// </summary>
	[MethodImpl(MethodImplOptions.AggressiveInlining)]
	public static uint RGB(byte byRed, byte byGreen, byte byBlue)
		=> byRed | (((uint)byGreen) << 8) | (((uint)byBlue) << 16);
}
