using System;

namespace Dalledor.Video
{
    /// <summary>
    /// Data of the event raised before the current frame of a navigable source changes.
    /// </summary>
    public class CurrentChangingEventArgs : EventArgs
    {
        public CurrentChangingEventArgs(int oldValue, int newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        /// <summary>Gets the current frame before the change.</summary>
        public int OldValue { get; }

        /// <summary>Gets the frame that becomes current.</summary>
        public int NewValue { get; }
    }

    /// <summary>
    /// Data of the event raised after the current frame of a navigable source changed.
    /// </summary>
    public class CurrentChangedEventArgs : EventArgs
    {
        public CurrentChangedEventArgs(int newValue)
        {
            NewValue = newValue;
        }

        /// <summary>Gets the new current frame.</summary>
        public int NewValue { get; }
    }
}
