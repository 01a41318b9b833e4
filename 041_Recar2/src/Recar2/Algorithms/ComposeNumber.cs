/*
 * Holds the outcome of composing one plate number from a set of frames: the chosen plate text and
 * its confidence, the matched stencil, the count of unrecognized symbols, the best frame, the
 * movement direction and the zone. The constructor checks the plate, best frame and frame array
 * with Argument.IsNotNull and keeps only the non-null frames. Every value is fixed after
 * construction except ZoneNum, which stays settable.
 */
using System.Linq;
using Dalledor.Verify;

namespace Recar2.Algorithms
{
    internal sealed class ComposeNumber
    {
        public IFrameInfo[] Frames { get; }
        public PlateStencil BestStencil { get; }
        public NumbersByStencil NumbersByStencil { get; }
        public int UnrecogSymbolsCount { get; }
        public double BestConfidence { get; }
        public string BestPlate { get; }
        public IFrameInfo BestFrame { get; }
        /// <summary>
        /// The only settable member, so the zone can change after construction and ToString reports
        /// whatever value it holds at that moment.
        /// </summary>
        public int ZoneNum { get; set; }
        public MovementDirection Direction { get; }

        public ComposeNumber(MovementDirection direction, double bestConfidence, string bestPlate,
            int unrecogSymbolsCount, NumbersByStencil numbersByStencil, PlateStencil bestStencil,
            IFrameInfo bestFrame, IFrameInfo[] frames, int zoneNum)
        {
            Argument.IsNotNull(bestPlate, "bestPlate");
            Argument.IsNotNull(bestFrame, "bestFrame");
            Argument.IsNotNull(frames, "frames");

            Direction = direction;
            BestStencil = bestStencil;
            NumbersByStencil = numbersByStencil;
            UnrecogSymbolsCount = unrecogSymbolsCount;
            BestPlate = bestPlate;
            BestConfidence = bestConfidence;
            BestFrame = bestFrame;
            
            // Null entries are dropped here, so passing three frames with one null gives a Frames
            // array of length two.
            Frames = frames
                .Where(fi => fi != null)
                .ToArray();

            ZoneNum = zoneNum;
        }

        public override string ToString()
        {
            return string.Format("'{0}' ({1}), zone: {2}, confidence: {3:0.00}",
                BestPlate, NumbersByStencil, ZoneNum, BestConfidence);
        }
    }
}
