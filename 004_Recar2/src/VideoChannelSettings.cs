/*
 * Presents one video channel's processing configuration as separate editable settings and
 * publishes them in a shared SettingRepository. The constructor builds one settings group per
 * algorithm stage. It wraps some values in adapter settings that convert between public and
 * internal enums or split compound values. It registers everything under a per-channel namespace
 * and then calls Reload. Reload copies the channel's current parameters into the groups, Apply
 * writes snapshots of the groups back to the channel, and SetDefaults loads built-in defaults into
 * the groups. Edits made through any property land in the groups immediately but reach the channel
 * only on Apply.
 */
using System;
using Dalledor;
using Dalledor.Primitives;
using Dalledor.Setup.Settings;
using Recar2.Algorithms;
using Recar2.Algorithms.Settings;
using Recar2.Core;
using Recar2.Internal;
using static Internals.Converters;
using PlateCornersDetectorSettings = Recar2.Algorithms.Settings.PlateCornersDetectorSettings;
using MotionDetectionAlgSettings = Recar2.Algorithms.Settings.MotionDetectionAlgSettings;
using DecisionAlgSettings = Recar2.Algorithms.Settings.DecisionAlgSettings;
#pragma warning disable CS1591 // This is already a PublicAPI

namespace Recar2
{
    [PublicAPI]
    public sealed class VideoChannelSettings
    {
        /// <summary>
        /// Source and target for Reload and Apply. Its Intended value decides which groups exist,
        /// and its Mode picks mode-dependent defaults.
        /// </summary>
        private readonly VideoChannel                              _channel;
        /// <summary>
        /// Every group below except _videoSourceSettings is assigned only when the channel is not
        /// intended for Config. For Config channels, the properties that forward to these groups
        /// have nothing behind them.
        /// </summary>
        private readonly SettingRepository                         _repository                      = null!;
        private readonly ProcessUnitSettings                       _processUnitSettings             = null!;
        private readonly ConvenientAlgorithmSettings               _convenientAlgSettings           = null!;
        private readonly CompositeAlgorithmSettings                _compositeSettings               = null!;
        private readonly MotionDetectionAlgSettings                _motionSettings                  = null!;
        private readonly PlateLocalizationAlgSettings              _plateLocalizationSettings       = null!;
        private readonly RecogStencilAlgSettings                   _recogStencilSettings            = null!;
        private readonly DecisionAlgSettings                       _decisionAlgSettings             = null!;
        private readonly VideoSourceSettings                       _videoSourceSettings             = null!;
        private readonly SpeedMeasureSetting                       _speedMeasureSetting             = null!;
        private readonly VehicleDetectionAlgorithmSettings         _vehicleDetectionAlgorithmSettings = null!;
        private readonly YoloPlateDetectorSettings                 _yoloPlateDetectorSettings       = null!;
        private readonly PlateCornersDetectorSettings              _plateCornersDetectorSettings    = null!;
        
        /// <summary>
        /// Holds a list of polygons, but only the first element is read or stored; see the adapter
        /// built in the constructor.
        /// </summary>
        public ISetting<PointF[][]> Roi;
        
        /// <summary>
        /// Width and height views of the SizeD plate-size settings, each limited to 0..1 in 0.01
        /// steps. They are registered in the repository in place of the SizeD settings.
        /// </summary>
        private readonly IIntervalSetting<double> MinPlateWidth;
        private readonly IIntervalSetting<double> MaxPlateWidth;
        private readonly IIntervalSetting<double> MaxPlateHeight;
        private readonly IIntervalSetting<double> MinPlateHeight;

        // Start of BaseProcessUnitSettings
        public IRestrictedSetting<MotionDetectMethod> MotionDetectMethod => _processUnitSettings.MotionDetectMethod;
        public IIntervalSetting<double> CoefMinThreshold => _motionSettings.CoefMinThreshold;
        public IIntervalSetting<double> CoefMaxThreshold => _motionSettings.CoefMaxThreshold;
        
        /// <summary>
        /// Adapter over the convenient group's PlateSizeMode. It converts the internal enum to the
        /// public one on read and back on write.
        /// </summary>
        public IRestrictedSetting<ZoneSizeMode> RealZoneSizeMode { get; }
        
        /// <summary>
        /// MinPlateSize maps to RealZone1 and MaxPlateSize to RealZone2. The width/height views
        /// take their defaults from RealPlateSize1 and RealPlateSize2 respectively.
        /// </summary>
        public ISetting<SizeD> MinPlateSize => _convenientAlgSettings.RealZone1;
        public ISetting<SizeD> MaxPlateSize => _convenientAlgSettings.RealZone2;

        public IRestrictedSetting<bool> IsProcessAllMatrixes => _convenientAlgSettings.IsProcessAllMatrixes;
        
        public ISetting UseNativeResolution => _convenientAlgSettings.UseNativeResolution;
        /// <summary>
        /// Reads and writes the channel's own ColorMode, not any group. Reload, Apply and
        /// SetDefaults therefore leave it untouched, and a write takes effect on the channel at
        /// once.
        /// </summary>
        public IRestrictedSetting<VideoChannelColorMode> ColorMode { get; }

        /// <summary>
        /// Forwards to the process unit group; like the other forwarders, it is backed only for
        /// non-Config channels.
        /// </summary>
        public IIntervalSetting<int> FrameQueueSize => _processUnitSettings.FrameQueueSize;
        
        // Start of ProcessUnitSettings
        public IRestrictedSetting<BlockByPrevDecisionMode> BlockByPrevDecisionMode => _processUnitSettings.BlockByPrevDecisionMode;
        /// <summary>
        /// Expose the group's BlockUp, BlockDown and BlockUndefined under public names.
        /// </summary>
        public IRestrictedSetting<bool> BlockDirectionUp => _processUnitSettings.BlockUp;
        public IRestrictedSetting<bool> BlockDirectionDown => _processUnitSettings.BlockDown;
        public IRestrictedSetting<bool> BlockDirectionUndefined => _processUnitSettings.BlockUndefined;
        /// <summary>
        /// Get-only adapters created in the constructor over the composite and recognition groups.
        /// They stay unassigned for Config channels.
        /// </summary>
        public IRestrictedSetting<ProcessingStrategy> ProcessStrategy { get; }
        public IRestrictedSetting<RecognitionMethod> RecognitionMethod { get; }
        public IRestrictedSetting<VehicleDetectionType> VehicleDetectionStrategy { get; }
        public IRestrictedSetting<ZoneSearchMethod> ZoneSearchMethod { get; }
        
        /// <summary>
        /// Brightness step settings of the recognition group, forwarded without conversion.
        /// </summary>
        public IIntervalSetting<int> LocalizationBrightStep => _recogStencilSettings.LocalizationBrightStep;

        public IIntervalSetting<int> RecognitionBrightStep => _recogStencilSettings.RecognitionBrightStep;
        
        /// <summary>
        /// Boolean adapter over the composite group's flag; the value passes through unchanged.
        /// </summary>
        [NotNull]
        public IRestrictedSetting<bool> IsVehicleTypeClassificationEnabled { get; }
        
        [NotNull]
        public IRestrictedSetting<bool> IsSpecialTransportClassificationEnabled { get; }
        
        [NotNull] 
        public IRestrictedSetting<bool> IsInvertingColorsOnLprNet { get; }
        
        /// <summary>
        /// Enum adapter over the composite group's QuadWarpType, registered under the name
        /// "QuadWarpType".
        /// </summary>
        public IRestrictedSetting<QuadWarpType> QuadWarp { get; }

        /// <summary>
        /// Enum adapter over the composite group's ConfidenceCalcType, registered under the name
        /// "ConfidenceCalcType".
        /// </summary>
        public IRestrictedSetting<ConfidenceCalcType> ConfidenceCalc { get; }
        
        /// <summary>
        /// Frame counters and confidence threshold of the vehicle detection group, forwarded as is.
        /// </summary>
        public IIntervalSetting<int> VehicleDetectorDetectEveryFrame => _vehicleDetectionAlgorithmSettings.DetectEveryFrame;
        
        public IIntervalSetting<int> VehicleDetectorMinimumDetectedFrames => _vehicleDetectionAlgorithmSettings.MinimumDetectedFrames;
        public IIntervalSetting<int> VehicleDetectorMaximumDetectedFrames => _vehicleDetectionAlgorithmSettings.MaximumDetectedFrames;
        public IIntervalSetting<int> VehicleDetectorMinimumLostFrames => _vehicleDetectionAlgorithmSettings.MinimumLostFrames;
        public IIntervalSetting<int> VehicleDetectorMaxLostFrames => _vehicleDetectionAlgorithmSettings.MaxLostFrames;
        public IIntervalSetting<double> VehicleDetectorMinimumThresholdСonfidence => _vehicleDetectionAlgorithmSettings.MinimumThresholdСonfidence;
        /// <summary>
        /// Plate detector and plate corners detector values, read from the YOLO plate detector and
        /// corners detector groups.
        /// </summary>
        public IIntervalSetting<float> PlateDetectorConfidenceThreshold => _yoloPlateDetectorSettings.ConfidenceThreshold;
        public IIntervalSetting<float> PlateDetectorIouThreshold => _yoloPlateDetectorSettings.IouThreshold;
        public IIntervalSetting<int> PlateCornersDetectorLaunchesCount => _plateCornersDetectorSettings.LaunchesCount;
        public IIntervalSetting<double> PlateCornersDetectorExpandHorizontal => _plateCornersDetectorSettings.ExpandHorizontal;
        public IIntervalSetting<double> PlateCornersDetectorExpandVertical => _plateCornersDetectorSettings.ExpandVertical;
        
        // Start of DecisionAlgSettings
        public IRestrictedSetting<bool> MakeUnrecogDecisionByMotion => _decisionAlgSettings.MakeUnrecogDecisionByMotion;
        /// <summary>
        /// Decision stage settings, all from the decision group except DecisionKeepTimeout below.
        /// </summary>
        public IIntervalSetting<int> MaxAllowedUnrecognizedChars => _decisionAlgSettings.MaxAllowedUnrecognizedChars;
        /// <summary>
        /// Comes from the process unit group, not the decision group. Its millisecond view is
        /// therefore registered in the root namespace rather than under ".Decision".
        /// </summary>
        public IIntervalSetting<TimeSpan> DecisionKeepTimeout => _processUnitSettings.DecisionKeepTimeout;
        public IIntervalSetting<TimeSpan> DecisionTimeout => _decisionAlgSettings.DecisionTimeout;
        public IIntervalSetting<int> MinDecisionFrames => _decisionAlgSettings.MinDecisionFrames;
        public IIntervalSetting<int> MaxDecisionFrames => _decisionAlgSettings.MaxDecisionFrames;
        public IIntervalSetting<int> MinUnrecogDecisionFrames => _decisionAlgSettings.MinUnrecogDecisionFrames;
        public IIntervalSetting<int> FrameNumberFromDetectMotion => _decisionAlgSettings.FrameNumberFromDetectMotion;
        public IIntervalSetting<double> MaxProbDifference => _decisionAlgSettings.MaxProbDifference;
        public IIntervalSetting<double> MinDecisionThreshold => _decisionAlgSettings.MinDecisionThreshold;
        /// <summary>
        /// Its TimeSpan form is replaced in the repository by a millisecond integer view built in
        /// the constructor.
        /// </summary>
        public IIntervalSetting<TimeSpan> MotionTimeout => _decisionAlgSettings.MotionTimeout;

        // Start of SpeedMeasureSettings
        public ISetting SpeedMeasureIsEnabled => _speedMeasureSetting.IsEnabled;
        /// <summary>
        /// Non-generic restricted setting, unlike the other mode settings here.
        /// </summary>
        public IRestrictedSetting SpeedMeasureMode => _speedMeasureSetting.SpeedMeasureMode;
        /// <summary>
        /// Corner coordinates of the speed measurement area. LengthRealArea and WidthRealArea below
        /// give its real-world size.
        /// </summary>
        public IIntervalSetting<float> LeftDownPointX => _speedMeasureSetting.LeftDownPointX;
        public IIntervalSetting<float> LeftDownPointY => _speedMeasureSetting.LeftDownPointY;
        public IIntervalSetting<float> LeftUpperPointX => _speedMeasureSetting.LeftUpperPointX;
        public IIntervalSetting<float> LeftUpperPointY => _speedMeasureSetting.LeftUpperPointY;
        public IIntervalSetting<float> RightDownPointX => _speedMeasureSetting.RightDownPointX;
        public IIntervalSetting<float> RightDownPointY => _speedMeasureSetting.RightDownPointY;
        public IIntervalSetting<float> RightUpperPointX => _speedMeasureSetting.RightUpperPointX;
        public IIntervalSetting<float> RightUpperPointY => _speedMeasureSetting.RightUpperPointY;
        public IIntervalSetting<float> LengthRealArea => _speedMeasureSetting.LengthRealArea;
        public IIntervalSetting<float> WidthRealArea => _speedMeasureSetting.WidthRealArea;
        
        // Start of VideoSourceSettings

        public IRestrictedSetting<bool> VideoSourceCyclicReconnection => _videoSourceSettings.CyclicReconnection;
        public IIntervalSetting<TimeSpan> VideoSourceCyclicReconnectionTimeout => _videoSourceSettings.CyclicReconnectionTimeout;
        public IRestrictedSetting<bool> VideoSourceReconnection => _videoSourceSettings.Reconnection;
        public IIntervalSetting<TimeSpan> VideoSourceUpdateMatrixTimeout => _videoSourceSettings.UpdateMatrixTimeout;
        public IIntervalSetting<TimeSpan> VideoSourceReconnectionTimeout => _videoSourceSettings.ReconnectionTimeout;
        
        // Methods

        internal VideoChannelSettings(VideoChannel channel, SettingRepository repository)
        {
            // Both references are kept for the object's lifetime. Reload and Apply use _channel,
            // while _repository is used only during construction here.
            _channel = channel;
            _repository = repository;
            
            // Created unconditionally, because Reload, Apply and SetDefaults always touch the
            // reconnection parameters.
            _videoSourceSettings = new VideoSourceSettings();
            // Config channels skip every other group, every adapter and all repository
            // registration. Only the video source settings exist for them.
            if (_channel.Intended != ChannelIntend.Config)
            {
                // Process unit and decision groups depend on the channel mode. The speed group
                // starts from fixed defaults.
                _processUnitSettings = new ProcessUnitSettings(_channel.Mode);
                
                _compositeSettings = new CompositeAlgorithmSettings();
                _convenientAlgSettings = new ConvenientAlgorithmSettings();
                _motionSettings = new MotionDetectionAlgSettings();
                _plateLocalizationSettings = new PlateLocalizationAlgSettings();
                _recogStencilSettings = new RecogStencilAlgSettings();
                _decisionAlgSettings = new DecisionAlgSettings(DecisionAlgParameters.GetDefaults(_channel.Mode));
                _speedMeasureSetting = new SpeedMeasureSetting(SpeedMeasureParameters.Defaults);
                _vehicleDetectionAlgorithmSettings = new VehicleDetectionAlgorithmSettings();
                _yoloPlateDetectorSettings = new YoloPlateDetectorSettings();
                _plateCornersDetectorSettings = new PlateCornersDetectorSettings();
                
                // Roi adapter. A read wraps the current points in a one-element array. A write
                // stores only the first polygon, and an empty outer array stores the default
                // points. For example, writing [[a,b,c],[d,e]] keeps [a,b,c], and writing []
                // restores ConvenientAlgorithmParameters.Defaults.Roi.Points.
                Roi = new Setting<PointF[][]>(
                    new GetAndSetSettingValueStorage<PointF[][]>(
                        () => new []{_convenientAlgSettings.Roi.Value.Points}, 
                        point => _convenientAlgSettings.Roi.Value = new Dalledor.IPL.Primitives.AreaF(point.Length != 0
                                                                                  ? point[0] 
                                                                                  : ConvenientAlgorithmParameters.Defaults.Roi.Points)),
                    "Roi", "Roi", null, true, new []{_convenientAlgSettings.Roi.Default.Points});
                
                // Its default is fixed at Relative rather than taken from the parameter defaults.
                RealZoneSizeMode = new EnumSetting<ZoneSizeMode>(
                    new GetAndSetSettingValueStorage<ZoneSizeMode>(
                        () => FromInternal(_convenientAlgSettings.PlateSizeMode.Value),
                        (ZoneSizeMode mode) => _convenientAlgSettings.PlateSizeMode.Value = ToInternal(mode)),
                    "RealZoneSizeMode", "RealZoneSizeMode", null, true, ZoneSizeMode.Relative);

                // The ColorMode default is Auto; storage is the channel property itself.
                ColorMode = new EnumSetting<VideoChannelColorMode>(
                    new GetAndSetSettingValueStorage<VideoChannelColorMode>(
                                                                            () => _channel.ColorMode,
                                                                            value => _channel.ColorMode = value),
                    "ColorMode", "ColorMode", null, true, VideoChannelColorMode.Auto);
            
                // Each enum adapter converts with FromInternal on read and ToInternal on write.
                // The default is the converted internal default, so it matches what SetDefaults
                // loads into the group.
                ZoneSearchMethod = new EnumSetting<ZoneSearchMethod>(
                new GetAndSetSettingValueStorage<ZoneSearchMethod>(
                                                                   () => FromInternal(_recogStencilSettings.ZoneSearchMethod.Value),
                                                                   val => _recogStencilSettings.ZoneSearchMethod.Value = ToInternal(val)),
                "ZoneSearchMethod", "ZoneSearchMethod", null, true, FromInternal(RecogStencilAlgParameters.Defaults.ZoneSearchMethod));
                
                // Backed by the composite group's LocalizationStrategy. Its default comes from
                // ProcessingStrategy.Localization in the composite defaults.
                ProcessStrategy = new EnumSetting<ProcessingStrategy>(
                    new GetAndSetSettingValueStorage<ProcessingStrategy>(
                        () => FromInternal(_compositeSettings.LocalizationStrategy.Value),
                        val => _compositeSettings.LocalizationStrategy.Value = ToInternal(val)),
                    "ProcessStrategy", "ProcessStrategy", null, true, FromInternal(CompositeAlgorithmParameters.Defaults.ProcessingStrategy.Localization));
                
                RecognitionMethod = new EnumSetting<RecognitionMethod>(
                    new GetAndSetSettingValueStorage<RecognitionMethod>(
                        () => FromInternal(_compositeSettings.RecognitionMethod.Value),
                        val => _compositeSettings.RecognitionMethod.Value = ToInternal(val)),
                    "RecognitionMethod", "RecognitionMethod", null, true, FromInternal(CompositeAlgorithmParameters.Defaults.RecognitionMethod));
                
                // Default taken from the VehicleDetectionType of the composite defaults' vehicle
                // detection strategy.
                VehicleDetectionStrategy = new EnumSetting<VehicleDetectionType>(
                    new GetAndSetSettingValueStorage<VehicleDetectionType>(
                        () => FromInternal(_compositeSettings.VehicleDetectionStrategy.Value),
                        val => _compositeSettings.VehicleDetectionStrategy.Value = ToInternal(val)),
                    "VehicleDetectionStrategy", "VehicleDetectionStrategy", null, true,
                    FromInternal(CompositeAlgorithmParameters.Defaults.VehicleDetectionStrategy.VehicleDetectionType));
                
                // The three boolean adapters pass values through unchanged and take their defaults
                // from CompositeAlgorithmParameters.Defaults.
                IsVehicleTypeClassificationEnabled = new BooleanSetting(
                    new GetAndSetSettingValueStorage<bool>(
                        () => _compositeSettings.IsVehicleTypeClassificationEnabled.Value,
                        val => _compositeSettings.IsVehicleTypeClassificationEnabled.Value = val),
                    "IsVehicleTypeClassificationEnabled", "IsVehicleTypeClassificationEnabled", null, true, string.Empty,
                    def: CompositeAlgorithmParameters.Defaults.IsVehicleTypeClassificationEnabled);

                IsSpecialTransportClassificationEnabled = new BooleanSetting(
                    new GetAndSetSettingValueStorage<bool>(
                        () => _compositeSettings.IsSpecialTransportClassificationEnabled.Value,
                        val => _compositeSettings.IsSpecialTransportClassificationEnabled.Value = val),
                    "IsSpecialTransportClassificationEnabled", "IsSpecialTransportClassificationEnabled",
                    null, true, string.Empty, def: CompositeAlgorithmParameters.Defaults.IsSpecialTransportClassificationEnabled);
                
                IsInvertingColorsOnLprNet = new BooleanSetting(
                    new GetAndSetSettingValueStorage<bool>(
                        () => _compositeSettings.IsInvertingColorsOnLPRNet.Value,
                        val => _compositeSettings.IsInvertingColorsOnLPRNet.Value = val),
                    "IsInvertingColorsOnLprNet", "IsInvertingColorsOnLprNet", null, true, string.Empty, 
                    def: CompositeAlgorithmParameters.Defaults.IsInvertingColorsOnLPRNet);

                QuadWarp = new EnumSetting<QuadWarpType>(
                    new GetAndSetSettingValueStorage<QuadWarpType>(
                        () => FromInternal(_compositeSettings.QuadWarpType.Value),
                        val => _compositeSettings.QuadWarpType.Value = ToInternal(val)),
                    "QuadWarpType", "QuadWarpType", null, true, FromInternal(CompositeAlgorithmParameters.Defaults.QuadWarpType));
                
                ConfidenceCalc = new EnumSetting<ConfidenceCalcType>(
                    new GetAndSetSettingValueStorage<ConfidenceCalcType>(
                        () => FromInternal(_compositeSettings.ConfidenceCalcType.Value),
                        val => _compositeSettings.ConfidenceCalcType.Value = ToInternal(val)),
                    "ConfidenceCalcType", "ConfidenceCalcType", null, true, FromInternal(CompositeAlgorithmParameters.Defaults.ConfidenceCalcType));

                // Root namespace for this channel; for example, Id 3 gives "Kernel.VideoChannel3".
                // Stage groups go under sub-namespaces of it.
                var nameSpace = $"Kernel.VideoChannel{_channel.Id}";
                // Registers one X and one Y float setting per vertex, named ZoneX{i} and ZoneY{i},
                // each ranging 0..1 in 0.01 steps. The vertex count comes from the default
                // polygon, not the current one.
                for (var i = 0; i < Roi.Default[0].Length; i++)
                {
                    // The loop variable of a for loop is shared across iterations. Without this
                    // copy, every closure would see the final value of i.
                    var id = i;
                    var nameX = $"ZoneX{id}";
                    // A write builds a new PointF that keeps the other coordinate. It assigns into
                    // the array returned by Roi.Value[0] rather than calling the Roi setter.
                    var settingX = new FloatSetting(
                        new GetAndSetSettingValueStorage<float>(
                            () => Roi.Value[0][id].X,
                            val => Roi.Value[0][id] = new PointF(val, Roi.Value[0][id].Y)),
                        nameX, nameX,
                        null, true,"",0f, 1f, 0.01f, Roi.Default[0][id].X, true);
                    // The vertex settings live in the root namespace next to the process unit
                    // settings.
                    _repository.RegisterParameter(nameSpace, settingX);
            
                    var nameY = $"ZoneY{id}";
                    var settingY = new FloatSetting(
                        new GetAndSetSettingValueStorage<float>(
                            () => Roi.Value[0][id].Y,
                            val => Roi.Value[0][id] = new PointF(Roi.Value[0][id].X, val)),
                        nameY, nameY,
                        null, true,"", 0f, 1f, 0.01f, Roi.Default[0][id].Y, true);
                    _repository.RegisterParameter(nameSpace, settingY);
                }
                
                // Each view does read-modify-write on the SizeD and keeps the other dimension. For
                // example, with MinPlateSize at (0.10, 0.05), setting the width to 0.20 stores
                // (0.20, 0.05).
                MinPlateWidth = new DoubleSetting(new GetAndSetSettingValueStorage<double>(() => MinPlateSize.Value.Width,  val => MinPlateSize.Value = new SizeD(val,  MinPlateSize.Value.Height)),
                                                        "MinPlateWidth", "MinPlateWidth", null, true, "", 0, 1, 0.01, ConvenientAlgorithmParameters.Defaults.RealPlateSize1.Position.Width, true);
                MinPlateHeight = new DoubleSetting(new GetAndSetSettingValueStorage<double>(() => MinPlateSize.Value.Height,  val => MinPlateSize.Value = new SizeD(MinPlateSize.Value.Width, val)),
                                                        "MinPlateHeight", "MinPlateHeight", null, true, "", 0, 1, 0.01, ConvenientAlgorithmParameters.Defaults.RealPlateSize1.Position.Height, true);
                MaxPlateWidth  = new DoubleSetting(new GetAndSetSettingValueStorage<double>(() => MaxPlateSize.Value.Width,  val => MaxPlateSize.Value = new SizeD(val,  MaxPlateSize.Value.Height)),
                                                        "MaxPlateWidth", "MaxPlateWidth", null, true, "", 0, 1, 0.01, ConvenientAlgorithmParameters.Defaults.RealPlateSize2.Position.Width, true);
                MaxPlateHeight = new DoubleSetting(new GetAndSetSettingValueStorage<double>(() => MaxPlateSize.Value.Height,  val => MaxPlateSize.Value = new SizeD(MaxPlateSize.Value.Width, val)),
                                                        "MaxPlateHeight", "MaxPlateHeight", null, true, "", 0, 1, 0.01, ConvenientAlgorithmParameters.Defaults.RealPlateSize2.Position.Height, true);
                // The four size views are registered in the root namespace. The SizeD settings
                // they replace are removed further down.
                _repository.RegisterParameter(nameSpace, MinPlateWidth);
                _repository.RegisterParameter(nameSpace, MinPlateHeight);
                _repository.RegisterParameter(nameSpace, MaxPlateWidth);
                _repository.RegisterParameter(nameSpace, MaxPlateHeight);

                // Millisecond integer view of the TimeSpan setting. Min, max, step and default go
                // through (int)TotalMilliseconds, which truncates: 1.5 s becomes 1500, and 2.7 ms
                // becomes 2. A write converts back with TimeSpan.FromMilliseconds.
                var decisionKeepTimeout
                    = new IntegerSetting(
                        new GetAndSetSettingValueStorage<int>(
                            () => (int)DecisionKeepTimeout.Value.TotalMilliseconds,
                            val => DecisionKeepTimeout.Value = TimeSpan.FromMilliseconds(val)),
                        "DecisionKeepTimeout", "DecisionKeepTimeout", null, true, "", (int)DecisionKeepTimeout.Minimum.TotalMilliseconds,
                        (int)DecisionKeepTimeout.Maximum.TotalMilliseconds, (int)DecisionKeepTimeout.Step.TotalMilliseconds, (int)DecisionKeepTimeout.Default.TotalMilliseconds, true);

                // Same millisecond conversion for the decision group's DecisionTimeout; registered
                // under ".Decision".
                var decisionTimeout
                    = new IntegerSetting(
                        new GetAndSetSettingValueStorage<int>(
                            () => (int)DecisionTimeout.Value.TotalMilliseconds,
                            val => DecisionTimeout.Value = TimeSpan.FromMilliseconds(val)),
                        "DecisionTimeout", "DecisionTimeout", null, true, "", (int)DecisionTimeout.Minimum.TotalMilliseconds,
                        (int)DecisionTimeout.Maximum.TotalMilliseconds, (int)DecisionTimeout.Step.TotalMilliseconds, (int)DecisionTimeout.Default.TotalMilliseconds, true);

                // Same millisecond conversion for MotionTimeout, also registered under
                // ".Decision".
                var motionTimeout
                    = new IntegerSetting(
                        new GetAndSetSettingValueStorage<int>(
                            () => (int)MotionTimeout.Value.TotalMilliseconds,
                            val => MotionTimeout.Value = TimeSpan.FromMilliseconds(val)),
                        "MotionTimeout", "MotionTimeout", null, true, "", (int)MotionTimeout.Minimum.TotalMilliseconds,
                        (int)MotionTimeout.Maximum.TotalMilliseconds, (int)MotionTimeout.Step.TotalMilliseconds, (int)MotionTimeout.Default.TotalMilliseconds, true);
    
                // The process unit, composite and convenient groups share the root namespace. Each
                // setting in a group is registered one by one through RegisterSettings.
                RegisterSettings(nameSpace ?? string.Empty, _processUnitSettings);
                RegisterSettings(nameSpace ?? string.Empty, _compositeSettings);
                RegisterSettings(nameSpace ?? string.Empty, _convenientAlgSettings);
                // ColorMode belongs to no group, so it is registered on its own.
                _repository.RegisterParameter(nameSpace, ColorMode);

                // Each stage group gets a sub-namespace, for example
                // "Kernel.VideoChannel3.Motion".
                RegisterSettings(nameSpace + ".Motion", _motionSettings);
                RegisterSettings(nameSpace + ".Localization", _plateLocalizationSettings);
                RegisterSettings(nameSpace + ".Recognition", _recogStencilSettings);
                RegisterSettings(nameSpace + ".Decision", _decisionAlgSettings);
                RegisterSettings(nameSpace + ".Speed", _speedMeasureSetting);
                RegisterSettings(nameSpace + ".VehicleDetectionAlgorithm", _vehicleDetectionAlgorithmSettings);
                RegisterSettings(nameSpace + ".PlateDetector", _yoloPlateDetectorSettings);
                RegisterSettings(nameSpace + ".PlateCornersDetector", _plateCornersDetectorSettings);
                
                // Runs after the group registrations, so these compound and TimeSpan entries are
                // removed from the namespaces they would occupy. The repository keeps the vertex,
                // width/height and millisecond views instead.
                _repository.UnregisterParameter(nameSpace, Roi);
                _repository.UnregisterParameter(nameSpace, MinPlateSize);
                _repository.UnregisterParameter(nameSpace, MaxPlateSize);
                _repository.UnregisterParameter(nameSpace, DecisionKeepTimeout);
                _repository.UnregisterParameter(nameSpace + ".Decision", DecisionTimeout);
                _repository.UnregisterParameter(nameSpace + ".Decision", MotionTimeout);
                
                // The millisecond views go into the same namespaces their TimeSpan counterparts
                // were removed from.
                _repository.RegisterParameter(nameSpace, decisionKeepTimeout);
                _repository.RegisterParameter(nameSpace + ".Decision", decisionTimeout);
                _repository.RegisterParameter(nameSpace + ".Decision", motionTimeout);
            }
            // Loads the channel's current configuration so the settings do not start from
            // constructor defaults. For Config channels, this touches only the video source group.
            Reload();
        }
        
        /// <summary>
        /// Copies the channel's current parameters into every group and overwrites any edits not
        /// yet applied. Adapters and repository entries read through the groups, so they show the
        /// reloaded values at once.
        /// </summary>
        public void Reload()
        {
            // Done for every channel intent, since the reconnection feature is read regardless of
            // Config.
            _videoSourceSettings.Fetch(_channel.Features.Get<ReconnectionFeature>().Parameters);

            if (_channel.Intended != ChannelIntend.Config)
            {
                // Each group fetches from its own configuration section; the pairing mirrors Apply
                // section by section.
                var cfg = _channel.ProcessUnit.Configuration;
                _processUnitSettings.Fetch(cfg.Parameters);
                _compositeSettings.Fetch(cfg.CompositeConfiguration.CompositeAlgorithmConfiguration.Parameters);
                _convenientAlgSettings.Fetch(cfg.CompositeConfiguration.ConvenientAlgorithmConfiguration.Parameters);
                _motionSettings.Fetch(cfg.CompositeConfiguration.MotionDetectionPhaseConfiguration.Parameters);
                _plateLocalizationSettings.Fetch(cfg.CompositeConfiguration.PlateLocalizationPhaseConfiguration.Parameters);
                _recogStencilSettings.Fetch(cfg.CompositeConfiguration.PlateRecognitionPhaseConfiguration.Parameters);
                _decisionAlgSettings.Fetch(cfg.CompositeConfiguration.DecisionPhaseConfiguration.Parameters);
                _speedMeasureSetting.Fetch(cfg.CompositeConfiguration.SpeedControlConfiguration.Parameters);
                _vehicleDetectionAlgorithmSettings.Fetch(cfg.CompositeConfiguration.OpenVinoVehicleDetectionAlgorithmConfiguration.Parameters);
                _yoloPlateDetectorSettings.Fetch(cfg.CompositeConfiguration.YoloPlateDetectionPhaseConfiguration.Parameters);
                _plateCornersDetectorSettings.Fetch(cfg.CompositeConfiguration.PlateCornersDetectionPhaseConfiguration.Parameters);
            }
        }
        
        /// <summary>
        /// Reverse of Reload. Each group's snapshot replaces the matching parameters object on the
        /// channel, so a stage takes edits only when this runs.
        /// </summary>
        public void Apply()
        {
            // Replaces the reconnection feature's parameters as a whole with the group's current
            // values.
            _channel.Features.Get<ReconnectionFeature>().Parameters = _videoSourceSettings.GetParameters();

            if (_channel.Intended != ChannelIntend.Config)
            {
                var cfg = _channel.ProcessUnit.Configuration;
                // Section assignments mirror the Fetch calls in Reload; a group left out here
                // would keep its edits local.
                cfg.Parameters = _processUnitSettings.GetSnapshot();
                cfg.CompositeConfiguration.CompositeAlgorithmConfiguration.Parameters =
                    _compositeSettings.GetSnapshot();
                cfg.CompositeConfiguration.ConvenientAlgorithmConfiguration.Parameters =
                    _convenientAlgSettings.GetSnapshot();
                cfg.CompositeConfiguration.MotionDetectionPhaseConfiguration.Parameters = _motionSettings.GetSnapshot();
                cfg.CompositeConfiguration.PlateLocalizationPhaseConfiguration.Parameters =
                    _plateLocalizationSettings.GetSnapshot();
                cfg.CompositeConfiguration.PlateRecognitionPhaseConfiguration.Parameters =
                    _recogStencilSettings.GetSnapshot();
                cfg.CompositeConfiguration.DecisionPhaseConfiguration.Parameters = _decisionAlgSettings.GetSnapshot();
                cfg.CompositeConfiguration.SpeedControlConfiguration.Parameters = _speedMeasureSetting.GetSnapshot();
                cfg.CompositeConfiguration.OpenVinoVehicleDetectionAlgorithmConfiguration.Parameters = _vehicleDetectionAlgorithmSettings.GetSnapshot();
                cfg.CompositeConfiguration.YoloPlateDetectionPhaseConfiguration.Parameters = _yoloPlateDetectorSettings.GetSnapshot();
                cfg.CompositeConfiguration.PlateCornersDetectionPhaseConfiguration.Parameters = _plateCornersDetectorSettings.GetSnapshot();
            }
        }

        /// <summary>
        /// Loads built-in defaults into the groups only. The channel keeps its configuration until
        /// Apply, and ColorMode is not reset because no group holds it.
        /// </summary>
        public void SetDefaults()
        {
            _videoSourceSettings.Fetch(ReconnectionFeatureParameters.Defaults);

            if (_channel.Intended != ChannelIntend.Config)
            {
                // Process unit and decision defaults depend on the channel mode; the others are
                // fixed defaults.
                _processUnitSettings.Fetch(ProcessUnitParameters.GetDefaults(_channel.Mode));
                _convenientAlgSettings.Fetch(ConvenientAlgorithmParameters.Defaults);
                _compositeSettings.Fetch(CompositeAlgorithmParameters.Defaults);
                _motionSettings.Fetch(MotionDetectionAlgParameters.Defaults);
                _plateLocalizationSettings.Fetch(PlateLocalizationAlgParameters.Defaults);
                _recogStencilSettings.Fetch(RecogStencilAlgParameters.Defaults);
                _decisionAlgSettings.Fetch(DecisionAlgParameters.GetDefaults(_channel.Mode));
                _speedMeasureSetting.Fetch(SpeedMeasureParameters.Defaults);
                _vehicleDetectionAlgorithmSettings.Fetch(VehicleDetectionAlgorithmParameters.Defaults);
                _yoloPlateDetectorSettings.Fetch(YoloPlateDetectorParameters.Defaults);
                _plateCornersDetectorSettings.Fetch(PlateCornersDetectorParameters.Defaults);
            }
        }
        
        /// <summary>
        /// Registers every setting of a group in the given namespace. A failure on one setting is
        /// caught and printed, and the loop goes on with the remaining settings.
        /// </summary>
        private void RegisterSettings(string nameSpace, IAlgorithmSettings settings)
        {
            foreach (var setting in settings.Settings)
            {
                try
                {
                _repository.RegisterParameter(nameSpace, setting);
                }
                catch (System.Exception e)
                {    
                    // Writes the full exception text, including the stack trace, to the console;
                    // nothing else records the failure.
                    Console.WriteLine(e.ToString());
                }
            }
        }
    }
}
