/*
 * Draws a scrolling bar graph of detection levels kept in a fixed ring buffer of 1000 samples.
 * AlgOnProcessed records each processed result and its level in the buffer. DrawGraph walks the
 * buffer backward from the newest sample, painting one vertical bar per sample from the right edge
 * of the target rectangle leftward. The two methods share _motionGraph and _graphpos.
 */
using System;
using Recar2.Algorithms.Preprocessing;
using System.Collections.Concurrent;
using System.Drawing;
using System.Drawing.Drawing2D;
using Dalledor;

namespace Recar2.Algorithms.UI
{
    public sealed class VehicleDetectionAlgGraphRenderer : IDisposable
    {
        private const int PointCount = 1000;

        private readonly Tuple<DetectionResult?, double>[] _motionGraph = new Tuple<DetectionResult?, double>[PointCount];
        /// <summary>
        /// Index of the newest sample. It is advanced before each write, so the first sample lands
        /// in slot 1.
        /// </summary>
        private int _graphpos;

        private readonly Brush _brushTextBackground;
        private readonly Pen _penExpect1;
        private readonly Pen _penZero;
        private readonly Pen _penAboveThreshold;
        private readonly Pen _penThreshold;

        /// <summary>
        /// The alpha value applies to every brush and pen, so the whole graph can be drawn
        /// translucent over other content.
        /// </summary>
        public VehicleDetectionAlgGraphRenderer(int alpha = 255)
        {
            _brushTextBackground = new SolidBrush(Color.FromArgb(alpha, Color.WhiteSmoke));
            _penExpect1 = new Pen(Color.FromArgb(alpha, Color.Red), 2);
            _penZero = new Pen(Color.FromArgb(alpha, Color.Green));
            _penAboveThreshold = new Pen(Color.FromArgb(alpha, Color.Coral));
            _penThreshold = new Pen(Color.FromArgb(alpha, Color.ForestGreen));
        }

        public bool IsDisposed { get; private set; }

        public void Dispose()
        {
            if (!IsDisposed)
            {
                IsDisposed = true;
                _brushTextBackground.Dispose();
                _penExpect1.Dispose();
                _penZero.Dispose();
                _penAboveThreshold.Dispose();
                _penThreshold.Dispose();
            }
        }

        public void DrawGraph(Graphics gx, Rectangle rect)
        {
            Verify.Argument.IsNotNull(gx, nameof(gx));
            Verify.State.IsNotDisposed(this, IsDisposed);

            gx.CompositingMode = CompositingMode.SourceOver;
            gx.CompositingQuality = CompositingQuality.HighSpeed;
            gx.InterpolationMode = InterpolationMode.Low;
            gx.SmoothingMode = SmoothingMode.HighSpeed;
            gx.PixelOffsetMode = PixelOffsetMode.HighSpeed;

            const double threshold = 0.7;

            int index = _graphpos;
            // Pixel spacing between bars, at least 1. For example, a 500-pixel width gives
            // 500/1000+1 = 1, and a 2500-pixel width gives 3.
            int step = Math.Max(rect.Width / _motionGraph.Length + 1, 1);
            // A level of -threshold maps to the bottom and +threshold to the top. For example, a
            // height of 140 gives 70/0.7 = 100, so a level of 0 lands 70 pixels up, at mid-height.
            double pointHeight = rect.Height / 2 / threshold;
            for (int pixelX = rect.Width - 1; pixelX >= 0; pixelX -= step)
            {
                var point = _motionGraph[index];
                // An empty slot means fewer samples exist than the width could show, so drawing
                // stops there.
                if (point == null) break;
                int x = rect.X + pixelX;
                int y = rect.Bottom - (int)(pointHeight * (point.Item2 + threshold));
                gx.DrawLine(_penThreshold, x, y, x, rect.Bottom);
                if(point.Item1.HasValue) {
                    // For a detected result, the area above the level is also filled, from the top
                    // down to y.
                    if (point.Item1.Value.IsPresent)
                    {
                        gx.DrawLine(_penAboveThreshold, x, rect.Top, x, y);
                    }
                } 

                // Step back to the previous sample, wrapping from slot 0 to the last slot.
                if (--index < 0) index = _motionGraph.Length - 1;
            }
        }

        private void AlgOnProcessed(object sender, ProcessedEventArgs args)
        {
            lock (_motionGraph)
            {
                _graphpos++;
                // The modulo keeps the position inside the buffer, so the oldest sample is
                // overwritten once all 1000 slots are used.
                _graphpos %= _motionGraph.Length;
                _motionGraph[_graphpos] = Tuple.Create<DetectionResult?, double>(args.Result, args.Level);
            }
        }
    }
}
