using System;
using System.Threading;
using Dalledor.Imaging;
using Dalledor.Video;
using Stubs.IpCamera;
using Xunit;

namespace Recar2.Tests.DalledorVideo
{
	// A camera source's setup and a video channel fed from a camera: IPCameraSourceProvider sets
	// a source up from a camera's connection (the stand-in camera at 127.0.0.1), and the started
	// source fills the attached matrix with the camera's JPEG frames; a Basler source's saved setup
	// keeps the camera stream it was set to.
#pragma warning disable CS0618
	public class IPCameraSourceTests
	{
		[Fact]
		public void ConfiguredSourceReceivesTheCamerasFrames()
		{
			using (var camera = new IpCameraStandIn("admin", "secret"))
			{
				var provider = new IPCameraSourceProvider();
				var connection = new IPCameraConnectionConfiguration("http", camera.Address, "axis-cgi/jpg/image.cgi?resolution=64x48", "admin", "secret");
				Assert.True(provider.Supports(connection));

				var source = (IPCameraSource)provider.CreateVideoSource();
				provider.Configure(source, connection);
				Assert.Equal(camera.Address, source.CameraAddress.Value);

				var matrix = new ColorMatrix();
				source.AttachMatrix(matrix);
				using (var received = new ManualResetEventSlim())
				{
					source.MatrixUpdated += (s, e) => received.Set();
					source.Open();
					((IVideoSource)source).Start();
					Assert.True(received.Wait(TimeSpan.FromSeconds(10)));
					source.Close();
				}

				Assert.Equal(64, matrix.Width);
				Assert.Equal(48, matrix.Height);
				Assert.Contains(camera.Requests, r => r.StartsWith("/axis-cgi/jpg/image.cgi", StringComparison.Ordinal));
				source.Dispose();
			}
		}

		[Fact]
		public void PlusSignInTheCameraUriIsKeptInTheCredentials()
		{
			var connection = IPCameraConnectionConfiguration.FromUri(new Uri("rtsp://ad+min:pa+ss@127.0.0.1/stream"));

			Assert.Equal("ad+min", connection.Username);
			Assert.Equal("pa+ss", connection.Password);
		}

		[Fact]
		public void ConnectionOverAnotherProtocolIsRefused()
		{
			var provider = new IPCameraSourceProvider();
			var connection = new IPCameraConnectionConfiguration("rtsp", "127.0.0.1", "stream", null, null);
			Assert.False(provider.Supports(connection));
			Assert.Throws<ArgumentException>(() => provider.Configure(provider.CreateVideoSource(), connection));
		}

		[Fact]
		public void BaslerStreamBufferIsKeptThroughASavedConfiguration()
		{
			var source = new BaslerSource();
			source.Params = new BaslerParams { BufferIndex = 2, Mode = BaslerMode.Alarm, Resolution = new Resolution(640, 480), StreamIndex = 2, StreamName = "stream 2", Mime = "image/jpeg" };
			var storage = new Dalledor.Storage.MemoryStorage();
			var configuration = new BaslerSourceConfiguration();
			configuration.SaveVideoSourceConfiguration(source, new Dalledor.Storage.MemoryStorageWriter(storage));

			var loaded = new BaslerSource();
			configuration.LoadVideoSourceConfiguration(loaded, new Dalledor.Storage.MemoryStorageReader(storage));
			// The setup screen, applied as loaded, rebuilds the script from the loaded Params.
			using (var setup = new BaslerSetupControl(loaded))
				Assert.True(setup.Apply());
			Assert.Equal("cgi-bin/mjpeg?buffer=2&mode=Alarm", loaded.ImageScript.Value);
		}

		[Fact]
		public void SelectingAStreamAfterApplyReportsTheControlModified()
		{
			using (var setup = new BaslerSetupControl(new BaslerSource()))
			{
				setup.Apply();
				var modifiedWhenRaised = false;
				setup.Modified += (s, e) => modifiedWhenRaised = setup.IsModify;

				var streams = (System.Windows.Forms.ComboBox)setup.Controls.Find("buffersList", true)[0];
				streams.Items.Add(new BaslerParams { StreamIndex = 2, StreamName = "stream 2", Resolution = new Resolution(640, 480), Mime = "image/jpeg" });
				streams.SelectedIndex = 1;

				Assert.True(modifiedWhenRaised);
			}
		}
	}
#pragma warning restore CS0618
}
