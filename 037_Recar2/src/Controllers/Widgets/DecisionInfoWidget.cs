/*
 * Shows a text summary of the latest plate recognition decision over a processing video channel,
 * drawn with either GDI+ or OpenGL. Recognition events from the channel, or callers of the public
 * UpdateDecision, turn a decision and its vehicle data into a DecisionSnapshot whose text is built
 * once. Assigning the snapshot invalidates the widget, and OnRender later draws that text on a
 * translucent box at the widget location. Events raised off the UI thread are marshaled to the
 * host control before the snapshot is stored. The OpenGL path draws with a sprite font held in
 * OpenGlResources.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Dalledor;
using Dalledor.GdiPlus;
using Dalledor.IPL.Primitives;
using Dalledor.OpenGL;
using Dalledor.Widgets;
using Recar2.Algorithms;
using Recar2.Core;
using Recar2.ProcessUnit;

namespace Recar2.Controllers.Widgets
{
  /// <summary>
  /// Displays current decision data.
  /// </summary>
  internal class DecisionInfoWidget : VideoChannelWidgetBase
  {
    #region Resource management

    private readonly WidgetResources _resources;
    private readonly OpenGlResources _openGlResources;

    /// <summary>
    /// Owns the OpenGL sprite font built from the current GDI font; _gdiFont remembers which Font
    /// instance that sprite font came from.
    /// </summary>
    private sealed class OpenGlResources : OpenGLWidgetResourcesBase
    {
      private ResourceReference<SpriteFont> _fontRef;
      private Font _gdiFont;
      private SpriteFontResource _fontResource;

      public SpriteFont Font => _fontRef?.Value;

      /// <summary>
      /// Compares by reference, so an equal but separate Font instance still causes a rebuild; the
      /// previous resource is disposed before a replacement is created from the new font.
      /// </summary>
      public void UpdateFont(Font font)
      {
        if (!ReferenceEquals(_gdiFont, font))
        {
          if (_fontResource != null)
          {
            _fontResource.Dispose();
            _fontResource = null;
          }
          if (font != null)
          {
            _fontResource = new SpriteFontResource(font);
            _fontRef = _fontResource.GetReference();
          }
          _gdiFont = font;
        }
      }

      protected override void AllocateCore(OpenGLRenderContext renderContext)
      {
        base.AllocateCore(renderContext);
      }

      /// <summary>
      /// Releases the reference before the resource it came from, and clears _gdiFont so the next
      /// UpdateFont call rebuilds the sprite font even for the same Font instance.
      /// </summary>
      protected override void FreeCore(OpenGLRenderContext renderContext)
      {
        if (_fontRef != null)
        {
          _fontRef.Dispose();
          _fontRef = null;
        }
        if (_fontResource != null)
        {
          _fontResource.Dispose();
          _fontResource = null;
        }
        _gdiFont = null;
        base.FreeCore(renderContext);
      }
    }

    #endregion


    private static Font DefaultFont { get; } = SystemFonts.MessageBoxFont;
    private static Color DefaultBackground { get; } = Color.FromArgb(128, 0, 0, 0);

    private Font _font;
    private Color _background;
    private DecisionSnapshot _displayedDecision;

    /// <summary>
    /// Because the comparison is by reference, every newly captured snapshot triggers a repaint,
    /// while assigning null when nothing is shown does not.
    /// </summary>
    private DecisionSnapshot DisplayedDecision
    {
      get => _displayedDecision;
      set
      {
        if (!ReferenceEquals(_displayedDecision, value))
        {
          _displayedDecision = value;
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Gets or sets widget font.
    /// </summary>
    public Font Font
    {
      get => _font;
      set
      {
        // Null is rejected because both render paths measure and draw with this font.
        Verify.Argument.IsNotNull(value, nameof(value));

        if (!ReferenceEquals(_font, value))
        {
          _font = value;
          Invalidate();
        }
      }
    }

    /// <summary>
    /// Gets or sets widget background color.
    /// </summary>
    public Color Background
    {
      get => _background;
      set
      {
        if (_background != value)
        {
          _background = value;
          Invalidate();
        }
      }
    }


    /// <summary>
    /// Replaces the value set by the property initializer with the message box font family at its
    /// size divided by 1.2, so a 9 pt system font gives 7.5 pt.
    /// </summary>
    static DecisionInfoWidget()
    {
      DefaultFont = new Font(SystemFonts.MessageBoxFont.FontFamily, SystemFonts.MessageBoxFont.Size / 1.2f);
    }

    public DecisionInfoWidget()
      : base(WidgetFlags.None)
    {
      _font = DefaultFont;
      _background = DefaultBackground;
      _resources = new WidgetResources(this, _openGlResources = new OpenGlResources());
      HandlesMouseEvents = false;
    }


    /// <summary>
    /// Capture returns null when decision or vehicleData is null, which clears the displayed text
    /// on the next render.
    /// </summary>
    public void UpdateDecision([CanBeNull] Decision decision, [CanBeNull] VehicleData vehicleData, SpecialTransportData specialTransportResult)
    {
      DisplayedDecision = DecisionSnapshot.Capture(decision, vehicleData, specialTransportResult);
    }

    protected override void AttachToVideoChannel(IVideoChannel videoChannel)
    {
      // VideoView channels never get recognition events; these channels are also cast
      // to VideoChannel, so other implementations would throw.
      if (videoChannel.Intended != ChannelIntend.VideoView)
        ((VideoChannel)videoChannel).NumberRecognized += OnVideoChannelNumberRecognized;

      base.AttachToVideoChannel(videoChannel);
    }

    protected override void DetachFromVideoChannel(IVideoChannel videoChannel)
    {
      if (videoChannel.Intended != ChannelIntend.VideoView)
        ((VideoChannel)videoChannel).NumberRecognized -= OnVideoChannelNumberRecognized;

      base.DetachFromVideoChannel(videoChannel);
    }


    /// <summary>
    /// Takes an already built snapshot so it can serve as the BeginInvoke target without building
    /// text on the UI thread.
    /// </summary>
    private void UpdateDecision(DecisionSnapshot decisionSnapshot)
    {
      DisplayedDecision = decisionSnapshot;
    }


    /// <summary>
    /// The as cast yields null for channels of other types, which makes this false instead of
    /// throwing.
    /// </summary>
    private bool CanRender
    {
      get
      {
        // Draws only on VideoProcess and ParkingMonitoring channels that have a process unit attached.
        return VideoChannel != null && (VideoChannel.Intended == ChannelIntend.VideoProcess || VideoChannel.Intended == ChannelIntend.ParkingMonitoring) &&
          (VideoChannel as VideoChannel)?.ProcessUnit != null;
      }
    }

    /// <summary>
    /// Picks the drawing path from the concrete context type; any other context draws nothing.
    /// </summary>
    protected override void OnRender(IWidgetRenderContext context, Point location, Rectangle clipRectangle)
    {
      if (CanRender)
      {
        switch (context)
        {
          case GdiPlusRenderContext gdiPlus:
            RenderGdiPlus(gdiPlus.Graphics, location, clipRectangle);
            break;

          case OpenGLRenderContext renderContext:
            RenderOpenGl(location);
            break;

          default:
            return;
        }
      }
    }

    /// <summary>
    /// The box is the measured text size plus 6 pixels in each dimension, filled with Background
    /// before the text is drawn over it.
    /// </summary>
    private void RenderGdiPlus(Graphics graphics, Point location, Rectangle clipRectangle)
    {
      if (_displayedDecision != null)
      {
        var text = _displayedDecision.Text;
        var textSize = TextRenderer.MeasureText(graphics, text, Font);

        var textBorder = new Rectangle(location, new Size(textSize.Width + 6, textSize.Height + 6));
        using (var backgroundBrush = new SolidBrush(Background))
        {
          graphics.FillRectangle(backgroundBrush, textBorder);
        }

        // Shifts the text down by 2 pixels at 96 DPI, scaled by vertical DPI: at 144 DPI scale is
        // 1.5 and nudge 3; the height shrinks by the same amount so the bottom stays put.
        var scale = graphics.DpiY / 96;
        var nudge = (int)(2 * scale);

        var textRectangle = textBorder;
        textRectangle.Y += nudge;
        textRectangle.Height -= nudge;

        TextRenderer.DrawText(graphics, text, Font, textRectangle, Color.FromArgb(200, Color.WhiteSmoke), TextFormatFlags.Default);
      }
    }

    private void RenderOpenGl(Point location)
    {
      if (_displayedDecision == null)
        return;

      // Runs on every render so a changed Font property is picked up; the resources rebuild only
      // when the instance differs.
      _openGlResources.UpdateFont(Font);
      var spriteFont = _openGlResources.Font;

      var text = _displayedDecision.Text;
      var layoutRectangle = new Rectangle(location, Size);
      // Measures within the widget's own bounds, then sizes the box the same way as the GDI+ path.
      var textSize = spriteFont.MeasureString(text, layoutRectangle);

      var textBorder = new Rectangle(location, new Size(textSize.Width + 6, textSize.Height + 6));
      Shapes.FillRectangle(textBorder, Background);

      // Same downward shift as RenderGdiPlus, but taken from the framework's current DPI since no
      // Graphics is available here.
      var scale = Dalledor.Framework.Dpi.Current.Y / 96f;
      var nudge = (int)(2 * scale);

      var textRectangle = textBorder;
      textRectangle.Y += nudge;
      textRectangle.Height -= nudge;
      spriteFont.DrawString(text, textRectangle, Color.FromArgb(200, Color.WhiteSmoke), TextFormatFlags.Default);
    }

    private void OnVideoChannelNumberRecognized(object sender, RecognizedEventArgs args)
    {
      // Events arriving while hidden are dropped, so the widget keeps the last decision it
      // received while visible.
      if (!IsVisible)
      {
        return;
      }

      var hostControl = HostControl;
      if (hostControl == null || hostControl.IsDisposed)
      {
        return;
      }

      // The snapshot is captured on the event's thread, so only finished text crosses to the UI
      // thread; BeginInvoke queues the update without waiting.
      if (hostControl.InvokeRequired)
      {
        try
        {
          hostControl.BeginInvoke(new Action<DecisionSnapshot>(UpdateDecision), DecisionSnapshot.Capture(args.Decision.Value, args.VehicleData, args.SpecialTransportResult));
        }
        catch (ObjectDisposedException)
        {
          // Ignore rare teardown race when the control is disposed after the check above.
        }
      }
      else
      {
        UpdateDecision(DecisionSnapshot.Capture(args.Decision.Value, args.VehicleData, args.SpecialTransportResult));
      }
    }

    /// <summary>
    /// Holds only the formatted text, built once in the constructor, so drawing never touches the
    /// decision objects again.
    /// </summary>
    private sealed class DecisionSnapshot
    {
      public string Text { get; }

      private DecisionSnapshot(Decision decision, VehicleData vehicleData, SpecialTransportData specialTransportResult)
      {
        Verify.Argument.IsNotNull(decision, nameof(decision));
        Verify.Argument.IsNotNull(vehicleData, nameof(vehicleData));

        Text = GetText(decision, vehicleData, specialTransportResult);
      }

      /// <summary>
      /// Returns null instead of throwing when a required input is missing, so the constructor's
      /// checks never fail when called through here.
      /// </summary>
      public static DecisionSnapshot Capture(Decision decision, VehicleData vehicleData, SpecialTransportData specialTransportResult)
      {
        if (decision == null || vehicleData == null)
          return null;

        return new DecisionSnapshot(decision, vehicleData, specialTransportResult);
      }

      /// <summary>
      /// Builds nine fixed lines in order, the last without a trailing newline, then appends the
      /// reason and the blocked state on their own lines only when present.
      /// </summary>
      private static string GetText(Decision decision, VehicleData vehicleData, SpecialTransportData specialTransportResult)
      {
        StringBuilder sb = new StringBuilder();
        sb.Append(decision.Plate.Number + " (" + decision.Plate.Stencil + ")\n");
        sb.Append(string.Format("{0}\n", decision.Timestamp));
        sb.Append(string.Format("vehicle: {0}\n", decision.BestFrame.Data.VehicleDetection));
        sb.Append(string.Format("direction: {0}\n", decision.MovementDirection));
        // A plate without bounds prints the default rectangle value.
        sb.Append(string.Format("zone: {0}, {1}\n", decision.PlateZoneId, decision.Plate.Bounds?.ToBoundedRectangle() ?? default));
        // Confidence is shown with three decimals, so 0.87654 becomes 0.877; the special-type
        // confidence below uses two.
        sb.Append(string.Format("frames: {0}, confidence: {1:0.000}\n", decision.Frames.Length, decision.Confidence));
        sb.Append(string.Format("vehicle type: {0}\n", vehicleData.VehicleType));
        sb.Append(string.Format("vehicle side: {0}\n", vehicleData.VehicleSide));
        sb.Append(string.Format("special type: {0}, confidence: {1:0.00}", specialTransportResult.SpecialTransportType, specialTransportResult.Confidence));
        if (!string.IsNullOrWhiteSpace(decision.Reason))
        {
          sb.Append("\n");
          sb.Append(decision.Reason ?? string.Empty);
        }

        if (decision.IsBlocked)
        {
          sb.Append("\n");
          // A blocked decision with no blocked reason shows the bare word blocked.
          sb.Append(string.IsNullOrWhiteSpace(decision.BlockedReason) ? "blocked" : "blocked: " + decision.BlockedReason);
        }

        return sb.ToString();
      }
    }
  }
}
