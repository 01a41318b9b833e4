/*
 * Event data carrying a pause flag. Get hands back one of two shared static instances instead of
 * allocating, while the public constructor still allows separate instances with the same flag.
 */
using System;

namespace Dalledor.FFmpeg
{
    public class PauseStateChangedEventArgs : EventArgs
    {
        public static PauseStateChangedEventArgs Paused { get; } = new PauseStateChangedEventArgs(true);

        public static PauseStateChangedEventArgs Unpaused { get; } = new PauseStateChangedEventArgs(false);

        public static PauseStateChangedEventArgs Get(bool isPaused)
        {
            if (isPaused)
            {
                return Paused;
            }
            else
            {
                return Unpaused;
            }
        }

        public bool IsPaused { get; }

        public PauseStateChangedEventArgs(bool isPaused)
        {
            this.IsPaused = isPaused;
        }
    }
}
