/*
 * Runs licence-plate recognition for one video channel. Frames pushed by the subscribed image
 * source are timestamped and queued, and a background worker thread converts each frame to a Y8
 * matrix. The worker runs each matrix through a ProcessUnitCalc, classifies the vehicle and any
 * special transport, and posts every decision to a bounded event queue that raises
 * NumberRecognized. The decision blocker, aggregator, modifier and extra-decision generator are
 * chosen once in the constructor by channel intent, and all parking-monitoring variants wrap one
 * shared ParkingMonitoringAlgorithm. Initialize must come before the Process and Classify calls;
 * Start creates fresh thread state, and Stop or Dispose cancels and joins the worker.
 */
namespace Recar2.Core
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading;
    using System.Threading.Tasks;
    using Algorithms;
    using Recar2.ProcessUnit;
    using Dalledor;
    using Dalledor.AppServices;
    using Dalledor.Framework;
    using Dalledor.Imaging;
    using Dalledor.Diagnostics.Logs;
    using Dalledor.Reflection;
    using Dalledor.Video;

    /// <summary>
    /// Owns the composite algorithm, the decision components, the worker thread and a lazily
    /// created calc; Dispose stops the worker before releasing the algorithm that it uses.
    /// </summary>
    internal sealed class ProcessUnit : IDisposable
    {
        /// <summary>
        /// ClassifyVehicleType passes a converter to Y8 only when the matrix data format is not one
        /// of these two.
        /// </summary>
        private static readonly IReadOnlyCollection<ImageDataFormat> KnownImageFormats = new[] { ImageDataFormat.Y8, ImageDataFormat.BGR24 };

        private readonly ILog Log;

        /// <summary>
        /// Per-run state handed to the worker thread: the thread, a frame queue sized from
        /// configuration and the cancellation source. Start makes a new instance on each call, and
        /// the worker disposes it when it exits.
        /// </summary>
        private sealed class ThreadState : IDisposable
        {
            private readonly CancellationTokenSource _cancellationTokenSource;

            public ThreadState(Thread thread, int frameQueueCapacity)
            {
                Thread = thread;
                FrameQueue = new FrameQueue(frameQueueCapacity);
                _cancellationTokenSource = new CancellationTokenSource();
            }

            public CancellationToken CancellationToken => _cancellationTokenSource.Token;

            public FrameQueue FrameQueue { get; }
            public Thread Thread { get; }

            /// <summary>
            /// Exceptions from CancellationTokenSource.Cancel, such as those thrown by registered
            /// callbacks or raised on a disposed source, are swallowed so that the frame queue is
            /// still disposed afterwards.
            /// </summary>
            public void Cancel()
            {
                try
                {
                    _cancellationTokenSource.Cancel();
                }
                catch
                {
                    // ignored
                }
                FrameQueue.Dispose();
            }

            public void Dispose()
            {
                _cancellationTokenSource.Dispose();
                FrameQueue.Dispose();
            }
        }

        /// <summary>
        /// Holds the capacity last applied to the queue. OnFrameReceived compares it with the
        /// current configuration on every frame and resizes the live queue when they differ, so a
        /// size change takes effect without a restart.
        /// </summary>
        private int _frameQueueCapacity;
        private IImageSourceImages _images;
        private IDisposable _imagesSubscription;

        /// <summary>
        /// Initialize creates this counter. Before that it is null, so PerformanceData reports
        /// zeros and received frames are not counted.
        /// </summary>
        [CanBeNull]
        private FrameQueuePerformanceCounter _frameBufferPerformanceCounter;

        /// <summary>
        /// This field is null while the unit is not started. CancelAndJoinThread swaps it to null
        /// atomically, so every reader copies it to a local before using it.
        /// </summary>
        private ThreadState _threadState;

        /// <summary>
        /// The worker posts decisions here with a priority. The queue calls
        /// OnNumberRecognizedFromQueue to raise the event and OnNumberRecognizedFromQueueCompleted
        /// to log the speed and clean up the args.
        /// </summary>
        private readonly LimitedConcurrencyEventQueue<DecisionEventArgs> _recognizedEventArgsQueue;

        private readonly IDecisionBlocker _decisionBlocker;
        private readonly IDecisionAggregator _decisionAggregator;

        [CanBeNull]
        private readonly IDecisionModifier _decisionModifier;

        [CanBeNull]
        private readonly IAdditionalDecisionsGenerator _additionalDecisionsGenerator;

        private readonly CompositeAlgorithm _compositeAlgorithm;
        private readonly DecisionHelper _decisionHelper;

        /// <summary>
        /// Created only for parking-monitoring channels. The blocker, aggregator, modifier and
        /// additional generator then all wrap this same instance.
        /// </summary>
        [CanBeNull]
        private readonly ParkingMonitoringAlgorithm _parkingMonitoringAlgorithm;

        /// <summary>
        /// The worker pushes this flag into its calc before each frame. It stays true whenever
        /// AlwaysDetectMotion is set.
        /// </summary>
        private bool _externalMotionFlag;
        private bool _alwaysDetectMotion;
        private bool _isSuspended;


        /// <summary>
        /// ProcessFrame creates this calc lazily and keeps it across calls, whereas ProcessImage
        /// and the Classify methods each build a throwaway calc. Dispose releases it.
        /// </summary>
        private ProcessUnitCalc _calc;

        public event EventHandler<MotionDetectedEventArgs> MotionDetected;
        public event EventHandler<DecisionEventArgs> NumberRecognized;


        /// <summary>
        /// Replacing the source disposes the old subscription before OnFrameReceived is subscribed
        /// to the new one. Assigning the same instance does nothing, and assigning null only
        /// unsubscribes.
        /// </summary>
        [CanBeNull]
        public IImageSourceImages Images
        {
            get => _images;
            set
            {
                if (!ReferenceEquals(_images, value))
                {
                    if (_imagesSubscription != null)
                    {
                        _imagesSubscription.Dispose();
                        _imagesSubscription = null;
                    }

                    _images = value;

                    if (_images != null)
                        _imagesSubscription = _images.Subscribe(OnFrameReceived);
                }
            }
        }

        public ProcessUnitConfiguration Configuration { get; }

        public IVideoChannel VideoChannel { get; }

        public CorePhasesFactory PhasesFactory { get; private set; }

        public IModifierDecisionProvider DecisionModifierProvider => PhasesFactory.ModifierProvider;

        [CanBeNull]
        public MotionDetectionAlg MotionAlgorithm => _compositeAlgorithm.PhasesProvider.MotionDetectionPhase as MotionDetectionAlg;

        public ConvenientAlgorithm ConvenientAlgorithm => _compositeAlgorithm.PhasesProvider.ConvenientAlgorithm;

        [CanBeNull]
        public IVehicleTypeClassificationPhase VehicleTypeClassifier => _compositeAlgorithm.PhasesProvider.VehicleTypeClassifierPhase;

        [CanBeNull]
        public ISpecialTransportClassifyPhase SpecialTransportClassify => _compositeAlgorithm.PhasesProvider.SpecialTransportClassifyPhase;

        public bool IsInitialized { get; private set; }

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// The flag is mirrored onto the running frame queue, and suspending forces
        /// BestAverageStage to NotActive. Start copies the current value to each new queue, so
        /// suspension survives a restart, and OnFrameReceived drops frames while suspended.
        /// </summary>
        public bool IsSuspended
        {
            get => _isSuspended;
            set
            {
                if (value != _isSuspended)
                {
                    var threadState = _threadState;

                    if (threadState != null)
                        threadState.FrameQueue.IsSuspended = value;

                    if (value)
                        BestAverageStage = ProcessUnitStage.NotActive;

                    _isSuspended = value;
                }
            }
        }

        public bool IsStarted { get; private set; }

        public ProcessUnitStage BestAverageStage { get; private set; }

        /// <summary>
        /// The result combines the localized stage with the buffered frame count, for example
        /// "&lt;stage&gt; - 3". The stage shown is NotActive until Initialize has run.
        /// </summary>
        public string BestAverageStateAsString
        {
            get
            {
                var bufferSize = BufferedFrameCount;
                var state = IsInitialized ? BestAverageStage.ToLocalizedString() : ProcessUnitStage.NotActive.ToLocalizedString();
                return string.Format("{0} - {1}", state, bufferSize);
            }
        }

        public int BufferedFrameCount
        {
            get
            {
                var threadState = _threadState;
                return threadState == null ? 0 : threadState.FrameQueue.Count;
            }
        }

        /// <summary>
        /// A new snapshot is built on every read, and each value is zero while the counter does not
        /// exist.
        /// </summary>
        public ProcessUnitPerformanceData PerformanceData =>
            new ProcessUnitPerformanceData
            {
                TotalFrameCount = _frameBufferPerformanceCounter?.Added ?? 0UL,
                LastTotalFrameCount = _frameBufferPerformanceCounter?.LastAdded ?? 0UL,
                MissingFrameCount = _frameBufferPerformanceCounter?.Missing ?? 0UL,
                LastMissingFrameCount = _frameBufferPerformanceCounter?.LastMissing ?? 0UL,
                Fps = _frameBufferPerformanceCounter?.Fps ?? 0
            };

        /// <summary>
        /// Setting this to true also latches the external motion flag on. Setting it to false
        /// leaves the flag unchanged until SetMotionState is called.
        /// </summary>
        private bool AlwaysDetectMotion
        {
            get => _alwaysDetectMotion;
            set
            {
                _alwaysDetectMotion = value;
                _externalMotionFlag |= _alwaysDetectMotion;
            }
        }

        /// <summary>
        /// The order of calls matters here. The parking-monitoring algorithm is created first
        /// because the blocker, aggregator, modifier and generator factories read that field.
        /// CreateCompositeAlgorithm also assigns PhasesFactory as a side effect.
        /// </summary>
        internal ProcessUnit(ProcessUnitInitParameters parameters)
        {
            Verify.Argument.IsNotNull(parameters, nameof(parameters));
            Verify.Argument.IsTrue(parameters.VideoChannel != null, nameof(parameters), "VideoChannel must be specified.");
            Verify.Argument.IsTrue(parameters.DecisionHelper != null, nameof(parameters), "DecisionHelper must be specified.");
            Verify.Argument.IsTrue(parameters.Configuration != null, nameof(parameters), "Configuration must be specified.");

            VideoChannel = parameters.VideoChannel;
            _decisionHelper = parameters.DecisionHelper;
            Configuration = parameters.Configuration;
            Log = VideoChannel.Log;

            _recognizedEventArgsQueue = new LimitedConcurrencyEventQueue<DecisionEventArgs>(
                OnNumberRecognizedFromQueue,
                OnNumberRecognizedFromQueueCompleted, 35, 1);

            _parkingMonitoringAlgorithm = CreateParkingMonitoringAlgorithm(parameters);

            _decisionBlocker = CreateDecisionBlocker(parameters);
            _decisionAggregator = CreateDecisionAggregator(parameters);
            _decisionModifier = CreateDecisionModifier();
            _additionalDecisionsGenerator = CreateAdditionalDecisionGenerator(parameters);
            _compositeAlgorithm = CreateCompositeAlgorithm(parameters, VideoChannel.ChannelName);

            _frameQueueCapacity = Configuration.Parameters.FrameQueueSize;

            AlwaysDetectMotion = VideoChannel.Intended == ChannelIntend.ParkingMonitoring;
        }

        /// <summary>
        /// The worker is cancelled and joined first so that it is no longer using the composite
        /// algorithm when the algorithm is disposed.
        /// </summary>
        public void Dispose()
        {
            if (!IsDisposed)
            {
                // The worker thread disposes its state on exit, so it is not disposed here.
                CancelAndJoinThread();

                _compositeAlgorithm.Dispose();

                _calc?.Dispose();

                _parkingMonitoringAlgorithm?.Dispose();

                IsDisposed = true;
            }
        }

        /// <summary>
        /// Only creates the performance counter and sets the flag. Calling it a second time throws
        /// unless Deinit has cleared the flag first.
        /// </summary>
        public void Initialize()
        {
            Verify.State.IsFalse(IsInitialized, "ProcessUnit is already initialized.");
            Verify.State.IsNotDisposed(this, IsDisposed);

            _frameBufferPerformanceCounter = new FrameQueuePerformanceCounter();

            IsInitialized = true;
        }

        /// <summary>
        /// Stop does nothing when the unit is not started. The event queue and the phases are torn
        /// down after the worker has been joined.
        /// </summary>
        public void Deinit()
        {
            Stop();

            _recognizedEventArgsQueue.Dispose();

            PhasesFactory?.Deinit();

            IsInitialized = false;
        }

        /// <summary>
        /// Resets the aggregator and the stage, re-reads the queue size from configuration and
        /// builds fresh thread state. If Thread.Start throws, that state is disposed and neither
        /// _threadState nor IsStarted changes.
        /// </summary>
        public void Start()
        {
            Verify.State.IsFalse(IsStarted, "Already started.");
            Verify.State.IsNotDisposed(this, IsDisposed);

            BestAverageStage = ProcessUnitStage.Unknown;

            _decisionAggregator.Reset();

            var thread = new Thread(ProcThread)
            {
                IsBackground = true,
                Name = $"ProcessUnitThread [{VideoChannel}]"
            };

            _frameQueueCapacity = Configuration.Parameters.FrameQueueSize;
            var threadState = new ThreadState(thread, _frameQueueCapacity);
            threadState.FrameQueue.IsSuspended = IsSuspended;

            try
            {
                thread.Start(threadState);
            }
            catch
            {
                threadState.Dispose();
                throw;
            }

            // The state is published only after the thread has started. Until IsStarted is set,
            // OnFrameReceived ignores incoming frames.
            _threadState = threadState;

            IsStarted = true;
        }

        public void Stop()
        {
            if (IsStarted)
            {
                CancelAndJoinThread();

                BestAverageStage = ProcessUnitStage.Unknown;
                IsStarted = false;
            }
        }

        /// <summary>
        /// Interlocked.Exchange lets only one caller, either Stop or Dispose, obtain the state to
        /// cancel; any other caller sees null. Join then waits until the worker has left its loop
        /// and disposed the state.
        /// </summary>
        private void CancelAndJoinThread()
        {
            var threadState = Interlocked.Exchange(ref _threadState, null);

            if (threadState != null)
            {
                threadState.Cancel();
                threadState.Thread.Join();
            }
        }

        /// <summary>
        /// For example, on a parking-monitoring channel SetMotionState(false) still leaves the flag
        /// true.
        /// </summary>
        public void SetMotionState(bool state)
        {
            _externalMotionFlag = state || AlwaysDetectMotion;
        }

        /// <summary>
        /// Builds PhasesFactory, which stays exposed as a property and is deinitialized in Deinit,
        /// and uses it to create the composite algorithm with the channel name as the requester.
        /// </summary>
        private CompositeAlgorithm CreateCompositeAlgorithm(ProcessUnitInitParameters parameters, string requester)
        {
            var modelProvider = parameters.ModelProvider;
            var stencilWeightsProvider = parameters.StencilWeightsProvider;
            var openVinoModelsProvider = parameters.OpenVinoModelsProvider;
            var hasDenormalizer = parameters.HasFlag(ProcessIxrinoUnitFlags.DenormalizeToCyrillic);
            var modifierDecisionProvider = parameters.ModifierDecisionProvider;
            var compositeConfiguration = Configuration.CompositeConfiguration;

            PhasesFactory = new CorePhasesFactory(compositeConfiguration, hasDenormalizer, modelProvider, stencilWeightsProvider, openVinoModelsProvider, _decisionHelper.KnownPlatesAlgorithm, modifierDecisionProvider);
            return new CompositeAlgorithmFactory(PhasesFactory).CreateAlgorithm(requester);
        }

        /// <summary>
        /// Regular channels combine duplicate, frozen and directional blockers, while
        /// parking-monitoring channels block decisions only through the parking algorithm.
        /// </summary>
        private IDecisionBlocker CreateDecisionBlocker(ProcessUnitInitParameters parameters)
        {
            if (VideoChannel.Intended != ChannelIntend.ParkingMonitoring)
            {
                return new CompositeDecisionBlocker(new DuplicateDecisionBlocker(Configuration, parameters.DecisionHelper, parameters.VideoChannel),
                    new FrozenDecisionBlocker(Configuration, parameters.DecisionHelper, parameters.VideoChannel),
                    new DirectionalDecisionBlocker(Configuration));
            }
            else
            {
                return new CompositeDecisionBlocker(_parkingMonitoringAlgorithm);
            }
        }

        private IDecisionAggregator CreateDecisionAggregator(ProcessUnitInitParameters parameters)
        {
            if (VideoChannel.Intended != ChannelIntend.ParkingMonitoring)
            {
                return new CompositeDecisionAggregator(parameters.DecisionHelper);
            }
            else
            {
                return new CompositeDecisionAggregator(_parkingMonitoringAlgorithm);
            }
        }

        /// <summary>
        /// Returns null for channels that are not parking-monitoring, so ProcessUnitCalc receives
        /// no modifier; CreateAdditionalDecisionGenerator follows the same rule.
        /// </summary>
        [CanBeNull]
        private IDecisionModifier CreateDecisionModifier()
        {
            if (VideoChannel.Intended != ChannelIntend.ParkingMonitoring)
            {
                return null;
            }
            else
            {
                return new CompositeDecisionModifier(_parkingMonitoringAlgorithm);
            }
        }

        [CanBeNull]
        private IAdditionalDecisionsGenerator CreateAdditionalDecisionGenerator(ProcessUnitInitParameters parameters)
        {
            if (VideoChannel.Intended != ChannelIntend.ParkingMonitoring)
            {
                return null;
            }
            else
            {
                return new CompositeAdditionalDecisionsGenerator(_parkingMonitoringAlgorithm);
            }
        }

        /// <summary>
        /// This method must run before the other Create methods in the constructor, because they
        /// read the field it fills.
        /// </summary>
        private ParkingMonitoringAlgorithm CreateParkingMonitoringAlgorithm(ProcessUnitInitParameters parameters)
        {
            if (VideoChannel.Intended != ChannelIntend.ParkingMonitoring)
            {
                return null;
            }
            else
            {
                return new ParkingMonitoringAlgorithm(parameters.DecisionHelper.KnownPlatesAlgorithm, Configuration.ParkingMonitoringAlgorithmConfiguration);
            }
        }

        private void MustBeInitialized()
        {
            Verify.State.IsTrue(IsInitialized, "ProcessUnit is not initialized.");
        }

        /// <summary>
        /// The decision reference is copied because the worker unreferences its own reference as
        /// soon as this method returns. The copy goes into the event args, whose Cleanup runs in
        /// the completion callback. When the queue rejects the args or building them throws, the
        /// copy is disposed here instead. Undefined plates are queued with Low priority and defined
        /// plates with High.
        /// </summary>
        private void RaiseNumberRecognized(IReadOnlyReference<Decision> decisionReference, VehicleData vehicleData, SpecialTransportData specialResult)
        {
            Reference<Decision> decisionReferenceCopy = Reference.Copy(decisionReference);

            try
            {
                var args = new DecisionEventArgs(decisionReferenceCopy, vehicleData, specialResult);
                var priority = decisionReference.Value.Plate.IsUndefined ? EventArgPriority.Low : EventArgPriority.High;
                if (!_recognizedEventArgsQueue.TryAddEvent(args, priority))
                {
                    decisionReferenceCopy.Dispose();
                    Log.Warn($"Rejected {args.Decision}. Event queue is full.");
                }
            }
            catch (Exception exception)
            {
                Log.Error("ProcessUnit.RaiseNumberRecognized failed.", exception);
                decisionReferenceCopy.Dispose();
                throw;
            }
        }

        private void OnNumberRecognizedFromQueue(DecisionEventArgs args)
        {
            NumberRecognized?.Invoke(this, args);
        }

        private void OnNumberRecognizedFromQueueCompleted(DecisionEventArgs args)
        {
            Log.Debug($"speed: {args.Decision?.Value.Speed}");

            args.Cleanup();
        }

        /// <summary>
        /// The event is invoked on a thread-pool task, so subscribers run off the worker thread.
        /// </summary>
        private void AlgOnMotionChanged(object sender, MotionDetectedEventArgs args)
        {
            Task.Run(() => { MotionDetected?.Invoke(this, args); });
        }

        /// <summary>
        /// Prefers the Timestamp metadata and then SourceTimestamp, skipping default values. If
        /// both are missing or default, or there is no provider, it falls back to the current local
        /// time.
        /// </summary>
        private static DateTimeOffset ExtractTimestamp(IMetadataProvider frameMetadataProvider)
        {
            if (frameMetadataProvider != null)
            {
                DateTimeOffset timestamp;
                if (frameMetadataProvider.TryGetValue(FrameMetadataKey.Timestamp.Key, out timestamp))
                {
                    if (timestamp != default(DateTimeOffset))
                        return timestamp;
                }

                if (frameMetadataProvider.TryGetValue(FrameMetadataKey.SourceTimestamp.Key, out timestamp))
                {
                    if (timestamp != default(DateTimeOffset))
                        return timestamp;
                }
            }

            return DateTimeOffset.Now;
        }

        /// <summary>
        /// Runs on the image source's callback and only enqueues the frame; recognition happens
        /// later on the worker. Frames are dropped while suspended, stopped or disposed. The
        /// counter is told whether the enqueue overflowed, together with the frame timestamp.
        /// </summary>
        private void OnFrameReceived(IReadOnlyReference<ImageData> frameImageDataReference, IMetadataProvider frameMetadataProvider)
        {
            if (IsSuspended || !IsStarted || IsDisposed)
                return;

            var threadState = _threadState;

            if (threadState != null)
            {
                var process = Configuration.Parameters.FrameQueueSize;
                if (process != _frameQueueCapacity)
                {
                    _frameQueueCapacity = process;
                    threadState.FrameQueue.Capacity = _frameQueueCapacity;
                }

                var timestamp = ExtractTimestamp(frameMetadataProvider);

                var result = threadState.FrameQueue.Enqueue(timestamp, frameImageDataReference, frameMetadataProvider);
                _frameBufferPerformanceCounter?.Enqueue(result == FrameQueueEnqueueResult.AddedWithOverflow, timestamp);
            }
        }

        /// <summary>
        /// Performs one-shot recognition with a throwaway calc. A zero-width or zero-height matrix,
        /// or a cancellation that is already requested, returns an empty enumerator without running
        /// the algorithm.
        /// </summary>
        public IDecisionsEnumerator ProcessImage(Matrix matrix, CancellationToken cancellationToken = default)
        {
            Verify.Argument.IsNotNull<Matrix>(matrix, nameof(matrix));
            MustBeInitialized();

            if (matrix.Width == 0 || matrix.Height == 0)
                return DecisionsEnumerator.Empty;

            var calc = CreateCalc();

            using (calc)
            {
                return cancellationToken.IsCancellationRequested
                    ? DecisionsEnumerator.Empty
                    : calc.Recognize(matrix, cancellationToken);
            }
        }

        /// <summary>
        /// Follows the same rules as ProcessImage, but the result is a list of plate variants, and
        /// NoVariants is returned for empty or cancelled input.
        /// </summary>
        public IEnumerable<PlateVariant> ProcessImageByVariants(Matrix matrix, CancellationToken cancellationToken = default)
        {
            Verify.Argument.IsNotNull(matrix, nameof(matrix));

            MustBeInitialized();

            if (matrix.Width == 0 || matrix.Height == 0)
                return PlateVariant.NoVariants;

            var calc = CreateCalc();

            using (calc)
            {
                return cancellationToken.IsCancellationRequested
                    ? PlateVariant.NoVariants
                    : calc.RecognizeByVariants(matrix, cancellationToken);
            }
        }

        /// <summary>
        /// Reuses the persistent _calc so that any state it keeps carries over between calls,
        /// unlike ProcessImage. It passes null as the state owner, whereas the worker passes the
        /// frame. When cancelled, hasMotion stays false.
        /// </summary>
        public IDecisionsEnumerator ProcessFrame(Matrix matrix, FrameInfo frameInfo, out bool hasMotion, CancellationToken cancellationToken = default)
        {
            Verify.Argument.IsNotNull(frameInfo, nameof(frameInfo));
            MustBeInitialized();

            hasMotion = false;

            if (_calc == null)
                _calc = CreateCalc();

            return cancellationToken.IsCancellationRequested
                ? DecisionsEnumerator.Empty
                : _calc.Process(matrix, frameInfo.Data.Timestamp, null, out hasMotion, cancellationToken);
        }

        /// <summary>
        /// Locks the matrix data and wraps it in a reference for the classifier, converting any
        /// format other than Y8 or BGR24 to Y8 through the options. An Undefined result, or
        /// cancellation, maps to VehicleData.Undefined. The worker calls this for every decision,
        /// using the current frame's matrix.
        /// </summary>
        public VehicleData ClassifyVehicleType(Matrix matrixData, CancellationToken cancellationToken = default)
        {
            Verify.Argument.IsNotNull<Matrix>(matrixData, nameof(matrixData));
            MustBeInitialized();

            // в конфиге есть атрибут IsVehicleTypeClassificationEnabled == false или не указана нейросетка для классификации
            if (!_compositeAlgorithm.ParametersProvider.Parameters.IsVehicleTypeClassificationEnabled || VehicleTypeClassifier == null)
            {
                return VehicleData.Undefined;
            }

            using (var calc = CreateCalc())
            using (var imageData = matrixData.LockData())
            using (var imageReference = Reference.FromInstance(imageData))
            {
                OpenVinoClassifierOptions options = null;

                calc.Stage = ProcessUnitStage.VehicleTypeClassification;

                if (!KnownImageFormats.Contains(matrixData.DataFormat))
                {
                    options = new OpenVinoClassifierOptions
                    {
                        FormatConverter = (f) => ImageDataFormat.Y8
                    };
                }

                var result = cancellationToken.IsCancellationRequested
                    ? VehicleTypeClassificationResult.Undefined
                    : calc.ClassifyVehicleType(imageReference, options);

                if (!result.Equals(VehicleTypeClassificationResult.Undefined))
                    return new VehicleData(result);
            }

            return VehicleData.Undefined;
        }

        /// <summary>
        /// Uses the same VehicleTypeClassification stage as the vehicle classifier. A result equal
        /// to the default SpecialTransportResult is treated as no classification.
        /// </summary>
        public SpecialTransportData ClassifySpecialTransport(Matrix matrixData, CancellationToken cancellationToken = default)
        {
            Verify.Argument.IsNotNull<Matrix>(matrixData, nameof(matrixData));
            MustBeInitialized();

            // в конфиге есть атрибут IsSpecialTransportClassificationEnabled == false или не указана нейросетка для классификации
            if (!_compositeAlgorithm.ParametersProvider.Parameters.IsSpecialTransportClassificationEnabled || SpecialTransportClassify == null)
            {
                return SpecialTransportData.Undefined;
            }

            using (var calc = CreateCalc())
            using (var imageData = matrixData.LockData())
            using (var imageReference = Reference.FromInstance(imageData))
            {
                calc.Stage = ProcessUnitStage.VehicleTypeClassification;

                if (!cancellationToken.IsCancellationRequested)
                {
                    var result = calc.ClassifySpecialTransport(imageReference);

                    if (!result.Equals(default(SpecialTransportResult)))
                        return new SpecialTransportData(result);
                }
            }

            return SpecialTransportData.Undefined;
        }

        /// <summary>
        /// Every calc receives the same blocker, aggregator, modifier and generator instances, so
        /// the worker and the synchronous calls feed shared decision components.
        /// </summary>
        private ProcessUnitCalc CreateCalc()
        {
            return new ProcessUnitCalc(VideoChannel,
                _compositeAlgorithm,
                _decisionBlocker,
                _decisionAggregator,
                Configuration,
                _decisionModifier,
                _additionalDecisionsGenerator);
        }

        /// <summary>
        /// Converts the queued frame into the reused Y8 matrix. The converter is cached and
        /// replaced only when the source format changes. The matrix is resized and relocked only
        /// when the size changes, and the previous lock is disposed first. Returns false for an
        /// empty frame or a format that cannot be converted, and the worker then skips that frame.
        /// </summary>
        private bool TryUpdateMatrix(IReadOnlyReference<ProcessUnitFrameData> frameDataReference, Matrix matrix, ref ImageData matrixData, ref IColorConverter converter)
        {
            var frameImageData = frameDataReference.Value.FrameImageReference.Value;
            if (frameImageData == null || frameImageData.Width <= 0 || frameImageData.Height <= 0)
                return false;

            if (converter == null || !ReferenceEquals(converter.SourceFormat, frameImageData.Format))
            {
                if (!ColorSpaceConverter.CanConvert(frameImageData.Format, ImageDataFormat.Y8))
                    return false;

                converter = ColorSpaceConverter.GetConverter(frameImageData.Format, ImageDataFormat.Y8);
            }

            if (matrix.Width != frameImageData.Width || matrix.Height != frameImageData.Height)
            {
                matrixData?.Dispose();
                matrix.Resize(frameImageData.Width, frameImageData.Height);
                matrixData = matrix.LockData();
            }

            converter.Convert(frameImageData, matrixData);

            return true;
        }

        private void UpdateCalcState(ProcessUnitCalc calc)
        {
            calc.SetMotionState(_externalMotionFlag);
        }

        private void UpdateParameters()
        {
            // In parking-monitoring mode the motion method is forced to None (always motion) before every
            // frame, overriding whatever the configuration holds.
            if (AlwaysDetectMotion)
            {
                using (var context = Configuration.Modify())
                {
                    context.SetValue(p => p.MotionDetectMethod, MotionDetectMethod.None);
                }
            }
        }

        /// <summary>
        /// After every 10 processed frames, the worker publishes the calc's stage as
        /// BestAverageStage and resets the calc stage to Unknown. Suspension resets this count.
        /// </summary>
        private const int BestStateRefreshInterval = 10;
        private int _bestStateRefreshIntervalFrameCount = 0;

        /// <summary>
        /// The worker loop: it refreshes the stage, blocks on dequeue, converts the frame, hands
        /// frame ownership to the calc, then classifies and raises each decision. A failure in one
        /// iteration is logged and the loop goes on. Critical, abort and cancellation exceptions
        /// end the thread, and the finally block then releases the matrix lock and the thread
        /// state.
        /// </summary>
        private void ProcThread(object state)
        {
            var threadState = (ThreadState) state;
            var matrix = new Matrix();
            ImageData matrixData = null;
            IColorConverter converter = null;
            
            try
            {
                using (var calc = CreateCalc())
                using (var decisionRef = new Reference<Decision>())
                using (var frameReference = new Reference<ProcessUnitFrameData>())
                using (var calcStateOwnerReference = new Reference<object>())
                {
                    calc.MotionChanged += AlgOnMotionChanged;

                    var ct = threadState.CancellationToken;

                    while (!ct.IsCancellationRequested)
                    {
                        try
                        {
                            if (IsSuspended)
                            {
                                _bestStateRefreshIntervalFrameCount = 0;
                                calc.Stage = ProcessUnitStage.NotActive;
                                BestAverageStage = ProcessUnitStage.NotActive;
                            }
                            else if (_bestStateRefreshIntervalFrameCount >= BestStateRefreshInterval)
                            {
                                _bestStateRefreshIntervalFrameCount = 0;
                                BestAverageStage = calc.Stage;
                                calc.Stage = ProcessUnitStage.Unknown;
                            }

                            var dequeueResult = threadState.FrameQueue.Dequeue(frameReference, true);

                            // Aborted ends the loop. Any other unsuccessful result is thrown and
                            // then logged by the per-iteration catch.
                            if (dequeueResult == FrameQueueDequeueResult.Aborted)
                                break;
                            if (dequeueResult != FrameQueueDequeueResult.Success)
                                throw new InvalidOperationException();

                            try
                            {
                                // Continue still runs the finally block that releases the frame,
                                // but it skips the refresh counter increment, so skipped frames do
                                // not count toward the 10.
                                if (!TryUpdateMatrix(frameReference, matrix, ref matrixData, ref converter))
                                    continue;

                                var frameTimestamp = frameReference.Value.Timestamp;

                                // Ownership of the frame moves to calcStateOwnerReference, which
                                // is passed to Process. Both references are released in the
                                // finally block once the decisions have been consumed.
                                calcStateOwnerReference.MoveFrom(frameReference);

                                // The motion flag and the forced motion method are reapplied
                                // before every frame, so changes made between frames take effect
                                // on the next one.
                                UpdateCalcState(calc);
                                UpdateParameters();
                                
                                var decisions = calc.Process(matrix, frameTimestamp.UtcDateTime, calcStateOwnerReference, out _, ct);

                                using (decisions)
                                {
                                    // The loop stops on cancellation even if decisions are still
                                    // pending.
                                    while (!ct.IsCancellationRequested && decisions.TryGetNext(decisionRef))
                                    {
                                        try
                                        {
                                            var vehicleType = ClassifyVehicleType(matrix, ct);
                                            var specialType = ClassifySpecialTransport(matrix, ct);
                                            RaiseNumberRecognized(decisionRef, vehicleType, specialType);
                                        }
                                        finally
                                        {
                                            // decisionRef is reused for every decision, so it is
                                            // released after each one. RaiseNumberRecognized has
                                            // already taken its own copy.
                                            decisionRef.UnreferenceValue();
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                frameReference.UnreferenceValue();
                                calcStateOwnerReference.UnreferenceValue();
                            }

                            _bestStateRefreshIntervalFrameCount++;
                        }
                        catch (Exception exception)
                        when (!Dalledor.ExceptionExtensions.IsCritical(exception) && !(exception is ThreadAbortException) && !(exception is OperationCanceledException))
                        {
                            // Only non-critical errors reach this catch. They are logged and the
                            // loop moves to the next frame, while the excluded exceptions
                            // propagate to the outer handlers and end the thread.
                            Log.Error("ProcThread fail.", exception);
                        }
                    }
                }
            }
            catch (ThreadAbortException exception)
            {
                Log.Warn("ProcessUnit Thread: abnormal termination (aborted).", exception);
            }
            catch (OperationCanceledException exception)
            {
                Log.Warn("ProcessUnit Thread: cancellation.", exception);
            }
            finally
            {
                matrixData?.Dispose();
                // The worker owns its state and disposes it here. CancelAndJoinThread relies on
                // this, because it only cancels the state and joins the thread.
                threadState.Dispose();
            }
        }
    }
}
