/*
 * Returns scroll bar sizes for a given DPI. On Mono, which is detected once when the class loads,
 * it scales the 96-DPI SystemInformation sizes. Elsewhere it calls SystemInformation's *ForDpi
 * methods through private wrappers that are not inlined.
 */
using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Dalledor.Widgets
{
    /// <summary>
    /// The scroll bar sizes of <see cref="SystemInformation"/> for a DPI. Mono's WinForms has no
    /// *ForDpi methods: there the sizes at 96 DPI are scaled.
    /// </summary>
    internal static class DpiSystemInformation
    {
        /// <summary>
        /// Type.GetType returns null when no type of that name can be found, so this is true only
        /// on the Mono runtime.
        /// </summary>
        internal static readonly bool IsMono = Type.GetType("Mono.Runtime") != null;

        public static int GetHorizontalScrollBarHeightForDpi(int dpi) =>
            IsMono ? Scale(SystemInformation.HorizontalScrollBarHeight, dpi) : HorizontalScrollBarHeight(dpi);

        public static int GetVerticalScrollBarWidthForDpi(int dpi) =>
            IsMono ? Scale(SystemInformation.VerticalScrollBarWidth, dpi) : VerticalScrollBarWidth(dpi);

        public static int GetHorizontalScrollBarArrowWidthForDpi(int dpi) =>
            IsMono ? Scale(SystemInformation.HorizontalScrollBarArrowWidth, dpi) : HorizontalScrollBarArrowWidth(dpi);

        public static int VerticalScrollBarArrowHeightForDpi(int dpi) =>
            IsMono ? Scale(SystemInformation.VerticalScrollBarArrowHeight, dpi) : VerticalScrollBarArrowHeight(dpi);

        /// <summary>
        /// Multiplying before dividing keeps precision, and the integer division truncates: a size
        /// of 17 at 144 DPI gives 2448 / 96 = 25.
        /// </summary>
        private static int Scale(int size, int dpi) => size * dpi / 96;

        /// <summary>
        /// Without inlining, the call to the *ForDpi method stays in its own small method, which
        /// the JIT compiles only when the non-Mono branch actually calls it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int HorizontalScrollBarHeight(int dpi) => SystemInformation.GetHorizontalScrollBarHeightForDpi(dpi);

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int VerticalScrollBarWidth(int dpi) => SystemInformation.GetVerticalScrollBarWidthForDpi(dpi);

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int HorizontalScrollBarArrowWidth(int dpi) => SystemInformation.GetHorizontalScrollBarArrowWidthForDpi(dpi);

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static int VerticalScrollBarArrowHeight(int dpi) => SystemInformation.VerticalScrollBarArrowHeightForDpi(dpi);
    }
}
