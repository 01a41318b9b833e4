/*
 * COM-visible wrapper around one core video channel. It forwards queries and commands to that
 * channel and to the owning VideoCore. Frames pushed by a COM client reach the channel only after
 * SetVideoSource selects the source made by DispatchImageSourceFactory. DispatchVideoFrame then
 * forwards them to that DispatchImageSource.
 */
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Dalledor;
using Recar2.Core.UI;

namespace Recar2.Com
{
	[ComVisible(true)]
  [ClassInterface(ClassInterfaceType.None)]
  [ComDefaultInterface(typeof(IVideoChannel))]
  [Guid("67664CF1-A522-45b7-B8D1-C31817BBAD0C")]
  internal sealed class VideoChannel : IVideoChannel
  {
	  private readonly VideoCore _core;
	  private readonly Core.VideoChannel _channel;
	  
	  internal VideoChannel(VideoCore core, Core.VideoChannel channel)
    {
	    Verify.Argument.IsNotNull(core, nameof(core));
	    Verify.Argument.IsNotNull(channel, nameof(channel));

	    _core = core;
      _channel = channel;
    }

    public string Name => _channel.ChannelName;
    public int Id => _channel.Id;
		public bool IsWorking => _channel.IsWorking;
		public bool IsProcess => _channel.IsProcessing;

		/// <summary>
		/// The default format is JPEG.
		/// </summary>
		public bool SaveCurrentImage(string filename) => SaveCurrentImage(filename, Recar2.Imaging.ImageFormats.JPEG.Name);

		public bool SaveCurrentImage(string filename, string format)
	    => Task.Run(async () => await _core.MakeImageSnapshotAsync(_channel.Id, filename, format)).Result;
		public void SetMotionState(bool state) => _channel.SetMotionState(state);
		/// <summary>
		/// If no registered source uses that factory, FirstOrDefault passes null to SetVideoSource.
		/// </summary>
		public void SetVideoSource() => _channel.SetVideoSource(_core.VideoManager.VideoSources.FirstOrDefault(vs => vs.Factory is DispatchImageSourceFactory));
		/// <summary>
		/// The pointer arrives as a long and is cast to a native int. When the channel's current
		/// source is not a DispatchImageSource, the frame is dropped.
		/// </summary>
		public void DispatchVideoFrame(int format, long data, int stride, int width, int height) => (_channel.ImageSource as DispatchImageSource)?.DispatchData(format, (nint)data, stride, width, height);
		public void SetupAlgs() => _core.ShowAlgsSetupForm(null, _channel);
		public void SetupVideoSource() => _channel.ImageSource.ShowSetupDialog(null);
		public void SetupTransformation() => _core.SetupTransformation(_channel, null);


	}
}
