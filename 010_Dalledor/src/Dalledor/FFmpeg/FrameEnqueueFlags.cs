using System;

namespace Dalledor.FFmpeg {
    /// <summary>
    /// How <see cref="FrameQueue"/> takes a frame in.
    /// </summary>
    [Flags]
    public enum FrameEnqueueFlags {
        None = 0,
        /// <summary>
        /// Never wait for space: the oldest frames are dropped until one slot is free.
        /// </summary>
        Force = 1 << 0,
        /// <summary>
        /// The queue takes over the caller's frame reference.
        /// </summary>
        MoveReference = 1 << 1,
        /// <summary>
        /// A real-time stream's frame: it must not wait for space, so it is <see cref="Force"/>.
        /// </summary>
        Real = Force,
        /// <summary>
        /// The queue adds a reference of its own and the caller keeps its frame: no <see cref="MoveReference"/>.
        /// </summary>
        Duplicate = None,
    }
}
