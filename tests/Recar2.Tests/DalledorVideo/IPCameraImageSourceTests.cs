using System;
using System.Threading;
using Dalledor.Video;
using Stubs.IpCamera;
using Xunit;

namespace Recar2.Tests.DalledorVideo
{
	// A video channel fed from a camera through the image-source framework: IPCameraImageSource,
	// started through ChangeStateAsync, hands the stand-in camera's frames to the subscribers of
	// its Images (ImageSource, ImageSourceStateManager, ImageSourceSubscriptions).
	public class IPCameraImageSourceTests
	{
		[Fact]
		public void StartedSourceHandsTheCamerasFramesToItsSubscribers()
		{
			using (var camera = new IpCameraStandIn("admin", "secret"))
			using (var source = new IPCameraImageSource())
			using (var received = new ManualResetEventSlim())
			{
				source.CameraAddress.Value = camera.Address;
				source.ImageScript.Value = "axis-cgi/jpg/image.cgi?resolution=64x48";
				source.Login.Value = "admin";
				source.Password.Value = "secret";

				int width = 0, height = 0;
				using (source.Images.Subscribe((image, metadata) =>
				{
					width = image.Value.Width;
					height = image.Value.Height;
					received.Set();
				}))
				{
					Assert.True(source.Images.HasSubscribers);
					Assert.True(source.ChangeStateAsync(ImageSourceTargetState.Running).Wait(TimeSpan.FromSeconds(10)));
					Assert.True(received.Wait(TimeSpan.FromSeconds(10)));
					Assert.True(source.ChangeStateAsync(ImageSourceTargetState.Closed).Wait(TimeSpan.FromSeconds(10)));
				}

				Assert.False(source.Images.HasSubscribers);
				Assert.Equal(64, width);
				Assert.Equal(48, height);
			}
		}
	}
}
