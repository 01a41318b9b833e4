using System;
using System.Collections.Generic;
using System.Threading;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Video;
using Recar2.Algorithms;
using Recar2.Core.FramePresets;
using Recar2.ProcessUnit;

namespace Recar2.Core {
    /// <summary>
    /// Расчетный блок детектирования и распознавания автомобильных гос. номеров на видеоданных. Включает алгоритмы
    /// обнаружения автомобиля и распознавания государственных номеров. В свою очередь синхронизирует работу алгоритмов.
    /// </summary>
    internal sealed class ProcessUnitCalc : IDisposable {
        static readonly ILog Log = LogManager.GetLog(typeof(ProcessUnitCalc));

        readonly IVideoChannel _videoChannel;
        readonly CompositeAlgorithm _algorithm;
        bool _prevHasMotion;
        readonly IDecisionBlocker _decisionBlocker;
        readonly IDecisionAggregator _decisionAggregator;
        readonly IDecisionModifier _decisionModifier;
        readonly IAdditionalDecisionsGenerator _additionalDecisionsGenerator;
        readonly IParametersProvider<ProcessUnitParameters> _parametersProvider;
        bool _externalHasMotion;
        readonly ExternalMotionAlg _externalMotionAlg;

        /// <summary>
        /// Вызывается при изменении состояния обнаружения движения автомобиля.
        /// </summary>
        public event EventHandler<MotionDetectedEventArgs> MotionChanged;
        /// <summary>
        /// Стадия обработки потокового видео ЭРКТП.
        /// </summary>
        public ProcessUnitStage Stage { get; set; } = ProcessUnitStage.Unknown;

        /// <summary>
        /// Создает экземпляр расчетного блока детектирования и распознавания автомобильных гос. номеров на видеоданных.
        /// </summary>
        /// <param name="videoChannel">Идентификатор видео потока.</param>
        /// <param name="algorithm">Экземпляр алгоритмов распознавания автомобильных гос. номеров.</param>
        /// <param name="decisionBlocker">Средства блокировки решений.</param>
        /// <param name="decisionAggregator">Средства агрегации решений.</param>
        /// <param name="parametersProvider">Поставщик параметров блока.</param>
        /// <param name="decisionModifier">Модификатор решений.</param>
        /// <param name="additionalDecisionsGenerator">Генератор дополнительных решений.</param>
        public ProcessUnitCalc([NotNull] IVideoChannel videoChannel, [NotNull] CompositeAlgorithm algorithm,
            [NotNull] IDecisionBlocker decisionBlocker, [NotNull] IDecisionAggregator decisionAggregator,
            [NotNull] IParametersProvider<ProcessUnitParameters> parametersProvider, IDecisionModifier decisionModifier = null,
            IAdditionalDecisionsGenerator additionalDecisionsGenerator = null) {
            Verify.Argument.IsNotNull(videoChannel, nameof(videoChannel));
            Verify.Argument.IsNotNull(algorithm, nameof(algorithm));
            Verify.Argument.IsNotNull(decisionBlocker, nameof(decisionBlocker));
            Verify.Argument.IsNotNull(decisionAggregator, nameof(decisionAggregator));
            Verify.Argument.IsNotNull(parametersProvider, nameof(parametersProvider));

            _videoChannel = videoChannel;
            _algorithm = algorithm;
            _decisionBlocker = decisionBlocker;
            _decisionAggregator = decisionAggregator;
            _decisionModifier = decisionModifier;
            _additionalDecisionsGenerator = additionalDecisionsGenerator;
            _parametersProvider = parametersProvider;
            _externalMotionAlg = new ExternalMotionAlg();
        }

        /// <summary>
        /// Освобождает ресурсы, ассоциированные с экземпляром.
        /// </summary>
        public void Dispose() {
        }

        /// <summary>
        /// Выполняет детектирование и распознавание государственных номеров на видеоданных без использования контекста машины состояний.
        /// </summary>
        /// <param name="matrix">Video data.</param>
        /// <param name="timestamp">Метка времени кадра.</param>
        /// <param name="userData">Пользовательские данные, которые будут переданы в результат работы алгоритма детектирования и распознавания.</param>
        /// <param name="hasMotion">Значение устанавливается в зависимости от наличия движения автомобиля.</param>
        /// <param name="cancellation">Token to cancel recognition.</param>
        /// <returns>Результат работы распознавания объекта-автомобиля.</returns>
        public IDecisionsEnumerator Process(Matrix matrix, DateTime timestamp, IReadOnlyReference<object> userData, out bool hasMotion,
            CancellationToken cancellation = default) {
            // The stage is only ever raised within a call, so NoMotion acts as a floor and later
            // steps can push it higher, but nothing here lowers it again.
            AdvanceStageTo(ProcessUnitStage.NoMotion);

            ProcessUnitParameters parameters = _parametersProvider.Parameters;
            Preset preset = GetPreset(userData);

            DetectFrameResult detectResult = new DetectFrameResult(DetectResult.NoResult);
            // Motion detection runs when the frame carries no preset or its preset asks for it.
            // Otherwise the result stays NoResult and hasMotion comes out false.
            if (preset == null || preset.IsMotionDetection) {
                detectResult = Detect(matrix, parameters);

                // A failed detection returns at once. MotionChanged is not raised and
                // _prevHasMotion keeps its old value, so the next successful frame is compared
                // against the last known state.
                if (detectResult.IsFailed) {
                    hasMotion = false;
                    return DecisionsEnumerator.Empty;
                }
            }
            hasMotion = detectResult.Result?.Motion.IsPresent == true;
            if (hasMotion) {
                AdvanceStageTo(ProcessUnitStage.Motion);
            }
            // The event fires only when the state changes, not on every frame with motion.
            if (hasMotion != _prevHasMotion) {
                OnMotionChanged(matrix, hasMotion);
                _prevHasMotion = hasMotion;
            }

            IReadOnlyList<PlateVariant> variants = PlateVariant.NoVariants;
            // Plate location runs only while motion is present and the frame has data. With
            // variants found, the stage goes Motion, then Locate, then Recognition.
            if (hasMotion && !matrix.IsEmpty) {
                AdvanceStageTo(ProcessUnitStage.Locate);
                variants = RecognizeByVariants(matrix, cancellation);
                if (variants.Count != 0) {
                    AdvanceStageTo(ProcessUnitStage.Recognition);
                }
            }

            FrameData frameData = new FrameData(timestamp, variants, detectResult.Result.Motion, detectResult.Result.Vehicle,
                matrix.Width, matrix.Height);
            IDecisionsEnumerator decisions = MakeDecisions(frameData, userData);
            // The source enumerator is always disposed in finally. FilterDecisions hands each
            // decision over in its own reference, so the returned result does not depend on the
            // source staying alive.
            try {
                IDecisionsEnumerator filteredDecisions = FilterDecisions(decisions, parameters);
                // The generator is optional. When it is absent, a null enumerator goes to Combine
                // alongside the filtered decisions.
                IDecisionsEnumerator additionalDecisions = _additionalDecisionsGenerator?.GenerateAdditionalDecisions(
                    new GenerateDecisionData(userData));

                IDecisionsEnumerator result = DecisionsEnumerator.Combine(filteredDecisions, additionalDecisions);
                if (result.Count != 0) {
                    AdvanceStageTo(ProcessUnitStage.Decision);
                }
                return result;
            }
            finally {
                decisions?.Dispose();
            }
        }

        /// <summary>
        /// Выполняет детектирование и распознавание государственных номеров на видеоданных без использования контекста машины состояний.
        /// </summary>
        /// <param name="matrix">Video data.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Результат работы распознавания объекта-автомобиля.</returns>
        public IDecisionsEnumerator Recognize(Matrix matrix, CancellationToken cancellationToken = default(CancellationToken)) {
            CompositeAlgorithm algorithm = _algorithm;
            IReadOnlyList<PlateVariant> variants = algorithm.Recognize(matrix, null, cancellationToken);
            // A one-off recognition has no motion, vehicle or frame size, so those fields are left
            // at default and the timestamp is the call time.
            FrameData frameData = new FrameData(DateTime.Now, variants, default, default, default, default);
            return algorithm.MakeSingleFrameDecisions(frameData, null);
        }

        /// <summary>
        /// Locates plate object on video frame.
        /// </summary>
        /// <param name="matrix">Data from which plates are located.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        /// <returns>Result of plate object locating and recognizing.</returns>
        public IReadOnlyList<PlateVariant> RecognizeByVariants(Matrix matrix, CancellationToken cancellationToken = default(CancellationToken)) {
            CompositeAlgorithm algorithm = _algorithm;
            return algorithm?.Recognize(matrix, null, cancellationToken) ?? PlateVariant.NoVariants;
        }

        /// <summary>
        /// Выполняет классификацию транспортного средства на видеоданных.
        /// </summary>
        /// <param name="frameReference">Frame.</param>
        /// <param name="options">Classification options.</param>
        /// <returns>Результат классификации транспортного средства.</returns>
        public VehicleTypeClassificationResult ClassifyVehicleType(
            [NotNull] IReadOnlyReference<ImageData> frameReference,
            OpenVinoClassifierOptions options = null) {
            return _algorithm?.ClassifyVehicleType(frameReference, options) ?? VehicleTypeClassificationResult.Undefined;
        }

        /// <summary>
        /// Выполняет классификацию транспортного средства по специальным транспортам на видеоданных.
        /// </summary>
        /// <param name="frameReference">Frame.</param>
        /// <returns>Результат классификации специального транспорта.</returns>
        public SpecialTransportResult ClassifySpecialTransport([NotNull] IReadOnlyReference<ImageData> frameReference) {
            return _algorithm?.ClassifySpecialTransport(frameReference) ?? default(SpecialTransportResult);
        }

        /// <summary>
        /// Устанавливает состояние дектирования движения по внешнему событию (срабатыванию детектора движения камеры).
        /// Используется для внешней синхронизации начала и конца локации объекта по его движению (когда используются методы локации -
        /// ExternalPlugin и VideoProcessingOrExternalPlugin).
        /// </summary>
        public void SetMotionState(bool state) {
            _externalHasMotion = state;
        }

        /// <summary>
        /// External motion wins only when it reports motion present. Otherwise the image algorithm
        /// decides. If that fails too, the external result is returned, which may itself be Failed.
        /// </summary>
        DetectFrameResult Detect(Matrix matrix, ProcessUnitParameters parameters) {
            DetectFrameResult externalResult = DetectByExternal(parameters);
            if (!externalResult.IsFailed && externalResult.Result.Motion.IsPresent) {
                return externalResult;
            }

            DetectFrameResult algorithmResult = DetectByAlgorithm(matrix, parameters);
            if (!algorithmResult.IsFailed) {
                return algorithmResult;
            }
            return externalResult;
        }

        /// <summary>
        /// This returns Failed unless the method is ExternalPlugin or VideoProcessingOrExternalPlugin.
        /// </summary>
        DetectFrameResult DetectByExternal(ProcessUnitParameters parameters) {
            ExternalMotionAlg externalMotionAlg = _externalMotionAlg;
            if (externalMotionAlg != null) {
                if (parameters.MotionDetectMethod == MotionDetectMethod.ExternalPlugin ||
                    parameters.MotionDetectMethod == MotionDetectMethod.VideoProcessingOrExternalPlugin) {
                    // It uses the last state set through SetMotionState; the frame itself is not
                    // read.
                    DetectionResult detectMotion = externalMotionAlg.Detect(_externalHasMotion);
                    if (detectMotion.IsStart) {
                        Log.Debug($"{_videoChannel}: external motion trigger: Start.");
                    }
                    if (detectMotion.IsEnd) {
                        Log.Debug($"{_videoChannel}: external motion trigger: End.");
                    }
                    // An external trigger reports motion only; the vehicle is always marked not
                    // present.
                    DetectResult result = new DetectResult(detectMotion, DetectionResult.NotPresent);
                    return new DetectFrameResult(result);
                }
            }
            return DetectFrameResult.Failed;
        }

        DetectFrameResult DetectByAlgorithm(Matrix matrix, ProcessUnitParameters parameters) {
            // An empty frame counts as a successful "no motion" result, not a failure, so Process
            // does not return early.
            if (matrix.IsEmpty) {
                return new DetectFrameResult(new DetectResult(DetectionResult.NotPresent, DetectionResult.NotPresent));
            }
            // With method None, motion is always present on a non-empty frame, so every such frame
            // goes on to plate location.
            if (parameters.MotionDetectMethod == MotionDetectMethod.None)
                return new DetectFrameResult(new DetectResult(DetectionResult.Present, DetectionResult.NotPresent));

            CompositeAlgorithm algorithm = _algorithm;
            // The image algorithm is used only for VideoProcessing or VideoProcessingOrExternalPlugin. Any
            // other method yields Failed here.
            if (algorithm != null && (parameters.MotionDetectMethod == MotionDetectMethod.VideoProcessing ||
                parameters.MotionDetectMethod == MotionDetectMethod.VideoProcessingOrExternalPlugin)) {
                return new DetectFrameResult(algorithm.Detect(matrix));
            }
            return DetectFrameResult.Failed;
        }

        void OnMotionChanged(Matrix matrix, bool hasMotion) {
            MotionChanged?.Invoke(this, new MotionDetectedEventArgs(_videoChannel, matrix, hasMotion));
        }

        static Preset GetPreset(IReadOnlyReference<object> userData) {
            if (userData != null && userData.HasValue) {
                ProcessUnitFrameData processUnitData = userData.Value as ProcessUnitFrameData;
                // The preset comes only from ProcessUnitFrameData metadata. Any other user data
                // gives null, and null means detection is enabled.
                if (processUnitData != null && processUnitData.FrameMetadata.TryGetValue(Preset.FrameMetadataKey, out Preset preset))
                    return preset;
            }
            return null;
        }

        /// <summary>
        /// Продвигает стадию обработки кадров так, чтобы она была как минимум не ниже указанной.
        /// </summary>
        void AdvanceStageTo(ProcessUnitStage stage) {
            // This relies on the ProcessUnitStage values being declared in processing order.
            if (Stage < stage) {
                Stage = stage;
            }
        }

        [CanBeNull]
        MotionData ResetCarDetector([UsedImplicitly] ProcessUnitStage stage, [UsedImplicitly] DateTime motionStart) {
            return null;
        }

        IDecisionsEnumerator MakeDecisions(FrameData frameData, IReadOnlyReference<object> userData) {
            CompositeAlgorithm algorithm = _algorithm;
            if (algorithm != null) {
                // Parking monitoring channels judge each frame on its own. Other channels go
                // through the algorithm's MakeDecisions.
                if (_videoChannel.Intended == ChannelIntend.ParkingMonitoring) {
                    return algorithm.MakeSingleFrameDecisions(frameData, userData);
                }
                return algorithm.MakeDecisions(frameData, userData);
            }
            return DecisionsEnumerator.Empty;
        }

        IDecisionsEnumerator FilterDecisions(IDecisionsEnumerator decisions, ProcessUnitParameters parameters) {
            if (decisions.Count == 0) {
                return decisions;
            }

            // The array is sized from Count up front. The enumerator must yield exactly that many
            // items, or the loop throws.
            Reference<Decision>[] result = new Reference<Decision>[decisions.Count];
            int filled = 0;
            try {
                for (; filled < result.Length; ++filled) {
                    Reference<Decision> item = new Reference<Decision>();
                    if (!decisions.TryGetNext(item)) {
                        // An item that was not filled is disposed here because it never reaches
                        // the array, so the catch block would not release it.
                        item.Dispose();
                        throw new Exception("DecisionsEnumerator failed to return specified number of decisions.");
                    }

                    // The modifier runs before the block check and aggregation, so both see the
                    // modified decision.
                    _decisionModifier?.ModifyDecision(item);

                    Decision decision = item.Value;
                    Tracing.Tracer?.Write($"{_videoChannel}: pre decision: {decision.ToString()}, frames: {decision.Frames?.Length ?? 0}.");
                    // A decision is only flagged, never dropped. It still goes to the aggregator
                    // and into the result, carrying its block reason.
                    if (_decisionBlocker.ShouldBlock(decision, out string blockReason)) {
                        decision.IsBlocked = true;
                        decision.BlockedReason = blockReason;
                        Log.Info($"{_videoChannel}: blocked decision {decision.ToString()} ({blockReason}).");
                    }
                    // Aggregation happens per item as it is read. If a later item fails, the
                    // earlier ones have already been added to the aggregator even though this call
                    // throws.
                    _decisionAggregator.AddDecision(_videoChannel, decision, parameters.DecisionKeepTimeout, parameters.FrozenCounter);
                    result[filled] = item;
                }
            }
            catch {
                // Only the items already stored are released. For example, with Count 3 and a
                // failure on the third read, result[0] and result[1] are disposed and the
                // exception is rethrown.
                for (int i = 0; i < filled; ++i) {
                    result[i].Dispose();
                }
                throw;
            }
            return new ProcessedDecisionsEnumerator(result);
        }
    }
}
