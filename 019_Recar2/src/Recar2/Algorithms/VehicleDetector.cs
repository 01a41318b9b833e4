/*
 * Decides from an image-level score whether a vehicle is present, and turns the per-frame levels
 * into Start, Present and End results. Both Detect overloads get a level from
 * VehicleDetectionAlgorithm and pass it to GetDetectionResult. That method counts hits and the
 * frames since the first hit, and raises Processed for every frame. DetectByVariants instead
 * builds search zones around recognized plates and sets a latch once enough frames have a hit.
 * Both paths share the hit counter and the latch, and SetCountersToInitialState clears only those
 * two.
 */
using Dalledor.AppServices;
using Dalledor.Diagnostics.Logs;
using Dalledor.IPL.Primitives;
using Dalledor.Imaging;
using Recar2.Algorithms.Preprocessing;
using Dalledor.Primitives;
using Dalledor.Verify;
using System;
using System.Collections.Generic;

namespace Recar2.Algorithms
{
    /// <summary>
    ///     Объект обнаружения автомобиля.
    /// </summary>
    public sealed class VehicleDetector : IVehicleDetectionPhase
    {
        /// <summary>
        /// Zone size in plate widths: 1.8 to each side of the plate center, 2.4 above it and 0.8
        /// below it.
        /// </summary>
        private const double ScalingWidthCarzone = 1.8;
        private const double ScalingBottomheightCarzone = 0.8;
        private const double ScalingTopheightCarzone = 2.4;

        private static readonly ILog Log = LogManager.GetCurrentClassLog();
        private readonly VehicleDetectionAlgorithm _alg;
        /// <summary>
        /// Set by the first hit; from then on every frame is counted in _expectVehicleCount.
        /// </summary>
        private bool _expectCar;
        private int _detectCount;
        private int _expectVehicleCount;
        /// <summary>
        /// Value of _expectVehicleCount at the most recent hit, used to measure the gap since that
        /// hit.
        /// </summary>
        private int _lastDetect;
        private bool _isVehicleDetected;

        /// <summary>
        ///     Возникает после обработки фазой кадра.
        /// </summary>
        public event EventHandler<ProcessedEventArgs> Processed;

        /// <summary>
        ///     Provider параметров фазы.
        /// </summary>
        public IParametersProvider<VehicleDetectorParameters> ParametersProvider { get; }

        /// <summary>
        ///     Получает или задает наибольшую сторону нового обрабатываемого изображения.
        /// </summary>
        public int BiggestSide => _alg.BiggestSide;

        /// <summary>
        ///     Инициализирует экземпляр типа <see cref="VehicleDetector"/>.
        /// </summary>
        /// <param name="parametersProvider">Provider параметров фазы.</param>
        internal VehicleDetector(IParametersProvider<VehicleDetectorParameters> parametersProvider)
        {
            Argument.IsNotNull(parametersProvider, nameof(parametersProvider));

            ParametersProvider = parametersProvider;
            _alg = new VehicleDetectionAlgorithm();
        }

        /// <summary>
        ///     Проверяет фрагмент кадра на присутствие объекта.
        /// </summary>
        /// <param name="matrix">Матрица изображения.</param>
        /// <param name="mask">Маска фрагмента кадра.</param>
        public DetectionResult Detect(Matrix matrix, BinaryMatrix mask)
        {
            Argument.IsNotNull(matrix, nameof(matrix));
            Argument.IsNotNull(mask, nameof(mask));
            Argument.IsTrue(matrix.Size == mask.Size, $"{nameof(mask)}");

            VehicleDetectorParameters parameters = ParametersProvider.Parameters;
            double level = _alg.Detect(matrix, mask);
            return GetDetectionResult(parameters, level);
        }

        /// <summary>
        ///     Проверяет фрагмент кадра на присутствие объекта.
        /// </summary>
        /// <param name="matrix">Матрица изображения.</param>
        /// <param name="roi">Фрагмент кадра.</param>
        public DetectionResult Detect(Matrix matrix, Rectangle roi)
        {
            VehicleDetectorParameters parameters = ParametersProvider.Parameters;
            double level = _alg.Detect(matrix, roi);
            return GetDetectionResult(parameters, level);
        }

        public bool DetectByVariants(Matrix matrix, IReadOnlyCollection<SRVariant> variants)
        {
            Argument.IsNotNull(variants, nameof(variants));
            VehicleDetectorParameters parameters = ParametersProvider.Parameters;
            // With no variants, the latch is returned unchanged and the hit counter is left alone.
            if (variants.Count == 0)
            {
                return _isVehicleDetected;
            }

            var localizationZones = new List<Rectangle>();

            int localizationZoneNum = -1;
            foreach (SRVariant variant in variants)
            {
                // A zone is built only when the zone number differs from the previous variant's,
                // so consecutive variants of one zone share a zone.
                if (localizationZoneNum != variant.LocalizationZoneNum)
                {
                    localizationZoneNum = variant.LocalizationZoneNum;

                    int plateWidth = variant.SymbolsRect.Width;
                    int middleX = (variant.SymbolsRect.X + variant.SymbolsRect.Right) / 2;
                    int middleY = (variant.SymbolsRect.Y + variant.SymbolsRect.Bottom) / 2;
                    // Example: symbols at x 100, y 200, 50 wide and 10 high give the center (125,
                    // 205) and a zone from (35, 85) to (215, 245), clipped to the image.
                    int x = (int)(middleX - (plateWidth * ScalingWidthCarzone));
                    int right = (int)(middleX + (plateWidth * ScalingWidthCarzone));
                    int y = (int)(middleY - (plateWidth * ScalingTopheightCarzone));
                    int bottom = (int)(middleY + (plateWidth * ScalingBottomheightCarzone));
                    x = Math.Max(0, x);
                    right = Math.Min(matrix.Width, right);
                    y = Math.Max(0, y);
                    bottom = Math.Min(matrix.Height, bottom);
                    int zoneWidth = right - x;
                    int zoneHeight = bottom - y;
                    localizationZones.Add(new Rectangle(x, y, zoneWidth, zoneHeight));
                }
            }

            bool res = false;
            foreach (Rectangle zone in localizationZones)
            {
                res = _alg.Detect(matrix, zone) >= parameters.Threshold;
                if (res)
                {
                    break;
                }
            }

            if (res)
            {
                _detectCount++;
            }

            // Once set, the latch stays true until SetCountersToInitialState, and the hits need
            // not be consecutive.
            if (_detectCount >= parameters.DetectedFrameCount)
            {
                _isVehicleDetected = true;
            }

            return _isVehicleDetected;
        }

        /// <summary>
        ///     Переводит объект обнаружения в исходное состояние.
        /// </summary>
        public void SetCountersToInitialState()
        {
            // Leaves _expectCar, _expectVehicleCount and _lastDetect as they are.
            _detectCount = 0;
            _isVehicleDetected = false;
        }

        /// <summary>
        ///     Возвращает результат обработки кадра по вычисленному уровню.
        /// </summary>
        /// <param name="parameters">Параметры фазы.</param>
        /// <param name="level">Вычисленный уровень.</param>
        /// <returns>Результат обработки кадра.</returns>
        private DetectionResult GetDetectionResult(VehicleDetectorParameters parameters, double level)
        {
            if (level >= parameters.Threshold)
            {
                _expectCar = true;
                _detectCount++;
                // Records this frame's index, which the increment below makes equal to
                // _expectVehicleCount.
                _lastDetect = _expectVehicleCount + 1;
            }

            if (_expectCar)
            {
                _expectVehicleCount++;
            }

            DetectionResult result = DetectionResult.NotPresent;
            // Example with DetectedFrameCount 2 and NonDetectedFrameCount 3: hits on frames 1 and
            // 2 give Start on frame 2. Misses after that give Present through frame 5 (5 - 2 = 3),
            // then End on frame 6 (6 - 2 = 4), which resets all counters.
            if (_detectCount >= parameters.DetectedFrameCount)
            {
                if (!_isVehicleDetected)
                {
                    _isVehicleDetected = true;
                    result = DetectionResult.Start;
                }
                else if (_expectVehicleCount - _lastDetect > parameters.NonDetectedFrameCount)
                {
                    _detectCount = 0;
                    _expectVehicleCount = 0;
                    _lastDetect = 0;
                    _expectCar = false;
                    _isVehicleDetected = false;
                    result = DetectionResult.End;
                }
                else
                {
                    result = DetectionResult.Present;
                }
            }

            // Subscribers get the raw level along with the result on every frame, including frames
            // that return NotPresent.
            Processed?.Invoke(this, new ProcessedEventArgs(result, level));
            return result;
        }
    }
}
