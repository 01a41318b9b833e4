/*
 * Bundles one frame's motion decision with the images ProcessWithDetails produces: the optional
 * mask, special-point flags, background mean, threshold and scaled difference images, plus the
 * special-point count. It only stores the references passed in, and since ProcessWithDetails
 * passes the detector's reused buffers, a later call changes them.
 */
using Dalledor;
using Dalledor.Imaging;
using Dalledor.IPL.Primitives;

namespace Recar2.Algorithms
{
    public class MotionProcessFrameResult
    {
        public DetectionResult Motion { get; }

        [CanBeNull]
        public BinaryMatrix? Mask { get; }

        public Matrix BackgroundMatrix { get; }

        public BinaryMatrix SpecialPointsMatrix { get; }

        public Matrix ThresholdMatrix { get; }

        public Matrix DiffMatrix { get; }

        /// <summary>
        /// As ProcessWithDetails passes it, this is one above the number of flagged pixels.
        /// </summary>
        public int SpecialPointCount { get; }

        public MotionProcessFrameResult(
            DetectionResult motion,
            [CanBeNull] BinaryMatrix? mask,
            BinaryMatrix specialPointsMatrix,
            Matrix backgroundMatrix,
            Matrix thresholdMatrix,
            Matrix diffMatrix,
            int specialPointCount )
        {
            this.Motion = motion;
            this.Mask = mask;
            this.BackgroundMatrix = backgroundMatrix;
            this.SpecialPointsMatrix = specialPointsMatrix;
            this.ThresholdMatrix = thresholdMatrix;
            this.DiffMatrix = diffMatrix;
            this.SpecialPointCount = specialPointCount;
        }
    }
}
