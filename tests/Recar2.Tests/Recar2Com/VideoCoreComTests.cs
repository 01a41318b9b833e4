using System;
using System.IO;
using System.Linq;
using Recar2.Com;
using Recar2.Protection;
using Xunit;

namespace Recar2.Tests.Recar2Com
{
	// COM is not on this machine, so this is the calling program's part: it creates VideoCoreCom as
	// a COM client does and calls it through its COM interface in the caller's order. The Guardant
	// stand-in (stubs/grdapi) finds no dongle, so the protection refuses the core.
	public class VideoCoreComTests
	{
		[Fact]
		public void ACallerStartingTheCoreWithoutADongleSeesTheLicenceError()
		{
			var directory = Path.Combine(Path.GetTempPath(), "recar2-com-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(directory);
			Exception initializeError = null, startError = null, dispatchError = null;
			bool initialized = true;

			// The protection service takes a named mutex owned by the calling thread; mono keeps it
			// while that thread lives, so the caller runs on a thread of its own.
			var caller = new System.Threading.Thread(() =>
			{
				IVideoCore core = new VideoCoreCom();
				core.LogDirectory = directory;
				core.ConfigFilename = Path.Combine(directory, "recar2.cfg");
				core.VideoProcessChannelCount = 1;
				core.VideoOnlyViewChannelCount = 0;
				core.SetVideoFormsVisible(false);

				initializeError = Record.Exception(() => core.Initialize());
				initialized = core.IsInitialized;
				startError = Record.Exception(() => core.Start());
				dispatchError = Record.Exception(() => core.DispatchVideoFrame(0, 0, 0, 0, 0, 0));
				core.Dispose();
			});
			caller.Start();
			caller.Join();

			Assert.Equal(ProtectionErrorCode.GuardantNotDetected, Assert.IsType<ProtectionException>(initializeError).ErrorCode);
			Assert.False(initialized);
			// The caller's next calls are refused, not run on a half-built core.
			Assert.IsType<InvalidOperationException>(startError);
			Assert.IsType<InvalidOperationException>(dispatchError);
		}

		// The caller's log window: the log view with its tool strip, whose buttons take their icons
		// at the window's DPI, and the setup form of its filter.
		[Fact]
		public void ACallerShowsAndHidesTheLogWindow()
		{
			IVideoCore core = new VideoCoreCom();
			core.ShowLogForm();
			var form = Assert.Single(System.Windows.Forms.Application.OpenForms.OfType<Recar2.UI.LogForm>());
			Assert.True(form.Visible);
			core.HideLogForm();
			Assert.True(form.IsDisposed);
			core.Dispose();

			// The setup form of its filter, as the tool strip's Filter button makes it. WinForms hands
			// what its load throws to Application.ThreadException.
			Exception loadError = null;
			System.Threading.ThreadExceptionEventHandler onError = (_, e) => loadError = e.Exception;
			System.Windows.Forms.Application.ThreadException += onError;
			using (var filterForm = new Dalledor.Diagnostics.Logs.ConfigurableFilterForm(new Dalledor.Diagnostics.Logs.ConfigurableFilter()))
				filterForm.Show();
			System.Windows.Forms.Application.ThreadException -= onError;
			Assert.Null(loadError);
		}
	}
}
