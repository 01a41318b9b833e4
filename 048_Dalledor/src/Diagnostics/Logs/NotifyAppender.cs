/*
 * Shows each appended log event in a topmost popup window that does not take focus. The
 * constructor builds the window and calls Prepare, so the window exists on the constructing thread
 * before any event arrives. Append hands each event and the timeout to NotifyForm.Update, which
 * redraws a visible popup or shows a hidden one. OnClose closes the window for real, disposes it
 * and drops the reference.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.Versioning;
using System.Windows.Forms;
using static Dalledor.Diagnostics.Logs.Native;

namespace Dalledor.Diagnostics.Logs
{
	[SupportedOSPlatform("windows")]
    public class NotifyAppender: Appender
    {
		NotifyForm _notifyForm;

		readonly ShowHideMethod _showMethod;
		readonly ShowHideMethod _hideMethod;
		readonly NotifyPosition _position;

		readonly object _sync = new();

		public NotifyAppender(int notifyTimeout, ShowHideMethod showMethod, ShowHideMethod hideMethod, NotifyPosition notifyPosition) : base("")
		{
			NotifyTimeout = notifyTimeout;
			_showMethod   = showMethod;
			_hideMethod   = hideMethod;
			_position     = notifyPosition;
			_notifyForm   = new NotifyForm(showMethod, hideMethod, notifyPosition);
			_notifyForm.Prepare();
		}

		public NotifyAppender(int notifyTimeout, ShowHideMethod showHideMethod, NotifyPosition notifyPosition) : this(notifyTimeout, showHideMethod, showHideMethod, notifyPosition) { }

		public NotifyAppender(int notifyTimeout, NotifyPosition notifyPosition) : this(notifyTimeout, ShowHideMethod.SystemDefault, ShowHideMethod.SystemDefault, notifyPosition) { }

		public NotifyAppender(int notifyTimeout, ShowHideMethod showHideMethod) : this(notifyTimeout, showHideMethod, showHideMethod, NotifyPosition.BottomRight) { }
		public NotifyAppender(int notifyTimeout) : this(notifyTimeout, ShowHideMethod.SystemDefault, ShowHideMethod.SystemDefault, NotifyPosition.BottomRight) { }

		/// <summary>
		/// The shorter overloads fill in SystemDefault for both animations and BottomRight for the
		/// position, and with no arguments a 5000 ms timeout.
		/// </summary>
		public NotifyAppender() : this(5000, ShowHideMethod.SystemDefault, ShowHideMethod.SystemDefault, NotifyPosition.BottomRight) { }

		public Font Font { get => _notifyForm.Font; set => _notifyForm.Font = value; }

		/// <summary>
		/// Milliseconds the popup stays up after the most recent event.
		/// </summary>
		public int NotifyTimeout { get; }

		protected override void Append(LogEvent logEvent)
		{
			_notifyForm.Update(logEvent, NotifyTimeout);
		}

		protected override void OnClose()
		{
			if(_notifyForm != null)
			{
				_notifyForm.Close();
				_notifyForm.Dispose();
				_notifyForm = null;
			}
		}


	}
}
