/*
 * Wraps another image source and republishes each of its frames with the current camera preset
 * attached as metadata. It cycles through the presets frame by frame and calls ApplyPreset
 * whenever the cycle moves to a new one. Frames arrive from the wrapped source's Images
 * subscription into OnFrameReceived, which reads the preset list that VideoSourceMode selects from
 * a PresetsController. With auto adjustment on, starting first measures average brightness once
 * per preset group in Init mode and activates the group closest to the middle of the brightness
 * limits. After that, a timer shifts the active group up or down whenever brightness leaves the
 * limits, and parameter changes rebuild the groups and restart the cycle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Storage;
using Dalledor.Video;

namespace Recar2.Core.FramePresets
{
    public abstract class PresetImageSource<T> :
        IImageSource, IParametersSource<PresetImageSourceParameters>, IDisposable
        where T : class, IImageSource
    {
        #region Fields
        /// <summary>
        /// Position, in the list returned by GetPresets, of the preset applied to incoming frames.
        /// It is reset to 0 on start and on parameter changes, and OnFrameReceived updates it only
        /// when it switches to another preset.
        /// </summary>
        protected int _presetsIndex;

        /// <summary>
        /// Group under measurement in Init mode. InitializePresets increments it past the last
        /// group, and GetPresets uses it to pick which group's presets the frames cycle through.
        /// </summary>
        protected int _presetGroupIndex;

        #region for _bestPresetGroupIndex
        /// <summary>
        /// Group whose measured brightness so far lies closest to the midpoint of the limits; it
        /// becomes the active group when initialization ends.
        /// </summary>
        private int _bestPresetGroupIndex;

        /// <summary>
        /// Brightness recorded for the best group. It starts at 0 on each start, so the first group
        /// is compared against a distance equal to the midpoint itself.
        /// </summary>
        private byte _bestPresetGroupBrightness;
        #endregion

        private PresetImageSourceParameters _parameters;

        /// <summary>
        /// Allocator shared with _subscriptions for published frame data; Dispose releases it.
        /// </summary>
        private readonly Reference<IImageDataAllocator> _imageDataAllocator;

        private readonly ImageSourceSubscriptions _subscriptions;

        /// <summary>
        /// Reused for every frame: the incoming metadata is copied in, tagged with the preset,
        /// published, then cleared.
        /// </summary>
        private readonly MetadataContainer _frameMetadata;

        protected readonly ImageSourceServices _services;

        /// <summary>
        /// Subscription to the wrapped source's frames, kept so Dispose can end it.
        /// </summary>
        private IDisposable _imagesSubscription;
        #endregion

        #region Properties
        [NotNull]
        public abstract ImageSourceDescription Description { get; }

        #region Static
        /// <summary>
        /// Called when the cycle moves to a new preset or restarts at the first one, so the
        /// settings take effect for the frames that follow.
        /// </summary>
        protected abstract void ApplyPreset(Preset preset);

        #region Protected
        /// <summary>
        /// Returns a builder for imageSourceType whose SupportedServices lists four service
        /// interfaces.
        /// </summary>
        protected static ImageSourceDescriptionBuilder GetImageSourceDescriptionBuilder(Type imageSourceType)
        {
            ImageSourceDescriptionBuilder builder = new ImageSourceDescriptionBuilder(imageSourceType)
            {
                SupportedServices = new[]
                {
                    typeof(IImageSourceServices),
                    typeof(IImageSourceImages),
                    typeof(ISerializableConfiguration),
                    typeof(Dalledor.Video.Services.IConfigurationUI)
                }
            };

            return builder;
        }
        #endregion
        #endregion


        #region Public

        #region IImageSource Members

        [NotNull]
        public IImageSourceImages Images => _subscriptions;

        public IImageSourceServices Services => _services;

        public T OriginalImageSource { get; }

        public event EventHandler StateChanged;

        /// <summary>
        /// State is read straight from the wrapped source rather than tracked here.
        /// </summary>
        public ImageSourceState State => OriginalImageSource.State;
        #endregion


        #region IParametersSource Members
        public event EventHandler ParametersChanged;

        /// <summary>
        /// Order matters: the controller is rebuilt and _presetsIndex reset before the timer and
        /// mode are updated. Only then, and only while running, is the first preset of the new list
        /// applied, so the camera matches the restarted cycle before subscribers hear of the
        /// change.
        /// </summary>
        protected virtual void OnParametersChanged(EventArgs e)
        {
            UpdatePresetControllerParameters();
            UpdateAutoAdjustmentStatus();

            if (IsVideoSourceStarted)
            {
                ApplyFirstPreset();
            }

            ParametersChanged?.Invoke(this, e);
        }


        [NotNull]
        public PresetImageSourceParameters Parameters
        {
            get => _parameters;

            set
            {
                // Null is rejected, and only a value that differs under != triggers the rebuild
                // and the ParametersChanged event.
                Verify.Argument.IsNotNull(value, nameof(value));

                if (_parameters != value)
                {
                    _parameters = value;
                    OnParametersChanged(EventArgs.Empty);
                }
            }
        }

        [NotNull]
        PresetImageSourceParameters IParametersProvider<PresetImageSourceParameters>.Defaults
            => PresetImageSourceParameters.Defaults;

        #endregion

        #endregion

        #endregion

        #region Private And Protected

        #region Fields

        /// <summary>
        /// nameof on a generic type yields the name without type arguments, so every closed type
        /// logs under the same name.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLog(nameof(PresetImageSource<T>));

        #region Timer
        /// <summary>
        /// Created in the constructor with only a callback, so it stays idle until
        /// SetBrightnessCheckTimerState switches it on.
        /// </summary>
        private Timer BrightnessCheckTimer { get; set; }
        #endregion

        #region Preset
        private PresetsController PresetController { get; set; }
        #endregion

        #region BrightnessCheck
        private BrightnessCheckService BrightnessCheckService { get; }

        private bool IsBrightnessCheckTimerRunning { get; set; }
        #endregion

        /// <summary>
        /// Set by OnStarted and cleared by OnStopped; it decides whether parameter changes start
        /// the brightness timer and reapply the first preset.
        /// </summary>
        private bool IsVideoSourceStarted { get; set; }

        /// <summary>
        /// Selects the list GetPresets returns: Init for the group under start-up measurement, Auto
        /// for the active group, All for every preset.
        /// </summary>
        private PresetVideoSourceMode VideoSourceMode { get; set; }

        #endregion

        #region Constructor Destructor
        protected PresetImageSource(T imageSource, IReadOnlyReference<IImageDataAllocator> imageDataAllocator = null)
        {
            Verify.Argument.IsNotNull(imageSource, nameof(imageSource));

            // Uses the caller's allocator when one is given and holds a value, otherwise creates
            // one; Dispose releases the held reference in both cases.
            _imageDataAllocator = imageDataAllocator != null && imageDataAllocator.HasValue
                ? Reference.Copy(imageDataAllocator)
                : Reference.Create(ImageDataAllocator.CreateValueSource());

            _subscriptions = new ImageSourceSubscriptions(_imageDataAllocator.Value);
            _services = new ImageSourceServices();
            _frameMetadata = new MetadataContainer();

            OriginalImageSource = imageSource;

            // Registers three services so callers can look them up through Services.
            _services.PublishService<IImageSourceServices>(_services);
            _services.PublishService<IImageSourceImages>(_subscriptions);
            _services.PublishService<ISerializableConfiguration>(new SerializableConfigurationImpl(imageSource, this));

            // Parameters must be set before the controller is built from them below.
            _parameters = PresetImageSourceParameters.Defaults;

            PresetController = new PresetsController(Parameters.PresetParametersList, Parameters.NumberOfActivePresets);
            BrightnessCheckService = new BrightnessCheckService(imageSource.Images);
            BrightnessCheckTimer = new Timer(OnBrightnessCheckTimerTick);

            VideoSourceMode = PresetVideoSourceMode.All;

            imageSource.StateChanged += OnImageSourceStateChanged;
            // Subscribing last means OnFrameReceived never runs before the controller and the
            // metadata container exist.
            _imagesSubscription = imageSource.Images.Subscribe(OnFrameReceived);
        }

        private void OnImageSourceStateChanged(object sender, EventArgs e)
            => StateChanged?.Invoke(this, e);

        public override string ToString()
        {
            return OriginalImageSource.ToString();
        }
        #endregion


        #region Functions

        #region Public
        /// <summary>
        /// The wrapped source's task is returned as is. OnStarted or OnStopped runs as soon as the
        /// call is issued, without waiting for that task, and any other target state throws.
        /// </summary>
        public Task ChangeStateAsync(ImageSourceTargetState targetState)
        {
            switch (targetState)
            {
                case ImageSourceTargetState.Start:
                    var voidResultStart = OriginalImageSource.ChangeStateAsync(ImageSourceTargetState.Start);
                    OnStarted();
                    return voidResultStart;

                case ImageSourceTargetState.Stop:
                    var voidResultStop = OriginalImageSource.ChangeStateAsync(ImageSourceTargetState.Stop);
                    OnStopped();
                    return voidResultStop;

                default:
                    throw new ArgumentException("Unknown target state.", nameof(targetState));
            }
        }
        #endregion

        #region Private
        /// <summary>
        /// Rebuilds the groups from the current parameters and restarts the preset cycle at the
        /// first entry.
        /// </summary>
        private void UpdatePresetControllerParameters()
        {
            PresetController.UpdateParameters(Parameters.PresetParametersList, Parameters.NumberOfActivePresets);

            _presetsIndex = 0;
        }

        /// <summary>
        /// Acts only when the timer's running flag disagrees with IsAutoAdjustment. If auto
        /// adjustment is on and the source is started, the timer starts, the mode moves from All to
        /// Auto (Init is left alone so start-up measurement continues), and the settings are
        /// logged. Any other mismatch, including auto adjustment switched on before the source
        /// starts, stops the timer, sets mode All and activates the first group.
        /// </summary>
        private void UpdateAutoAdjustmentStatus()
        {
            if (IsBrightnessCheckTimerRunning != Parameters.IsAutoAdjustment)
            {
                if (Parameters.IsAutoAdjustment && IsVideoSourceStarted)
                {
                    SetBrightnessCheckTimerState(BrightnessCheckTimerState.On);
                    if (VideoSourceMode == PresetVideoSourceMode.All)
                    {
                        VideoSourceMode = PresetVideoSourceMode.Auto;
                    }
                    Log.Info("On PresetVideoSource brightness check is on");
                    Log.Info($"Check interval = {Parameters.AutoAdjustmentInterval}, Number of check frames = {Parameters.NumberOfCheckFrames}");
                    Log.Info($"Number of active presets = {Parameters.NumberOfActivePresets}, Lower limit brightness = {Parameters.LowerLimitBrightness}, Upper limit brightness = {Parameters.UpperLimitBrightness}");
                    Log.Info($"Presets group index = {PresetController.ActivePresetsGroup.Index}");
                    Log.Info("Presets :");

                    for (var i = 0; i < PresetController.ActivePresetsGroup.Presets.Count; i++)
                    {
                        Log.Info($"preset {i + 1} = {PresetController.ActivePresetsGroup.Presets[i].ToString()}");
                    }

                    return;
                }

                Log.Info("On PresetVideoSource brightness check is off");
                SetBrightnessCheckTimerState(BrightnessCheckTimerState.Off);
                VideoSourceMode = PresetVideoSourceMode.All;
                PresetController.SetDefaultActivePresetsGroup();
            }
        }

        /// <summary>
        /// On fires after one AutoAdjustmentInterval and then once per interval; Off disables it
        /// with infinite due time and period. The flag mirrors the state for
        /// UpdateAutoAdjustmentStatus.
        /// </summary>
        private void SetBrightnessCheckTimerState(BrightnessCheckTimerState state)
        {
            switch (state)
            {
                case BrightnessCheckTimerState.On:
                    BrightnessCheckTimer.Change(Parameters.AutoAdjustmentInterval, Parameters.AutoAdjustmentInterval);
                    IsBrightnessCheckTimerRunning = true;
                    break;
                case BrightnessCheckTimerState.Off:
                    BrightnessCheckTimer.Change(Timeout.InfiniteTimeSpan, Timeout.InfiniteTimeSpan);
                    IsBrightnessCheckTimerRunning = false;
                    break;
            }
        }

        /// <summary>
        /// Runs each interval: it averages brightness, then moves the active group by one step.
        /// Brightness below LowerLimitBrightness shifts to the next group (+1) and above
        /// UpperLimitBrightness to the previous one (-1); within the limits nothing changes, and
        /// the controller clamps at the ends.
        /// </summary>
        private async void OnBrightnessCheckTimerTick(object state)
        {
            // The sample size passed is the frame count of one full pass through the current
            // presets.
            var averageBrightness = await BrightnessCheckService.GetAverageValueOfBrightness(GetNumberOfActiveFrames()).ConfigureAwait(false);

            Log.Info("--------------------------------------------------------------------------------");
            Log.Info($"Brightness check time = {DateTime.Now}, Brightness = {averageBrightness}");
            Log.Info($"Lower limit brightness = {Parameters.LowerLimitBrightness}, Upper limit brightness = {Parameters.UpperLimitBrightness}");
            Log.Info("CurrentPresets:");

            foreach (var preset in GetPresets())
            {
                Log.Info(preset.ToString());
            }

            if (averageBrightness < Parameters.LowerLimitBrightness)
            {
                Log.Info("Active presets shift up");
                PresetController.ShiftActivePresetsGroup(1);
            }
            else if (averageBrightness > Parameters.UpperLimitBrightness)
            {
                Log.Info("Active presets shift down");
                PresetController.ShiftActivePresetsGroup(-1);
            }

            Log.Info("New Presets :");
            for (var i = 0; i < PresetController.ActivePresetsGroup.Presets.Count; i++)
            {
                Log.Info($"preset {i + 1} = {PresetController.ActivePresetsGroup.Presets[i].ToString()}");
            }
        }

        /// <summary>
        /// Republishes each frame from the wrapped source. When the preset list is null or the
        /// index is out of range, the frame passes through with its original metadata. Otherwise it
        /// is published with the current preset in its metadata, and the cycle advances.
        /// </summary>
        private void OnFrameReceived(IReadOnlyReference<ImageData> frameImageData, IMetadataProvider frameMetadataProvider)
        {
            var presets = GetPresets();
            var presetIndex = _presetsIndex;

            if (presets == null || presetIndex < 0 || presetIndex >= presets.Count)
            {
                _subscriptions.Publish(frameImageData, frameMetadataProvider);
                return;
            }

            var preset = presets[presetIndex];
            frameMetadataProvider.CopyTo(_frameMetadata, true);

            // Resetting in finally keeps a throwing subscriber from leaving this frame's preset
            // and metadata in the container for the next frame.
            try
            {
                _frameMetadata.SetValue(Preset.FrameMetadataKey, preset);

                _subscriptions.Publish(frameImageData, _frameMetadata);
            }
            finally
            {
                _frameMetadata.Reset(true);
            }

            // NextFrame is called once per frame on the current preset, and if it returns true
            // nothing changes. While it returns false, the loop walks to the next preset, wrapping
            // with modulo (3 presets: index 2 goes to 0). It stops at the first preset whose
            // NextFrame returns true, applies it and stores its index.
            while (!preset.NextFrame())
            {
                presetIndex = (presetIndex + 1) % presets.Count;
                preset = presets[presetIndex];

                if (preset.NextFrame())
                {
                    ApplyPreset(preset);
                    _presetsIndex = presetIndex;
                    break;
                }
            }
        }

        /// <summary>
        /// Init mode returns the group under measurement. Once _presetGroupIndex has passed the
        /// last group it falls back to the active group, as any other mode value does.
        /// </summary>
        private IReadOnlyList<Preset> GetPresets()
        {
            switch (VideoSourceMode)
            {
                case PresetVideoSourceMode.Auto:
                    return PresetController.ActivePresetsGroup.Presets;
                case PresetVideoSourceMode.All:
                    return PresetController.AllPresets;
                case PresetVideoSourceMode.Init:
                    if (_presetGroupIndex < PresetController.PresetsGroups.Count)
                    {
                        return PresetController.PresetsGroups[_presetGroupIndex].Presets;
                    }
                    break;
            }
            return PresetController.ActivePresetsGroup.Presets;
        }

        /// <summary>
        /// Applies the first preset of the current list; a null or empty list applies nothing.
        /// </summary>
        private void ApplyFirstPreset()
        {
            var presets = GetPresets();

            if (presets != null && presets.Count > 0)
            {
                ApplyPreset(presets[0]);
            }
        }

        /// <summary>
        /// Sums DuringFrames over the current presets; presets lasting 2, 3 and 5 frames give 10.
        /// </summary>
        private ushort GetNumberOfActiveFrames()
        {
            var presets = GetPresets();
            var numberOfActiveFrames = 0;

            for (int i = 0; i < presets.Count; i++)
            {
                numberOfActiveFrames += presets[i].Parameters.DuringFrames;
            }

            return (ushort)numberOfActiveFrames;
        }

        /// <summary>
        /// Resets all cycle and measurement state. It then either measures every group (auto
        /// adjustment) or cycles through all presets. ChangeStateAsync does not wait for the
        /// measurement below.
        /// </summary>
        protected virtual async void OnStarted()
        {
            _presetsIndex = 0;
            _presetGroupIndex = 0;
            _bestPresetGroupIndex = 0;
            _bestPresetGroupBrightness = 0;
            IsVideoSourceStarted = true;

            Log.Info($"PresetVideoSource started. Auto mode = {Parameters.IsAutoAdjustment}");
            Log.Info($"Preset index = {_presetsIndex}, Group index = {_presetGroupIndex}, Best Group index = {_bestPresetGroupIndex}, Best brightness = {_bestPresetGroupBrightness}");

            if (Parameters.IsAutoAdjustment)
            {
                // Init must be set before ApplyFirstPreset so that the first preset of group 0 is
                // applied.
                VideoSourceMode = PresetVideoSourceMode.Init;
                ApplyFirstPreset();
                Log.Info($"Initialization started. VideoSourceMode = {VideoSourceMode}");

                await InitializePresets().ConfigureAwait(false);
                Log.Info($"Initialization finished.");

                Log.Info($"Best brightness = {_bestPresetGroupBrightness} in presets group {_bestPresetGroupIndex}");
                // The best group becomes active before the switch to Auto, so timer-driven shifts
                // start from it.
                PresetController.SetActivePresetsGroup(_bestPresetGroupIndex);

                VideoSourceMode = PresetVideoSourceMode.Auto;
            }
            else
            {
                VideoSourceMode = PresetVideoSourceMode.All;
                ApplyFirstPreset();
            }

            // Starts the brightness timer when auto adjustment is on and the timer is not yet
            // running.
            UpdateAutoAdjustmentStatus();
        }

        /// <summary>
        /// Measures each group in turn. While _presetGroupIndex selects a group, GetPresets feeds
        /// that group's presets to the frames, and brightness over one cycle is averaged. The group
        /// becomes best when its distance from the midpoint is no larger than the best so far.
        /// Example: limits 80 and 160 give midpoint 120, and the starting best brightness 0 is 120
        /// away, so a group measuring 100 (20 away) becomes best. Because the test is &lt;=, a
        /// later group at equal distance wins.
        /// </summary>
        private async Task InitializePresets()
        {
            while (_presetGroupIndex < PresetController.PresetsGroups.Count)
            {
                var brightness = await BrightnessCheckService.GetAverageValueOfBrightness(GetNumberOfActiveFrames()).ConfigureAwait(false);

                // Integer division: limits 81 and 160 give 120.
                var averageLimitBrightness = (Parameters.UpperLimitBrightness + Parameters.LowerLimitBrightness) / 2;
                var bestRelativeBrightness = Math.Abs(averageLimitBrightness - _bestPresetGroupBrightness);
                var currentRelativeBrightness = Math.Abs(averageLimitBrightness - brightness);

                Log.Info($"Current presets group index = {_presetGroupIndex}");
                Log.Info($"Best brightness = {_bestPresetGroupBrightness}");
                Log.Info($"Current brightness = {brightness}");
                Log.Info($"Average of limits = {averageLimitBrightness}");

                if (currentRelativeBrightness <= bestRelativeBrightness)
                {
                    Log.Info("Current brightness value better than best");
                    _bestPresetGroupIndex = _presetGroupIndex;
                    _bestPresetGroupBrightness = brightness;
                }

                _presetGroupIndex++;
            }
        }


        /// <summary>
        /// Stops the timer but leaves VideoSourceMode and the active group unchanged.
        /// </summary>
        protected virtual void OnStopped()
        {
            IsVideoSourceStarted = false;
            SetBrightnessCheckTimerState(BrightnessCheckTimerState.Off);
        }
        #endregion

        #region Enam
        private enum BrightnessCheckTimerState { On, Off }

        private enum PresetVideoSourceMode { Auto, All, Init }
        #endregion

        #region IDisposable Members

        public bool IsDisposed { get; private set; }

        /// <summary>
        /// Guarded by IsDisposed, so repeated calls do nothing; the wrapped source is disposed too
        /// when it is disposable.
        /// </summary>
        public virtual void Dispose()
        {
            if (!IsDisposed)
            {
                BrightnessCheckTimer.Dispose();
                _imagesSubscription.Dispose();
                _imageDataAllocator.Dispose();
                (OriginalImageSource as IDisposable)?.Dispose();
                IsDisposed = true;
            }
        }
        #endregion

        #region ConfigurationSerialize
        /// <summary>
        /// Saves, loads and resets the wrapper's configuration by chaining the wrapped source's
        /// configuration with this source's parameters.
        /// </summary>
        private sealed class SerializableConfigurationImpl : ISerializableConfiguration
        {
            #region Properties
            [NotNull]
            public ConfigurationName Name { get; } = new ConfigurationName(nameof(PresetImageSource<T>));

            [NotNull]
            private IImageSource Original { get; }

            [NotNull]
            private IParametersSource<PresetImageSourceParameters> ParametersSource { get; }
            #endregion

            #region Constructor Destructor
            public SerializableConfigurationImpl([NotNull] IImageSource original, [NotNull] IParametersSource<PresetImageSourceParameters> parametersSource)
            {
                Verify.Argument.IsNotNull(original, nameof(original));
                Verify.Argument.IsNotNull(parametersSource, nameof(parametersSource));

                Original = original;
                ParametersSource = parametersSource;
            }
            #endregion


            #region Functions

            #region Public

            #region ISerializableConfiguration Members

            /// <summary>
            /// Loads the wrapped source's settings before the parameters, matching the order Save
            /// writes them; assigning Parameters runs the full parameter change handling.
            /// </summary>
            public void Load(IObjectStorageReader reader)
            {
                Verify.Argument.IsNotNull(reader, nameof(reader));

                Original.Services.Invoke<ISerializableConfiguration>(svc => svc.Load(reader));
                ParametersSource.Parameters = PresetImageSourceParameters.Serializer.Load(reader);
            }

            public void Save(IObjectStorageWriter writer)
            {
                Verify.Argument.IsNotNull(writer, nameof(writer));

                Original.Services.Invoke<ISerializableConfiguration>(svc => svc.Save(writer));
                PresetImageSourceParameters.Serializer.Save(ParametersSource.Parameters, writer);
            }

            public void SetDefaults()
            {
                Original.Services.Invoke<ISerializableConfiguration>(svc => svc.SetDefaults());

                // Assigning Defaults triggers the rebuild only if it differs from the current
                // parameters.
                ParametersSource.Parameters = ParametersSource.Defaults;
            }
            #endregion

            #endregion
            #endregion
        }
        #endregion

        #endregion

        #endregion
    }
}
