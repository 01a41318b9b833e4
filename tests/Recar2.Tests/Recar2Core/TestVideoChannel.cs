/*
 * Stands in for IVideoChannel with a fixed tablet mode, a video-processing intent and a log that
 * Recar2.Core.Utils gives for its id. Its events accept and drop handlers, so nothing is ever
 * raised. Changing the video source, the motion detection method or features throws
 * NotSupportedException, while SetMotionState does nothing. Every other member is null, a constant
 * or a plain settable property.
 */
using System;
using Dalledor.AppServices;
using Dalledor.Diagnostics.Logs;
using Dalledor.IPL;
using Dalledor.Video;
using Recar2.Algorithms;
using Recar2.Core;

namespace Recar2.Tests.Recar2Core
{
	// A channel as the process unit and a decision context read it: its log, id, name and intent.
	// A real VideoChannel is made by the Kernel, behind the licence check.
	internal sealed class TestVideoChannel : IVideoChannel
	{
		public TestVideoChannel(int id)
		{
			Id = id;
			Log = Recar2.Core.Utils.GetLogForChannel(id);
			// For id 1 this gives "Channel 1", which ToString also returns.
			ChannelName = "Channel " + id;
		}

		public event EventHandler ImageSourceChanged { add { } remove { } }
		public event EventHandler PropertiesChanged { add { } remove { } }
		public event EventHandler<SignalLostEventArgs> SignalLost { add { } remove { } }
		public event EventHandler SignalReceived { add { } remove { } }
		public ILog Log { get; }
		public int Id { get; }
		public IImageSource ImageSource => null;
		public IVideoChannelVideoStreams VideoStreams { get; set; }
		public VideoChannelColorMode ColorMode { get; set; }
		public ChannelIntend Intended => ChannelIntend.VideoProcess;
		public string ChannelName { get; set; }
		/// <summary>
		/// ProcessUnitTests builds its ProcessUnitConfiguration from this Mode, so the unit is
		/// configured as a tablet channel.
		/// </summary>
		public VideoChannelMode Mode => VideoChannelMode.Tablet;
		public VideoChannelGroup Group => null;
		public bool SurveillanceOnly { get; set; }
		public VehicleDirections VehicleDirections { get; } = new VehicleDirections();
		public VehicleDirectionName VehicleDirectionName { get; } = new VehicleDirectionName();
		public bool IsWorking => true;
		public bool IsProcessing => true;
		public IVideoChannelLinkedChannels LinkedChannels => null;
		public bool IsDisposed => false;
		public IParametersSource<ImageTransformParameters> ImageTransformParametersSource => null;
		public void SetVideoSource(VideoSourceInfo vstype) => throw new NotSupportedException();
		public void SetMotionState(bool state) { }
		public void SetMotionDetectMethod(MotionDetectMethod method) => throw new NotSupportedException();
		public MotionDetectMethod GetMotionDetectMethod() => throw new NotSupportedException();
		public void RegisterFeature(Func<IVideoChannelContext, IVideoChannelFeature> createFeature) => throw new NotSupportedException();
		public override string ToString() => ChannelName;
	}
}
