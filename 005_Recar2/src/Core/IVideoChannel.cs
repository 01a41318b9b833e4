/*
 * Public contract of a video channel. It exposes the channel's identity, image source, per-stage
 * video streams, color mode, purpose, grouping, direction data and working or processing state. It
 * raises events when the source, properties or signal change. Features are added as factories that
 * receive an IVideoChannelContext, so each feature is built against the channel's context rather
 * than the channel itself.
 */
using System;

using Dalledor;
using Dalledor.AppServices;
using Dalledor.Diagnostics.Logs;
using Dalledor.IPL;
using Dalledor.Video;

using Recar2.Algorithms;

namespace Recar2.Core
{
    public interface IVideoChannel
    {
        event EventHandler ImageSourceChanged;

        event EventHandler PropertiesChanged;

        event EventHandler<SignalLostEventArgs> SignalLost;

        event EventHandler SignalReceived;

        ILog Log { get; }

        int Id { get; }

        IImageSource ImageSource { get; }

        IVideoChannelVideoStreams VideoStreams { get; }

        VideoChannelColorMode ColorMode { get; set; }

        ChannelIntend Intended { get; }

        string ChannelName { get; set; }

        VideoChannelMode Mode { get; }

        /// <summary>
        /// Group, VehicleDirections and VehicleDirectionName are marked CanBeNull, so callers must
        /// check them for null before use.
        /// </summary>
        [CanBeNull]
        VideoChannelGroup Group { get; }

        bool SurveillanceOnly { get; set; }

        [CanBeNull]
        VehicleDirections VehicleDirections { get; }

        [CanBeNull]
        VehicleDirectionName VehicleDirectionName { get; }

        bool IsWorking { get; }

        bool IsProcessing { get; }

        IVideoChannelLinkedChannels LinkedChannels { get; }

        bool IsDisposed { get; }

        [NotNull]
        IParametersSource<ImageTransformParameters> ImageTransformParametersSource { get; }

        void SetVideoSource(VideoSourceInfo vstype);

        void SetMotionState(bool state);

        void SetMotionDetectMethod(MotionDetectMethod method);

        MotionDetectMethod GetMotionDetectMethod();

        void RegisterFeature(Func<IVideoChannelContext, IVideoChannelFeature> createFeature);
    }
}
