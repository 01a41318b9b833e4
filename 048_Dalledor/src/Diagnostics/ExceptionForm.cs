/*
 * Shows an error, warning or information dialog built around an optional exception. The
 * constructors fill the title, message and detail tabs (properties, stack, inner exception, loaded
 * assemblies) and pre-render the bitmaps for the "Additional Information" expander. OnLoad picks
 * DPI-sized icons, and the Load handler then lays out a custom-painted ExceptionDisplay, shrinks
 * the form to fit it and centers the form. The copy and mail actions render a text report through
 * an IExceptionLayout and put it on the clipboard, using an STA thread when needed. The exit
 * button raises AppExit, and the inner-exception link opens another ExceptionForm owned by this
 * one.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.Versioning;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Dalledor.Controls;
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.GdiPlus;
using Dalledor.Layout;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;

namespace Dalledor.Diagnostics
{
    [SupportedOSPlatform("windows")]
    public partial class ExceptionForm : Form
    {
        /// <summary>
        /// Control.DeviceDpi, which mono's WinForms lacks (MissingMethodException); there the
        /// default 96 DPI stands for it. Used by the form, ExceptionDisplay, LogView and VideoGrid.
        /// </summary>
        internal static int DeviceDpiOf(Control control) => Type.GetType("Mono.Runtime") == null ? ControlDeviceDpi(control) : DpiUtility.DefaultDpi;

        /// <summary>
        /// The Control.DeviceDpi reference sits in its own non-inlined method, so it is resolved
        /// only when this method is compiled, which DeviceDpiOf skips under Mono.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int ControlDeviceDpi(Control control) => control.DeviceDpi;

        /// <summary>
        /// Hides Control.DeviceDpi, so every DPI computation in the form goes through DeviceDpiOf
        /// and gets 96 under Mono.
        /// </summary>
        private new int DeviceDpi => DeviceDpiOf(this);

        /// <summary>
        /// Holds the start and end colours of a vertical gradient, one pair per ExceptionFormStyle.
        /// </summary>
        private readonly struct LinearGradientColors
        {
            public LinearGradientColors(Color color1, Color color2)
            {
                Color1 = color1;
                Color2 = color2;
            }

            public Color Color1 { get; }
            public Color Color2 { get; }
        }

        /// <summary>
        /// Owner-drawn control for the message area: a faint watermark image, an optional title
        /// with an icon, the message text and, when enabled, one shaded row per inner exception.
        /// Measure and OnPaint use the same margins and flow, so the measured height matches what
        /// is drawn.
        /// </summary>
        private sealed class ExceptionDisplay : Control
        {
            /// <summary>
            /// Same DPI indirection as the form, applied to this control's own handle.
            /// </summary>
            private new int DeviceDpi => DeviceDpiOf(this);

            /// <summary>
            /// Leaves red, green and blue unchanged and multiplies alpha by 0.11, so the watermark
            /// image is drawn at about 11% opacity.
            /// </summary>
            private static readonly ColorMatrix _cm = new ColorMatrix(new[]
            {
                new[] { 1.0f, 0.0f, 0.0f, 0.0f, 0.0f },
                new[] { 0.0f, 1.0f, 0.0f, 0.0f, 0.0f },
                new[] { 0.0f, 0.0f, 1.0f, 0.0f, 0.0f },
                new[] { 0.0f, 0.0f, 0.0f, 0.11f, 0.0f },
                new[] { 0.0f, 0.0f, 0.0f, 0.0f, 1.0f }
            });

            /// <summary>
            /// Fully owner-painted and double-buffered; Opaque plus the full-rectangle fill in
            /// OnPaint means the background is never erased separately.
            /// </summary>
            public ExceptionDisplay()
            {
                SetStyle(ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.Opaque, true);
                SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.ContainerControl, false);
            }

            public string? MessageTitle { get; set; }
            public string? MessageText { get; set; }
            public Exception? Exception { get; set; }
            public bool ShowInnerExceptions { get; set; }
            public ExceptionFormStyle Style { get; set; }

            /// <summary>
            /// Computes the height OnPaint will need for the current width by walking the same
            /// title, text and inner-exception steps. The caller must set Width first, and
            /// ushort.MaxValue serves as an unbounded height for wrapping.
            /// </summary>
            public Size Measure()
            {
                // At 96 DPI the identity converter is used; otherwise the design-time pixel
                // margins are scaled, so at 144 DPI a 6 becomes 9.
                var dpiConverter = DeviceDpi == DpiUtility.DefaultDpi ? DpiConverter.Identity : new DpiConverter(Dpi.Default, new Dpi(DeviceDpi));

                int leftMargin = dpiConverter.RescaleX(6);
                int rightMargin = dpiConverter.RescaleX(5);
                int topMargin = dpiConverter.RescaleY(5);
                int bottomMargin = dpiConverter.RescaleX(5);
                int lineInterval = dpiConverter.RescaleY(1);
                int statementMargin = dpiConverter.RescaleY(5);
                int statementInterval = dpiConverter.RescaleY(2);

                // Available text width; at 96 DPI a 466-pixel control leaves 456.
                int width = Width - (rightMargin + bottomMargin);
                var point = new Point(rightMargin, topMargin);

                if (!string.IsNullOrEmpty(MessageTitle))
                {
                    // The title is measured at 12 points in the control's font family, as OnPaint
                    // draws it; the font is disposed after measuring.
                    using var font = new Font(Font.FontFamily, 12, Font.Style, GraphicsUnit.Point, Font.GdiCharSet, false);
                    var sz = TextRenderer.MeasureText(MessageTitle, font, new Size(width, ushort.MaxValue));
                    point.Y += sz.Height + statementMargin;
                }

                if (!string.IsNullOrEmpty(MessageText))
                {
                    var sz = TextRenderer.MeasureText(MessageText, Font, new Size(width, ushort.MaxValue), TextFormatFlags.WordBreak);
                    point.Y += sz.Height + statementInterval;
                }

                // Inner-exception rows are indented by leftMargin to leave room for the coloured
                // strip OnPaint draws beside each one.
                point.X += leftMargin;

                // Only the inner chain is listed, starting below the top exception, because the
                // top exception's message is already MessageText.
                if (Exception != null && ShowInnerExceptions)
                {
                    var exc = Exception.InnerException;
                    while (exc != null)
                    {
                        // An exception with an empty message is shown by its type name alone,
                        // without a trailing colon.
                        var message = $"{exc.GetType()}: {exc.Message}";
                        if (string.IsNullOrEmpty(exc.Message))
                            message = exc.GetType().ToString();

                        var sz = TextRenderer.MeasureText(message, Font, new Size(width - leftMargin, ushort.MaxValue), TextFormatFlags.WordBreak);
                        exc = exc.InnerException;
                        point.Y += sz.Height + statementInterval;
                    }
                }

                // Width is kept as set; only the height comes from the layout.
                return new Size(Width, point.Y);
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                var g = e.Graphics;
                // Same margin scaling as Measure, so painting lines up with the measured size.
                var dpiConverter = DeviceDpi == DpiUtility.DefaultDpi ? DpiConverter.Identity : new DpiConverter(Dpi.Default, new Dpi(DeviceDpi));

                int leftMargin = dpiConverter.RescaleX(6);
                int rightMargin = dpiConverter.RescaleX(5);
                int topMargin = dpiConverter.RescaleY(5);
                int bottomMargin = dpiConverter.RescaleX(5);
                int lineInterval = dpiConverter.RescaleY(1);
                int statementMargin = dpiConverter.RescaleY(5);
                int statementInterval = dpiConverter.RescaleY(2);
                int width = Width - (rightMargin + bottomMargin);

                // Only the clip rectangle is filled, which is enough because the control is opaque
                // and double-buffered.
                g.FillRectangle(SystemBrushes.Window, e.ClipRectangle);

                int titleMarginLeft = 0;

                // Large faint image for the background corner; any other style value draws none.
                var messageImage = Style switch
                {
                    ExceptionFormStyle.Information => ExceptionFormImages.Info,
                    ExceptionFormStyle.Warning => ExceptionFormImages.Warning,
                    ExceptionFormStyle.Error => ExceptionFormImages.Error,
                    _ => null
                };

                // Icon pixel size scales with DPI using integer arithmetic: 96 gives 16, 120 gives
                // 20, 144 gives 24.
                var iconSize = 16 * DeviceDpi / DpiUtility.DefaultDpi;
                var titleImage = Style switch
                {
                    ExceptionFormStyle.Information => LogViewIconSet.Default.Info?.GetIcon(iconSize),
                    ExceptionFormStyle.Warning => LogViewIconSet.Default.Warning?.GetIcon(iconSize),
                    ExceptionFormStyle.Error => LogViewIconSet.Default.Error?.GetIcon(iconSize),
                    _ => null
                };

                // The watermark rectangle starts at minus a third of the width and minus a quarter
                // of the height, so its top-left part is clipped off the control, then it is
                // DPI-scaled.
                if (messageImage != null)
                {
                    using var ia = new ImageAttributes();
                    ia.SetColorMatrix(_cm);
                    g.DrawImage(
                        messageImage,
                        dpiConverter.Rescale(new Rectangle(new Point(-messageImage.Width / 3, -messageImage.Height / 4), messageImage.Size)),
                        0,
                        0,
                        messageImage.Width,
                        messageImage.Height,
                        GraphicsUnit.Pixel,
                        ia
                    );
                }

                // Drawing starts at rightMargin, as in Measure, so both walk the same coordinates.
                var ptDraw = new Point(rightMargin, topMargin);
                if (!string.IsNullOrEmpty(MessageTitle))
                {
                    using var font = new Font(Font.FontFamily, 12, Font.Style, GraphicsUnit.Point, Font.GdiCharSet, false);
                    var sz = TextRenderer.MeasureText(g, MessageTitle, font, new Size(width, ushort.MaxValue));

                    if (titleImage != null)
                    {
                        // Centres the icon vertically on the title line; a 22-pixel title with a
                        // 16-pixel icon places it 3 pixels below topMargin.
                        g.DrawImage(titleImage, new Rectangle(rightMargin, topMargin + (((int)(sz.Height + 0.5)) - iconSize) / 2, iconSize, iconSize));
                        // The title text is pushed right by the icon width plus a scaled 2-pixel
                        // gap.
                        titleMarginLeft = titleImage.Width + dpiConverter.RescaleX(2);
                    }

                    // The title is single-line with an ellipsis, so a long type name is cut rather
                    // than wrapped.
                    TextRenderer.DrawText(
                        g,
                        MessageTitle,
                        font,
                        new Rectangle(Point.Add(ptDraw, new Size(titleMarginLeft, 0)), new Size(width - titleMarginLeft, sz.Height)),
                        SystemColors.WindowText,
                        TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis
                    );
                    ptDraw.Y += (int)(sz.Height + 0.5) + statementMargin;
                }

                if (!string.IsNullOrEmpty(MessageText))
                {
                    var sz = TextRenderer.MeasureText(g, MessageText, Font, new Size(width, ushort.MaxValue), TextFormatFlags.WordBreak);
                    TextRenderer.DrawText(g, MessageText, Font, new Rectangle(ptDraw, sz), SystemColors.WindowText, TextFormatFlags.WordBreak);
                    ptDraw.Y += (int)(sz.Height + 0.5) + statementInterval;
                }

                // Same indent as in Measure, keeping the rows inside the measured height.
                ptDraw.X += leftMargin;

                if (Exception != null && ShowInnerExceptions)
                {
                    var exc = Exception.InnerException;
                    while (exc != null)
                    {
                        var message = $"{exc.GetType()}: {exc.Message}";
                        if (string.IsNullOrEmpty(exc.Message))
                            message = exc.GetType().ToString();

                        // The colour pair is indexed by the numeric Style value, so the order of
                        // _gradients must follow ExceptionFormStyle's order.
                        var colors = _gradients[(int)Style];
                        var sz = TextRenderer.MeasureText(g, message, Font, new Size(width - leftMargin, ushort.MaxValue), TextFormatFlags.WordBreak);
                        // A narrow gradient strip fills the indent to the left of each row,
                        // leftMargin minus 2 pixels wide and as tall as the wrapped message.
                        var rc = new RectangleF(rightMargin, ptDraw.Y, leftMargin - 2, sz.Height);
                        using (var lgb = new LinearGradientBrush(rc, colors.Color1, colors.Color2, LinearGradientMode.Vertical))
                            g.FillRectangle(lgb, rc);

                        // The rest of the row gets a translucent tint of the first colour (alpha
                        // 30 of 255), and a line in that colour marks the row's top edge.
                        rc.X = rc.Right;
                        rc.Width = (width - leftMargin - 2);
                        using (var br = new SolidBrush(Color.FromArgb(0x1e, colors.Color1)))
                            g.FillRectangle(br, rc);

                        using (var pen = new Pen(colors.Color1))
                            g.DrawLine(pen, rightMargin, rc.Y, width, rc.Y);

                        TextRenderer.DrawText(g, message, Font, new Rectangle(ptDraw, sz), SystemColors.WindowText, TextFormatFlags.WordBreak);
                        exc = exc.InnerException;
                        ptDraw.Y += sz.Height + statementInterval;
                    }
                }
            }
        }

        /// <summary>
        /// Builds an icon resource from the entry assembly's embedded PNGs using a name pattern
        /// with a {0} slot and the list of sizes available for it.
        /// </summary>
        private static IIconResource MakeIcon(string name, params int[] sizes)
        {
            return new AssemblyEmbeddedResourceIcon(typeof(ExceptionForm).Assembly, "Dalledor.ExceptionForm.Images." + name + "-{0}.png", sizes);
        }

        private static IIconResource ClockIcon { get; } = MakeIcon("clock", 16, 24, 32);
        private static IIconResource MailIcon { get; } = MakeIcon("mail", 16, 24, 32);
        private static IIconResource CopyIcon { get; } = MakeIcon("copy", 16, 24, 32);
        private static IIconResource CollapseIcon { get; } = MakeIcon("collapse", 13);
        private static IIconResource ExpandIcon { get; } = MakeIcon("expand", 13);

        /// <summary>
        /// Scope used for every localized string key in this form and for Localize at the end of
        /// the main constructor.
        /// </summary>
        private static LocalizationScope LocalizationScope { get; } = new LocalizationScope(typeof(ExceptionForm).FullName!);
        private static readonly ILog Log = LogManager.GetLog(typeof(ExceptionForm));

        /// <summary>
        /// Raised by the exit button. OnFormLoad hides that button when nobody has subscribed by
        /// then.
        /// </summary>
        public event EventHandler? AppExit;

        /// <summary>
        /// Each assignment is used as a format template filled with the entry assembly's product,
        /// title, full version and compile date as {0} to {3}. An empty value selects the localized
        /// default, which yields a caption like "Error - [Product - v.version]".
        /// </summary>
        public override string Text
        {
            get => base.Text;
            set
            {
                var template = value;
                if (string.IsNullOrEmpty(template))
                    template = Locale.Current.GetString(LocalizationScope + "DefaultTitleFormat", "Error - [{0} - v.{2}]");

                base.Text = string.Format(template, AssemblyInfo.EntryAssembly.Product, AssemblyInfo.EntryAssembly.Title, AssemblyInfo.EntryAssembly.GetFullVersion(), AssemblyInfo.EntryAssembly.CompileDate);
            }
        }

        public Exception? Exception { get; }

        /// <summary>
        /// Replacement used when ExceptionHeader is set to null or empty.
        /// </summary>
        private const string DEFAULT_EXCEPTION_HEADER = "";

        private string _exceptionHeader;
        private bool _expanded = false;
        private bool _showDateTime = false;
        private string? _exceptionInfo = null;
        private readonly string _assembliesInfo;
        /// <summary>
        /// Expander images in four states: hover or normal, each collapsed or expanded (suffix c or
        /// e). They are rendered once in the constructor and swapped by the mouse and expand
        /// handlers.
        /// </summary>
        private readonly Bitmap _bmpButton_hc, _bmpButton_he, _bmpButton_nc, _bmpButton_ne;
        /// <summary>
        /// Tracks whether the pointer is over the expander, so Expand and Collapse choose the hover
        /// or normal image to match.
        /// </summary>
        private bool _btnHover = false;

        /// <summary>
        /// Strip colours per style in the order blue, amber, red, shared by the left band of the
        /// form and the inner-exception rows.
        /// </summary>
        private static readonly LinearGradientColors[] _gradients = new[]
        {
            new LinearGradientColors(Color.FromArgb(125, 125, 242), Color.FromArgb(205, 205, 255)),
            new LinearGradientColors(Color.FromArgb(242, 177, 0), Color.FromArgb(254, 205, 72)),
            new LinearGradientColors(Color.FromArgb(242, 0, 0), Color.FromArgb(254, 205, 205))
        };

        public string ExceptionHeader
        {
            get => _exceptionHeader;
            set
            {
                var str = value;
                if (string.IsNullOrEmpty(str))
                    str = DEFAULT_EXCEPTION_HEADER;
                _exceptionHeader = str;
            }
        }

        public bool ShowInnerExceptions { get; set; }
        public string? MessageTitle { get; }
        public string? MessageText { get; }
        public string EmailAddress { get; set; }
        public ExceptionFormStyle Style { get; set; }

        /// <summary>
        /// The mail icon and link are shown or hidden together; the getter reports the link's
        /// state.
        /// </summary>
        public bool SendEmailMessageButtonVisible
        {
            get => _lnkSendEmail.Visible;
            set
            {
                _picSendEmail.Visible = value;
                _lnkSendEmail.Visible = value;
            }
        }

        public bool ShowAdditionalInfo { get; set; }

        public DateTimeOffset DateTime { get; set; }

        /// <summary>
        /// Keeps the clock icon and the timestamp label in step with the flag.
        /// </summary>
        public bool ShowDateTime
        {
            get => _showDateTime;
            set
            {
                _showDateTime = value;
                _picClock.Visible = value;
                _lblDateTime.Visible = value;
            }
        }

        [CanBeNull]
        public IExceptionLayout? ExceptionLayout { get; set; }

        /// <summary>
        /// Main constructor; the other constructors chain here and then adjust style, timestamp or
        /// inner-exception display. Assigning Text an empty string applies the default title
        /// template from the entry assembly.
        /// </summary>
        public ExceptionForm(string? messageTitle, string? messageText, Exception? exception)
        {
            InitializeComponent();

            Text = string.Empty;

            DateTime = DateTimeOffset.Now;
            _showDateTime = true;
            EmailAddress = "support@vendor.example";
            Style = ExceptionFormStyle.Warning;

            Exception = exception;

            // Without visual styles the white back panel is stretched down to the buttons and the
            // form shortened by the same amount. With the designer values the close button's top
            // is 161 and the panel's bottom 148, so delta is 13.
            if (!Application.RenderWithVisualStyles)
            {
                _pnlBack.BackColor = BackColor;
                panel2.BackColor = BackColor;
                int delta = _btnClose.Top - _pnlBack.Bottom;
                _pnlBack.Height += delta;
                Height -= delta;
            }

            // With an exception, the title defaults to its type name. Its own message is used only
            // when no text is given, and only then is the inner-exception chain listed, since a
            // custom text replaces the message.
            if (Exception != null)
            {
                MessageTitle = string.IsNullOrEmpty(messageTitle) ? Exception.GetType().ToString() : messageTitle;
                if (string.IsNullOrEmpty(messageText))
                {
                    MessageText = Exception.Message;
                    ShowInnerExceptions = true;
                }
                else
                {
                    MessageText = messageText;
                    ShowInnerExceptions = false;
                }

                var typeFmt = Locale.Current.GetString(LocalizationScope + "TypeFormatString", "Type: {0}");
                _exceptionType.Text = string.Format(Locale.Current.Culture, typeFmt, Exception.GetType().FullName);
                _pgridException.SelectedObject = Exception;
                _txtStack.Text = Exception.StackTrace;
                // The assembly list is kept so the clipboard report can include it.
                _txtAssemblies.Text = _assembliesInfo = GetAssembliesInfo();

                if (Exception.InnerException != null)
                {
                    _innerExceptionType.Text = string.Format(Locale.Current.Culture, typeFmt, Exception.InnerException.GetType().FullName);
                    _pgridInnerException.SelectedObject = Exception.InnerException;
                }
                else
                {
                    // With no inner exception its tab page, found as the grid's parent, is removed
                    // from the tab control.
                    _tabControl.TabPages.Remove((TabPage)_pgridInnerException.Parent);
                }

                var font = Font;
                var title = Locale.Current.GetString(LocalizationScope + "AdditionalInformation", "Additional Information");
                // Hover bitmaps follow the rendering mode: a rounded gradient button with visual
                // styles, a flat bordered one without. Normal bitmaps are the same either way.
                if (Application.RenderWithVisualStyles)
                {
                    _bmpButton_hc = RenderHoverButton(title, font, _picAdditionalInfoExpander.Width, _picAdditionalInfoExpander.Height, false);
                    _bmpButton_he = RenderHoverButton(title, font, _picAdditionalInfoExpander.Width, _picAdditionalInfoExpander.Height, true);
                }
                else
                {
                    _bmpButton_hc = RenderHoverButton2(title, font, _picAdditionalInfoExpander.Width, _picAdditionalInfoExpander.Height, false);
                    _bmpButton_he = RenderHoverButton2(title, font, _picAdditionalInfoExpander.Width, _picAdditionalInfoExpander.Height, true);
                }
                _bmpButton_nc = RenderNormalButton(title, font, _picAdditionalInfoExpander.Width, _picAdditionalInfoExpander.Height, false);
                _bmpButton_ne = RenderNormalButton(title, font, _picAdditionalInfoExpander.Width, _picAdditionalInfoExpander.Height, true);
                _picAdditionalInfoExpander.BackgroundImage = _bmpButton_nc;

                // Without an exception the bitmaps are not rendered, and ShowAdditionalInfo stays
                // false so OnFormLoad hides the expander and detail panel.
                ShowAdditionalInfo = true;
            }
            else
            {
                MessageTitle = messageTitle;
                MessageText = messageText;
                ShowInnerExceptions = false;
                ShowAdditionalInfo = false;
            }

            // Runs last, after all texts have been set.
            this.Localize(LocalizationScope);
        }

        /// <summary>
        /// Both Error and Fatal map to the error style and Warn to warning; every other level,
        /// including debug ones, becomes information.
        /// </summary>
        private static ExceptionFormStyle ExceptionFormStyleFromLogLevel(Level level)
        {
            if (level == Level.Error)
                return ExceptionFormStyle.Error;
            else if (level == Level.Fatal)
                return ExceptionFormStyle.Error;
            else if (level == Level.Warn)
                return ExceptionFormStyle.Warning;
            else
                return ExceptionFormStyle.Information;
        }

        /// <summary>
        /// Builds the form from a log record. The empty title falls back to the exception type when
        /// there is one, the message combines the log and exception text, and the inner chain is
        /// always listed, overriding the main constructor's choice.
        /// </summary>
        public ExceptionForm(LogEvent logEvent)
            : this(string.Empty, GetMessage(logEvent), logEvent.Exception)
        {
            Style = ExceptionFormStyleFromLogLevel(logEvent.Level);
            ShowInnerExceptions = true;
            DateTime = logEvent.Timestamp;
        }

        /// <summary>
        /// Message-only dialog with a caller-supplied timestamp instead of the time of creation.
        /// </summary>
        public ExceptionForm(
            string? messageTitle, string? messageText, DateTimeOffset dateTime
        )
            : this(messageTitle, messageText, null)
        {
            ShowInnerExceptions = false;

            DateTime = dateTime;
        }

        public ExceptionForm(
            string? messageTitle, string? messageText
        )
            : this(messageTitle, messageText, null)
        {
            ShowInnerExceptions = false;
        }

        /// <summary>
        /// The null check runs only after the chained constructor has built the form. Empty title
        /// and text make the form use the exception's type name and message.
        /// </summary>
        public ExceptionForm(Exception exception)
            : this(string.Empty, string.Empty, exception)
        {
            Verify.Argument.IsNotNull(exception, nameof(exception));

            ShowInnerExceptions = true;
        }

        /// <summary>
        /// Icons are fetched at the DPI-scaled size before base.OnLoad raises Load, so the Load
        /// handler lays out controls that already have their images.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            _picClock.Image = ClockIcon.GetIcon(16 * DeviceDpi / DpiUtility.DefaultDpi);
            _picSendEmail.Image = MailIcon.GetIcon(16 * DeviceDpi / DpiUtility.DefaultDpi);
            _picCopyToClipboard.Image = CopyIcon.GetIcon(16 * DeviceDpi / DpiUtility.DefaultDpi);

            base.OnLoad(e);
        }

        /// <summary>
        /// Does nothing if already expanded; otherwise grows the form by the detail panel's height
        /// (250 at design size) and shows the panel.
        /// </summary>
        public void Expand()
        {
            if (_expanded) return;
            _picAdditionalInfoExpander.Image = _btnHover ? _bmpButton_he : _bmpButton_ne;
            Height += _pnlAdditionalInfoContent.Height;
            _pnlAdditionalInfoContent.Visible = true;
            _expanded = true;
        }

        /// <summary>
        /// Mirror of Expand: hides the panel first, then shrinks the form by the same height, so
        /// repeated calls cannot drift the size.
        /// </summary>
        public void Collapse()
        {
            if (!_expanded) return;
            _picAdditionalInfoExpander.Image = _btnHover ? _bmpButton_hc : _bmpButton_nc;
            _pnlAdditionalInfoContent.Visible = false;
            Height -= _pnlAdditionalInfoContent.Height;
            _expanded = false;
        }

        /// <summary>
        /// Re-renders the report on every call, so the latest title, text, timestamp and assembly
        /// list are used. Without a custom layout the default one is used.
        /// </summary>
        private void GenerateExceptionInfoText()
        {
            IExceptionLayout layout = ExceptionLayout ?? new DefaultExceptionLayout();
            _exceptionInfo = layout.Render(Exception, MessageTitle, MessageText, DateTime, _assembliesInfo);
        }

        /// <summary>
        /// Without an exception only the log message is used. With both texts they are joined on
        /// two lines: "Save failed" and "Disk full" give "Save failed" newline "Disk full". If the
        /// log message is empty, the exception message stands alone.
        /// </summary>
        private static string GetMessage(LogEvent logEvent)
        {
            if (logEvent.Exception == null)
                return logEvent.Message?.ToString() ?? string.Empty;

            var msgOfEx = logEvent.Exception.Message;
            var msgOfLog = logEvent.Message?.ToString() ?? string.Empty;

            if (msgOfLog != "")
            {
                if (msgOfEx != "")
                    return msgOfLog + Environment.NewLine + msgOfEx;
                else
                    return msgOfLog;
            }
            else
            {
                return msgOfEx;
            }
        }

        #region Render buttons

        /// <summary>
        /// Draws the hover look of the expander: a vertical light-blue gradient inset 2 pixels, a
        /// border made of four quarter arcs joined by four lines, then the label and the expand or
        /// collapse icon.
        /// </summary>
        private Bitmap RenderHoverButton(string text, Font font, int width, int height, bool expanded)
        {
            var bmp = new Bitmap(width, height);
            using var g = Graphics.FromImage(bmp);

            g.Clear(_picAdditionalInfoExpander.BackColor);
            g.SmoothingMode = SmoothingMode.HighQuality;

            RectangleF rect = new RectangleF(2, 2, width - 4, height - 4);
            using (var bg = new LinearGradientBrush(rect, Color.FromArgb(0xfb, 0xfd, 0xff), Color.FromArgb(0xed, 0xf5, 0xff), LinearGradientMode.Vertical))
                g.FillRectangle(bg, rect);

            using (var pen = new Pen(Color.FromArgb(0xb9, 0xd7, 0xfc)))
            {
                g.DrawArc(pen, 0, 0, 4, 4, -180, 90);
                g.DrawArc(pen, width - 5, 0, 4, 4, 0, -90);
                g.DrawArc(pen, width - 5, height - 5, 4, 4, 0, 90);
                g.DrawArc(pen, 0, height - 5, 4, 4, 180, -90);

                g.DrawLine(pen, 2, 0, width - 3, 0);
                g.DrawLine(pen, 2, height - 1, width - 3, height - 1);
                g.DrawLine(pen, 0, 2, 0, height - 3);
                g.DrawLine(pen, width - 1, 2, width - 1, height - 3);
            }

            var sf = new StringFormat
            {
                LineAlignment = StringAlignment.Center,
                Alignment = StringAlignment.Near
            };

            // The text rectangle is shifted right by its own height to leave a square on the left
            // for the icon: for a 206×23 button the text starts at x 21 and is 183 wide.
            rect.X += rect.Height;
            rect.Width -= rect.Height;

            g.DrawString(text, font, SystemBrushes.WindowText, rect, sf);

            // The icon is 13 pixels at 96 DPI and centred in the left square: (23 - 13) / 2 puts
            // it at 5,5.
            int icon_size = 13 * DeviceDpi / DpiUtility.DefaultDpi;
            var icon = expanded ? CollapseIcon.GetIcon(icon_size) : ExpandIcon.GetIcon(icon_size);
            if (icon is not null)
                g.DrawImage(icon, (height - icon_size) / 2, (height - icon_size) / 2, icon_size, icon_size);

            return bmp;
        }

        /// <summary>
        /// Hover look used without visual styles: a light fill inside a one-pixel dark rectangle,
        /// with the same text and icon placement as RenderHoverButton.
        /// </summary>
        private Bitmap RenderHoverButton2(string text, Font font, int width, int height, bool expanded)
        {
            var bmp = new Bitmap(width, height);
            using var g = Graphics.FromImage(bmp);

            g.Clear(_picAdditionalInfoExpander.BackColor);

            var rect2 = new Rectangle(1, 1, width - 2, height - 2);
            using (var bg = new SolidBrush(SystemColors.ControlLightLight))
                g.FillRectangle(bg, rect2);

            using (var pen = new Pen(SystemColors.ControlDarkDark))
                g.DrawRectangle(pen, 0, 0, width - 1, height - 1);

            var sf = new StringFormat
            {
                LineAlignment = StringAlignment.Center,
                Alignment = StringAlignment.Near
            };

            var rect = new RectangleF(2, 2, width - 4, height - 4);
            rect.X += rect.Height;
            rect.Width -= rect.Height;

            g.DrawString(text, font, SystemBrushes.WindowText, rect, sf);

            int icon_size = 13 * DeviceDpi / DpiUtility.DefaultDpi;
            var icon = expanded ? CollapseIcon.GetIcon(icon_size) : ExpandIcon.GetIcon(icon_size);
            if (icon != null)
                g.DrawImage(icon, (height - icon_size) / 2, (height - icon_size) / 2, icon_size, icon_size);

            return bmp;
        }

        /// <summary>
        /// Resting look: only the label and icon on the expander's background colour, laid out as
        /// in the hover renderers.
        /// </summary>
        private Bitmap RenderNormalButton(string text, Font font, int width, int height, bool expanded)
        {
            var bmp = new Bitmap(width, height);
            using var g = Graphics.FromImage(bmp);

            g.Clear(_picAdditionalInfoExpander.BackColor);

            var rect = new RectangleF(2, 2, width - 4, height - 4);
            var sf = new StringFormat
            {
                LineAlignment = StringAlignment.Center,
                Alignment = StringAlignment.Near
            };

            g.SmoothingMode = SmoothingMode.HighQuality;
            rect.X += rect.Height;
            rect.Width -= rect.Height;

            g.DrawString(text, font, SystemBrushes.WindowText, rect, sf);

            int icon_size = 13 * DeviceDpi / DpiUtility.DefaultDpi;
            var icon = expanded ? CollapseIcon.GetIcon(icon_size) : ExpandIcon.GetIcon(icon_size);
            if (icon != null)
                g.DrawImage(icon, (height - icon_size) / 2, (height - icon_size) / 2, icon_size, icon_size);

            return bmp;
        }

        #endregion

        /// <summary>
        /// Builds the assembly section of the report: a leading blank line, a header, then one
        /// comma-separated line per loaded assembly with name, full version, commit date and
        /// compile date in brackets when known, and location.
        /// </summary>
        private static string GetAssembliesInfo()
        {
            // NOTE: This might seem as a wrong way to obtain loaded assemblies list.
            // However, this issue is considered "by design":
            // https://github.com/dotnet/coreclr/blob/b2a21395b387bf537116d713e9d683b8c1eaa56a/src/System.Private.CoreLib/shared/System/Reflection/RuntimeAssembly.cs#L248
            var asmList = AppDomain.CurrentDomain.GetAssemblies();
            StringBuilder sb = new StringBuilder();
            List<string> line = new List<string>();
            sb.AppendLine();
            sb.Append("Loaded assemblies:");
            foreach (Assembly asm in asmList)
            {
                sb.AppendLine();
                var asmInfo = new AssemblyInfo(asm);
                try
                {
                    var s = asmInfo.Assembly.GetName().Name;
                    if (s != null)
                        line.Add(s);
                    line.Add(asmInfo.GetFullVersion());
                    if (asmInfo.CommitDate != null)
                        line.Add(asmInfo.CommitDate.Value.FormatISO8601());
                    if (asmInfo.CompileDate != null)
                        line.Add("(" + asmInfo.CompileDate.Value.FormatISO8601() + ")");
                    try
                    {
                        // Location throws NotSupportedException for in-memory dynamic assemblies,
                        // which are listed as "<dynamic>" instead.
                        line.Add(asm.Location);
                    }
                    catch (NotSupportedException)
                    {
                        line.Add("<dynamic>");
                    }
                    // Any other failure skips the assembly's details but keeps its line break; the
                    // finally block clears the parts so they never spill into the next assembly's
                    // line.
                    sb.Append(string.Join(", ", line));
                }
                catch
                {
                }
                finally
                {
                    line.Clear();
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Sizes the form to the message. The display is placed 20 scaled pixels from the panel's
        /// left edge at the panel's width, measured, and the panel, detail panel and form are then
        /// all moved by the same height difference.
        /// </summary>
        private void ShowMessage()
        {
            var dpiConverter = new DpiConverter(Dpi.Default, new Dpi(DeviceDpi));
            var leftMargin = dpiConverter.RescaleX(20);

            var exDisplay = new ExceptionDisplay
            {
                MessageTitle = MessageTitle,
                MessageText = MessageText,
                Exception = Exception,
                Style = Style,
                ShowInnerExceptions = ShowInnerExceptions,
                Bounds = new Rectangle(leftMargin, 0, _pnlException.ClientSize.Width - leftMargin, 0)
            };

            var size = exDisplay.Measure();

            // Keeps 24 scaled pixels below the message for the timestamp and link row. A 121-pixel
            // panel with a 60-pixel message gives a delta of 37, so everything shrinks by 37; a
            // taller message gives a negative delta and everything grows.
            int height_delta = _pnlException.Height - dpiConverter.RescaleY(24) - size.Height;
            _pnlException.Height -= height_delta;
            _pnlAdditionalInfoContent.Top -= height_delta;
            Height -= height_delta;

            exDisplay.Size = size;
            exDisplay.Parent = _pnlException;

            // Anchors are switched to top-left after the resize so later size changes do not
            // stretch these controls. The coloured band then fills the margin left of the display.
            _picException.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            _picException.Bounds = new Rectangle(0, 0, exDisplay.Left, _pnlException.ClientSize.Height);

            _lnkCopyToClipboard.Anchor = AnchorStyles.Top | AnchorStyles.Left;

            // Each label sits right of its 16-pixel icon and is vertically centred on it: an icon
            // at top 100 and a 13-pixel label put the label at 101.
            _lblDateTime.Location = new Point(_picClock.Right, _picClock.Top + (_picClock.Height - _lblDateTime.Height) / 2);
            _lnkSendEmail.Location = new Point(_picSendEmail.Right, _picSendEmail.Top + (_picSendEmail.Height - _lnkSendEmail.Height) / 2);
            _lnkCopyToClipboard.Location = new Point(_picCopyToClipboard.Right, _picCopyToClipboard.Top + (_picCopyToClipboard.Height - _lnkCopyToClipboard.Height) / 2);

            _lnkInNewWindow.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            // The inner-exception link is pinned 2 scaled pixels above the bottom of its tab page
            // and sent behind the property grid.
            _lnkInNewWindow.Location = new Point(0, _lnkInNewWindow.Parent.ClientSize.Height - _lnkInNewWindow.Height - dpiConverter.RescaleY(2));
            _lnkInNewWindow.SendToBack();
        }

        /// <summary>
        /// Centres on the owner's bounds, or on the primary screen's working area without an owner.
        /// An 800×600 owner at 100,100 and a 510×196 form give a location of 245,302.
        /// </summary>
        private void CenterForm()
        {
            var rc = Owner?.Bounds ?? Screen.PrimaryScreen.WorkingArea;
            Location = new Point(rc.Left + (rc.Width / 2) - (Width / 2), rc.Top + (rc.Height / 2) - (Height / 2));
        }

        /// <summary>
        /// Clipboard.SetText needs an STA thread, so the text is set only on such a thread;
        /// SetClipboardSafe makes sure one is used.
        /// </summary>
        private void SetClipboard()
        {
            GenerateExceptionInfoText();
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
                Clipboard.SetText(_exceptionInfo!);
        }

        /// <summary>
        /// From a non-STA thread a worker thread is started, marked STA on Windows NT, and joined,
        /// so the clipboard is filled before this returns.
        /// </summary>
        private void SetClipboardSafe()
        {
            if (Thread.CurrentThread.GetApartmentState() == ApartmentState.STA)
            {
                SetClipboard();
            }
            else
            {
                var thread = new Thread(SetClipboard);
                if (Environment.OSVersion.Platform == PlatformID.Win32NT)
                    thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                thread.Join();
            }
        }

        /// <summary>
        /// The report is copied first because the fixed message body tells the user it is on the
        /// clipboard and asks them to paste it. The subject joins the product name and full
        /// version, and the mailto link is opened through the shell.
        /// </summary>
        private void SendMail()
        {
            SetClipboardSafe();
            var subject = $"BugReport_{AssemblyInfo.EntryAssembly.Product}{AssemblyInfo.EntryAssembly.GetFullVersion()}";
            var body = "Сообщение об ошибке скопировано в буфер обмена, вставьте его в тело сообщения (комбинация Ctrl+V) или при помощи контекстного меню.";
            var link = $"mailto:{EmailAddress}?Subject={subject}&Body={body}";
            try
            {
                Process.Start(new ProcessStartInfo(link) { UseShellExecute = true })?.Dispose();
            }
            catch (Exception exc)
            {
                // A missing or failing mail handler is logged and reported with a localized
                // warning rather than thrown to the caller.
                Log.Error("Failed to start mail client.", exc);
                MessageBox.Show(this, Locale.Current.GetString(LocalizationScope + "EmailSendFailedMessage", null), Locale.Current.GetString(LocalizationScope + "EmailSendFailedTitle", null), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        /// <summary>
        /// Runs after OnLoad has set the icons. ShowMessage changes the form height, so CenterForm
        /// must come after it to centre the final size.
        /// </summary>
        private void OnFormLoad(object? sender, EventArgs e)
        {
            if (AppExit == null)
                _btnExit.Visible = false;
            _lblDateTime.Text = DateTime.FormatISO8601();
            ShowMessage();
            // The expander and detail panel are hidden unless there is an exception and additional
            // info is allowed.
            if (!ShowAdditionalInfo || Exception == null)
            {
                _pnlAdditionalInfoContent.Visible = false;
                _picAdditionalInfoExpander.Visible = false;
            }
            CenterForm();
        }

        /// <summary>
        /// The link and its icon share one handler.
        /// </summary>
        private void linkLabel1_LinkClicked(object? sender, LinkLabelLinkClickedEventArgs e)
        {
            pictureBox2_Click(sender, e);
        }

        private void pictureBox2_Click(object? sender, EventArgs e)
        {
            // Both copy controls are disabled and a wait cursor shown while the report is
            // rendered, preventing a second click; the finally block restores them even if copying
            // throws.
            Cursor = Cursors.WaitCursor;
            _lnkCopyToClipboard.Enabled = false;
            _picCopyToClipboard.Enabled = false;
            try
            {
                SetClipboardSafe();
            }
            finally
            {
                _lnkCopyToClipboard.Enabled = true;
                _picCopyToClipboard.Enabled = true;
                Cursor = Cursors.Default;
            }
        }

        private void linkLabel2_LinkClicked(object? sender, LinkLabelLinkClickedEventArgs e)
        {
            pictureBox3_Click(sender, e);
        }

        private void pictureBox3_Click(object? sender, EventArgs e)
        {
            SendMail();
        }

        /// <summary>
        /// Fills the form's left band with the vertical gradient for the current style.
        /// </summary>
        private void _picException_Paint(object? sender, PaintEventArgs e)
        {
            var colors = _gradients[(int)Style];
            using (var lgb = new LinearGradientBrush(_picException.ClientRectangle, colors.Color1, colors.Color2, LinearGradientMode.Vertical))
                e.Graphics.FillRectangle(lgb, _picException.ClientRectangle);
        }

        /// <summary>
        /// Swaps to the hover image matching the expanded state and records the hover for Expand
        /// and Collapse.
        /// </summary>
        private void _pnlAdditionalInfoExpander_MouseEnter(object? sender, EventArgs e)
        {
            _btnHover = true;
            _picAdditionalInfoExpander.Image = _expanded ? _bmpButton_he : _bmpButton_hc;
        }

        private void _pnlAdditionalInfoExpander_MouseLeave(object? sender, EventArgs e)
        {
            _btnHover = false;
            _picAdditionalInfoExpander.Image = _expanded ? _bmpButton_ne : _bmpButton_nc;
        }

        /// <summary>
        /// Toggles between the two states; the image update happens inside Expand or Collapse.
        /// </summary>
        private void _pnlAdditionalInfoExpander_MouseClick(object? sender, MouseEventArgs e)
        {
            if (_expanded)
                Collapse();
            else
                Expand();
        }

        private void _btnExit_Click(object? sender, EventArgs e)
        {
            AppExit?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Opens the inner exception in a modeless form owned by this one, copying the mail-button
        /// visibility, style and timestamp; ownership makes CenterForm centre it over this form.
        /// </summary>
        private void _lnkInNewWindow_LinkClicked(object? sender, LinkLabelLinkClickedEventArgs e)
        {
            if (Exception?.InnerException == null) return;
            var form = new ExceptionForm(Exception.InnerException)
            {
                SendEmailMessageButtonVisible = _lnkSendEmail.Visible,
                Style = this.Style,
                DateTime = this.DateTime
            };
            form.Show(this);
        }

        /// <summary>
        /// The designer also gives this button a Cancel result and makes it the accept and cancel
        /// button, so Enter and Escape close the form as well.
        /// </summary>
        private void _btnClose_Click(object? sender, EventArgs e)
        {
            Close();
        }
    }
}
