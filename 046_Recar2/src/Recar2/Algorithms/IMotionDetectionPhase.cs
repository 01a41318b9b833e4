using Dalledor.Imaging;
using Dalledor.IPL.Primitives;

namespace Recar2.Algorithms
{
    /// <summary>
    /// The motion detection phase of the recognition pipeline: tells whether a frame (within the
    /// mask, if any) holds motion against the learned background.
    /// </summary>
    public interface IMotionDetectionPhase : IPhase
    {
        DetectionResult Process( Matrix matrix, BinaryMatrix? mask = null );
    }
}
