/*
 * Shows a reported problem as a dialog: a title, a message, an optional chain of inner exceptions,
 * and an expandable panel with tabs for the stack trace, the exception's properties, its inner
 * exception and the loaded assemblies. The constructors record the data and render the expander
 * bitmaps. Drawing the message waits for the Load handler, so any Style or ShowInnerExceptions
 * value set after construction is used. Load then resizes and centers the form. Copy-to-clipboard
 * and send-by-mail both build a text report through an IExceptionLayout. Clipboard access is moved
 * onto an STA thread when the caller is not on one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.Diagnostics.Utility;
using Dalledor.Framework;
using Dalledor.Localization;
using Dalledor.Localization.WinForms;
using Dalledor.Properties;

namespace Dalledor.Diagnostics
{
    /// <summary>
    /// Default exception form.
    /// </summary>
    public class ExceptionForm : Form
    {
        /// <summary>
        /// Used only to record a failure to start the mail client in SendMail.
        /// </summary>
        private static readonly ILog Log = LogManager.GetCurrentClassLog();
        /// <summary>
        /// Scope shared by Localize at the end of the main constructor and by every
        /// Locale.Current.GetString lookup in this class; keys are built by appending a name to it.
        /// </summary>
        private static readonly LocalizationScope LocalizationScope = new LocalizationScope("Dalledor.Diagnostics.ExceptionForm");

        /// <summary>
        /// True while the additional-info panel is shown; Expand and Collapse use it to stay
        /// idempotent, and the mouse handlers use it to pick the matching bitmap.
        /// </summary>
        private bool _expanded;
        private bool _showDateTime;
        /// <summary>
        /// Report text produced by GenerateExceptionInfoText, rebuilt on each copy so it reflects
        /// the current property values.
        /// </summary>
        private string _exceptionInfo;
        /// <summary>
        /// Computed once in the main constructor, and only when an exception is present; the
        /// Assemblies tab and the report layout both reuse it.
        /// </summary>
        private readonly string _assembliesInfo;
        /// <summary>
        /// The four expander bitmaps are set only when an exception is present; otherwise they stay
        /// null and OnFormLoad hides the expander. _bmpButton_hc and _bmpButton_he come from a
        /// hover renderer with expanded false and true; _bmpButton_nc and _bmpButton_ne come from
        /// RenderNormalButton with false and true.
        /// </summary>
        private readonly Bitmap _bmpButton_hc;
        private readonly Bitmap _bmpButton_he;
        private readonly Bitmap _bmpButton_nc;
        private readonly Bitmap _bmpButton_ne;
        /// <summary>
        /// Set by MouseEnter and cleared by MouseLeave, so Expand and Collapse can keep the hover
        /// look while the pointer is still over the expander.
        /// </summary>
        private bool _btnHover;

        /// <summary>
        /// One row per style, indexed by casting Style to int; column 0 is the darker top colour
        /// and column 1 the lighter bottom colour of a vertical gradient. A Style whose numeric
        /// value lies outside 0..2 would throw IndexOutOfRangeException wherever a row is read.
        /// </summary>
        private static readonly Color[,] _gradients = new[,]
            {
                {Color.FromArgb(125, 125, 242), Color.FromArgb(205, 205, 255)},
                {Color.FromArgb(242, 177, 0), Color.FromArgb(254, 205, 72)},
                {Color.FromArgb(242, 0, 0), Color.FromArgb(254, 205, 205)}
            };

        /// <summary>
        /// Kept by the ExceptionHeader setter, which substitutes DEFAULT_EXCEPTION_HEADER for null
        /// or empty input.
        /// </summary>
        private string _exceptionHeader;
        private const string DEFAULT_EXCEPTION_HEADER = "";

        /// <summary>
        /// Application exit request.
        /// </summary>
        public event EventHandler AppExit;

        /// <summary>
        /// Title.
        /// </summary>
        public override string Text
        {
            get { return base.Text; }

            set
            {
                // Every value goes through string.Format, with {0} product name, {1} product
                // title, {2} full version and {3} compile date, so literal braces in a caller's
                // title must be doubled.
                string text = value;

                // Null or empty (the constructor assigns string.Empty) selects the localized
                // default, which by fallback shows the product name and the full version.
                if( string.IsNullOrEmpty( text ) )
                {
                    text = Locale.Current.GetString( ExceptionForm.LocalizationScope + "DefaultTitleFormat", "Error - [{0} - v.{2}]" );
                }

                base.Text = string.Format( text, AssemblyHelper.ProductName, AssemblyHelper.ProductTitle, AssemblyHelper.FullVersion, AssemblyHelper.CompileDate );
            }
        }

        /// <summary>
        /// Exception.
        /// </summary>
        public Exception Exception {get;}

        /// <summary>
        /// Exception header.
        /// </summary>
        public string ExceptionHeader
        {
            get { return _exceptionHeader; }

            set
            {
                string header = value;

                if( string.IsNullOrEmpty( header ) )
                {
                    header = ExceptionForm.DEFAULT_EXCEPTION_HEADER;
                }
                _exceptionHeader = header;
            }
        }

        /// <summary>
        /// Show inner exceptions.
        /// </summary>
        public bool ShowInnerExceptions {get; set;}

        /// <summary>
        /// Prolem summary.
        /// </summary>
        public string MessageTitle {get;}

        /// <summary>
        /// Problem details.
        /// </summary>
        public string MessageText {get;}

        /// <summary>
        /// Email address for report.
        /// </summary>
        public string EmailAddress {get; set;}

        /// <summary>
        /// Message style.
        /// </summary>
        public ExceptionFormStyle Style {get; set;}

        /// <summary>
        /// Visible "Send by email" button.
        /// </summary>
        public bool SendEmailMessageButtonVisible
        {
            // The link and the picture are always set together, so the link's visibility stands
            // for both.
            get { return _lnkSendEmail.Visible; }

            set
            {
                _picSendEmail.Visible = value;
                _lnkSendEmail.Visible = value;
            }
        }

        /// <summary>
        /// Show additional info (exception, inner exception, assemblies, stack trace).
        /// </summary>
        public bool ShowAdditionalInfo {get; set;}

        /// <summary>
        /// Date and time.
        /// </summary>
        public DateTime DateTime {get; set;}

        /// <summary>
        /// Show date and time.
        /// </summary>
        public bool ShowDateTime
        {
            get { return _showDateTime; }

            set
            {
                // The clock picture and label are hidden together with the flag; the label's text
                // is filled in OnFormLoad regardless.
                _showDateTime = value;
                _picClock.Visible = value;
                _lblDateTime.Visible = value;
            }
        }

        /// <summary>
        /// Generate exception info layout.
        /// </summary>
        public IExceptionLayout ExceptionLayout {get; set;}

        /// <summary>
        /// Create new instance of ExceptionForm class.
        /// </summary>
        /// <param name="messageTitle">Title.</param>
        /// <param name="messageText">Problem details.</param>
        /// <param name="exception">Exception.</param>
        public ExceptionForm( string messageTitle, string messageText, Exception exception )
        {
            // InitializeComponent must run first because every later step reads or resizes the
            // designer controls.
            InitializeComponent();
            Font = SystemFonts.MessageBoxFont;
            // Assigning the empty string routes through the Text override, which replaces it with
            // the formatted default title.
            Text = string.Empty;
            DateTime = DateTime.Now;
            _showDateTime = true;
            EmailAddress = Resources.DEFAULT_EMAIL;
            Style = ExceptionFormStyle.Warning;
            Exception = exception;

            // Without visual styles, the panels take the form's colour and the white back panel is
            // stretched down to the buttons. With the designer's layout, the Close button top is
            // 161 and the panel bottom is 148, so dx is 13: the panel grows to 161 and the form
            // shrinks by 13.
            if( !Application.RenderWithVisualStyles )
            {
                _pnlBack.BackColor = this.BackColor;
                panel2.BackColor = this.BackColor;
                int dx = _btnClose.Top - _pnlBack.Bottom;
                _pnlBack.Height  += dx;
                this.Height -= dx;
            }

            if( Exception != null )
            {
                // With no caller title, the exception's type name becomes the title.
                if( string.IsNullOrEmpty( messageTitle ) )
                {
                    MessageTitle = Exception.GetType().ToString();
                }
                else
                {
                    MessageTitle = messageTitle;
                }

                // With no caller text, the exception's own message is shown and its inner chain is
                // listed too; caller text hides the chain.
                if( string.IsNullOrEmpty( messageText ) )
                {
                    MessageText = Exception.Message;
                    ShowInnerExceptions = true;
                }
                else
                {
                    MessageText = messageText;
                    ShowInnerExceptions = false;
                }

                string typeFormatString = Locale.Current.GetString( LocalizationScope + "TypeFormatString", "Type: {0}" );
                _exceptionType.Text = string.Format( Locale.Current.Culture, typeFormatString, Exception.GetType().FullName );
                _pgridException.SelectedObject = Exception;
                _txtStack.Text = Exception.StackTrace;
                // Assembly information is gathered only in this branch, so _assembliesInfo stays
                // null for forms without an exception.
                _txtAssemblies.Text = _assembliesInfo = GetAssembliesInfo();

                if( Exception.InnerException != null )
                {
                    _innerExceptionType.Text = string.Format( Locale.Current.Culture, typeFormatString, Exception.InnerException.GetType().FullName );
                    _pgridInnerException.SelectedObject = Exception.InnerException;
                }
                else
                {
                    // The inner-exception tab is dropped when there is nothing to show; the
                    // property grid's parent is that tab page.
                    _tabControl.TabPages.Remove( ( TabPage ) _pgridInnerException.Parent );
                }

                Font font = Font;
                string text = Locale.Current.GetString( LocalizationScope + "AdditionalInformation", "Additional Information" );

                // The hover bitmaps follow the rendering mode: a gradient with rounded corners
                // under visual styles, a flat system-coloured box otherwise. The normal bitmaps
                // are identical in both modes.
                if( Application.RenderWithVisualStyles )
                {
                    _bmpButton_hc = RenderHoverButton( text, font, _picAdditionalInfoExpander.Width, _picAdditionalInfoExpander.Height, false );
                    _bmpButton_he = RenderHoverButton( text, font, _picAdditionalInfoExpander.Width, _picAdditionalInfoExpander.Height, true );
                }
                else
                {
                    _bmpButton_hc = RenderHoverButton2( text, font, _picAdditionalInfoExpander.Width, _picAdditionalInfoExpander.Height, false );
                    _bmpButton_he = RenderHoverButton2( text, font, _picAdditionalInfoExpander.Width, _picAdditionalInfoExpander.Height, true );
                }

                _bmpButton_nc = RenderNormalButton( text, font, _picAdditionalInfoExpander.Width, _picAdditionalInfoExpander.Height, false );
                _bmpButton_ne = RenderNormalButton( text, font, _picAdditionalInfoExpander.Width, _picAdditionalInfoExpander.Height, true );
                // Starts in the collapsed, not-hovered look, matching _expanded being false.
                _picAdditionalInfoExpander.BackgroundImage = _bmpButton_nc;
                ShowAdditionalInfo = true;
            }
            else
            {
                // Without an exception, title and text are shown exactly as given (possibly null),
                // and neither the chain nor the expander is offered.
                MessageTitle = messageTitle;
                MessageText = messageText;
                ShowInnerExceptions = false;
                ShowAdditionalInfo = false;
            }
            // Runs last so the %Key% placeholders in designer texts are resolved after all
            // controls exist.
            this.Localize( LocalizationScope );
        }

        /// <summary>
        /// Maps Error and Fatal to Error and Warn to Warning; any other level, including ones not
        /// listed here, falls through to Information.
        /// </summary>
        private static ExceptionFormStyle ExceptionFormStyleFromLogLevel( Level level )
        {
            if( level == Level.Error || level == Level.Fatal )
            {
                return ExceptionFormStyle.Error;
            }

            if( level == Level.Warn )
            {
                return ExceptionFormStyle.Warning;
            }
            return ExceptionFormStyle.Information;
        }

        /// <summary>
        /// Create new instance of ExceptionForm class.
        /// </summary>
        /// <param name="logEvent">Log event.</param>
        public ExceptionForm( LogEvent logEvent ) : this( string.Empty, GetMessage( logEvent ), logEvent.Exception )
        {
            // These assignments run after the main constructor, which set Warning and chose
            // ShowInnerExceptions from the message text; rendering waits for Load, so these values
            // are the ones drawn.
            Style = ExceptionFormStyleFromLogLevel( logEvent.Level );
            ShowInnerExceptions = true;
            // The dialog shows when the event was logged rather than the construction time set
            // earlier.
            DateTime = logEvent.TimeStamp;
        }

        /// <summary>
        /// Create new instance of ExceptionForm class.
        /// </summary>
        /// <param name="messageTitle">Title.</param>
        /// <param name="messageText">Problem details.</param>
        /// <param name="dateTime">Date and time.</param>
        public ExceptionForm( string messageTitle, string messageText, DateTime dateTime ) : this( messageTitle, messageText, null )
        {
            // Passing a null exception sends the main constructor down its no-exception branch, so
            // only title, text and the supplied time are shown.
            ShowInnerExceptions = false;
            DateTime = dateTime;
        }

        /// <summary>
        /// Create new instance of ExceptionForm class.
        /// </summary>
        /// <param name="messageTitle">Title.</param>
        /// <param name="messageText">Problem details.</param>
        public ExceptionForm( string messageTitle, string messageText ) : this( messageTitle, messageText, null )
        {
            ShowInnerExceptions = false;
        }

        /// <summary>
        /// Create new instance of ExceptionForm class.
        /// </summary>
        /// <param name="exception">Exception.</param>
        public ExceptionForm( Exception exception ) : this( string.Empty, string.Empty, exception )
        {
            // This check runs after the chained constructor has finished with the same argument.
            Verify.Argument.IsNotNull( exception, nameof(exception) );

            ShowInnerExceptions = true;
        }

        /// <summary>
        /// Expand problem details.
        /// </summary>
        public void Expand()
        {
            if( _expanded )
            {
                return;
            }
            // Swaps to the expanded variant of whichever look the pointer currently calls for,
            // then grows the form by exactly the content panel's height; Collapse subtracts the
            // same amount.
            _picAdditionalInfoExpander.Image = _btnHover ? _bmpButton_he : _bmpButton_ne;
            this.Height += _pnlAdditionalInfoContent.Height;
            _pnlAdditionalInfoContent.Visible = true;
            _expanded = true;
        }

        /// <summary>
        /// Hide problem details.
        /// </summary>
        public void Collapse()
        {
            if( !_expanded )
            {
                return;
            }
            // The panel is hidden before the form shrinks, the reverse of Expand's order.
            _picAdditionalInfoExpander.Image = _btnHover ? _bmpButton_hc : _bmpButton_nc;
            _pnlAdditionalInfoContent.Visible = false;
            this.Height -= _pnlAdditionalInfoContent.Height;
            _expanded = false;
        }

        private void GenerateExceptionInfoText()
        {
            // With no ExceptionLayout assigned, a DefaultExceptionLayout is used for each render.
            IExceptionLayout layout = ExceptionLayout ?? new DefaultExceptionLayout();
            _exceptionInfo = layout.Render( Exception, MessageTitle, MessageText, DateTime, _assembliesInfo );
        }

        private static string GetMessage( LogEvent logEvent )
        {
            // With no exception, the log message alone is returned, or an empty string when it is
            // null.
            if( logEvent.Exception == null )
            {
                return logEvent.Message?.ToString() ?? string.Empty;
            }
            string exceptionMessage = logEvent.Exception.Message;
            string message          = logEvent.Message?.ToString() ?? string.Empty;

            // Both non-empty are joined on separate lines, e.g. message "Load failed" and
            // exception message "File missing" give "Load failed", newline, "File missing"; an
            // empty log message yields just the exception message.
            if( message != "" )
            {
                if( exceptionMessage != "" )
                {
                    return message + Environment.NewLine + exceptionMessage;
                }
                return message;
            }
            return exceptionMessage;
        }

        private Bitmap RenderHoverButton( string text, Font font, int width, int height, bool expanded )
        {
            Bitmap output = new Bitmap( width, height );

            using( Graphics g = Graphics.FromImage( output ) )
            {
                g.Clear( _picAdditionalInfoExpander.BackColor );
                g.SmoothingMode = SmoothingMode.HighQuality;
                // A 2-pixel inset leaves room for the border drawn next.
                RectangleF r = new RectangleF( 2, 2, width - 4, height - 4 );

                using( LinearGradientBrush myBrush = new LinearGradientBrush( r, Color.FromArgb( 251, 253, 255 ), Color.FromArgb( 237, 245, 255 ), LinearGradientMode.Vertical ) )
                {
                    g.FillRectangle( myBrush, r );
                }

                using( Pen myPen = new Pen( Color.FromArgb( 185, 215, 252 ) ) )
                {
                    // Each corner is a 4-pixel arc, and straight edges join the arcs, giving a
                    // one-pixel rounded outline in the outer ring.
                    g.DrawArc( myPen, 0, 0, 4, 4, -180, 90 );
                    g.DrawArc( myPen, width - 5, 0, 4, 4, 0, -90 );
                    g.DrawArc( myPen, width - 5, height - 5, 4, 4, 0, 90 );
                    g.DrawArc( myPen, 0, height - 5, 4, 4, 180, -90 );
                    g.DrawLine( myPen, 2, 0, width - 3, 0 );
                    g.DrawLine( myPen, 2, height - 1, width - 3, height - 1 );
                    g.DrawLine( myPen, 0, 2, 0, height - 3 );
                    g.DrawLine( myPen, width - 1, 2, width - 1, height - 3 );
                }
                StringFormat stringFormat = new StringFormat {LineAlignment = StringAlignment.Center, Alignment = StringAlignment.Near};
                // The text area starts one square further right, leaving a square for the icon.
                // For the designer expander (206x23), r is 19 high, so text starts at x = 21 with
                // width 183.
                r.X     += r.Height;
                r.Width -= r.Height;
                g.DrawString( text, font, SystemBrushes.WindowText, r, stringFormat );

                Bitmap bmp = expanded ? Resources.Collapse_large : Resources.Expand_large;
                // The icon is centered inside the height-by-height square on the left; a 16-pixel
                // icon in a 23-pixel button lands at (3,3).
                g.DrawImage( bmp, ( height - bmp.Height ) / 2, ( height - bmp.Height ) / 2, bmp.Width, bmp.Height );
            }
            return output;
        }

        /// <summary>
        /// Used when visual styles are off: a one-pixel system-dark frame around a light fill, with
        /// the same text and icon placement as RenderHoverButton.
        /// </summary>
        private Bitmap RenderHoverButton2( string text, Font font, int width, int height, bool expanded )
        {
            Bitmap output = new Bitmap( width, height );

            using( Graphics g = Graphics.FromImage( output ) )
            {
                g.Clear( _picAdditionalInfoExpander.BackColor );
                Rectangle       r = new Rectangle( 1, 1, width - 2, height - 2 );
                using( SolidBrush b = new SolidBrush( SystemColors.ControlLightLight ) )
                {
                    g.FillRectangle( b, r );
                }
                using( Pen p = new Pen( SystemColors.ControlDarkDark ) )
                {
                    g.DrawRectangle( p, 0, 0, width - 1, height - 1 );
                }
                StringFormat stringFormat = new StringFormat {LineAlignment = StringAlignment.Center, Alignment = StringAlignment.Near};
                RectangleF   textRect     = new RectangleF( 2, 2, width - 4, height - 4 );
                textRect.X     += textRect.Height;
                textRect.Width -= textRect.Height;
                g.DrawString( text, font, SystemBrushes.WindowText, textRect, stringFormat );

                Bitmap bmp = expanded ? Resources.Collapse_large : Resources.Expand_large;
                g.DrawImage( bmp, ( height - bmp.Height ) / 2, ( height - bmp.Height ) / 2, bmp.Width, bmp.Height );
            }
            return output;
        }

        /// <summary>
        /// Non-hover look: only text and icon on the picture box's background, with no fill or
        /// border.
        /// </summary>
        private Bitmap RenderNormalButton( string text, Font font, int width, int height, bool expanded )
        {
            Bitmap output = new Bitmap( width, height );

            using( Graphics g = Graphics.FromImage( output ) )
            {
                g.Clear( _picAdditionalInfoExpander.BackColor );
                RectangleF   r             = new RectangleF( 2, 2, width - 4, height - 4 );
                StringFormat stringFormat  = new StringFormat {LineAlignment = StringAlignment.Center, Alignment = StringAlignment.Near};
                g.SmoothingMode = SmoothingMode.HighQuality;
                r.X     += r.Height;
                r.Width -= r.Height;
                g.DrawString( text, font, SystemBrushes.WindowText, r, stringFormat );

                Bitmap bmp = expanded ? Resources.Collapse_large : Resources.Expand_large;
                g.DrawImage( bmp, ( height - bmp.Height ) / 2, ( height - bmp.Height ) / 2, bmp.Width, bmp.Height );
            }
            return output;
        }

        /// <summary>
        /// Measures and then paints the message area as one bitmap, sized to fit the title, message
        /// and listed inner exceptions, for ShowMessage to place and resize around.
        /// </summary>
        private Bitmap RenderMessage()
        {
            // Subtracts 5-pixel margins on each side; the designer width of 465 gives 455 for
            // text.
            int width = _picExceptionMessage.Width - 5 - 5;
            int height;
            Bitmap output;
            // Slot 0 holds the message size and one slot follows per inner exception. For an
            // exception with two nested inner exceptions, the count is 2 and the array has 3
            // slots; without an exception it has 1.
            var textSize        = new SizeF[GetInternalExceptionsCount( Exception ) + 1];
            var messageTextSize = new SizeF();
            // Height is built as 6 + rounded title height + 5 + rounded message height, then
            // either rounded height + 2 for each inner exception, or 2 when none is listed. Title
            // 20.4 and message 31.6 with no chain give 6 + 25 + 32 + 2 = 65.
            height = 6;
            var j = 0;
            string messageTitle     = MessageTitle;
            // The title uses the form's font family and style at 12 points.
            using( Font titleBoldFont = new Font( Font.FontFamily, 12, Font.Style, GraphicsUnit.Point, Font.GdiCharSet, false ) )
            {
                SizeF titleTextSize;

                using( Graphics g = CreateGraphics() )
                {
                    titleTextSize   = g.MeasureString( messageTitle, titleBoldFont );
                    height += ( int ) ( titleTextSize.Height + 0.5 ) + 5;

                    if( !string.IsNullOrEmpty( MessageText ) )
                    {
                        // Message text wraps at the full text width; an empty message leaves a
                        // zero size, adding nothing to the height.
                        messageTextSize = g.MeasureString( MessageText, Font, width );
                    }
                    height += ( int ) ( messageTextSize.Height + 0.5 );
                    textSize[j++]   =  messageTextSize;
                    if( Exception != null && ShowInnerExceptions )
                    {
                        for( Exception ie = Exception.InnerException; ie != null; ie = ie.InnerException )
                        {
                            string iemessage = string.IsNullOrEmpty( ie.Message ) ? ie.GetType().ToString() : $"{ie.GetType()}: {ie.Message}";
                            // Inner messages wrap 6 pixels narrower because drawing shifts them
                            // right by 6 for the coloured bar.
                            SizeF iesize     = g.MeasureString( iemessage, Font, width - 6 );
                            height        += ( int ) ( iesize.Height + 0.5 ) + 2;
                            textSize[j++] =  iesize;
                        }
                    }
                    else
                    {
                        height += 2;
                    }
                }
                // The bitmap spans the full picture width but only the measured height, so
                // ShowMessage can shrink or grow the form by the difference.
                output = new Bitmap( _picExceptionMessage.Width, height );
                StringFormat commonFormat = new StringFormat();
                using( Graphics g = Graphics.FromImage( output ) )
                {
                    g.Clear( SystemColors.Window );
                    g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    ImageAttributes iAttributes = new ImageAttributes();
                    // This matrix keeps colours and scales alpha to 0.11, so the large style icon
                    // is painted as a faint watermark.
                    iAttributes.SetColorMatrix( new ColorMatrix( new[]
                                                                     {
                                                                         new[] {1, 0.0f, 0, 0, 0},
                                                                         new[] {0.0f, 1, 0, 0, 0},
                                                                         new[] {0.0f, 0, 1, 0, 0},
                                                                         new[] {0.0f, 0, 0, 0.11f, 0},
                                                                         new[] {0.0f, 0, 0, 0, 1}
                                                                     } ) );

                    Bitmap  imgLarge   = null;
                    Bitmap  imgSmall   = null;
                    var ity = default(int);

                    switch( Style )
                    {
                        case ExceptionFormStyle.Information:
                            imgLarge = Resources.img_info;
                            imgSmall = Resources.img_info_small;
                            break;
                        case ExceptionFormStyle.Warning:
                            imgLarge = Resources.img_warning;
                            imgSmall = Resources.img_warning_small;
                            break;
                        case ExceptionFormStyle.Error:
                            imgLarge = Resources.img_error;
                            imgSmall = Resources.img_error_small;
                            break;
                    }

                    if( imgLarge != null )
                    {
                        // The watermark is shifted left by a third of its width and up by a
                        // quarter of its height, so part of it is clipped at the top-left corner.
                        g.DrawImage( imgLarge, new Rectangle( new Point( -imgLarge.Width / 3, -imgLarge.Height / 4 ), imgLarge.Size ), 0, 0,
                                     imgLarge.Width, imgLarge.Height, GraphicsUnit.Pixel, iAttributes );
                    }

                    PointF p = new PointF( 5, 5 );
                    if( !string.IsNullOrEmpty( MessageTitle ) )
                    {
                        if( imgSmall != null )
                        {
                            // The small icon is vertically centered on the rounded title height,
                            // and ity pushes the title right by the icon width plus 2.
                            g.DrawImageUnscaled( imgSmall, 5, 5 + ( ( int ) ( titleTextSize.Height + 0.5 ) - imgSmall.Height ) / 2 );
                            ity = imgSmall.Width + 2;
                        }

                        // LineLimit with ellipsis trimming keeps the title inside the single
                        // measured line box instead of showing a partial line.
                        StringFormat titleFormat = new StringFormat(commonFormat) {Alignment = StringAlignment.Near, LineAlignment = StringAlignment.Near, Trimming = StringTrimming.EllipsisCharacter};
                        titleFormat.FormatFlags |= StringFormatFlags.LineLimit;
                        g.DrawString( messageTitle, titleBoldFont, SystemBrushes.WindowText, new RectangleF( PointF.Add( p, new SizeF( ity, 0 ) ), new SizeF( width - ity, titleTextSize.Height ) ),
                                      titleFormat );

                        p.Y += ( int ) ( titleTextSize.Height + 0.5 ) + 5;
                    }

                    if( !string.IsNullOrEmpty( MessageText ) )
                    {
                        g.DrawString( MessageText, Font, SystemBrushes.WindowText, new RectangleF( p, messageTextSize ), commonFormat );
                        p.Y += ( int ) ( messageTextSize.Height + 0.5 ) + 2;
                    }

                    // Inner-exception entries are indented 6 pixels past the left margin.
                    p.X += 6;
                    if( Exception != null && ShowInnerExceptions )
                    {
                        var ie = Exception.InnerException;
                        var i  = 1;
                        while( ie != null )
                        {
                            // Each entry gets a 4-pixel-wide gradient bar at x = 5 in the style's
                            // colours, a faint tint (alpha 30) to its right, and a top rule across
                            // the width. textSize[i] must match the measuring pass's order, which
                            // is why both passes walk the chain the same way.
                            RectangleF r = new RectangleF( 5, p.Y, 4, textSize[i].Height );

                            using( LinearGradientBrush myBrush = new LinearGradientBrush( r, _gradients[( int ) Style, 0], _gradients[( int ) Style, 1], LinearGradientMode.Vertical ) )
                            {
                                g.FillRectangle( myBrush, r );
                            }

                            r.X     =  r.Right;
                            r.Width =  width - 6 - 2;
                            using( SolidBrush myBrush = new SolidBrush( Color.FromArgb( 30, _gradients[( int ) Style, 0] ) ) )
                            {
                                g.FillRectangle( myBrush, r );
                            }
                            using( var myPen = new Pen( _gradients[( int ) Style, 0] ) )
                            {
                                g.DrawLine( myPen, 5, r.Y, width, r.Y );
                            }

                            string iemessage = string.IsNullOrEmpty( ie.Message ) ? ie.GetType().ToString() : $"{ie.GetType()}: {ie.Message}";
                            g.DrawString( iemessage, Font, SystemBrushes.WindowText, new RectangleF( p, textSize[i] ), commonFormat );
                            ie = ie.InnerException;
                            // Advances by the same rounded height plus 2 that the measuring pass
                            // added, keeping the drawing inside the bitmap.
                            p.Y += ( int ) ( textSize[i].Height + 0.5 ) + 2;
                            i++;
                        }
                    }
                }
            }
            return output;
        }

        /// <summary>
        /// Get assemblies info.
        /// </summary>
        /// <returns>Assemblies info.</returns>
        private static string GetAssembliesInfo()
        {
            // Each loaded assembly yields one comma-separated line (name, version, commit time if
            // any, compile time in parentheses if any, location) followed by a blank line.
            Assembly[] h = AppDomain.CurrentDomain.GetAssemblies();
            var sb = new System.Text.StringBuilder();
            foreach( Assembly assembly in h )
            {
                try
                {
                    List<string> lines = new List<string> {
                        AssemblyHelper.AssemblyName( assembly ),
                        AssemblyHelper.GetFullVersion( assembly ),
                    };

                    DateTime? vcsCommitTime = AssemblyHelper.GetVcsCommitTime( assembly );
                    if( vcsCommitTime != null )
                    {
                        lines.Add( ( ( DateTime ) vcsCommitTime ).FormatISO8601() );
                    }

                    DateTime? compileTime = AssemblyHelper.GetCompileTime( assembly );
                    if( compileTime != null )
                    {
                        lines.Add( $"({( ( DateTime ) compileTime ).FormatISO8601()})" );
                    }

                    // Location throws NotSupportedException for dynamic assemblies, which are
                    // marked as such instead.
                    try
                    {
                        lines.Add( assembly.Location );
                    }
                    catch( NotSupportedException )
                    {
                        lines.Add( "<dynamic>" );
                    }

                    sb.AppendLine( string.Join( ", ", lines.ToArray() ) );
                    sb.AppendLine();
                }
                catch
                {
                    // ignored
                }
            }
            return sb.ToString();
        }

        private int GetInternalExceptionsCount( Exception exc )
        {
            // Counts the inner exceptions below exc, not exc itself: null or a single exception
            // gives 0, and exc → a → b gives 2.
            return exc?.InnerException == null ? 0 : GetInternalExceptionsCount( exc.InnerException ) + 1;
        }

        private void ShowMessage()
        {
            // dy is the space left over after the rendered message. With the designer picture
            // height 98 and a 65-pixel bitmap, dy is 33, so the panel and form shrink by 33 and
            // the additional-info panel moves up 33. A taller bitmap makes dy negative and grows
            // them instead.
            Bitmap msgBmp = RenderMessage();
            _picExceptionMessage.Image  =  msgBmp;
            int dy = _picExceptionMessage.Height - msgBmp.Height;
            _pnlException.Height        -= dy;
            _pnlAdditionalInfoContent.Top -= dy;
            this.Height                   -= dy;
        }

        private void CenterForm()
        {
            // Centers over the owner when there is one, otherwise over the primary screen's
            // working area. For a 1920x1040 area and a 516x230 form, the location is (702, 405).
            // StartPosition is Manual, so this location is kept.
            Rectangle rect = Owner?.Bounds ?? Screen.PrimaryScreen.WorkingArea;
            Location = new Point( rect.Left + rect.Width / 2 - this.Width / 2, rect.Top + rect.Height / 2 - this.Height / 2 );
        }

        private void SetClipboard()
        {
            GenerateExceptionInfoText();
            // The Clipboard API needs an STA thread; on any other apartment this method only
            // regenerates the text.
            if( Thread.CurrentThread.GetApartmentState() == ApartmentState.STA )
            {
                Clipboard.SetText( _exceptionInfo );
            }
        }

        private void SetClipboardSafe()
        {
            if( Thread.CurrentThread.GetApartmentState() == ApartmentState.STA )
            {
                SetClipboard();
            }
            else
            {
                // Off an STA thread, a temporary STA thread does the copy, and Join blocks the
                // caller until it finishes.
                var thread = new Thread( SetClipboard );
                thread.SetApartmentState( ApartmentState.STA );
                thread.Start();
                thread.Join();
            }
        }

        private void SendMail()
        {
            // The report is put on the clipboard first, so the user can paste it into the mail the
            // mailto link opens.
            SetClipboardSafe();
            // The subject is "BugReport_" followed directly by the product name and full version;
            // the body is the fixed resource text.
            string url = $"mailto:{EmailAddress}?Subject={"BugReport_" + AssemblyHelper.ProductName + AssemblyHelper.FullVersion}&Body={Resources.EMAIL_MESSAGE}";

            try
            {
                System.Diagnostics.Process.Start( url );
            }
            catch( Exception e )
            {
                // A missing or failing mail handler is logged and reported with a localized
                // warning instead of propagating.
                Log.Error( "Failed to start mail client.", e );
                MessageBox.Show( this, Locale.Current.GetString( LocalizationScope + "EmailSendFailedMessage" ), Locale.Current.GetString( LocalizationScope + "EmailSendFailedTitle" ), MessageBoxButtons.OK, MessageBoxIcon.Warning );
            }
        }

        private void OnFormLoad( object sender, EventArgs e )
        {
            // AppExit has to be subscribed before the form loads, otherwise the Terminate button
            // stays hidden.
            if( AppExit == null )
            {
                _btnExit.Visible = false;
            }
            // Rendered at load, not in the constructor, so properties changed after construction
            // are reflected; it also changes the form height.
            ShowMessage();

            // The expander is hidden both when additional info is turned off and when there is no
            // exception, which is also when its bitmaps were never created.
            if( !ShowAdditionalInfo || Exception == null )
            {
                _pnlAdditionalInfoContent.Visible = false;
                _picAdditionalInfoExpander.Visible = false;
            }
            _lblDateTime.Text = DateTime.FormatISO8601();
            // Centering comes last because ShowMessage has just changed the form's height.
            CenterForm();
        }

        private void linkLabel1_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
        {
            // The copy link and its icon share one handler.
            pictureBox2_Click( sender, e );
        }

        private void pictureBox2_Click( object sender, EventArgs e )
        {
            // Both copy controls are disabled and a wait cursor shown for the copy's duration;
            // finally restores them even if the copy throws.
            this.Cursor = Cursors.WaitCursor;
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
                this.Cursor = Cursors.Default;
            }
        }

        private void linkLabel2_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
        {
            // The mail link and its icon share one handler.
            pictureBox3_Click( sender, e );
        }

        private void pictureBox3_Click( object sender, EventArgs e )
        {
            SendMail();
        }

        private void _picException_Paint( object sender, PaintEventArgs e )
        {
            // Paints the left stripe with the style's gradient, covering the designer's DarkOrange
            // background.
            using( var myBrush =
                    new LinearGradientBrush( _picException.ClientRectangle, _gradients[( int ) Style, 0], _gradients[( int ) Style, 1], LinearGradientMode.Vertical ) )
            {
                e.Graphics.FillRectangle( myBrush, _picException.ClientRectangle );
            }
        }

        private void _pnlAdditionalInfoExpander_MouseEnter( object sender, EventArgs e )
        {
            // The hover bitmap chosen matches the current expansion state; MouseLeave mirrors this
            // with the normal pair.
            _btnHover = true; _picAdditionalInfoExpander.Image = _expanded ? _bmpButton_he : _bmpButton_hc;
        }

        private void _pnlAdditionalInfoExpander_MouseLeave( object sender, EventArgs e )
        {
            _btnHover = false; _picAdditionalInfoExpander.Image = _expanded ? _bmpButton_ne : _bmpButton_nc;
        }

        private void _pnlAdditionalInfoExpander_MouseClick( object sender, MouseEventArgs e )
        {
            // A click toggles between the two states; Expand and Collapse handle resizing and the
            // bitmap swap.
            if( _expanded )
            {
                Collapse();
            }
            else
            {
                Expand();
            }
        }

        private void _btnExit_Click( object sender, EventArgs e )
        {
            // The Exit button is visible only when OnFormLoad found a subscriber.
            AppExit.Raise( this, EventArgs.Empty );
        }

        private void _lnkInNewWindow_LinkClicked( object sender, LinkLabelLinkClickedEventArgs e )
        {
            // Nothing is opened when there is no inner exception, though this tab is removed in
            // that case anyway.
            if( Exception.InnerException == null )
            {
                return;
            }

            // The child dialog inherits mail-link visibility, style and timestamp. Show(this)
            // makes this form its owner, so it is modeless and CenterForm centers it over this
            // form.
            ExceptionForm exf = new ExceptionForm( Exception.InnerException )
            {
                SendEmailMessageButtonVisible = _lnkSendEmail.Visible,
                Style = Style,
                DateTime = DateTime
            };
            exf.Show( this );
        }

        private void _btnClose_Click( object sender, EventArgs e )
        {
            Close();
        }

        /// <summary>
        /// The clean up any resources being used.
        /// </summary>
        /// <param name="disposing">Whether managed resources should be disposed.</param>
        protected override void Dispose( bool disposing )
        {
            // components is disposed only if it was created; the controls themselves are released
            // by base.Dispose.
            if( disposing && ( components != null ) )
            {
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            _pnlBack = new Panel();
            _pnlAdditionalInfoContent = new Panel();
            _tabControl = new TabControl();
            _pageStack = new TabPage();
            _txtStack = new TextBox();
            _pageException = new TabPage();
            _pgridException = new PropertyGrid();
            _exceptionType = new Label();
            _pageInnerException = new TabPage();
            _lnkInNewWindow = new LinkLabel();
            _innerExceptionType = new Label();
            _pgridInnerException = new PropertyGrid();
            _pageAssemblies = new TabPage();
            _txtAssemblies = new TextBox();
            panel2 = new Panel();
            _pnlException = new Panel();
            _picClock = new PictureBox();
            _lblDateTime = new Label();
            _picExceptionMessage = new PictureBox();
            _picSendEmail = new PictureBox();
            _picCopyToClipboard = new PictureBox();
            _lnkSendEmail = new LinkLabel();
            _lnkCopyToClipboard = new LinkLabel();
            _picException = new PictureBox();
            _picAdditionalInfoExpander = new PictureBox();
            _btnClose = new Button();
            _btnExit = new Button();
            _pnlBack.SuspendLayout();
            _pnlAdditionalInfoContent.SuspendLayout();
            _tabControl.SuspendLayout();
            _pageStack.SuspendLayout();
            _pageException.SuspendLayout();
            _pageInnerException.SuspendLayout();
            _pageAssemblies.SuspendLayout();
            _pnlException.SuspendLayout();
            ( ( ISupportInitialize ) _picClock ).BeginInit();
            ( ( ISupportInitialize ) _picExceptionMessage ).BeginInit();
            ( ( ISupportInitialize ) _picSendEmail ).BeginInit();
            ( ( ISupportInitialize ) _picCopyToClipboard ).BeginInit();
            ( ( ISupportInitialize ) _picException ).BeginInit();
            ( ( ISupportInitialize ) _picAdditionalInfoExpander ).BeginInit();
            SuspendLayout();
            // 
            // _pnlBack
            // 
            _pnlBack.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _pnlBack.BackColor = SystemColors.Window;
            _pnlBack.Controls.Add( _pnlAdditionalInfoContent );
            _pnlBack.Controls.Add( panel2 );
            _pnlBack.Controls.Add( _pnlException );
            _pnlBack.Location = new Point( 0, 0 );
            _pnlBack.Name = "_pnlBack";
            _pnlBack.Size = new Size( 510, 148 );
            _pnlBack.TabIndex = 0;
            // 
            // _pnlAdditionalInfoContent
            // 
            _pnlAdditionalInfoContent.Anchor = ( ( AnchorStyles ) ( ( ( AnchorStyles.Top | AnchorStyles.Left ) | AnchorStyles.Right ) ) );
            _pnlAdditionalInfoContent.Controls.Add( _tabControl );
            _pnlAdditionalInfoContent.Location = new Point( 12, 139 );
            _pnlAdditionalInfoContent.Name = "_pnlAdditionalInfoContent";
            _pnlAdditionalInfoContent.Size = new Size( 486, 250 );
            _pnlAdditionalInfoContent.TabIndex = 3;
            _pnlAdditionalInfoContent.Visible = false;
            // 
            // _tabControl
            // 
            _tabControl.Anchor = ( ( AnchorStyles ) ( ( ( ( AnchorStyles.Top | AnchorStyles.Bottom ) | AnchorStyles.Left ) | AnchorStyles.Right ) ) );
            _tabControl.Controls.Add( _pageStack );
            _tabControl.Controls.Add( _pageException );
            _tabControl.Controls.Add( _pageInnerException );
            _tabControl.Controls.Add( _pageAssemblies );
            _tabControl.Location = new Point( 0, 4 );
            _tabControl.Name = "_tabControl";
            _tabControl.SelectedIndex = 0;
            _tabControl.Size = new Size( 486, 246 );
            _tabControl.TabIndex = 2;
            // 
            // _pageStack
            // 
            _pageStack.Controls.Add( _txtStack );
            _pageStack.Location = new Point( 4, 22 );
            _pageStack.Name = "_pageStack";
            _pageStack.Padding = new Padding( 3 );
            _pageStack.Size = new Size( 478, 220 );
            _pageStack.TabIndex = 2;
            _pageStack.Text = "%StackTrace%";
            _pageStack.UseVisualStyleBackColor = true;
            // 
            // _txtStack
            // 
            _txtStack.Anchor = ( ( AnchorStyles ) ( ( ( ( AnchorStyles.Top | AnchorStyles.Bottom ) | AnchorStyles.Left ) | AnchorStyles.Right ) ) );
            _txtStack.BackColor = SystemColors.Window;
            _txtStack.Location = new Point( 3, 3 );
            _txtStack.Multiline = true;
            _txtStack.Name = "_txtStack";
            _txtStack.ReadOnly = true;
            _txtStack.ScrollBars = ScrollBars.Both;
            _txtStack.Size = new Size( 472, 214 );
            _txtStack.TabIndex = 0;
            // 
            // _pageException
            // 
            _pageException.Controls.Add( _pgridException );
            _pageException.Controls.Add( _exceptionType );
            _pageException.Location = new Point( 4, 22 );
            _pageException.Name = "_pageException";
            _pageException.Padding = new Padding( 3 );
            _pageException.Size = new Size( 478, 220 );
            _pageException.TabIndex = 0;
            _pageException.Text = "%Exception%";
            _pageException.UseVisualStyleBackColor = true;
            // 
            // _pgridException
            // 
            _pgridException.Anchor = ( ( AnchorStyles ) ( ( ( ( AnchorStyles.Top | AnchorStyles.Bottom ) | AnchorStyles.Left ) | AnchorStyles.Right ) ) );
            _pgridException.CategoryForeColor = SystemColors.InactiveCaptionText;
            _pgridException.HelpVisible = false;
            _pgridException.Location = new Point( 3, 20 );
            _pgridException.Name = "_pgridException";
            _pgridException.Size = new Size( 472, 197 );
            _pgridException.TabIndex = 0;
            _pgridException.ToolbarVisible = false;
            // 
            // _exceptionType
            // 
            _exceptionType.Anchor = ( ( AnchorStyles ) ( ( ( AnchorStyles.Top | AnchorStyles.Left ) | AnchorStyles.Right ) ) );
            _exceptionType.Location = new Point( 3, 3 );
            _exceptionType.Name = "_exceptionType";
            _exceptionType.Size = new Size( 472, 15 );
            _exceptionType.TabIndex = 0;
            // 
            // _pageInnerException
            // 
            _pageInnerException.Controls.Add( _lnkInNewWindow );
            _pageInnerException.Controls.Add( _innerExceptionType );
            _pageInnerException.Controls.Add( _pgridInnerException );
            _pageInnerException.Location = new Point( 4, 22 );
            _pageInnerException.Name = "_pageInnerException";
            _pageInnerException.Padding = new Padding( 3 );
            _pageInnerException.Size = new Size( 478, 220 );
            _pageInnerException.TabIndex = 1;
            _pageInnerException.Text = "%InnerException%";
            _pageInnerException.UseVisualStyleBackColor = true;
            // 
            // _lnkInNewWindow
            // 
            _lnkInNewWindow.Anchor = ( ( AnchorStyles ) ( ( AnchorStyles.Bottom | AnchorStyles.Left ) ) );
            _lnkInNewWindow.AutoSize = true;
            _lnkInNewWindow.Location = new Point( 4, 204 );
            _lnkInNewWindow.Name = "_lnkInNewWindow";
            _lnkInNewWindow.Size = new Size( 81, 13 );
            _lnkInNewWindow.TabIndex = 2;
            _lnkInNewWindow.TabStop = true;
            _lnkInNewWindow.Text = "%OpenInNewWindow%";
            _lnkInNewWindow.LinkClicked += _lnkInNewWindow_LinkClicked;
            // 
            // _innerExceptionType
            // 
            _innerExceptionType.Anchor = ( ( AnchorStyles ) ( ( ( AnchorStyles.Top | AnchorStyles.Left ) | AnchorStyles.Right ) ) );
            _innerExceptionType.Location = new Point( 3, 3 );
            _innerExceptionType.Name = "_innerExceptionType";
            _innerExceptionType.Size = new Size( 472, 15 );
            _innerExceptionType.TabIndex = 0;
            // 
            // _pgridInnerException
            // 
            _pgridInnerException.Anchor = ( ( AnchorStyles ) ( ( ( ( AnchorStyles.Top | AnchorStyles.Bottom ) | AnchorStyles.Left ) | AnchorStyles.Right ) ) );
            _pgridInnerException.CategoryForeColor = SystemColors.InactiveCaptionText;
            _pgridInnerException.HelpVisible = false;
            _pgridInnerException.Location = new Point( 3, 20 );
            _pgridInnerException.Name = "_pgridInnerException";
            _pgridInnerException.Size = new Size( 472, 183 );
            _pgridInnerException.TabIndex = 1;
            _pgridInnerException.ToolbarVisible = false;
            // 
            // _pageAssemblies
            // 
            _pageAssemblies.Controls.Add( _txtAssemblies );
            _pageAssemblies.Location = new Point( 4, 22 );
            _pageAssemblies.Name = "_pageAssemblies";
            _pageAssemblies.Padding = new Padding( 3 );
            _pageAssemblies.Size = new Size( 478, 220 );
            _pageAssemblies.TabIndex = 3;
            _pageAssemblies.Text = "%Assemblies%";
            _pageAssemblies.UseVisualStyleBackColor = true;
            // 
            // _txtAssemblies
            // 
            _txtAssemblies.Anchor = ( ( AnchorStyles ) ( ( ( ( AnchorStyles.Top | AnchorStyles.Bottom ) | AnchorStyles.Left ) | AnchorStyles.Right ) ) );
            _txtAssemblies.BackColor = SystemColors.Window;
            _txtAssemblies.Location = new Point( 3, 3 );
            _txtAssemblies.Multiline = true;
            _txtAssemblies.Name = "_txtAssemblies";
            _txtAssemblies.ReadOnly = true;
            _txtAssemblies.ScrollBars = ScrollBars.Both;
            _txtAssemblies.Size = new Size( 472, 214 );
            _txtAssemblies.TabIndex = 1;
            // 
            // panel2
            // 
            panel2.Anchor = ( ( AnchorStyles ) ( ( ( AnchorStyles.Bottom | AnchorStyles.Left ) | AnchorStyles.Right ) ) );
            panel2.BackColor = SystemColors.ControlLight;
            panel2.Location = new Point( 0, 147 );
            panel2.Name = "panel2";
            panel2.Size = new Size( 510, 1 );
            panel2.TabIndex = 1;
            // 
            // _pnlException
            // 
            _pnlException.Anchor = ( ( AnchorStyles ) ( ( ( AnchorStyles.Top | AnchorStyles.Left ) | AnchorStyles.Right ) ) );
            _pnlException.BackColor = SystemColors.Window;
            _pnlException.BorderStyle = BorderStyle.FixedSingle;
            _pnlException.Controls.Add( _picClock );
            _pnlException.Controls.Add( _lblDateTime );
            _pnlException.Controls.Add( _picExceptionMessage );
            _pnlException.Controls.Add( _picSendEmail );
            _pnlException.Controls.Add( _picCopyToClipboard );
            _pnlException.Controls.Add( _lnkSendEmail );
            _pnlException.Controls.Add( _lnkCopyToClipboard );
            _pnlException.Controls.Add( _picException );
            _pnlException.Location = new Point( 12, 12 );
            _pnlException.Name = "_pnlException";
            _pnlException.Size = new Size( 486, 121 );
            _pnlException.TabIndex = 0;
            // 
            // _picClock
            // 
            _picClock.Anchor = ( ( AnchorStyles ) ( ( AnchorStyles.Bottom | AnchorStyles.Left ) ) );
            _picClock.Image = Resources.clock;
            _picClock.Location = new Point( 24, 100 );
            _picClock.Name = "_picClock";
            _picClock.Size = new Size( 16, 16 );
            _picClock.TabIndex = 7;
            _picClock.TabStop = false;
            // 
            // _lblDateTime
            // 
            _lblDateTime.Anchor = ( ( AnchorStyles ) ( ( AnchorStyles.Bottom | AnchorStyles.Left ) ) );
            _lblDateTime.AutoSize = true;
            _lblDateTime.Location = new Point( 40, 102 );
            _lblDateTime.Name = "_lblDateTime";
            _lblDateTime.Size = new Size( 76, 13 );
            _lblDateTime.TabIndex = 6;
            _lblDateTime.Text = "//timestamp//";
            // 
            // _picExceptionMessage
            // 
            _picExceptionMessage.Anchor = ( ( AnchorStyles ) ( ( ( ( AnchorStyles.Top | AnchorStyles.Bottom ) | AnchorStyles.Left ) | AnchorStyles.Right ) ) );
            _picExceptionMessage.Location = new Point( 20, -1 );
            _picExceptionMessage.Name = "_picExceptionMessage";
            _picExceptionMessage.Size = new Size( 465, 98 );
            _picExceptionMessage.TabIndex = 5;
            _picExceptionMessage.TabStop = false;
            // 
            // _picSendEmail
            // 
            _picSendEmail.Anchor = ( ( AnchorStyles ) ( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
            _picSendEmail.Cursor = Cursors.Hand;
            _picSendEmail.Image = Resources.mail;
            _picSendEmail.Location = new Point( 204, 101 );
            _picSendEmail.Name = "_picSendEmail";
            _picSendEmail.Size = new Size( 16, 16 );
            _picSendEmail.SizeMode = PictureBoxSizeMode.CenterImage;
            _picSendEmail.TabIndex = 4;
            _picSendEmail.TabStop = false;
            _picSendEmail.Click += pictureBox3_Click;
            // 
            // _picCopyToClipboard
            // 
            _picCopyToClipboard.Anchor = ( ( AnchorStyles ) ( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
            _picCopyToClipboard.Cursor = Cursors.Hand;
            _picCopyToClipboard.Image = Resources.copy;
            _picCopyToClipboard.Location = new Point( 342, 101 );
            _picCopyToClipboard.Name = "_picCopyToClipboard";
            _picCopyToClipboard.Size = new Size( 16, 16 );
            _picCopyToClipboard.SizeMode = PictureBoxSizeMode.CenterImage;
            _picCopyToClipboard.TabIndex = 4;
            _picCopyToClipboard.TabStop = false;
            _picCopyToClipboard.Click += pictureBox2_Click;
            // 
            // _lnkSendEmail
            // 
            _lnkSendEmail.Anchor = ( ( AnchorStyles ) ( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
            _lnkSendEmail.AutoSize = true;
            _lnkSendEmail.ImageAlign = ContentAlignment.MiddleLeft;
            _lnkSendEmail.Location = new Point( 220, 102 );
            _lnkSendEmail.Name = "_lnkSendEmail";
            _lnkSendEmail.Size = new Size( 85, 13 );
            _lnkSendEmail.TabIndex = 3;
            _lnkSendEmail.TabStop = true;
            _lnkSendEmail.Text = "%SendByMail%";
            _lnkSendEmail.TextAlign = ContentAlignment.MiddleLeft;
            _lnkSendEmail.VisitedLinkColor = Color.Blue;
            _lnkSendEmail.LinkClicked += linkLabel2_LinkClicked;
            // 
            // _lnkCopyToClipboard
            // 
            _lnkCopyToClipboard.Anchor = ( ( AnchorStyles ) ( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
            _lnkCopyToClipboard.AutoSize = true;
            _lnkCopyToClipboard.ImageAlign = ContentAlignment.MiddleLeft;
            _lnkCopyToClipboard.Location = new Point( 358, 102 );
            _lnkCopyToClipboard.Name = "_lnkCopyToClipboard";
            _lnkCopyToClipboard.Size = new Size( 113, 13 );
            _lnkCopyToClipboard.TabIndex = 3;
            _lnkCopyToClipboard.TabStop = true;
            _lnkCopyToClipboard.Text = "%CopyToClipboard%";
            _lnkCopyToClipboard.TextAlign = ContentAlignment.MiddleLeft;
            _lnkCopyToClipboard.LinkClicked += linkLabel1_LinkClicked;
            // 
            // _picException
            // 
            _picException.Anchor = ( ( AnchorStyles ) ( ( ( AnchorStyles.Top | AnchorStyles.Bottom ) | AnchorStyles.Left ) ) );
            _picException.BackColor = Color.DarkOrange;
            _picException.Location = new Point( 0, 0 );
            _picException.Name = "_picException";
            _picException.Size = new Size( 20, 120 );
            _picException.TabIndex = 2;
            _picException.TabStop = false;
            _picException.Paint += _picException_Paint;
            // 
            // _picAdditionalInfoExpander
            // 
            _picAdditionalInfoExpander.Anchor = ( ( AnchorStyles ) ( ( AnchorStyles.Bottom | AnchorStyles.Left ) ) );
            _picAdditionalInfoExpander.Cursor = Cursors.Hand;
            _picAdditionalInfoExpander.Location = new Point( 12, 161 );
            _picAdditionalInfoExpander.Name = "_picAdditionalInfoExpander";
            _picAdditionalInfoExpander.Size = new Size( 206, 23 );
            _picAdditionalInfoExpander.TabIndex = 4;
            _picAdditionalInfoExpander.TabStop = false;
            _picAdditionalInfoExpander.MouseClick += _pnlAdditionalInfoExpander_MouseClick;
            _picAdditionalInfoExpander.MouseEnter += _pnlAdditionalInfoExpander_MouseEnter;
            _picAdditionalInfoExpander.MouseLeave += _pnlAdditionalInfoExpander_MouseLeave;
            // 
            // _btnClose
            // 
            _btnClose.Anchor = ( ( AnchorStyles ) ( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
            _btnClose.DialogResult = DialogResult.Cancel;
            _btnClose.FlatStyle = FlatStyle.System;
            _btnClose.Location = new Point( 423, 161 );
            _btnClose.Name = "_btnClose";
            _btnClose.Size = new Size( 75, 23 );
            _btnClose.TabIndex = 1;
            _btnClose.Text = "%Close%";
            _btnClose.UseVisualStyleBackColor = true;
            _btnClose.Click += _btnClose_Click;
            // 
            // _btnExit
            // 
            _btnExit.Anchor = ( ( AnchorStyles ) ( ( AnchorStyles.Bottom | AnchorStyles.Right ) ) );
            _btnExit.FlatStyle = FlatStyle.System;
            _btnExit.Location = new Point( 267, 161 );
            _btnExit.Name = "_btnExit";
            _btnExit.Size = new Size( 150, 23 );
            _btnExit.TabIndex = 2;
            _btnExit.Text = "%TerminateApplication%";
            _btnExit.UseVisualStyleBackColor = true;
            _btnExit.Click += _btnExit_Click;
            // 
            // ExceptionForm
            // 
            AcceptButton = _btnClose;
            AutoScaleDimensions = new SizeF( 96F, 96F );
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = _btnClose;
            ClientSize = new Size( 510, 196 );
            Controls.Add( _picAdditionalInfoExpander );
            Controls.Add( _btnExit );
            Controls.Add( _btnClose );
            Controls.Add( _pnlBack );
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ExceptionForm";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            Text = "//title//";
            Load += OnFormLoad;
            _pnlBack.ResumeLayout( false );
            _pnlAdditionalInfoContent.ResumeLayout( false );
            _tabControl.ResumeLayout( false );
            _pageStack.ResumeLayout( false );
            _pageStack.PerformLayout();
            _pageException.ResumeLayout( false );
            _pageInnerException.ResumeLayout( false );
            _pageInnerException.PerformLayout();
            _pageAssemblies.ResumeLayout( false );
            _pageAssemblies.PerformLayout();
            _pnlException.ResumeLayout( false );
            _pnlException.PerformLayout();
            ( ( ISupportInitialize ) _picClock ).EndInit();
            ( ( ISupportInitialize ) _picExceptionMessage ).EndInit();
            ( ( ISupportInitialize ) _picSendEmail ).EndInit();
            ( ( ISupportInitialize ) _picCopyToClipboard ).EndInit();
            ( ( ISupportInitialize ) _picException ).EndInit();
            ( ( ISupportInitialize ) _picAdditionalInfoExpander ).EndInit();
            ResumeLayout( false );
        }

        #endregion Windows Form Designer generated code

        /// <summary>
        /// Container checked by Dispose.
        /// </summary>
        private IContainer components;
        private Panel                    _pnlBack;
        private Button                   _btnClose;
        private Panel                    _pnlException;
        private PictureBox               _picException;
        private Panel                    panel2;
        private LinkLabel                _lnkCopyToClipboard;
        private LinkLabel                _lnkSendEmail;
        private PictureBox               _picCopyToClipboard;
        private PictureBox               _picSendEmail;
        private Button                   _btnExit;
        /// <summary>
        /// Hosts the bitmap from RenderMessage; its width sets the text width, and its height is
        /// the baseline ShowMessage compares against.
        /// </summary>
        private PictureBox               _picExceptionMessage;
        /// <summary>
        /// Shows one of the four prerendered expander bitmaps and handles click and hover for
        /// expanding.
        /// </summary>
        private PictureBox               _picAdditionalInfoExpander;
        /// <summary>
        /// Its height is what Expand adds to and Collapse removes from the form, and ShowMessage
        /// moves it up or down by dy.
        /// </summary>
        private Panel                    _pnlAdditionalInfoContent;
        private TabControl               _tabControl;
        private TabPage                  _pageException;
        private Label                    _exceptionType;
        private PropertyGrid             _pgridException;
        private Label                    _innerExceptionType;
        private TabPage                  _pageInnerException;
        private LinkLabel                _lnkInNewWindow;
        private PropertyGrid             _pgridInnerException;
        private TabPage                  _pageStack;
        private TextBox                  _txtStack;
        private TabPage                  _pageAssemblies;
        private TextBox                  _txtAssemblies;
        /// <summary>
        /// Filled with the ISO 8601 form of DateTime in OnFormLoad; hidden together with _picClock
        /// when ShowDateTime is false.
        /// </summary>
        private Label                    _lblDateTime;
        private PictureBox               _picClock;
    }
}
