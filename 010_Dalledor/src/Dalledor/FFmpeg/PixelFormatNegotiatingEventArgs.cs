using System;
using System.Collections.Generic;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Event data for pixel format negotiation event.
    /// </summary>
    public class PixelFormatNegotiatingEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes the <see cref="PixelFormatNegotiatingEventArgs"/> class.
        /// </summary>
        /// <param name="suggestedPixelFormats">Pixel format that are suggested for video stream.</param>
        public PixelFormatNegotiatingEventArgs(IReadOnlyList<PixelFormat> suggestedPixelFormats)
        {
            // The list is kept as passed in, not copied. A handler picks PixelFormat from it.
            // HardwareFramesContext stays null unless a handler sets it.
            SuggestedPixelFormats = suggestedPixelFormats;
        }

        /// <summary>
        /// A list of suggested pixel formats.
        /// </summary>
        public IReadOnlyList<PixelFormat> SuggestedPixelFormats { get; }

        /// <summary>
        /// Pixel format to use.
        /// </summary>
        public PixelFormat PixelFormat { get; set; }

        /// <summary>
        /// HW frames context to use.
        /// </summary>
        public HardwareFramesContext HardwareFramesContext { get; set; }
    }
}
