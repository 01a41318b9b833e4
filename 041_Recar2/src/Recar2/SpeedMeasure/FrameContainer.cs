using Dalledor.Primitives;

namespace Recar2.SpeedMeasure
{
    /// <summary>
    /// The plate locations of one decision's frames, in frame order, with the frame size the
    /// locations are measured in. IsValid is false when the size is unknown or there are fewer
    /// than two locations.
    /// </summary>
    public sealed class FrameContainer
    {
        public FrameContainer(FrameDataLocation[] data, Size frameSize, bool isValid)
        {
            Data = data;
            FrameSize = frameSize;
            IsValid = isValid;
        }

        public FrameDataLocation[] Data { get; }

        public Size FrameSize { get; }

        public bool IsValid { get; }
    }
}
