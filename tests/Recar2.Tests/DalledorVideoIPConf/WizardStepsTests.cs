using System;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Threading;
using System.Windows.Forms;
using Dalledor.FFmpeg;
using Dalledor.Imaging;
using Dalledor.Video;
using Dalledor.Video.FFmpeg;
using Dalledor.Video.FFmpeg.WinForms;
using Dalledor.Video.IPConf;
using Dalledor.Widgets;
using Stubs.IpCamera;
using Stubs.Onvif;
using Xunit;

namespace Recar2.Tests.DalledorVideoIPConf
{
	// The wizard's steps from an address to a tested connection string (part 007), driven as
	// IPCameraConnectionWizard drives them (CanNavigate, then OnNavigation), against the ONVIF
	// camera stand-in on a loopback address of its own (127.x.y.z), and from a camera model chosen
	// in the list (part 039's view, 007's database) to a string the HTTP camera stand-in serves,
	// and the preview step (039) showing the stand-in's pictures through the FFmpeg capture method.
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

		private static T Find<T>(Control view, string name) where T : Control => (T)view.Controls.Find(name, true).Single();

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

					// The address step and the model step leave this in the context: the address and
					// its scan, run with the credentials and scanners of the address search view. (The
					// address step runs the scan awaited in a modal progress dialog; mono resumes such
					// an await only on the first thread of the process that made controls, which a
					// test thread is not.)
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

		[Fact]
		public void ModelChosenFromTheListGivesAStringTheCameraServes()
		{
			using (var camera = new IpCameraStandIn())
			using (var context = new ConfigurationContext(ConfigurationTarget.VideoSource, new StreamCaptureMethod[0], null) { Address = "127.0.0.1" })
			{
				OnSta(() =>
				{
					var model = new SelectCameraModelStep(context);
					var connectionString = new SelectConnectionStringStep(context);
					using (var form = new Form())
					{
						// As the wizard shows a step: the view is put in the form, which loads its list.
						model.View.Parent = form;
						form.Show();
						model.OnNavigation(WizardStepNavigation.Enter);
						// The user searches the list for the model; its maker and it are selected.
						Find<TextBox>(model.View, "_txtSearch").Text = "M1011";
						model.OnNavigation(WizardStepNavigation.Leave);

						connectionString.View.Parent = form;
						connectionString.OnNavigation(WizardStepNavigation.Enter);
						// The stand-in listens on a port of its own, which the user sets as the custom port.
						Find<CheckBox>(connectionString.View, "_chkUseCutomPort").Checked = true;
						Find<NumericUpDown>(connectionString.View, "_numCustomPort").Value = camera.Port;
						connectionString.OnNavigation(WizardStepNavigation.Leave);
					}
				});

				Assert.Equal("Axis", context.CameraModel.Manufacturer.Name);
				Assert.Equal("M1011", context.CameraModel.Name);
				Assert.Equal("http", context.Protocol);
				Assert.Equal("axis-cgi/mjpg/video.cgi?resolution=640x480", context.RelativeUrl);

				// A camera source set up from the wizard's connection, as its capture step does, shows the camera's frames.
#pragma warning disable CS0618
				var provider = new IPCameraSourceProvider();
				var source = (IPCameraSource)provider.CreateVideoSource();
#pragma warning restore CS0618
				provider.Configure(source, context.GetConfiguration());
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
				source.Dispose();

				Assert.Equal(640, matrix.Width);
				Assert.Contains("/axis-cgi/mjpg/video.cgi?resolution=640x480", camera.Requests);
			}
		}

		[Fact]
		public void PreviewStepShowsTheCamerasFramesThroughFFmpeg()
		{
			using (var camera = new OnvifCameraStandIn("Stand-in Maker", "Model 7", new[] { "main" }))
			{
				// The capture method as 037's VideoSourcesMenu makes it of the factory 004's VideoCore loads.
				var factory = new FFmpegImageSourceFactory(null, new DecoderCodecContextFactory(), new FFmpegImageSourceConfigurationUIExtension());
				using (var context = new ConfigurationContext(ConfigurationTarget.VideoSource, new[] { StreamCaptureMethod.FromImageSourceFactory(factory) }, null)
					{ Address = "127.0.0.1", Port = camera.RtspPort, Protocol = "rtsp", RelativeUrl = "main" })
				{
					IImageSource source = null;
					var levels = 0;
					OnSta(() =>
					{
						var step = new SelectCaptureMethodStep2(context);
						using (var form = new Form { ClientSize = new Size(825, 566) })
						{
							step.View.Parent = form;
							form.Show();
							step.OnNavigation(WizardStepNavigation.Enter);
							Find<Panel>(step.View, "_pnlCaptureMethods").Controls.OfType<RadioButton>().Single().PerformClick();
							source = step.View.ImageSource;

							// The preview shows the stand-in's grey ramp (on black until a frame came): its
							// middle row has many grey levels.
							var host = Find<Panel>(step.View, "_pnlVideoHost").Controls.OfType<WidgetHostControl>().Single();
							using (var bitmap = new Bitmap(host.Width, host.Height))
								for (var deadline = DateTime.Now.AddSeconds(20); levels < 20 && DateTime.Now < deadline; Thread.Sleep(100))
								{
									Application.DoEvents();
									host.DrawToBitmap(bitmap, new Rectangle(Point.Empty, host.Size));
									levels = Enumerable.Range(0, bitmap.Width).Select(x => bitmap.GetPixel(x, bitmap.Height / 2))
										.Where(c => Math.Abs(c.R - c.G) < 12 && Math.Abs(c.G - c.B) < 12).Select(c => c.G / 8).Distinct().Count();
								}
							step.OnNavigation(WizardStepNavigation.Leave);
						}
					});
					source.ChangeStateAsync(ImageSourceTargetState.Stoped).GetAwaiter().GetResult();
					source.Dispose();

					Assert.True(levels >= 20, levels + " grey levels in the preview");
					Assert.Contains(camera.Requests, r => r.StartsWith("RTSP PLAY rtsp://127.0.0.1:" + camera.RtspPort + "/main/", StringComparison.Ordinal));
				}
			}
		}
	}
}
