/*
 * A borderless-feeling, never-activated popup that draws one log event into an off-screen bitmap
 * and animates its opacity and position toward target values on a timer. Update marshals to the
 * window's thread and either redraws the visible popup and extends its deadline, or runs _show.
 * _show picks a starting point for the chosen animation, shows the window and starts a background
 * thread. That thread sleeps until the shared deadline in _closeTime and then calls Hide. Hide
 * animates out the same way. _sync guards the deadline between the UI thread and those threads,
 * and _close separates a real close from a request that only hides.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.Versioning;
using System.Threading;
using System.Windows.Forms;
using static Dalledor.Diagnostics.Logs.Native;
using Timer = System.Windows.Forms.Timer;

namespace Dalledor.Diagnostics.Logs
{
	[SupportedOSPlatform("windows")]
	class NotifyForm: Form
	{
		DateTime _updated;
		DateTime _closeTime;

		/// <summary>
		/// Cleared as soon as Hide starts, even while a fade or slide out is still running, so an
		/// event arriving then goes through _show and reverses the animation.
		/// </summary>
		bool _visible;

		readonly ShowHideMethod _showMethod;
		readonly ShowHideMethod _hideMethod;
		readonly NotifyPosition _position;

		/// <summary>
		/// Targets that the animation timer steps toward; _hideWhenCompleted makes it hide the
		/// window once all of them are reached.
		/// </summary>
		double _targetOpacity;

		Point _targetLocation;
		Size  _targetSize;

		bool _hideWhenCompleted;

		readonly Timer  _animation;
		readonly Bitmap _buffer;

		const int SCREEN_MARGIN = 10;

		public NotifyForm(ShowHideMethod showMethod, ShowHideMethod hideMethod, NotifyPosition notifyPosition)
		{
			_showMethod = showMethod;
			_hideMethod = hideMethod;
			_position   = notifyPosition;

			AutoScaleMode   = AutoScaleMode.None;
			BackColor       = SystemColors.Window;
			ClientSize      = new Size(300, 100);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox     = false;
			MinimizeBox     = false;
			ShowInTaskbar   = false;
			ShowIcon        = false;
			StartPosition   = FormStartPosition.Manual;
			Text            = " ";
			ImeMode         = ImeMode.Disable;
			TopMost         = true;

			// Off-screen image rendered by ShowEvent and copied to the window in OnPaint; it keeps
			// the initial 300 by 100 client size.
			_buffer = new Bitmap(ClientSize.Width, ClientSize.Height);

			// Ticks every 10 ms while enabled; OnAnimationTick switches it off once every target
			// is met.
			_animation = new Timer
			{
				Interval = SCREEN_MARGIN,
				Enabled  = false
			};

			_animation.Tick += OnAnimationTick;
		}

		/// <summary>
		/// Moves opacity by 0.05, client size by 5 px and location by 8 px per tick, snapping to
		/// the target instead of overshooting. A fade from 0 to 1 therefore takes 20 ticks, and a
		/// slide 100 px away takes 13 ticks, the last one 4 px long.
		/// </summary>
		void OnAnimationTick(object sender, EventArgs e)
		{
			bool rOpa = false;
			bool rSz  = false;
			bool rLoc = false;

			//	Opacity
			{
				double opa = Opacity;
				double add = 0.05;

				// Exact equality is reachable because an overshoot is clamped to the target below.
				if(opa == _targetOpacity) rOpa = false;
				else
				{
					if(opa > _targetOpacity) add = -add;
					opa += add;

					if(add < 0 && opa < _targetOpacity || add > 0 && opa > _targetOpacity)
					{
						opa = _targetOpacity;
					}

					Opacity = opa;
					rOpa    = true;
				}
			}

			//	Size
			{
				Size size = ClientSize;
				int add_w = 0;
				int add_h = 0;

				if(size.Width < _targetSize.Width) add_w = 5;
				else if(size.Width > _targetSize.Width) add_w = -5;

				if(size.Height < _targetSize.Height) add_h = 5;
				else if(size.Height > _targetSize.Height) add_h = -5;

				if(add_w == 0 && add_h == 0) rSz = false;
				else
				{
					size.Width  += add_w;
					size.Height += add_h;

					if(add_w > 0 && size.Width > _targetSize.Width || add_w < 0 && size.Width < _targetSize.Width)
					{
						size.Width = _targetSize.Width;
					}

					if(add_h > 0 && size.Height > _targetSize.Height || add_h < 0 && size.Height < _targetSize.Height)
					{
						size.Height = _targetSize.Height;
					}

					ClientSize = size;
					rSz        = true;
				}
			}

			//	Location
			{
				Point loc = Location;
				int   add_x = 0;
				int   add_y = 0;

				if(loc.X < _targetLocation.X) add_x = 8;
				else if(loc.X > _targetLocation.X) add_x = -8;

				if(loc.Y < _targetLocation.Y) add_y = 8;
				else if(loc.Y > _targetLocation.Y) add_y = -8;

				if(add_x == 0 && add_y == 0) rLoc = false;
				else
				{
					loc.X += add_x;
					loc.Y += add_y;

					if(add_x > 0 && loc.X > _targetLocation.X || add_x < 0 && loc.X < _targetLocation.X)
					{
						loc.X = _targetLocation.X;
					}

					if(add_y > 0 && loc.Y > _targetLocation.Y || add_y < 0 && loc.Y < _targetLocation.Y)
					{
						loc.Y = _targetLocation.Y;
					}

					Location = loc;
					rLoc     = true;
				}
			}

			// The timer stops only on a tick where nothing moved, and a pending hide then
			// completes with the real Form.Hide.
			if(!rLoc && !rSz && !rOpa)
			{
				if(_hideWhenCompleted) base.Hide();
				_animation.Enabled = false;

			}
		}

		static readonly ILog Log = LogManager.GetLog(typeof(NotifyForm));

		/// <summary>
		/// Swallows activation and focus messages and reports every hit test as client area, so
		/// clicks on the popup do not take focus from the active application. A left button down on
		/// the caption still reaches default handling.
		/// </summary>
		protected override void DefWndProc(ref Message m)
		{
			switch((WM)m.Msg)
			{
				case WM.ACTIVATE:
				case WM.SETFOCUS:
				case WM.ACTIVATEAPP:
				{
					m.Result = IntPtr.Zero;
				}
				return;

				case WM.MOUSEACTIVATE: m.Result = (IntPtr) MA.NOACTIVATE; return;
				case WM.NCHITTEST:     m.Result = (IntPtr) HT.CLIENT;     return;

				case WM.NCLBUTTONDOWN:
				{
					if(m.WParam == (IntPtr) HT.CAPTION) break;
					m.Result = IntPtr.Zero;
					return;
				}
			}
			base.DefWndProc(ref m);
		}



		protected override CreateParams CreateParams
		{
			get
			{
				var cp = base.CreateParams;
				// WS_EX_NOACTIVATE, together with ShowWithoutActivation and the message handling
				// above, keeps the popup from becoming the active window.
				cp.ExStyle |= (int) WS_EX.NOACTIVATE;
				return      cp;
			}
		}

		protected override bool ShowWithoutActivation => true;

		/// <summary>
		/// Fatal and Error share the error image, and Info and Debug share the info image; any
		/// other level draws no icon.
		/// </summary>
		void ShowEvent(LogEvent logEvent)
		{
			Bitmap icon = null;

			if(logEvent.Level == Level.Fatal) icon = ExceptionFormImages.Error;

			else if(logEvent.Level == Level.Error) icon = ExceptionFormImages.Error;

			else if(logEvent.Level == Level.Warn) icon = ExceptionFormImages.Warning;

			else if(logEvent.Level == Level.Info) icon = ExceptionFormImages.Info;

			else if(logEvent.Level == Level.Debug) icon = ExceptionFormImages.Info;

			Text = $"{logEvent.Timestamp:dd.MM.yyyy HH:mm:ss}";

			using(Graphics g = Graphics.FromImage(_buffer))
			{
				g.Clear(SystemColors.Window);
				g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

				if(icon != null)
				{
					// The matrix keeps the colours and scales alpha to 0.11. The negative origin
					// shifts the icon a third of its width left and a quarter of its height up, so
					// it shows as a faint, clipped watermark behind the text.
					var iar = new ImageAttributes();
					iar.SetColorMatrix(new ColorMatrix(new[]
						{
							new[] {1F, 0.0F, 0.0F, 0.0F, 0.0F},
							new[] {0.0F, 1F, 0.0F, 0.0F, 0.0F},
							new[] {0.0F, 0.0F, 1F, 0.0F, 0.0F},
							new[] {0.0F, 0.0F, 0.0F, 0.11F, 0.0F},
							new[] {0.0F, 0.0F, 0.0F, 0.0F, 1F}
						}
					));

					g.DrawImage(icon, new Rectangle(new(-icon.Width / 3, -icon.Height / 4), icon.Size), 0, 0, icon.Width, icon.Height, GraphicsUnit.Pixel, iar);
				}

				// The text box is inset 5 px on each side, which takes 10 px off both width and
				// height.
				var rect = new RectangleF(5, 5, ClientSize.Width - SCREEN_MARGIN, ClientSize.Height - SCREEN_MARGIN);
				var sf   = new StringFormat();

				string text = string.Empty;

				// The message wins; otherwise the exception's message is used, or its full type
				// name when that message is empty. With neither, no text is drawn.
				if(logEvent.Message != null) text = logEvent.Message.ToString();
				else if(logEvent.Exception != null)
				{
					text = string.IsNullOrEmpty(logEvent.Exception.Message)
						? logEvent.Exception.GetType().FullName
						: logEvent.Exception.Message;
				}

				if(!string.IsNullOrEmpty(text))
				{
					g.DrawString(text, Font, SystemBrushes.WindowText, rect, sf);
				}
			}

			// _targetSize equals the current size here, so the size step of the animation stays
			// idle.
			_targetSize = ClientSize;
			_animation.Enabled = true;
			Invalidate();
		}

		/// <summary>
		/// Background erasing is skipped because OnPaint covers the clip area from the buffer.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs e)
		{
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.DrawImage(_buffer, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
		}

		/// <summary>
		/// Reading Handle creates the window on the calling thread, which is the thread the
		/// InvokeRequired checks in Update and ShowThread compare against. The window is then
		/// hidden and focus returned to whichever form was active.
		/// </summary>
		public void Prepare()
		{
			Form activeForm = ActiveForm;
			Location = _targetLocation = GetLocation();
			User32.ShowWindow(Handle, SW.HIDE);

			if(activeForm != null) activeForm.Activate();
		}

		/// <summary>
		/// Shadows Form.Hide: Fade and the slides animate out and hide at the end, while any other
		/// method hides at once.
		/// </summary>
		public new void Hide()
		{
			switch(_hideMethod)
			{
				case ShowHideMethod.Fade:
				{
					_targetOpacity = 0d;
					_hideWhenCompleted = true;
					_animation.Enabled = true;
				}
				break;

				case ShowHideMethod.HorisontalSlide:
				{
					Point loc = GetHorizontalHideLocation();

					_targetLocation    = loc;
					_hideWhenCompleted = true;
					_animation.Enabled = true;
				}
				break;

				case ShowHideMethod.VerticalSlide:
				{
					Point loc = GetVerticalHideLocation();

					_targetLocation    = loc;
					_hideWhenCompleted = true;
					_animation.Enabled = true;
				}
				break;

				default:
				{
					base.Hide();
				}
				break;
			}

			_visible = false;
		}

		bool _close;

		/// <summary>
		/// Marks a real close so OnClosing lets it through; any other close request is cancelled
		/// and turned into Hide.
		/// </summary>
		public new void Close()
		{
			_close = true;
			base.Close();
		}

		/// <summary>
		/// Returns a corner of the primary screen's working area with a 10 px margin. For a 1920 by
		/// 1040 area and a 310 by 130 window, BottomRight gives (1600, 900), and an unknown
		/// position keeps the current location.
		/// </summary>
		Point GetLocation()
		{
			Rectangle rwa = Screen.PrimaryScreen.WorkingArea;
			Point     loc = Location;

			switch(_position)
			{
				case NotifyPosition.TopLeft:     loc = new Point(rwa.Left + SCREEN_MARGIN, rwa.Top + SCREEN_MARGIN); break;
				case NotifyPosition.TopRight:    loc = new Point(rwa.Right  - Width  - SCREEN_MARGIN, rwa.Top + SCREEN_MARGIN); break;
				case NotifyPosition.BottomLeft:  loc = new Point(rwa.Left + SCREEN_MARGIN, rwa.Bottom - Height - SCREEN_MARGIN); break;
				case NotifyPosition.BottomRight: loc = new Point(rwa.Right - Width - SCREEN_MARGIN, rwa.Bottom - Height - SCREEN_MARGIN); break;
			}

			return loc;
		}

		/// <summary>
		/// Keeps the shown position's Y and puts X just past the left edge (-Width - 5) or 5 px
		/// past the primary screen's right edge.
		/// </summary>
		Point GetHorizontalHideLocation()
		{
			Point loc = GetLocation();

			switch(_position)
			{
				case NotifyPosition.BottomLeft:
				case NotifyPosition.TopLeft:     loc.X = -Width - 5; break;
				case NotifyPosition.BottomRight:
				case NotifyPosition.TopRight:    loc.X = Screen.PrimaryScreen.Bounds.Right + 5; break;
			}

			return loc;
		}

		Point GetVerticalHideLocation()
		{
			Point loc = GetLocation();

			switch(_position)
			{
				case NotifyPosition.TopLeft:
				case NotifyPosition.TopRight:    loc.Y = -Height - 5; break;
				case NotifyPosition.BottomRight:
				case NotifyPosition.BottomLeft:  loc.Y = Screen.PrimaryScreen.Bounds.Bottom + 5; break;
			}

			return loc;
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
			if(!_close) e.Cancel = true;

			base.OnClosing(e);
			if(!_close) Hide();
		}

		/// <summary>
		/// The starting point is reset only when the window sits at its last target, so a show that
		/// interrupts a running slide continues from where the window is. Each call starts a new
		/// background thread that hides the window at the deadline.
		/// </summary>
		void _show(LogEvent logEvent, int timeout)
		{
			ShowEvent(logEvent);

			Point loc = GetLocation();

			switch(_showMethod)
			{
				case ShowHideMethod.Fade:
				{
					if(Location == _targetLocation) Location = loc;
					// A fully opaque window restarts its fade from 0.
					if(Opacity == 1) Opacity                 = 0;
				}
				break;

				case ShowHideMethod.HorisontalSlide:
				{
					Point hide = GetHorizontalHideLocation();

					if(Location == _targetLocation) Location = hide;
					_targetLocation = loc;
				}
				break;

				case ShowHideMethod.VerticalSlide:
				{
					Point hide = GetVerticalHideLocation();

					if(Location == _targetLocation) Location = hide;
					_targetLocation = loc;
				}
				break;

				default:
				{
					if(Location == _targetLocation) Location = loc;
				}
				break;
			}

			User32.ShowWindow(Handle, SW.SHOWNOACTIVATE);
			_hideWhenCompleted = false;
			_targetOpacity     = 1d;
			_targetLocation    = loc;
			_animation.Enabled = true;

			_visible = true;

			_updated   = DateTime.Now;
			_closeTime = _updated.AddMilliseconds(timeout);
			var thread = new Thread(ShowThread) {IsBackground = true, Name = "Notify"};
			thread.Start();
		}

		void _update(LogEvent logEvent, int timeout)
		{
			lock(_sync)
			{
				// While the popup is shown, a new event only redraws it and pushes the deadline
				// back; the running ShowThread picks up the new _closeTime after its sleep.
				if(_visible)
				{
					ShowEvent(logEvent);
					_updated   = DateTime.Now;
					_closeTime = _updated.AddMilliseconds(timeout);
				}
				else _show(logEvent, timeout);
			}
		}

		public void Update(LogEvent logEvent, int timeout)
		{
			// Calls from other threads are queued on the thread that created the window and return
			// at once.
			if(InvokeRequired)
			{
				BeginInvoke(new UpdateDelegate(_update), logEvent, timeout);
			}
			else _update(logEvent, timeout);
		}

		delegate void UpdateDelegate(LogEvent logEvent, int timeout);

		readonly object _sync = new();

		/// <summary>
		/// Sleeps until the deadline and rereads it under the lock after each sleep, since _update
		/// may extend it. With a 5000 ms deadline and an update at 3000 ms moving it to 8000 ms,
		/// the first sleep is followed by about 3000 ms more. Hide is then marshalled to the UI
		/// thread.
		/// </summary>
		void ShowThread()
		{
			DateTime closeTime, now = DateTime.Now;

			lock(_sync) closeTime = _closeTime;

			while(now < closeTime)
			{
				var ms = (int) ((closeTime - now).TotalMilliseconds + 0.5);
				if(ms <= 0)
				{
					break;
				}

				Thread.Sleep(ms);
				lock(_sync) closeTime = _closeTime;

				now = DateTime.Now;
			}

			if(InvokeRequired)
			{
				BeginInvoke(new MethodInvoker(Hide));
			}
			else
			{
				Hide();
			}
		}
	}
}
