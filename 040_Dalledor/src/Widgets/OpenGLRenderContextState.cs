using System.Drawing;

namespace Dalledor.Widgets
{
    /// <summary>
    /// Represents the OpenGL context state.
    /// </summary>
    internal class OpenGLRenderContextState
    {
        #region Properties

        /// <summary>
        /// Gets or sets the VSync state.
        /// </summary>
        public bool? VSync { get; set; }
        /// <summary>
        /// Gets or sets the view port.
        /// </summary>
        public Rectangle Viewport { get; set; }

        #endregion
    }
}
