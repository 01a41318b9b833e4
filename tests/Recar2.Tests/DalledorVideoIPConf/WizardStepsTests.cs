using System;
using System.Net;
using System.Threading;
using Dalledor.Video;
using Dalledor.Video.IPConf;
using Stubs.Onvif;
using Xunit;

namespace Recar2.Tests.DalledorVideoIPConf
{
	// The wizard's steps from an address to a tested connection string (part 007), driven as
	// IPCameraConnectionWizard drives them (CanNavigate, then OnNavigation), against the ONVIF
	// camera stand-in on a loopback address of its own (127.x.y.z).
	public class WizardStepsTests
	{
		private static void OnSta(Action action)
		{
			Exception error = null;
			var thread = new Thread(() => { try { action(); } catch (Exception e) { error = e; } });
			thread.SetApartmentState(ApartmentState.STA);
			thread.Start();
			thread.Join();
			if (error != null)
				throw new Exception("On the UI thread: " + error.Message, error);
		}

		[Fact]
		public void StepsTakeTheAddressToATestedConnectionString()
		{
			var host = "127.78." + new Random().Next(1, 250) + "." + new Random().Next(1, 250);
			using (var camera = new OnvifCameraStandIn("Stand-in Maker", "Model 7", new[] { "main" }, "admin", "secret", host, 80))
			using (var context = new ConfigurationContext(ConfigurationTarget.VideoSource, new StreamCaptureMethod[0], null))
			{
				OnSta(() =>
				{
					var authorization = new AuthorizationStep(context);
					var connectionString = new SelectConnectionStringStep(context);

					authorization.OnNavigation(WizardStepNavigation.Enter);
					authorization.View.Username = "admin";
					authorization.View.Password = "secret";
					Assert.True(authorization.CanNavigate(WizardStepNavigation.Leave).GetAwaiter().GetResult());
					authorization.OnNavigation(WizardStepNavigation.Leave);

					// The address step (its view needs the designer resources the build lacks) and
					// the model step leave this in the context: the address and its scan, run with
					// the credentials and scanners of the address search view.
					context.Address = host;
					context.AddressScanResult = new NetworkScanner(new IServiceScanner[]
						{ new PingServiceScanner(), new HttpServiceScanner(), new RtspServiceScanner(), new OnvifServiceScanner() })
						.ScanAsync(IPAddress.Parse(host), new AddressScanAuth(context.Username, context.Password), new AddressScanOptions(), CancellationToken.None)
						.GetAwaiter().GetResult();

					// Entering loads the first string the scan found; leaving stores it.
					Assert.True(connectionString.CanNavigate(WizardStepNavigation.Enter).GetAwaiter().GetResult());
					connectionString.OnNavigation(WizardStepNavigation.Enter);
					Assert.True(connectionString.CanNavigate(WizardStepNavigation.Leave).GetAwaiter().GetResult());
					connectionString.OnNavigation(WizardStepNavigation.Leave);
				});

				Assert.Equal("rtsp", context.Protocol);
				Assert.Equal(camera.RtspPort, context.Port);
				Assert.Equal("main", context.RelativeUrl);
				Assert.Equal(TestResult.Success, ConnectionStringTester.TestConnectionString(context.GetConfiguration()));
				Assert.Contains("RTSP DESCRIBE rtsp://" + host + ":" + camera.RtspPort + "/main RTSP/1.0", camera.Requests);
			}
		}

		[Fact]
		public void ModelStringsGetTheCredentialsWhenTheScanFoundNone()
		{
			var model = new CameraModel(new CameraManufacturer("Maker"), "Model");
			model.AddConnectionString(new CameraConnectionString("rtsp", null, "live?user=[USERNAME]&pwd=[PASSWORD]&ch=[CHANNEL]", null));
			using (var context = new ConfigurationContext(ConfigurationTarget.VideoSource, new StreamCaptureMethod[0], null)
				{ Address = "127.0.0.1", Username = "admin", Password = "secret", CameraModel = model })
			{
				OnSta(() =>
				{
					var step = new SelectConnectionStringStep(context);
					step.OnNavigation(WizardStepNavigation.Enter);
					step.OnNavigation(WizardStepNavigation.Leave);
				});

				Assert.Equal("rtsp", context.Protocol);
				Assert.Null(context.Port);
				Assert.Equal("live?user=admin&pwd=secret&ch=0", context.RelativeUrl);
			}
		}
	}
}
