using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using Dalledor.Onvif;
using Stubs.Onvif;
using Xunit;

namespace Recar2.Tests.DalledorOnvif
{
	// The ONVIF client of part 011 against the ONVIF camera stand-in (stubs/onvif) on 127.0.0.1:
	// discovery is pointed at the stand-in by OnvifDiscovery.ProbeEndPoint, never at the multicast
	// group.
	public class OnvifClientTests
	{
		[Fact]
		public async Task DiscoveredCameraGivesItsDeviceInformationAndStreamAddress()
		{
			using (var camera = new OnvifCameraStandIn("Stand-in Maker", "Model 7", new[] { "main", "sub" }, "admin", "secret"))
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

				Assert.Single(found);
				var match = found[0].ProbeMatch;
				Assert.Equal(camera.DeviceServiceUri, match.Addresses[0]);
				Assert.Contains("onvif://www.onvif.org/name/Model%207", match.Scopes);

				var credentials = new DeviceAccessCredentials { Username = "admin", Password = "secret" };
				var device = new OnvifDeviceEndpoint(match.Addresses[0], credentials);
				device.GetSystemDateAndTime();
				var info = device.GetDeviceInformation();
				Assert.Equal("Stand-in Maker", info.Manufacturer);
				Assert.Equal("Model 7", info.Model);

				var media = new OnvifMediaEndpoint(device.GetCapabilities().Media.Address, credentials);
				var profiles = media.GetProfiles();
				Assert.Equal(new[] { "main", "sub" }, new[] { profiles[0].Token, profiles[1].Token });
				var uri = media.GetMediaUri(profiles[1].Token, StreamType.RTPUnicast, TransportProtocol.RTSP);
				Assert.Equal(new Uri("rtsp://127.0.0.1:" + camera.RtspPort + "/sub"), uri.Uri);
			}
		}

		[Fact]
		public void WrongPasswordIsReportedAsNotAuthorized()
		{
			using (var camera = new OnvifCameraStandIn("Stand-in Maker", "Model 7", new[] { "main" }, "admin", "secret"))
			{
				var device = new OnvifDeviceEndpoint(camera.DeviceServiceUri, new DeviceAccessCredentials { Username = "admin", Password = "wrong" });

				var fault = Assert.Throws<SoapException>(() => device.GetDeviceInformation());
				Assert.True(fault.Fault.Code.Matches(GenericFaults.NotAuthorized.Code));
			}
		}

		/// <summary>
		/// A camera that guards its services with HTTP authentication answers 401 with no SOAP body.
		/// </summary>
		[Fact]
		public void A401WithoutABodyIsReportedAsNotAuthorized()
		{
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();

			using (var http = new HttpListener())
			{
				http.Prefixes.Add("http://127.0.0.1:" + port + "/");
				http.Start();
				var answer = Task.Run(() =>
				{
					var context = http.GetContext();
					context.Response.StatusCode = 401;
					context.Response.AddHeader("WWW-Authenticate", "Digest realm=\"camera\", nonce=\"1\"");
					context.Response.Close();
				});

				var device = new OnvifDeviceEndpoint(new Uri("http://127.0.0.1:" + port + "/onvif/device_service"), new DeviceAccessCredentials());
				var fault = Assert.Throws<SoapException>(() => device.GetDeviceInformation());
				Assert.True(fault.Fault.Code.Matches(GenericFaults.NotAuthorized.Code));
				answer.Wait();
			}
		}

		[Fact]
		public void UnknownProfileGivesTheDevicesFault()
		{
			using (var camera = new OnvifCameraStandIn("Stand-in Maker", "Model 7", new[] { "main" }))
			{
				var media = new OnvifMediaEndpoint(new Uri("http://127.0.0.1:" + camera.HttpPort + "/onvif/media_service"), new DeviceAccessCredentials());

				var fault = Assert.Throws<SoapException>(() => media.GetMediaUri("other", StreamType.RTPUnicast, TransportProtocol.RTSP));
				Assert.Equal("NoProfile", fault.Fault.Code.Subcode.Code);
				Assert.Equal("The requested profile token does not exist", fault.Message);
			}
		}
	}
}
