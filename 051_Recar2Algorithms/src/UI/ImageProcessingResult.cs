/*
 * Carries the outcome of processing one image: either a list of decisions, or one of two shared
 * markers whose Decisions is null, Canceled with WasCanceled true and NoPlates with WasCanceled
 * false.
 */
using System.Collections.Generic;

namespace Recar2.Algorithms.UI
{
    internal struct ImageProcessingResult
    {
        public static ImageProcessingResult Canceled { get; } = new ImageProcessingResult(null, true);

        public static ImageProcessingResult NoPlates { get; } = new ImageProcessingResult(null, false);

        private ImageProcessingResult(IReadOnlyList<DecisionInfo> decisions, bool wasCanceled)
        {
            Decisions = decisions;
            WasCanceled = wasCanceled;
        }

        /// <summary>
        /// This public constructor always gives a non-canceled result; like any struct,
        /// default(ImageProcessingResult) has null Decisions and WasCanceled false, the same as
        /// NoPlates.
        /// </summary>
        public ImageProcessingResult(IReadOnlyList<DecisionInfo> decisions)
        {
            Decisions = decisions;
            WasCanceled = false;
        }

        public IReadOnlyList<DecisionInfo> Decisions { get; }

        public bool WasCanceled { get; }
    }
}
