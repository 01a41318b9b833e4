/*
 * Holds one zone's recognition outcome before the final choice. It carries the best plate string
 * with its probability, stencil and frame, the per-stencil numbers, the count of unrecognised
 * symbols, the movement direction and the zone number. Every property except ZoneNum is set only
 * by the constructor; ZoneNum remains writable afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging;
using Recar2;
using System.Diagnostics.CodeAnalysis;

namespace Recar2.Algorithms
{
    /// <summary>
    /// Результат распознавания очернений в одной зоне перед окончательным выбором.
    /// </summary>
    internal sealed class ProcessNumbersResult
    {
        public IFrameInfo[] Frames { get; }

        public PlateStencil BestStencil { get; }

        public NumbersByStencil NumbersByStencil { get; }

        public int UnrecogSymbolsCount { get; }

        public double BestProb { get; }

        public string BestPlate { get; }

        public IFrameInfo BestFrame { get; }

        public int ZoneNum { get; set; }

        public MovementDirection Direction { get; }

        public ProcessNumbersResult(MovementDirection direction, double bestProb, string bestPlate,
            int unrecogSymbolsCount, NumbersByStencil numbersByStencil, PlateStencil bestStencil, IFrameInfo bestFrame,
            IEnumerable<IFrameInfo> frames, int zoneNum)
        {
            // Only bestPlate and bestFrame are checked for null. The frames sequence is enumerated
            // below without a check, so it must not be null either.
            Verify.Argument.IsNotNull(bestPlate, "bestPlate");
            Verify.Argument.IsNotNull(bestFrame, "bestFrame");

            Direction = direction;
            BestStencil = bestStencil;
            NumbersByStencil = numbersByStencil;
            UnrecogSymbolsCount = unrecogSymbolsCount;
            BestPlate = bestPlate;
            BestProb = bestProb;
            BestFrame = bestFrame;

            // Null frames are dropped and the rest are copied into a new array, so later changes
            // to the passed sequence do not show here.
            Frames = frames.Where(fi => fi != null).ToArray();

            ZoneNum = zoneNum;
        }

        public override string ToString()
        {
            return string.Format("'{0}' ({1})", BestPlate, NumbersByStencil);
        }
    }
}
