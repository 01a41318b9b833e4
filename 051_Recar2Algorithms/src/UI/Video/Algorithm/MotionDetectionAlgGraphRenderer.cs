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

    private const int PointCount = 1000;

    private readonly MotionDetectionAlg _algorithm;
    private int _graphpos;
    private int _count;
    private readonly GraphColors _colors;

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
        // A second Dispose does nothing, and unsubscribing stops new points.
        if (!IsDisposed)
        {
            IsDisposed = true;
            _algorithm.Processed -= OnAlgorithmProcessed;

            // Pens and the brush exist only after allocation; before that they are null and must
            // not be disposed.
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
    #region Закрытые методы

    private static void SetGlColor(Color color)
    {
        Gl.Color4(color.R, color.G, color.B, color.A);
    }

    private void OnAlgorithmProcessed(object? sender, ProcessedEventArgs args)
    {
        if (IsDisposed)
        {
            return;
        }

        // Processed events may come from a worker thread; the array is the lock shared with
        // readers.
        lock (_motionGraph)
        {
            // Checked again under the lock because Dispose could run between the first check and
            // taking the lock.
            if (IsDisposed)
            {
                return;
            }

            // The position moves on before the write, so the first point lands at index 1; it
            // wraps after 999 back to 0.
            _graphpos++;
            _graphpos %= _motionGraph.Length;
            _count++;
            // The count stops at 1000 so that readers never go past the filled part of the ring.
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
        /// Every colour gets the same alpha; 255 makes it opaque and lower values make the graph
        /// see-through.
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
