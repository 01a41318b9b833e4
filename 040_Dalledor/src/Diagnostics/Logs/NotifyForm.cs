/*
 * Shows one log event at a time in a small topmost popup that never takes focus, animated by a 10
 * ms WinForms timer. Update may be called from any thread and is marshalled to the UI thread.
 * There, _update either redraws the visible popup and pushes its deadline later, or runs _show.
 * _show sets the target opacity and location and starts a background thread that waits until
 * _closeTime and then calls Hide. _closeTime is shared with that thread under _sync. Prepare
 * places and hides the window first, so the first _show finds Location equal to _targetLocation
 * and starts from the off-screen position.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Threading;
using System.Windows.Forms;
using Dalledor.Properties;

namespace Dalledor.Diagnostics.Logs
{
    internal class NotifyForm : Form
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(NotifyForm));

        /// <summary>
        /// Signature of _update, so that Update can pass it to BeginInvoke.
        /// </summary>
        private delegate void UpdateDelegate(LogEvent logEvent, int timeout);
        
        private DateTime _updated;
        /// <summary>
        /// The deadline for the pending hide. ShowThread reads it under _sync on each wake-up, so
        /// setting a later value delays the hide.
        /// </summary>
        private DateTime _closeTime;
        /// <summary>
        /// Set by _show and cleared by Hide as soon as hiding starts, so an Update during a hide
        /// animation goes through _show again.
        /// </summary>
        private bool _visible;
        private readonly ShowHideMethod _showMethod;
        private readonly ShowHideMethod _hideMethod;
        private readonly NotifyPosition _position;
        /// <summary>
        /// The targets below are what OnAnimationTick moves the real Opacity, ClientSize and
        /// Location toward, one step per tick.
        /// </summary>
        private double _targetOpacity;
        private Point _targetLocation;
        private Size _targetSize;
        /// <summary>
        /// When true, the window is hidden once every animated value has reached its target.
        /// </summary>
        private bool _hideWhenCompleted;
        private System.Windows.Forms.Timer _animation;
        /// <summary>
        /// Offscreen image with the rendered event, sized to the initial 300x100 client area;
        /// OnPaint copies from it.
        /// </summary>
        private Bitmap _buffer;
        /// <summary>
        /// Used as the 10 px gap from the working-area edge, the 10 ms timer interval and the total
        /// text inset.
        /// </summary>
        private const int SCREEN_MARGIN = 10;
        /// <summary>
        /// Only Close sets this; OnClosing turns every other close into a Hide.
        /// </summary>
        private bool _close;

        public NotifyForm(ShowHideMethod showMethod, ShowHideMethod hideMethod, NotifyPosition notifyPosition)
        {
            _showMethod = showMethod;
            _hideMethod = hideMethod;
            _position = notifyPosition;

            AutoScaleMode = AutoScaleMode.None;
            BackColor = SystemColors.Window;
            ClientSize = new Size(300, 100);
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = " ";
            ImeMode = ImeMode.Disable;
            TopMost = true;

            _buffer = new Bitmap(ClientSize.Width, ClientSize.Height);

            // Stays disabled until a show or hide sets new targets.
            _animation = new System.Windows.Forms.Timer(){Interval = SCREEN_MARGIN, Enabled = false};
            _animation.Tick += OnAnimationTick;
        }

        /// <summary>
        /// Each tick steps opacity by 0.05, client size by 5 px and location by 8 px on each axis
        /// toward their targets, clamping any overshoot to the target. A 317 px slide takes 40
        /// ticks, the last one clamped from 320. A fade from 0 to 1 takes 20 ticks.
        /// </summary>
        private void OnAnimationTick(object sender, System.EventArgs e)
        {
            bool
                opacity = false,
                size = false,
                location = false;

            double opacityValue = Opacity;
            double opacityStep = 0.05;

            // Exact comparison is enough because the clamp below sets the final value to the
            // target itself.
            if (opacityValue == _targetOpacity)
                opacity = false;
            else
            {
                if (opacityValue > _targetOpacity)
                    opacityStep = -opacityStep;

                opacityValue += opacityStep;

                // && binds tighter than ||, so each half checks overshoot in its own direction.
                if (opacityStep < 0 && opacityValue < _targetOpacity || opacityStep > 0 && opacityValue > _targetOpacity)
                    opacityValue = _targetOpacity;

                Opacity = opacityValue;

                opacity = true;
            }

            Size
                mySize = ClientSize;

            int
                sizeStepX = 0,
                sizeStepY = 0;

            // ShowEvent sets _targetSize to the current ClientSize, so these steps only act if the
            // two differ.
            if (mySize.Width < _targetSize.Width)
                sizeStepX = 5;
            else if (mySize.Width > _targetSize.Width)
                sizeStepX = -5;

            if (mySize.Height < _targetSize.Height)
                sizeStepY = 5;
            else if (mySize.Height > _targetSize.Height)
                sizeStepY = -5;

            if (sizeStepX == 0 && sizeStepY == 0)
                size = false;
            else
            {
                mySize.Width += sizeStepX;
                mySize.Height += sizeStepY;

                if (sizeStepX > 0 && mySize.Width > _targetSize.Width || sizeStepX < 0 && mySize.Width < _targetSize.Width)
                    mySize.Width = _targetSize.Width;
               
                if (sizeStepY > 0 && mySize.Height > _targetSize.Height || sizeStepY < 0 && mySize.Height < _targetSize.Height)
                    mySize.Height = _targetSize.Height;

                ClientSize = mySize;

                size = true;
            }

            Point
                myLocation = Location;

            int
                locationStepX = 0,
                locationStepY = 0;

            if (myLocation.X < _targetLocation.X)
                locationStepX = 8;
            else if (myLocation.X > _targetLocation.X)
                locationStepX = -8;

            if (myLocation.Y < _targetLocation.Y)
                locationStepY = 8;
            else if (myLocation.Y > _targetLocation.Y)
                locationStepY = -8;

            if (locationStepX == 0 && locationStepY == 0)
                location = false;
            else
            {
                myLocation.X += locationStepX;
                myLocation.Y += locationStepY;

                if (locationStepX > 0 && myLocation.X > _targetLocation.X || locationStepX < 0 && myLocation.X < _targetLocation.X)
                    myLocation.X = _targetLocation.X;

                if (locationStepY > 0 && myLocation.Y > _targetLocation.Y || locationStepY < 0 && myLocation.Y < _targetLocation.Y)
                    myLocation.Y = _targetLocation.Y;

                Location = myLocation;

                location = true;
            }

            // The timer stops once a tick finds nothing left to change.
            if (!location && !size && !opacity)
            {
                if (_hideWhenCompleted)
                    base.Hide();

                _animation.Enabled = false;
            }
        }

        /// <summary>
        /// Answers activation messages with zero and WM_MOUSEACTIVATE with MA_NOACTIVATE (3), so
        /// clicking does not focus the popup. WM_NCHITTEST reports HTCLIENT (1). A non-client
        /// button press reaches default handling only when wParam is HTCLOSE (0x14).
        /// </summary>
        protected override void DefWndProc(ref System.Windows.Forms.Message m)
        {
            switch ((Native.WM)m.Msg)
            {
                case Native.WM.ACTIVATE:
                case Native.WM.SETFOCUS:
                case Native.WM.ACTIVATEAPP: m.Result= System.IntPtr.Zero; break;
                case Native.WM.NCHITTEST: m.Result = new System.IntPtr(0x01); break;
                case Native.WM.NCLBUTTONDOWN: if(((int)m.WParam)!=0x14) m.Result = System.IntPtr.Zero; else base.DefWndProc(ref m); break;
                case Native.WM.MOUSEACTIVATE: m.Result = new System.IntPtr(3); break;
                default: base.DefWndProc(ref m); break;
            }
        }

        /// <summary>
        /// Along with ShowWithoutActivation, keeps the popup from taking focus when it is shown.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams myParams = base.CreateParams;
                myParams.ExStyle |= 0x08000000; // WS_EX_NOACTIVATE
                return myParams;
            }
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        /// <summary>
        /// Picks the caption icon and a watermark image from the event level. Levels other than
        /// these five keep the previous icon and draw no image. It then renders into _buffer,
        /// re-enables the timer and invalidates so OnPaint shows the new picture.
        /// </summary>
        private void ShowEvent(LogEvent logEvent)
        {
            Bitmap image = null;
            if (logEvent.Level == Level.Fatal)
            {
                Icon = Resources.fatal;
                image = Resources.img_error;
            }
            else if (logEvent.Level == Level.Error)
            {
                Icon = Resources.error;
                image = Resources.img_error;
            }
            else if (logEvent.Level == Level.Warn)
            {
                Icon = Resources.warning;
                image = Resources.img_warning;
            }
            else if (logEvent.Level == Level.Info)
            {
                Icon = Resources.info;
                image = Resources.img_info;
            }
            else if (logEvent.Level == Level.Debug)
            {
                Icon = Resources.debug;
                image = Resources.img_info;
            }
            // The caption shows the event timestamp.
            Text = string.Format("{0:dd.MM.yyyy HH:mm:ss}", logEvent.TimeStamp);

            using (Graphics graphics = Graphics.FromImage(_buffer))
            {
                graphics.Clear(SystemColors.Window);
                graphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
                if (image != null)
                {
                    ImageAttributes attributes = new ImageAttributes();
                    // Keeps the colours and scales alpha to 0.11, which draws the image as a faint
                    // watermark.
                    attributes.SetColorMatrix(new ColorMatrix(
                        new[]
                        {
                            new[] {1.0f, 0f, 0f, 0f, 0f}, // red scaling factor of 1
                            new[] {0f, 1.0f, 0f, 0f, 0f}, // green scaling factor of 1
                            new[] {0f, 0f, 1.0f, 0f, 0f}, // blue scaling factor of 1
                            new[] {0f, 0f, 0f, 0.11f, 0f}, // alpha scaling factor of 0.11
                            new[] {0f, 0f, 0f, 0f, 1f}
                        }));
                    // Shifted up and left by a third of its width and a quarter of its height, so
                    // a 48x48 image starts at (-16,-12) and is partly cropped.
                    graphics.DrawImage(image, new Rectangle(new Point(-image.Width/3, -image.Height/4), image.Size), 0, 0,
                        image.Width, image.Height, GraphicsUnit.Pixel, attributes);
                }


                // A 5 px inset on every side, since the full 10 px margin is taken off width and
                // height.
                RectangleF rect = new RectangleF(5, 5, ClientSize.Width - SCREEN_MARGIN, ClientSize.Height - SCREEN_MARGIN);
                StringFormat format = new StringFormat();
                // Text comes from Message.ToString(), or else the exception message, or else the
                // exception's full type name. Empty text draws nothing.
                string text = string.Empty;
                if (logEvent.Message != null)
                    text = logEvent.Message.ToString();
                else if (logEvent.Exception != null)
                {
                    if (string.IsNullOrEmpty(logEvent.Exception.Message))
                        text = logEvent.Exception.GetType().FullName;
                    else
                        text = logEvent.Exception.Message;
                }
                if (!string.IsNullOrEmpty(text))
                    graphics.DrawString(text, Font, SystemBrushes.WindowText, rect, format);
            }

            // Keeps the size animation idle by making the target equal the current size.
            _targetSize = ClientSize;
            _animation.Enabled = true;

            Invalidate();
        }

        /// <summary>
        /// Left empty because OnPaint copies the buffer over the invalid area, so there is nothing
        /// to erase first.
        /// </summary>
        protected override void OnPaintBackground(PaintEventArgs e){}

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.DrawImage(_buffer, e.ClipRectangle, e.ClipRectangle, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Reading Handle creates the native window, so Update can marshal to the UI thread. Its
        /// resting position is set and the window hidden. Whichever form was active beforehand is
        /// reactivated.
        /// </summary>
        public void Prepare()
        {
            var activeForm = ActiveForm;

            Location = _targetLocation = GetLocation();
            Native.User32.ShowWindow(Handle, Native.SW.HIDE);
            if (activeForm!=null)
                activeForm.Activate();
        }

        /// <summary>
        /// Hides this class's own Hide for callers that hold a NotifyForm. Fade and the slides
        /// start an outbound animation that ends in base.Hide; any other method hides at once.
        /// </summary>
        public new void Hide()
        {
            switch (_hideMethod)
            {
                case ShowHideMethod.Fade:
                    _targetOpacity = 0;
                    _hideWhenCompleted = true;
                    _animation.Enabled = true;
                    break;
                case ShowHideMethod.HorisontalSlide:
                    Point horisontalTargetLocation = GetHorisontalHideLocation();
                    _targetLocation = horisontalTargetLocation;
                    _hideWhenCompleted = true;
                    _animation.Enabled = true;
                    break;
                case ShowHideMethod.VerticalSlide:
                    Point verticalTargetLocation = GetVerticalHideLocation();
                    _targetLocation = verticalTargetLocation;
                    _hideWhenCompleted = true;
                    _animation.Enabled = true;
                    break;
                default:
                    base.Hide();
                    break;
            }

            _visible = false;
        }

        public new void Close()
        {
            _close = true;
            base.Close();
        }

        /// <summary>
        /// The corner of the primary screen's working area chosen by _position, 10 px in from each
        /// edge. With a working-area right edge of 1920 and a Width of 316, TopRight gives X = 1920
        /// - 316 - 10 = 1594. Any other position keeps the current Location.
        /// </summary>
        private Point GetLocation()
        {
            var screen = Screen.PrimaryScreen;
            var screenRectangle = screen.WorkingArea;

            Point targetPosition = Location;
            switch (_position)
            {
                case NotifyPosition.TopLeft:
                    targetPosition = new Point(screenRectangle.Left + SCREEN_MARGIN, screenRectangle.Top + SCREEN_MARGIN);
                    break;
                case NotifyPosition.TopRight:
                    targetPosition = new Point(screenRectangle.Right - Width - SCREEN_MARGIN, screenRectangle.Top + SCREEN_MARGIN);
                    break;
                case NotifyPosition.BottomLeft:
                    targetPosition = new Point(screenRectangle.Left + SCREEN_MARGIN, screenRectangle.Bottom - Height - SCREEN_MARGIN);
                    break;
                case NotifyPosition.BottomRight:
                    targetPosition = new Point(screenRectangle.Right - Width - SCREEN_MARGIN, screenRectangle.Bottom - Height - SCREEN_MARGIN);
                    break;
            }

            return targetPosition;

        }

        /// <summary>
        /// Keeps the resting Y and puts X 5 px past the left edge, or past the right edge of the
        /// full screen bounds.
        /// </summary>
        private Point GetHorisontalHideLocation()
        {
            Point targetPoint = GetLocation();
            switch (_position)
            {
                case NotifyPosition.BottomLeft:
                case NotifyPosition.TopLeft:
                    targetPoint.X = -Width - 5;
                    break;
                case NotifyPosition.BottomRight:
                case NotifyPosition.TopRight:
                    targetPoint.X = Screen.PrimaryScreen.Bounds.Right + 5;
                    break;
            }
            return targetPoint;
        }

        /// <summary>
        /// Keeps the resting X and puts Y 5 px above the top or below the bottom of the screen
        /// bounds.
        /// </summary>
        private Point GetVerticalHideLocation()
        {
            Point targetPoint = GetLocation();
            switch (_position)
            {
                case NotifyPosition.BottomLeft:
                case NotifyPosition.BottomRight:
                    targetPoint.Y = Screen.PrimaryScreen.Bounds.Bottom + 5;
                    break;
                case NotifyPosition.TopLeft:
                case NotifyPosition.TopRight:
                    targetPoint.Y = -Height - 5;
                    break;
            }
            return targetPoint;
        }

        /// <summary>
        /// Cancels every close not requested through Close, so the close button animates the popup
        /// away instead of disposing it.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (_close == false)
                e.Cancel = true;

            base.OnClosing(e);

            if (_close == false)
                Hide();
        }

        /// <summary>
        /// Guards _closeTime between the UI thread and ShowThread, and serialises _update.
        /// </summary>
        private readonly object _sync = new object();

        /// <summary>
        /// Runs on the UI thread. The window jumps to its start position only while it rests at
        /// _targetLocation, so a show during a running animation carries on from where it is. The
        /// targets are then set to the resting state and a new waiting thread is started.
        /// </summary>
        private void _show(LogEvent logEvent, int timeout)
        {
            ShowEvent(logEvent);

            Point targetLocation = GetLocation();

            switch (_showMethod)
            {
                case ShowHideMethod.Fade:
                    if (Location == _targetLocation)
                        Location = targetLocation;

                    // A fully opaque popup restarts its fade from 0. A partly faded one continues
                    // from its current opacity.
                    if (Opacity == 1)
                        Opacity = 0;
                    break;
                case ShowHideMethod.HorisontalSlide:
                    Point horisontalTargetLocation = GetHorisontalHideLocation();
                    if (Location == _targetLocation)
                        Location = horisontalTargetLocation;
                    _targetLocation = targetLocation;
                    break;
                case ShowHideMethod.VerticalSlide:
                    Point verticalTargetLocation = GetVerticalHideLocation();
                    if (Location == _targetLocation)
                        Location = verticalTargetLocation;
                    _targetLocation = targetLocation;
                    break;
                default:
                    if (Location == _targetLocation)
                        Location = targetLocation;
                    break;
            }

            // Shows the window without activating it, in keeping with WS_EX_NOACTIVATE.
            Native.User32.ShowWindow(Handle, Native.SW.SHOWNOACTIVATE);

            _hideWhenCompleted = false;

            _targetOpacity = 1;
            _targetLocation = targetLocation;
            _animation.Enabled = true;

            _visible = true;
            _updated = DateTime.Now;
            // timeout is in milliseconds from now.
            _closeTime = _updated.AddMilliseconds(timeout);

            // A background thread, so it does not keep the process alive.
            Thread showThread = new Thread(ShowThread) { IsBackground = true, Name = "Notify"};
            showThread.Start();
        }

        /// <summary>
        /// A visible popup is redrawn in place and its deadline moved. The waiting thread picks up
        /// the new deadline when its current sleep ends.
        /// </summary>
        private void _update(LogEvent logEvent, int timeout)
        {
            lock(_sync)
            {
                if (_visible)
                {
                    ShowEvent(logEvent);
             
                    _updated = DateTime.Now;
                    _closeTime = _updated.AddMilliseconds(timeout);
                }
                else
                    _show(logEvent, timeout);
            }
        }

        /// <summary>
        /// Safe to call from any thread. Off the UI thread it queues _update with BeginInvoke and
        /// returns without waiting.
        /// </summary>
        public void Update(LogEvent logEvent, int timeout)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateDelegate(_update), new object[] { logEvent, timeout });
                return;
            }

            _update(logEvent, timeout);
        }

        /// <summary>
        /// Sleeps until the deadline, then rereads _closeTime, because an update may have moved it
        /// later. It loops until the current time has passed the deadline, then hides on the UI
        /// thread.
        /// </summary>
        private void ShowThread()
        {
            DateTime closeTime;

            DateTime now = DateTime.Now;

            lock(_sync)
                closeTime = _closeTime;

            while (now < closeTime)
            {
                // Rounded to the nearest millisecond: 1500.4 ms gives 1500, and any remainder
                // under half a millisecond gives 0 and ends the wait.
                int waitTime = (int)((closeTime - now).TotalMilliseconds+0.5);

                if (waitTime <= 0)
                    break;

                Thread.Sleep(waitTime);

                lock (_sync)
                    closeTime = _closeTime;

                now=DateTime.Now;
            }

            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(Hide));
                return;
            }

            Hide();
        }
    }
}
