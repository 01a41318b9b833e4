/*
 * Windows system metrics and the menu font as IScalable values that query the system at the
 * requested dpi instead of scaling a stored number. Each property is one instance created with the
 * class. Each holds no state, so every GetValue call queries again.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Dalledor.Layout;

public static partial class Scalable
{
    /// <summary>
    /// This nested class named System hides the System namespace for code inside Scalable, which is
    /// why the Drawing factories write global::System.Drawing.
    /// </summary>
    public static class System
    {
        public static IScalable<Size> BorderSize { get; } = new BorderSizeImpl();
        public static IScalable<Font> MenuFont { get; } = new MenuFontImpl();
        public static IScalable<int> VerticalScrollBarWidth { get; } = new VerticalScrollBarWidthImpl();
        public static IScalable<int> VerticalScrollBarArrowHeight { get; } = new VerticalScrollBarArrowHeightImpl();
        public static IScalable<int> HorizontalScrollBarHeight { get; } = new HorizontalScrollBarHeightImpl();
        public static IScalable<int> HorizontalScrollBarArrowWidth { get; } = new HorizontalScrollBarArrowWidthImpl();

        private sealed class VerticalScrollBarWidthImpl : IScalable<int>
        {
            public int GetValue(int dpi)
            {
                // The vertical scroll bar width comes from Widgets.DpiSystemInformation, while the
                // other metrics call SystemInformation directly.
                return Widgets.DpiSystemInformation.GetVerticalScrollBarWidthForDpi(dpi);
            }
        }

        private sealed class VerticalScrollBarArrowHeightImpl : IScalable<int>
        {
            public int GetValue(int dpi)
            {
                return SystemInformation.VerticalScrollBarArrowHeightForDpi(dpi);
            }
        }

        private sealed class HorizontalScrollBarHeightImpl : IScalable<int>
        {
            public int GetValue(int dpi)
            {
                return SystemInformation.GetHorizontalScrollBarHeightForDpi(dpi);
            }
        }

        private sealed class HorizontalScrollBarArrowWidthImpl : IScalable<int>
        {
            public int GetValue(int dpi)
            {
                return SystemInformation.GetHorizontalScrollBarArrowWidthForDpi(dpi);
            }
        }

        private sealed class BorderSizeImpl : IScalable<Size>
        {
            public Size GetValue(int dpi)
            {
                return SystemInformation.GetBorderSizeForDpi(dpi);
            }
        }

        private sealed class MenuFontImpl : IScalable<Font>
        {
            public Font GetValue(int dpi)
            {
                // A font is fetched on every call, and nothing here caches or disposes it.
                return SystemInformation.GetMenuFontForDpi(dpi);
            }
        }
    }
}
