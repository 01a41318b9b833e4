namespace Recar2.Algorithms
{
    using Dalledor;
    using Dalledor.Framework;
    using System;
    using System.Globalization;

    /// <summary>
    /// Represents information related to a frame.
    /// </summary>
    public class FrameInfo
    {
        [CanBeNull]
        private Reference<object> userData;

        /// <summary>
        /// Initializes a new information related to a frame.
        /// </summary>
        public FrameInfo(FrameData data, Reference<object> userData = null)
        {
            // Data is never null, which ToString and Decision.Timestamp rely on.
            Verify.Argument.IsNotNull(data, nameof(data));

            Data = data;
            UserData = userData;
        }

        /// <summary>
        /// Initializes a new one with default (i.e. zero and null) values.
        /// </summary>
        public FrameInfo() : this(FrameData.Default)
        {
        }

        /// <summary>
        /// Updates current state using a new frame data and reference to user data.
        /// </summary>
        internal void Update(FrameData frameData, IReadOnlyReference<object> userData)
        {
            Verify.Argument.IsNotNull(frameData, nameof(frameData));

            this.Data = frameData;

            // Shared user data is copied into the reference this object already holds; missing
            // data releases the old value, so a stale value never stays attached to a new frame.
            if (userData != null && userData.HasValue)
            {
                if (this.userData == null)
                    this.userData = new Reference<object>();

                userData.CopyTo(this.userData);
            }
            else
            {
                this.userData?.UnreferenceValue();
            }
        }

        /// <summary>
        /// Returns a string that represents the frame info.
        /// </summary>
        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "time: {0:HH:mm:ss.fff}, variants: {1}", Data.Timestamp, Data.Variants.Count);
        }

        /// <summary>
        /// Gets information related to a frame.
        /// </summary>
        [NotNull]
        public FrameData Data { get; private set; }

        /// <summary>
        /// Gets custom user data.
        /// </summary>
        [CanBeNull]
        public Reference<object> UserData
        {
            get { return userData; }

            private set { this.userData = value; }
        }
    }
}
