// Stand-in for WGL (the Windows OpenGL context API in opengl32.dll), which does not exist on Linux.
// Only the members the Dalledor parts use. Creating, sharing or binding a context is refused, so the
// callers take their own failure path (no OpenGL render context; widgets draw through GDI+). Releasing
// the current context (binding none) succeeds: there is nothing to release.
using System;

namespace Dalledor.OpenGL
{
    public static class Wgl
    {
        /// <summary>No WGL here: no context is created.</summary>
        public static IntPtr CreateContext(IntPtr hdc) => IntPtr.Zero;

        /// <summary>No WGL here: no context lists are shared.</summary>
        public static bool ShareLists(IntPtr hglrc1, IntPtr hglrc2) => false;

        public static bool DeleteContext(IntPtr hglrc) => hglrc == IntPtr.Zero;

        /// <summary>Binding no context always succeeds; binding a context is refused.</summary>
        public static bool MakeCurrent(IntPtr hdc, IntPtr hglrc) => hglrc == IntPtr.Zero;

        /// <summary>No WGL entry points are found.</summary>
        public static IntPtr GetProcAddress(string function) => IntPtr.Zero;

        /// <summary>WGL_EXT_swap_control is not there, so the interval is never set.</summary>
        public static bool SwapIntervalEXT(int interval) => false;

        /// <summary>The WGL extension string of a device context: none here.</summary>
        public static string GetExtensionsString(IntPtr hdc) => string.Empty;

        /// <summary>
        /// The WGL extensions a device context supports, read from its extension string.
        /// </summary>
        public sealed class Extensions
        {
            public Extensions(string extensions)
            {
                var names = (extensions ?? string.Empty).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                SwapControl_EXT = Array.IndexOf(names, "WGL_EXT_swap_control") >= 0;
            }

            public bool SwapControl_EXT { get; }
        }
    }
}
