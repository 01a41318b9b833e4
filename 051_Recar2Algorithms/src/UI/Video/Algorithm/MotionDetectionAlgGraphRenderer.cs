/*
 * Keeps a ring buffer of the last 1000 results from the motion-detection algorithm's Processed
 * event and draws them with GDI+ as bars with two threshold lines. The event handler writes under
 * a lock on the buffer array and DrawGraph reads under the same lock, so processing and drawing
 * may run on different threads. Pens and the brush are created on the first draw and released in
 * Dispose, which also unsubscribes from the algorithm.
 */
using System;
using Recar2.Algorithms.Preprocessing;
using System.Drawing;
using System.Drawing.Drawing2D;

using Dalledor;
using Dalledor.Diagnostics.Logs;
using Dalledor.OpenGL;
using Dalledor.Setup;
using Dalledor.Widgets;

namespace Recar2.Algorithms.UI.Video.Algorithm;

/// <summary>
/// Отрисовщик графика состояния обнаружения автомобилей.
/// </summary>
public sealed class MotionDetectionAlgGraphRenderer : IDisposable
{
    #region Поля и свойства

    /// <summary>
    /// Sets the ring buffer size, which is also the most points the graph can show.
    /// </summary>
    private const int PointCount = 1000;

    private readonly MotionDetectionAlg _algorithm;
    /// <summary>
    /// Indexes the newest point. It starts at 0 and is advanced before each write, so the first
    /// point lands at index 1.
    /// </summary>
    private int _graphpos;
    /// <summary>
    /// Counts the valid points, capped at PointCount.
    /// </summary>
    private int _count;
    private readonly GraphColors _colors;

    /// <summary>
    /// These stay null until AllocateGdiResources runs, and _gdiResourcesAllocated records whether
    /// they exist.
    /// </summary>
    private Brush _brushTextBackground = null!;
    private Pen _penExpect1 = null!;
    private Pen _penExpect2 = null!;
    private Pen _penAboveThreshold = null!;
    private Pen _penThreshold = null!;
    private bool _gdiResourcesAllocated;

    private readonly DataPoint[] _motionGraph = new DataPoint[PointCount];

    public bool IsDisposed { get; private set; }

    #endregion
    #region Конструктор

    public MotionDetectionAlgGraphRenderer(MotionDetectionAlg algorithm, int alpha = 255)
    {
        
        Dalledor.Verify.Argument.IsNotNull(algorithm, nameof(algorithm));
        _algorithm = algorithm;
        _colors = new GraphColors(alpha);

        _algorithm.Processed += OnAlgorithmProcessed;
    }

    #endregion
    #region Реализация IDisposable

    public void Dispose()
    {
        // A second call does nothing.
        if (!IsDisposed)
        {
            IsDisposed = true;
            _algorithm.Processed -= OnAlgorithmProcessed;

            if (_gdiResourcesAllocated)
            {
                _brushTextBackground.Dispose();
                _penExpect1.Dispose();
                _penExpect2.Dispose();
                _penAboveThreshold.Dispose();
                _penThreshold.Dispose();
                
                _gdiResourcesAllocated = false;
            }
        }
    }

    #endregion
    #region Публичные методы

    /// <summary>
    /// Draws the last levels as bars, newest at the right edge, with frames in which motion was
    /// found filled above their bar, and the minimum and maximum thresholds as lines.
    /// </summary>
    public void DrawGraph(Graphics graphics, Rectangle rect)
    {
        Dalledor.Verify.Argument.IsNotNull(graphics, nameof(graphics));

        // Nothing is drawn after Dispose or into an empty rectangle.
        if (IsDisposed || rect.Width <= 0 || rect.Height <= 0)
        {
            return;
        }

        AllocateGdiResources();

        var parameters = _algorithm.ParametersProvider.Parameters;

        lock (_motionGraph)
        {
            // Bars and lines share one scale with 10% headroom over the highest of them; an
            // infinite level (an all-false mask) does not count.
            double ymax = System.Math.Max(parameters.CoefMinThreshold, parameters.CoefMaxThreshold);
            for (var i = 0; i < _count; i++)
            {
                var level = _motionGraph[i].Level;
                if (!double.IsNaN(level) && !double.IsInfinity(level) && level > ymax)
                {
                    ymax = level;
                }
            }

            ymax *= 1.1;
            // If both thresholds are zero or negative and no level is positive, the scale falls
            // back to 1 to avoid dividing by zero.
            if (ymax <= 0)
            {
                ymax = 1;
            }

            // Column step in pixels: width 640 gives 1, width 2500 gives 3.
            var xcoeff = System.Math.Max(rect.Width / _motionGraph.Length + 1, 1);
            // Walks backward from the newest point.
            var pos = _graphpos;

            // Draws one column per point from the right edge leftward, and stops when it runs out
            // of width or of points.
            for (int x = rect.Width - 1, n = 0; x >= 0 && n < _count; x -= xcoeff, n++)
            {
                var point = _motionGraph[pos];
                // NaN is drawn as 0, and larger levels, including infinity, are clipped to the
                // top. For example, with ymax 2.2, height 100 and level 1.1, y is 100 - 50 = 50.
                var level = double.IsNaN(point.Level) ? 0 : System.Math.Min(point.Level, ymax);
                var y = rect.Height - (int)(rect.Height * level / ymax);
                var px = rect.X + x;

                // When motion was found, the space above the bar is filled from the top of the
                // rectangle down to the bar.
                if (point.DetectionResult.IsPresent && y > 0)
                {
                    graphics.DrawLine(_penAboveThreshold, px, rect.Y, px, rect.Y + y - 1);
                }

                // Draws the bar itself, from the level down to the bottom edge.
                graphics.DrawLine(_penThreshold, px, rect.Y + y, px, rect.Bottom - 1);

                pos--;
                // Wraps backward past index 0 to the end of the ring.
                if (pos < 0)
                {
                    pos = _motionGraph.Length - 1;
                }
            }

            // Uses the same scale as the bars; y is measured down from rect.Y.
            var y1 = rect.Y + rect.Height - (int)(rect.Height * parameters.CoefMinThreshold / ymax);
            graphics.DrawLine(_penExpect1, rect.X, y1, rect.Right - 1, y1);

            var y2 = rect.Y + rect.Height - (int)(rect.Height * parameters.CoefMaxThreshold / ymax);
            graphics.DrawLine(_penExpect2, rect.X, y2, rect.Right - 1, y2);
        }
    }

    #endregion
    #region Закрытые методы

    private void AllocateGdiResources()
    {
        // Allocation happens once; Dispose resets the flag after releasing the objects.
        if (!_gdiResourcesAllocated)
        {
            _brushTextBackground = new SolidBrush(_colors.TextBackground);
            _penExpect1 = new Pen(_colors.Expect1, 2);
            _penExpect2 = new Pen(_colors.Expect2, 1);
            _penAboveThreshold = new Pen(_colors.AboveThreshold);
            _penThreshold = new Pen(_colors.Threshold);
            _gdiResourcesAllocated = true;
        }
    }

    private static void SetGlColor(Color color)
    {
        Gl.Color4(color.R, color.G, color.B, color.A);
    }

    private void OnAlgorithmProcessed(object? sender, ProcessedEventArgs args)
    {
        // The flag is checked before the lock and again inside it. Dispose sets the flag without
        // taking the lock, so the second check catches a Dispose that happened while this thread
        // waited.
        if (IsDisposed)
        {
            return;
        }

        lock (_motionGraph)
        {
            if (IsDisposed)
            {
                return;
            }

            // Advances and then writes, wrapping at the end. For example, 999 becomes 0 and the
            // oldest point is overwritten.
            _graphpos++;
            _graphpos %= _motionGraph.Length;
            _count++;
            if (_count > _motionGraph.Length)
            {
                _count = _motionGraph.Length;
            }

            _motionGraph[_graphpos] = new DataPoint(args.Result, args.Level);
        }
    }

    #endregion

    #region Вложенные типы

    private static readonly ILog Log = LogManager.GetCurrentClassLog();

    private readonly struct DataPoint
    {
        #region Свойства

        public readonly DetectionResult DetectionResult;
        public readonly double Level;

        #endregion
        #region Конструктор

        public DataPoint(DetectionResult detectionResult, double level)
        {
            DetectionResult = detectionResult;
            Level = level;
        }

        #endregion
    }

    /// <summary>
    /// Цвета, использующиеся для отрисовки графа.
    /// </summary>
    private sealed class GraphColors
    {
        public Color TextBackground { get; }
        public Color Expect1 { get; }
        public Color Expect2 { get; }
        public Color AboveThreshold { get; }
        public Color Threshold { get; }

        /// <summary>
        /// The same alpha applies to every color; 255 is opaque.
        /// </summary>
        public GraphColors(int alpha = 255)
        {
            TextBackground = Color.FromArgb(alpha, Color.WhiteSmoke);
            Expect1 = Color.FromArgb(alpha, Color.Red);
            Expect2 = Color.FromArgb(alpha, Color.Crimson);
            AboveThreshold = Color.FromArgb(alpha, Color.Orange);
            Threshold = Color.FromArgb(alpha, Color.MediumBlue);
        }
    }

    #endregion
}
