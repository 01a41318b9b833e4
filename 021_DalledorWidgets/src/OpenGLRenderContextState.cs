/*
 * Last VSync setting and viewport applied to a GL context; a null VSync means it has not been set
 * yet.
 */
using System.Drawing;

namespace Dalledor.Widgets
{
    internal class OpenGLRenderContextState
    {
        public bool? VSync
        {
            get; set;
        }

        public Rectangle Viewport
        {
            get; set;
        }
    }
}
