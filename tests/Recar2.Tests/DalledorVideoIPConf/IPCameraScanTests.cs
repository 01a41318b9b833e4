using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Dalledor.Video;
using Dalledor.Video.IPConf;
using Stubs.Onvif;
using Xunit;

namespace Recar2.Tests.DalledorVideoIPConf
{
	// The IP camera wizard's way from an address to a tested connection string (part 007), against
	// the ONVIF camera stand-in (stubs/onvif). The wizard scans an address on the ports the code
	// knows (HTTP 80, RTSP 554), so the stand-in listens on port 80 of a loopback address of its
	// own (127.x.y.z, all of which are this machine), never on another machine.
	public class IPCameraScanTests
	{
		// The scanners in the order the address search view runs them.
		private static NetworkScanner Scanner() => new NetworkScanner(new IServiceScanner[]
		{
			new PingServiceScanner(),
			new HttpServiceScanner(),
			new RtspServiceScanner(),
			new OnvifServiceScanner()
		});

		private static string LoopbackHost() => "127.77." + new Random().Next(1, 250) + "." + new Random().Next(1, 250);

		[Fact]
		public async Task AddressScanFindsTheCameraAndItsConnectionStringPassesTheTest()
		{
			var host = LoopbackHost();
			using (var camera = new OnvifCameraStandIn("Stand-in Maker", "Model 7", new[] { "main" }, "admin", "secret", host, 80))
			{
				var result = await Scanner().ScanAsync(IPAddress.Parse(host), new AddressScanAuth("admin", "secret"), new AddressScanOptions(), CancellationToken.None);

				var onvif = result.Results.OfType<OnvifDeviceInfo>().Single();
				Assert.Equal("Stand-in Maker", onvif.CameraModel.Manufacturer.Name);
				Assert.Equal("Model 7", onvif.CameraModel.Name);
				var found = Assert.Single(onvif.ConnectionStrings);
				Assert.Equal("rtsp", found.Protocol);
				Assert.Equal(camera.RtspPort, found.Port);
				Assert.Equal("main", found.RelativeUrl);

				// As the connection string step tests it: the address with the string's port.
				var configuration = new IPCameraConnectionConfiguration(found.Protocol, host + ":" + found.Port, found.RelativeUrl, "admin", "secret");
				Assert.Equal(TestResult.Success, ConnectionStringTester.TestConnectionString(configuration));
				Assert.Contains("RTSP DESCRIBE rtsp://" + host + ":" + camera.RtspPort + "/main RTSP/1.0", camera.Requests);
			}
		}

		[Fact]
		public void ConnectionStringWithWrongPasswordFailsTheTest()
		{
			using (var camera = new OnvifCameraStandIn("Stand-in Maker", "Model 7", new[] { "main" }, "admin", "secret"))
			{
				var configuration = new IPCameraConnectionConfiguration("rtsp", "127.0.0.1:" + camera.RtspPort, "main", "admin", "wrong");

				Assert.Equal(TestResult.Failure, ConnectionStringTester.TestConnectionString(configuration));
			}
		}

		// Cameras list the digest challenge's parameters in their own order and send tokens such as
		// the algorithm unquoted; the answer needs every parameter.
		[Fact]
		public void DigestChallengeIsReadWhateverTheParameterOrder()
		{
			var header = DigestRequestAuthHeader.TryParse("Digest qop=\"auth\", realm=\"cam\", algorithm=MD5, nonce=\"abc123\", opaque=\"xyz\"");

			Assert.Equal("cam", header.Realm);
			Assert.Equal("abc123", header.Nonce);
			Assert.Equal("xyz", header.Opaque);
			Assert.Equal("MD5", header.Algorithm);
			Assert.Equal(new[] { "auth" }, header.QopOptions);
		}

		// Header names are case-insensitive: a body announced by "content-length" is still read.
		[Fact]
		public void ResponseBodyIsReadWhenTheLengthHeaderIsInLowerCase()
		{
			var parser = new ResponseParser();
			parser.Feed(new ArraySegment<byte>(Encoding.ASCII.GetBytes("RTSP/1.0 200 OK\r\nCSeq: 2\r\ncontent-length: 5\r\n\r\nv=0\r\n")));

			Assert.True(parser.IsCompleted);
			var response = parser.GetResult();
			Assert.NotNull(response.Entity);
			Assert.Equal("v=0\r\n", new StreamReader(response.Entity).ReadToEnd());
		}
	}
}
