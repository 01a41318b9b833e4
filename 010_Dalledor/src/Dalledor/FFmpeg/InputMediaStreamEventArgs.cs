using System;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Provides information about input stream-related events.
    /// </summary>
    public class InputMediaStreamEventArgs : EventArgs
    {
        /// <summary>
        /// Stream may be null if a caller passes null; nothing checks it.
        /// </summary>
        public InputMediaStreamEventArgs(InputMediaStream stream)
        {
            Stream = stream;
        }

        /// <summary>
        /// Selected input stream.
        /// </summary>
        public InputMediaStream Stream { get; }
    }
}
