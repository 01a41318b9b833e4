/*
 * Draws a scrolling bar chart of motion detection on a GDI+ surface. Each Processed event from the
 * algorithm adds one sample to a ring buffer of 1000 entries. DrawMotionGraph scales every stored
 * value against the current expectation levels and paints the newest samples at the right edge,
 * moving left. It then overlays the algorithm's threshold and expectation levels as horizontal
 * lines.
 */
using System;
using System.Drawing;
using System.Linq;
using Dalledor;

namespace Recar2.Algorithms
{
    /// <summary>
    ///   Реализует построение шкалы движения
    /// </summary>
    public sealed class MotionDetectionAlgGraphRenderer : IDisposable
    {
        /// <summary>
        /// Capacity of the ring buffer; once 1000 samples are stored, each new sample overwrites
        /// the oldest.
        /// </summary>
        private const int PointCount = 1000;
        private readonly MotionDetectionAlg _alg;
        /// <summary>
        /// Each slot holds the motion result and the special point count, which becomes the bar
        /// height; a null slot has never been filled.
        /// </summary>
        private readonly Tuple<MotionResult?, double>[] _motionGraph = new Tuple<MotionResult?, double>[PointCount];
        /// <summary>
        /// Index of the newest sample, advanced by AlgOnProcessed before each write.
        /// </summary>
        private int _graphpos;

        public MotionDetectionAlgGraphRenderer(MotionDetectionAlg alg, int alpha = 255)
        {
            Verify.Argument.IsNotNull(alg, "alg");

            _alg = alg;
            _brushTextBackground = new SolidBrush(Color.FromArgb(alpha, Color.WhiteSmoke));
            _penExpect1 = new Pen(Color.FromArgb(alpha, Color.Red), 2);
            _penExpect2 = new Pen(Color.FromArgb(alpha, Color.Crimson), 1);
            _penAboveThreashold = new Pen(Color.FromArgb(alpha, Color.Orange));
            _penThreashold = new Pen(Color.FromArgb(alpha, Color.MediumBlue));
            // From here until Dispose detaches the handler, each processed frame appends one
            // sample.
            _alg.Processed += AlgOnProcessed;
        }

        public void Dispose()
        {
            _alg.Processed -= AlgOnProcessed;
            _brushTextBackground.Dispose();
            _penExpect1.Dispose();
            _penExpect2.Dispose();
            _penAboveThreashold.Dispose();
            _penThreashold.Dispose();
        }


        private readonly Font _graphFont = new Font(FontFamily.GenericMonospace, 8f, FontStyle.Regular);

        private readonly Brush _brushTextBackground;
        private readonly Pen _penExpect1;
        private readonly Pen _penExpect2;
        private readonly Pen _penAboveThreashold;
        private readonly Pen _penThreashold;


        public void DrawMotionGraph(Graphics gx, Rectangle rect)
        {
            var motion = _alg.MotionResult;

            // The vertical scale must fit both the stored bars and the expectation lines, with 10%
            // headroom; if everything is zero, 1 is used to avoid dividing by zero.
            var ymax = Math.Max(
                _alg.MotionExpect,
                _motionGraph.Max(e => e != null ? e.Item2 : 0));

            ymax = 1.1*Math.Max(_alg.BackMotionExpect, ymax); // естественное перекрытие

            if (ymax <= 0)
                ymax = 1;

            var pos = _graphpos;

            // Integer division sets the bar step: a width of 800 gives 0 + 1 = 1 pixel, and a
            // width of 2500 gives 2 + 1 = 3 pixels.
            var xcoeff = Math.Max(rect.Width/_motionGraph.Length + 1, 1);

            // Walks back from the newest sample and stops at the left edge or at the first
            // unfilled slot.
            for (var x = rect.Width - 1; x >= 0; )
            {
                var pt = _motionGraph[pos];
                if (pt == null)
                    break;

                // For a height of 100, a value of 50 and a ymax of 200, y = 100 - 25 = 75.
                var y = rect.Height - (int) (rect.Height*pt.Item2/ymax);

                if (pt.Item1 == null)
                    pt = _motionGraph[pos] = Tuple.Create(new MotionResult?(motion), pt.Item2);

                var px = rect.X + x;

                if (pt.Item1 != null)
                {
                    // Frames where motion was present also get an orange fill above their blue
                    // bar.
                    if (pt.Item1.Value.IsPresent)
                        gx.DrawLine(_penAboveThreashold, px, rect.Y, px, rect.Y + y - 1);
                }

                gx.DrawLine(_penThreashold, px, rect.Y + y, px, rect.Bottom - 1);

                pos--;

                if (pos < 0)
                    pos = _motionGraph.Length - 1;
                x -= xcoeff;
            }

            // The minimum and maximum thresholds are drawn as thick red lines across the full
            // width.
            var graphMinFit = _alg.GetMinThreshold();
            var y1 = rect.Y + rect.Height - (int) (rect.Height*graphMinFit/ymax);
            gx.DrawLine(_penExpect1, rect.X, y1, rect.X + rect.Width - 1, y1);

            var graphMaxFit = _alg.GetMaxThreshold();
            var y2 = rect.Y + rect.Height - (int) (rect.Height*graphMaxFit/ymax);
            gx.DrawLine(_penExpect1, rect.X, y2, rect.X + rect.Width - 1, y2);

            // The motion and back-motion expectations are drawn as thin crimson lines.
            var y3 = rect.Y + rect.Height - (int) (rect.Height*_alg.MotionExpect/ymax);
            gx.DrawLine(_penExpect2, rect.X, y3, rect.X + rect.Width - 1, y3);

            var y4 = rect.Y + rect.Height - (int) (rect.Height*_alg.BackMotionExpect/ymax);
            gx.DrawLine(_penExpect2, rect.X, y4, rect.X + rect.Width - 1, y4);
        }


        private void AlgOnProcessed(object sender, ProcessedEventArgs args)
        {
            lock (_motionGraph)
            {
                _graphpos++;

                // Wraps the index, so 999 + 1 becomes 0.
                _graphpos %= _motionGraph.Length;

                _motionGraph[_graphpos] = Tuple.Create(new MotionResult?(args.Motion),
                    (double) args.SpecialPointCount);
            }
        }
    }

    /// <summary>
    /// Passes one processed frame's motion result and the count of special points found in that
    /// frame.
    /// </summary>
    internal sealed class ProcessedEventArgs : EventArgs
    {
        public MotionResult Motion { get; }

        public int SpecialPointCount { get; }

        public ProcessedEventArgs(MotionResult motion, int specialPointCount)
        {
            Motion = motion;
            SpecialPointCount = specialPointCount;
        }
    }
}
