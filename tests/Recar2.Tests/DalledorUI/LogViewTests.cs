using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Xunit;

namespace Recar2.Tests.DalledorUI
{
	// Job: the log view. A log call goes through LogManager's loggers to the LogViewAppender on the
	// root logger, whose sink hands the event to the receivers a LogView attaches (here a receiver
	// that records; events of other tests' loggers are left out of the checks).
	public class LogViewTests
	{
		private sealed class Receiver : LogView.ILogEventReceiver<LogEvent>
		{
			public readonly List<LogEvent> Events = new List<LogEvent>();

			public event EventHandler FetchRequested;
			public event EventHandler Disposed;

			public object SyncRoot { get; set; }

			public void Post(LogEvent logEvent) => Events.Add(logEvent);
			public void Post(params LogEvent[] logEvents) => Events.AddRange(logEvents);
			public void Post(RingBuffer<LogEvent> logEvents) => Events.AddRange(logEvents);
			public void Post(IEnumerable<LogEvent> logEvents) => Events.AddRange(logEvents);
		}

		private static IEnumerable<LogEvent> Mine(Receiver receiver)
			=> receiver.Events.Where(e => e.LoggerName == typeof(LogViewTests).FullName);

		[Fact]
		public void LogCallReachesTheLogViewThroughItsAppender()
		{
			var sink = new LogViewSink<LogEvent>(1000);
			var appender = new LogViewAppender(sink);
			var root = LogManager.GetRepository().RootLogger;
			root.AddAppender(appender);
			try
			{
				var log = LogManager.GetLog(typeof(LogViewTests));
				log.Error("camera 3 lost");

				var receiver = new Receiver();
				sink.AddReceiver(receiver);
				var logEvent = Assert.Single(Mine(receiver));
				Assert.Equal("camera 3 lost", logEvent.Message);
				Assert.Equal(Level.Error, logEvent.Level);

				log.Warn("camera 3 back");
				Assert.Equal(new object[] { "camera 3 lost", "camera 3 back" }, Mine(receiver).Select(e => e.Message));
			}
			finally
			{
				root.RemoveAppender(appender);
			}
		}

		// The view reads its DPI when it is made and when it lays out its rows, and paints each
		// row's background and the space under the rows before their text; shown, it scrolls.
		[Fact]
		public void LogViewIsMadeAndPaintsTheBackgroundOfEveryRow()
		{
			using (var view = new LogView { Size = new Size(120, 80) })
			using (var bitmap = new Bitmap(120, 80))
			{
				var sink = new LogViewSink<LogEvent>(10);
				view.AttachToDalledorLogs(sink);
				sink.Post(new LogEvent(Level.Info, "camera 3 lost", null, "test"));
				sink.Post(new LogEvent(Level.Warn, "camera 3 back", null, "test"));
				view.CreateControl();
				Application.DoEvents();
				view.DrawToBitmap(bitmap, new Rectangle(0, 0, 120, 80));

				Assert.All(Enumerable.Range(0, 80), y => Assert.Equal(255, bitmap.GetPixel(2, y).A));
				Assert.Equal(view.BackColor.ToArgb(), bitmap.GetPixel(2, 79).ToArgb());

				// Shown, it scrolls up a row for a wheel notch, and paints again.
				using (var form = new Form())
				{
					view.Parent = form;
					form.Show();
					for (int i = 0; i < 8; i++)
						sink.Post(new LogEvent(Level.Info, "camera " + i, null, "test"));
					Application.DoEvents();
					typeof(Control).GetMethod("OnMouseWheel", BindingFlags.NonPublic | BindingFlags.Instance)
						.Invoke(view, new object[] { new MouseEventArgs(MouseButtons.None, 0, 10, 10, 120) });
					Application.DoEvents();
					view.DrawToBitmap(bitmap, new Rectangle(0, 0, 120, 80));
					Assert.Equal(255, bitmap.GetPixel(2, 79).A);
				}
			}
		}

		[Fact]
		public void SinkBufferKeepsOnlyTheLatestEvents()
		{
			var sink = new LogViewSink<LogEvent>(2);
			for (int i = 0; i < 3; i++)
				sink.Post(new LogEvent(Level.Info, "event " + i, null, "test"));

			var receiver = new Receiver();
			sink.AddReceiver(receiver);

			Assert.Equal(new object[] { "event 1", "event 2" }, receiver.Events.ConvertAll(e => e.Message));
		}
	}
}
