using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using Dalledor.Onvif;
using Recar2.Onvif;
using Stubs.Onvif;
using Xunit;

namespace Recar2.Tests.Recar2Controls
{
	// Job: a camera screen of 037's ONVIF wizard: a camera found by discovery (the ONVIF stand-in
	// on 127.0.0.1, with a password) becomes a device node, as the wizard's sidebar makes it, and
	// asks for authorization; the name and password typed into the authorization view and Connect
	// bring it to Ready with its stream address. (The wizard's sidebar draws its background through
	// Windows' GDI, which mono lacks, so the view is shown on a form of its own.)
	public class OnvifCameraScreenTests
	{
		private static void WaitFor(Func<bool> condition)
		{
			var deadline = DateTime.UtcNow.AddSeconds(10);
			while (!condition() && DateTime.UtcNow < deadline)
			{
				Application.DoEvents();
				Thread.Sleep(20);
			}
		}

		[Fact]
		public async Task CredentialsTypedIntoTheAuthorizationViewConnectTheCamera()
		{
			using (var camera = new OnvifCameraStandIn("Stand-in Maker", "Model 7", new[] { "main" }, "admin", "secret"))
			{
				var found = new List<DiscoveredDeviceResponse>();
				var saved = OnvifDiscovery.ProbeEndPoint;
				OnvifDiscovery.ProbeEndPoint = camera.DiscoveryEndPoint;
				try
				{
					await OnvifDiscovery.DiscoverAsync(r => { lock (found) found.Add(r); }, TimeSpan.FromSeconds(1), CancellationToken.None);
				}
				finally
				{
					OnvifDiscovery.ProbeEndPoint = saved;
				}

				var node = new DeviceNode { DiscoveryResponse = found.Single() };
				node.Update();
				WaitFor(() => node.State != DeviceNodeState.Updating);
				Assert.Equal(DeviceNodeState.AuthorizationRequired, node.State);
				Assert.Null(node.GetStreamUri());

				using (var form = new Form())
				using (var view = new AuthorizationView { Dock = DockStyle.Fill, Parent = form, DeviceNode = node })
				{
					form.Show();
					var fields = view.Controls[0].Controls.OfType<TextBox>().ToArray();
					fields[0].Text = "admin";
					fields[1].Text = "secret";
					view.Controls[0].Controls.OfType<Button>().Single().PerformClick();

					WaitFor(() => node.State == DeviceNodeState.Ready);
				}

				Assert.Equal(DeviceNodeState.Ready, node.State);
				Assert.Equal("main", node.Profiles.Single().Token);
				Assert.Equal("rtsp://admin:secret@127.0.0.1:" + camera.RtspPort + "/main", node.GetStreamUri());
			}
		}

		[Fact]
		public void ACameraAnsweringWithoutAnAddressEndsInError()
		{
			var match = new ProbeMatch(new EndpointReference("urn:uuid:7"), new string[0], new Uri[0]);
			var node = new DeviceNode { DiscoveryResponse = new DiscoveredDeviceResponse(new System.Net.IPEndPoint(System.Net.IPAddress.Loopback, 3702), match) };
			node.Update();
			WaitFor(() => node.State != DeviceNodeState.Updating);
			Assert.Equal(DeviceNodeState.Error, node.State);
		}
	}
}
