using System;

namespace Dalledor.Video
{
    /// <summary>
    /// A clock that raises <see cref="Step"/> once per frame while it runs.
    /// </summary>
    public interface IFrameClockGenerator
    {
        /// <summary>Occurs on every tick.</summary>
        event EventHandler Step;

        /// <summary>Gets or sets the time between ticks, in milliseconds.</summary>
        int Interval { get; set; }

        /// <summary>Gets a value telling whether the clock runs.</summary>
        bool Running { get; }

        void Start();

        void Stop();
    }
}
