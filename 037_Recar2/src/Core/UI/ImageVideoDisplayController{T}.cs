/*
 * Shows a video channel's transformed stream in a caller-supplied image control and draws a tree
 * of overlay widgets over it through a widget adapter. Setting VideoChannel detaches the old
 * channel and attaches the new one, which subscribes OnFrameReceived while ShowVideoStream is on.
 * Each frame is converted into the image's matrix, and UpdateImage then hands a cache refresh to
 * the control's thread. When the stream is off, the Paint handler draws a localized message
 * instead, and locale changes refresh that text. The Show* properties throw once the controller is
 * disposed, and most of them forward straight to overlay visibility.
 */
using System;
using System.Drawing;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Localization;
using Dalledor.Video;
using Dalledor.Widgets;
using Recar2.Algorithms;
using Recar2.Controllers.Widgets;
using Dalledor.Diagnostics.Logs;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Recar2.Core.UI
{
  public class ImageVideoDisplayController<T> : IVideoDisplayController, IDisposable, ICurrentLocaleObserver
    where T:Dalledor.Imaging.Image
  {
    protected static readonly ILog Log = LogManager.GetCurrentClassLog();

    private static LocalizationScope LocalizationScope { get; } = 
      new LocalizationScope("Recar2.Core.ImageVideoDisplayController");

    /// <summary>
    /// The image gets this shared instance back whenever the stream stops or the channel is
    /// detached. Streaming installs a fresh ColorMatrix instead, so frames are converted into a
    /// per-subscription matrix rather than this shared one.
    /// </summary>
    private static readonly ColorMatrix EmptyMatrix = new ColorMatrix();

    /// <summary>
    /// Cached delegate for UpdateSync, so posting each frame's refresh with BeginInvoke reuses one
    /// delegate instead of building a new one per frame.
    /// </summary>
    private readonly Action<VideoChannel> _updateSync;
    private readonly ControlWidgetAdapter _widgetAdapter;
    private readonly VideoOverlaysWidget _rootWidget;

    private IVideoChannel _videoChannel;
    private IDisposable _imageSubscription;
    private bool _showVideoStream;
    private bool _showContextMenu;
    private ContextMenuStrip _contextMenu;
    private string _videoDisabledMessage;

    public event EventHandler VideoChannelChanged;

    protected virtual void OnVideoChannelChanged(EventArgs e)
    {
      VideoChannelChanged?.Invoke(this, e);
    }

    [NotNull]
    public T Image { get; }

    [NotNull]
    public Widget RootWidget => _rootWidget;

    [CanBeNull]
    public IVideoChannel VideoChannel
    {
      get => _videoChannel;
      // Assigning the current value, including null over null, does nothing. Otherwise the old
      // channel is detached before the field changes, so its frame subscription is disposed first.
      // The new channel is then attached, the overlay widget is pointed at it, and
      // VideoChannelChanged fires once.
      set
      {
        Verify.State.IsNotDisposed(this, IsDisposed);

        if (_videoChannel != value)
        {
          if (_videoChannel != null)
          {
            DetachFromVideoChannel(_videoChannel);
          }

          _videoChannel = value;

          if (_videoChannel != null)
          {
            AttachToVideoChannel(_videoChannel);
          }

          _rootWidget.VideoChannel = value;

          OnVideoChannelChanged(EventArgs.Empty);
        }
      }
    }

    public bool ShowVideoStream
    {
      get => _showVideoStream;
      // With no channel only the flag changes, and AttachToVideoChannel reads it later. With a
      // channel, turning the stream on installs a fresh matrix before subscribing so the first
      // frame converts into it. Turning it off disposes the subscription before the shared matrix
      // is restored.
      set
      {
        Verify.State.IsNotDisposed(this, IsDisposed);

        if (_showVideoStream != value)
        {
          _showVideoStream = value;

          if (VideoChannel != null)
          {
            if (value)
            {
              Image.Matrix = new ColorMatrix();
              ImageSubscription = VideoChannel.VideoStreams.Transformed.Subscribe(OnFrameReceived);
            }
            else
            {
              ImageSubscription = null;
              Image.Matrix = EmptyMatrix;
            }
          }
        }
      }
    }

    private IDisposable ImageSubscription
    {
      get => _imageSubscription;
      // Storing a new value disposes the previous subscription first, so assigning null is how
      // callers unsubscribe. Reassigning the same instance is a no-op and does not dispose it.
      set
      {
        if (_imageSubscription != value)
        {
          if (_imageSubscription != null)
          {
            _imageSubscription.Dispose();
            _imageSubscription = null;
          }

          _imageSubscription = value;
        }
      }
    }

    public bool ShowChannelName
    {
      get => _rootWidget.VideoChannelName.IsVisible;
      set
      {
        Verify.State.IsNotDisposed(this, IsDisposed);
        _rootWidget.VideoChannelName.IsVisible = value;
      }
    }

    public bool ShowRecognizedNumber
    {
      get => _rootWidget.PlateImage.IsVisible;
      set
      {
        Verify.State.IsNotDisposed(this, IsDisposed);
        _rootWidget.PlateImage.IsVisible = value;
      }
    }

    public bool ShowBlockedNumber
    {
      get => _rootWidget.PlateImage.ShowBlocked;
      set
      {
        Verify.State.IsNotDisposed(this, IsDisposed);
        _rootWidget.PlateImage.ShowBlocked = value;
      }
    }

    public bool ShowContextMenu
    {
      get => _showContextMenu;
      set
      {
        Verify.State.IsNotDisposed(this, IsDisposed);

        if (_showContextMenu != value)
        {
          _showContextMenu = value;

          // The menu comes from CreateContextMenu, which returns null in this class. It is
          // disposed only through this flag or Dispose.
          if (value)
          {
            _contextMenu = CreateContextMenu();
            Image.ContextMenuStrip = _contextMenu;
          }
          else
          {
            if (_contextMenu != null)
            {
              _contextMenu.Dispose();
              _contextMenu = null;
            }
          }
        }
      }
    }

    public bool ShowDecisionInfo
    {
      get => _rootWidget.DecisionInfo.IsVisible;
      set
      {
        Verify.State.IsNotDisposed(this, IsDisposed);
        _rootWidget.DecisionInfo.IsVisible = value;
      }
    }

    public bool ShowRecognitionStage
    {
      get => _rootWidget.VideoChannelStatus.IsVisible;
      set
      {
        Verify.State.IsNotDisposed(this, IsDisposed);
        _rootWidget.VideoChannelStatus.IsVisible = value;
      }
    }

    public bool ShowFps
    {
      get => _rootWidget.Fps.IsVisible;
      set
      {
        Verify.State.IsNotDisposed(this, IsDisposed);
        _rootWidget.Fps.IsVisible = value;
      }
    }

    public bool ShowMotionData
    {
      get => _rootWidget.MotionGraph.IsVisible;
      set
      {
        Verify.State.IsNotDisposed(this, IsDisposed);
        _rootWidget.MotionGraph.IsVisible = value;
      }
    }

    public OverlayVisibility VideoSourceWidgetsVisibility
    {
      get => _rootWidget.VideoSourceWidgetsVisibility;
      set
      {
        Verify.State.IsNotDisposed(this, IsDisposed);
        _rootWidget.VideoSourceWidgetsVisibility = value;
      }
    }

    /// <summary>
    /// Looks up the VideoDisabled key within this class's localization scope in the current locale,
    /// passing "Video Disabled" as the default text.
    /// </summary>
    private string LocalizedVideoDisabledMessage => Locale.Current.GetString(LocalizationScope + "VideoDisabled", "Video Disabled");
    private string VideoDisabledMessage
    {
      get => _videoDisabledMessage;
      // Repaints only when the message is actually drawn, which is while the stream is hidden.
      // While video shows, the new text is just stored until it is needed.
      set
      {
        if (_videoDisabledMessage != value)
        {
          _videoDisabledMessage = value;

          if (!ShowVideoStream)
          {
            Image.Invalidate();
          }
        }
      }
    }

    public ImageVideoDisplayController(T image)
    {
      // Locale strings are loaded from both this class's assembly and the runtime type's assembly,
      // so a subclass in another assembly can supply its own strings. The stream flag then starts
      // on without subscribing, because no channel exists yet.
      Verify.Argument.IsNotNull(image, nameof(image));
      Locales.LoadFromAssembly(typeof(ImageVideoDisplayController<>).Assembly);
      Locales.LoadFromAssembly(GetType().Assembly);
      Locale.ObserveCurrentChanged(this);

      _showVideoStream = true;

      Image = image;
      Image.ManualUpdateRendererCache = true;
      Image.Paint += OnImagePaint;

      _updateSync = UpdateSync;

      _videoDisabledMessage = LocalizedVideoDisabledMessage;

      // The adapter hosts the overlay tree on the image, and the root widget is captured into
      // _rootWidget in the same expression.
      _widgetAdapter = new ControlWidgetAdapter(image, true)
      {
        RootWidget = (_rootWidget = new VideoOverlaysWidget())
      };
    }

    ~ImageVideoDisplayController()
    {
      Dispose(false);
    }

    /// <summary>
    /// Hook for subclasses to supply the channel's most recent decision. The base returns null, and
    /// AttachToVideoChannel still passes that null on to UpdatePlateImage.
    /// </summary>
    protected virtual Decision FetchLastVideoChannelDecision(IVideoChannel videoChannel)
    {
      return null;
    }

    protected virtual void AttachToVideoChannel(IVideoChannel videoChannel)
    {
      // Same order as the ShowVideoStream setter: a fresh matrix first, then the subscription, and
      // only while streaming is on.
      if (ShowVideoStream)
      {
        Image.Matrix = new ColorMatrix();
        ImageSubscription = videoChannel.VideoStreams.Transformed.Subscribe(OnFrameReceived);
      }

      // The last plate is restored only for channels not intended as VideoProcess.
      if (ShowRecognizedNumber && videoChannel.Intended != ChannelIntend.VideoProcess)
      {
        UpdatePlateImage(FetchLastVideoChannelDecision(VideoChannel));
      }
    }

    /// <summary>
    /// Disposing the subscription stops further frames from this channel, and the shared matrix
    /// replaces the per-channel one.
    /// </summary>
    protected virtual void DetachFromVideoChannel(IVideoChannel videoChannel)
    {
      ImageSubscription = null;
      Image.Matrix = EmptyMatrix;
    }

    /// <summary>
    /// Adds the disabled message on top of whatever the image painted when streaming is off. With
    /// streaming on, this handler draws nothing.
    /// </summary>
    protected virtual void OnImagePaint(object sender, PaintEventArgs args)
    {
      if (!ShowVideoStream)
      {
        RenderVideoDisabledMessage(args);
      }
    }

    private void RenderVideoDisabledMessage(PaintEventArgs e)
    {
      var text = VideoDisabledMessage;

      var textSize = TextRenderer.MeasureText(text, Image.Font);

      // Centers the measured text in the image. For a 640x480 image and 100x20 text the box starts
      // at (270, 230), and Inflate(4, 4) grows it to (266, 226, 108, 28) as padding for the
      // backdrop.
      var textBounds = new Rectangle(
        (Image.Width - textSize.Width) / 2,
        (Image.Height - textSize.Height) / 2,
        textSize.Width,
        textSize.Height
      );
      textBounds.Inflate(4, 4);

      // Half-transparent black (alpha 128) behind the white text keeps it readable over any frame.
      // The brush is disposed right after the fill.
      using (var brush = new SolidBrush(Color.FromArgb(128, 0, 0, 0)))
      {
        e.Graphics.FillRectangle(brush, textBounds);
      }

      TextRenderer.DrawText(
        e.Graphics,
        text,
        Image.Font,
        textBounds,
        Color.White,
        TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter
      );
    }

    /// <summary>
    /// Runs for each frame of the subscription. The frame is converted into the image's current
    /// matrix, then a refresh is requested. VideoChannel is read at this moment, so UpdateSync can
    /// drop refreshes for a channel that has since been replaced.
    /// </summary>
    protected virtual void OnFrameReceived([NotNull] IReadOnlyReference<ImageData> frameImageDataReference, [NotNull] IMetadataProvider frameMetadataProvider)
    {
      ColorSpaceConverter.Convert(frameImageDataReference.Value, Image.Matrix);
      UpdateImage(VideoChannel);
    }

    private void UpdateImage(IVideoChannel videoChannel)
    {
      // Off the UI thread, the refresh is posted asynchronously, but only if neither side is
      // disposed yet. On the UI thread, UpdateSync runs directly.
      if (Image.InvokeRequired)
      {
        if (!IsDisposed && !Image.IsDisposed)
        {
          try
          {
            Image.BeginInvoke(_updateSync, videoChannel);
          }
          catch (ObjectDisposedException)
          {
            /* NOTE: It is possible that UpdateImage() call occurs in a moment when this control
             * is disposing. But since ImageSubscription is disposed before this control, in such a
             * case FrameReceived() wouldn't be called and exception will never get thrown. */
          }
          catch (Exception e) when (!e.IsCritical())
          {
            // Other non-critical failures are only logged, so one lost refresh does not break the
            // frame callback. Critical exceptions pass through the filter uncaught.
            Log.Warn("Image.BeginInvoke() failed.", e);
          }
        }
      }
      else
      {
        UpdateSync(videoChannel);
      }
    }

    /// <summary>
    /// Re-checks every condition, because a posted call can land after disposal, after the channel
    /// was switched, or after streaming was turned off. Only when all still hold is the image cache
    /// invalidated.
    /// </summary>
    private void UpdateSync(IVideoChannel videoChannel)
    {
      if (!IsDisposed && !Image.IsDisposed
        && VideoChannel == videoChannel
        && ShowVideoStream)
      {
        Image.InvalidateCache();
      }
    }

    protected virtual ContextMenuStrip CreateContextMenu()
    {
      return null;
    }

    /// <summary>
    /// Skips the update once either the image or the controller is disposed. A null decision is
    /// passed on to the plate widget unchanged.
    /// </summary>
    protected void UpdatePlateImage([CanBeNull] Decision decision)
    {
      if (!Image.IsDisposed && !IsDisposed)
      {
        _rootWidget.PlateImage.UpdatePlate(decision);
      }
    }

    /// <summary>
    /// Depth-first hit test that returns the deepest visible widget under the point, or null when
    /// the root is null, hidden or missed. Children are tried from the highest index down, so the
    /// last child that hits wins. The point is shifted into each child's coordinates: (50, 40)
    /// against a child at Left 30, Top 10 becomes (20, 30). If no child claims the point, the root
    /// itself is returned.
    /// </summary>
    private static Widget GetWidgetAt(Widget root, Point location)
    {
      if (root != null && root.IsVisible && root.HitTest(location.X, location.Y))
      {
        if (root.HasChildren)
        {
          for (var i = root.Children.Count - 1; i >= 0; --i)
          {
            var child = root.Children[i];
            if (child.IsVisible)
            {
              var x = location.X - child.Left;
              var y = location.Y - child.Top;

              var target = GetWidgetAt(child, new Point(x, y));
              if (target != null)
              {
                return target;
              }
            }
          }
        }

        return root;
      }

      return null;
    }

    /// <summary>
    /// A double click is allowed when the point misses the overlays, lands only on the root overlay
    /// widget, or lands on a widget that does not handle mouse events.
    /// </summary>
    public bool ShouldProcessDoubleClick(Point location)
    {
      var target = GetWidgetAt(_rootWidget, location);

      return target == null || target == _rootWidget || !target.HandlesMouseEvents;
    }

    /// <summary>
    /// Goes through VideoDisabledMessage, so a repaint happens only if the text changed and the
    /// message is showing.
    /// </summary>
    protected virtual void OnCurrentLocaleChanged()
    {
      VideoDisabledMessage = LocalizedVideoDisabledMessage;
    }

    #region IDisposable

    public bool IsDisposed { get; private set; }

    /// <summary>
    /// Cleanup runs only when disposing is true, so the finalizer path does nothing. Stopped is
    /// raised first to notify subscribers of ICurrentLocaleObserver. Painting is then unhooked and
    /// the channel detached, so frames stop arriving before the widgets are disposed. IsDisposed is
    /// still false throughout, because Dispose sets it afterward.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        CurrentLocaleObserverStopped?.Invoke(this, EventArgs.Empty);

        Image.Paint -= OnImagePaint;

        if (VideoChannel != null)
        {
          DetachFromVideoChannel(VideoChannel);
        }

        _widgetAdapter.Dispose();
        _rootWidget.Dispose();

        if (_contextMenu != null)
        {
          Image.ContextMenuStrip = null;
          _contextMenu.Dispose();
        }
      }
    }

    /// <summary>
    /// Only the first call runs cleanup. Suppressing finalization means an explicitly disposed
    /// instance never reaches Dispose(false).
    /// </summary>
    public void Dispose()
    {
      if (!IsDisposed)
      {
        GC.SuppressFinalize(this);
        Dispose(true);
        IsDisposed = true;
      }
    }

    #endregion

    #region ICurrentLocaleObserver

    /// <summary>
    /// Backing delegate for the explicit Stopped event, which is raised from Dispose(true).
    /// </summary>
    private EventHandler CurrentLocaleObserverStopped;

    event EventHandler ICurrentLocaleObserver.Stopped
    {
      add => CurrentLocaleObserverStopped += value;
      remove => CurrentLocaleObserverStopped -= value;
    }

    /// <summary>
    /// Reached through the ObserveCurrentChanged registration made in the constructor, and forwards
    /// to the overridable handler.
    /// </summary>
    void ICurrentLocaleObserver.NotifyChanged()
    {
      OnCurrentLocaleChanged();
    }

    #endregion
  }
}
