/*
 * Displays a video channel's transformed stream inside any Windows Forms control by building a
 * widget tree. A fill-docked root holds an image-data widget, a disabled-message widget and the
 * overlay widgets, in that order, and is hosted either directly by a WidgetHostControl or through
 * a ControlWidgetAdapter. Setting VideoChannel detaches the old channel and attaches the new one,
 * which subscribes OnFrameReceived while ShowVideoStream is on; each frame reference then goes
 * straight to the image-data widget. ShowVideoStream swaps which of the image and message widgets
 * is visible, and locale changes rewrite the message text.
 */
using System;
using System.Drawing;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Imaging.Widgets;
using Dalledor.Localization;
using Dalledor.Video;
using Dalledor.Widgets;
using Recar2.Algorithms;
using Recar2.Controllers.Widgets;
using Recar2.Controls;
using Dalledor.Diagnostics.Logs;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Recar2.Core.UI
{
  public class VideoDisplayController : IVideoDisplayController, IDisposable, ICurrentLocaleObserver
  {
    protected static readonly ILog Log = LogManager.GetLog(typeof(VideoDisplayController));

    private static LocalizationScope LocalizationScope { get; } 
      = new LocalizationScope("Recar2.Core.ImageVideoDisplayController");

    /// <summary>
    /// Used here only to build the context menu in CreateContextMenu, and not checked for null.
    /// </summary>
    private readonly KernelUIConfiguration _configuration;
    /// <summary>
    /// Null when the control is a WidgetHostControl, which hosts the tree itself, so Dispose uses a
    /// null-conditional call.
    /// </summary>
    private readonly ControlWidgetAdapter _widgetAdapter;
    /// <summary>
    /// Parent of all overlay widgets. The Show* properties forward to its children, and
    /// double-click hit testing starts here.
    /// </summary>
    private readonly VideoOverlaysWidget _overlays;
    private readonly ImageDataDisplayWidget _imageDataDisplayWidget;
    private readonly VideoDisabledMessageWidget _videoDisabledWidget;

    private IVideoChannel _videoChannel;
    private IDisposable _imageSubscription;
    private bool _showVideoStream;
    private bool _showContextMenu;
    private ContextMenuStrip _contextMenu;

    [NotNull]
    private Control Control { get; }

    [NotNull]
    public Widget Overlays => _overlays;

    [CanBeNull]
    public IVideoChannel VideoChannel
    {
      get => _videoChannel;
      // A no-op for the current value. The old channel is detached before the field changes, which
      // disposes its subscription and clears the image widget. The new channel is then attached,
      // the overlays follow it, and VideoChannelChanged fires once.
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

          _overlays.VideoChannel = value;

          OnVideoChannelChanged(EventArgs.Empty);
        }
      }
    }

    public bool ShowVideoStream
    {
      get => _showVideoStream;
      set
      {
        Verify.State.IsNotDisposed(this, IsDisposed);

        if (_showVideoStream != value)
        {
          // The two fill-docked widgets get opposite visibility, so exactly one of them covers the
          // control. Without a channel only visibility changes; with one, the subscription is
          // created or disposed to match.
          _showVideoStream = value;
          _imageDataDisplayWidget.IsVisible = value;
          _videoDisabledWidget.IsVisible = !value;

          if (VideoChannel != null)
          {
            if (value)
            {
              ImageSubscription = VideoChannel.VideoStreams.Transformed.Subscribe(OnFrameReceived);
            }
            else
            {
              ImageSubscription = null;
            }
          }
        }
      }
    }

    [CanBeNull]
    private IDisposable ImageSubscription
    {
      get => _imageSubscription;
      // Storing a new value disposes the previous subscription first, so assigning null
      // unsubscribes. The same instance is left alone.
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
      get => _overlays.VideoChannelName.IsVisible;
      set
      {
        Verify.State.IsNotDisposed(this, IsDisposed);
        _overlays.VideoChannelName.IsVisible = value;
      }
    }

    public bool ShowRecognizedNumber
    {
      get => _overlays.PlateImage.IsVisible;
      set
      {
        Verify.State.IsNotDisposed(this, IsDisposed);
        _overlays.PlateImage.IsVisible = value;
      }
    }

    public bool ShowBlockedNumber
    {
      get => _overlays.PlateImage.ShowBlocked;
      set
      {
        Verify.State.IsNotDisposed(this, IsDisposed);
        _overlays.PlateImage.ShowBlocked = value;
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

          if (value)
          {
            // The menu is a VideoChannelMenu built for this controller and its configuration.
            // Turning the option off disposes it.
            _contextMenu = CreateContextMenu();
            Control.ContextMenuStrip = _contextMenu;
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
      get => _overlays.DecisionInfo.IsVisible;
      set
      {
        Verify.State.IsNotDisposed(this, IsDisposed);
        _overlays.DecisionInfo.IsVisible = value;
      }
    }

    public bool ShowRecognitionStage
    {
      get => _overlays.VideoChannelStatus.IsVisible;
      set
      {
        Verify.State.IsNotDisposed(this, IsDisposed);
        _overlays.VideoChannelStatus.IsVisible = value;
      }
    }

    public bool ShowFps
    {
      get => _overlays.Fps.IsVisible;
      set
      {
        Verify.State.IsNotDisposed(this, IsDisposed);
        _overlays.Fps.IsVisible = value;
      }
    }

    public bool ShowMotionData
    {
      get => _overlays.MotionGraph.IsVisible;
      set
      {
        Verify.State.IsNotDisposed(this, IsDisposed);
        _overlays.MotionGraph.IsVisible = value;
      }
    }

    public OverlayVisibility VideoSourceWidgetsVisibility
    {
      get => _overlays.VideoSourceWidgetsVisibility;
      set
      {
        Verify.State.IsNotDisposed(this, IsDisposed);
        _overlays.VideoSourceWidgetsVisibility = value;
      }
    }

    private string LocalizedVideoDisabledMessage => Locale.Current.GetString(LocalizationScope + "VideoDisabled", "Video Disabled");

    public VideoDisplayController(Control control, KernelUIConfiguration configuration)
    {
      Verify.Argument.IsNotNull(control, nameof(control));
      Locales.LoadFromAssembly(typeof(VideoDisplayController).Assembly);
      Locales.LoadFromAssembly(GetType().Assembly);
      Locale.ObserveCurrentChanged(this);

      _configuration = configuration;
      // The flag is set before the widgets are built, because their initial visibility is read
      // from it.
      _showVideoStream = true;
      Control = control;

      var rootWidget = new Widget()
      {
        Layout = new WidgetLayout()
        {
          Dock = DockStyle.Fill
        }
      };

      _imageDataDisplayWidget = new ImageDataDisplayWidget
      {
        Layout = new WidgetLayout()
        {
          Dock = DockStyle.Fill,
        },
        IsVisible = _showVideoStream,
        Parent = rootWidget
      };

      _videoDisabledWidget = new VideoDisabledMessageWidget()
      {
        Text = LocalizedVideoDisabledMessage,
        Layout = new WidgetLayout()
        {
          Dock = DockStyle.Fill
        },
        IsVisible = !_showVideoStream,
        Parent = rootWidget
      };

      _overlays = new VideoOverlaysWidget()
      {
        Parent = rootWidget
      };

      // A WidgetHostControl takes the root widget directly, and any other control is bridged by a
      // new adapter.
      if (control is WidgetHostControl widgetHostControl)
      {
        widgetHostControl.Widget = rootWidget;
      }
      else
      {
        _widgetAdapter = new ControlWidgetAdapter(control, true)
        {
          RootWidget = rootWidget
        };
      }
    }

    ~VideoDisplayController()
    {
      Dispose(false);
    }

    /// <summary>
    /// Hook for subclasses: return true after storing the channel's latest decision in the
    /// reference. The base returns false, so the plate widget is left untouched.
    /// </summary>
    protected virtual bool TryFetchLastVideoChannelDecision(
      IVideoChannel videoChannel, 
      Reference<Decision> decisionReference)
    {
      return false;
    }

    protected virtual void AttachToVideoChannel(IVideoChannel videoChannel)
    {
      if (ShowVideoStream)
      {
        ImageSubscription = videoChannel.VideoStreams.Transformed.Subscribe(OnFrameReceived);
      }

      // Restores the last plate only when the plate overlay is visible and the channel is not
      // intended for video processing. The reference is disposed once the plate has been updated.
      if (ShowRecognizedNumber && videoChannel.Intended != ChannelIntend.VideoProcess)
      {
        using (var decisionReference = new Reference<Decision>())
        {
          if (TryFetchLastVideoChannelDecision(videoChannel, decisionReference))
          {
            UpdatePlateImage(decisionReference.Value);
          }
        }
      }
    }

    /// <summary>
    /// Unsubscribes and clears the image widget, so a detached or replaced channel leaves no old
    /// frame on screen.
    /// </summary>
    protected virtual void DetachFromVideoChannel(IVideoChannel videoChannel)
    {
      ImageSubscription = null;
      _imageDataDisplayWidget.Clear();
    }

    /// <summary>
    /// The flag is re-checked because a frame may arrive just as streaming is switched off. This
    /// method does not marshal to the UI thread itself.
    /// </summary>
    protected virtual void OnFrameReceived(
      [NotNull] IReadOnlyReference<ImageData> frameImageDataReference, 
      [NotNull] IMetadataProvider frameMetadataProvider)
    {
      if (ShowVideoStream)
      {
        _imageDataDisplayWidget.UpdateImage(frameImageDataReference);
      }
    }

    protected virtual ContextMenuStrip CreateContextMenu()
    {
      return new VideoChannelMenu(this, _configuration);
    }

    protected void UpdatePlateImage([CanBeNull] Decision decision)
    {
      if (!Control.IsDisposed && !IsDisposed)
      {
        _overlays.PlateImage.UpdatePlate(decision);
      }
    }

    /// <summary>
    /// Depth-first hit test that returns the deepest visible widget under the point, or null when
    /// the root is null, hidden or missed. The highest-index child is tried first, and coordinates
    /// are shifted into each child: (50, 40) against a child at Left 30, Top 10 becomes (20, 30).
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

    public bool ShouldProcessDoubleClick(Point location)
    {
      // Hit testing starts at the overlays, so the image and message widgets cannot block a double
      // click. A double click is allowed on a miss, on the overlays root itself, or on a widget
      // that does not handle mouse events.
      var target = GetWidgetAt(_overlays, location);

      return target == null || target == _overlays || !target.HandlesMouseEvents;
    }

    protected virtual void OnCurrentLocaleChanged()
    {
      // The message widget is updated even while hidden, so its text is current when the stream is
      // turned off.
      _videoDisabledWidget.Text = LocalizedVideoDisabledMessage;
    }

    #region IDisposable

    public bool IsDisposed { get; private set; }

    /// <summary>
    /// Cleanup runs only when disposing is true. Stopped notifies subscribers through
    /// ICurrentLocaleObserver. The channel is detached before the adapter and overlays are
    /// disposed, and the menu is unhooked from the control before it is disposed.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (disposing)
      {
        CurrentLocaleObserverStopped?.Invoke(this, EventArgs.Empty);

        if (VideoChannel != null)
        {
          DetachFromVideoChannel(VideoChannel);
        }

        _widgetAdapter?.Dispose();
        _overlays.Dispose();

        if (_contextMenu != null)
        {
          Control.ContextMenuStrip = null;
          _contextMenu.Dispose();
        }
      }
    }

    public void Dispose()
    {
      // Runs cleanup once. IsDisposed becomes true only after Dispose(true) returns.
      if (!IsDisposed)
      {
        GC.SuppressFinalize(this);
        Dispose(true);
        IsDisposed = true;
      }
    }

    #endregion

    #region ICurrentLocaleObserver

    private EventHandler CurrentLocaleObserverStopped;

    event EventHandler ICurrentLocaleObserver.Stopped
    {
      add => CurrentLocaleObserverStopped += value;
      remove => CurrentLocaleObserverStopped -= value;
    }

    void ICurrentLocaleObserver.NotifyChanged()
    {
      OnCurrentLocaleChanged();
    }

    #endregion

    /// <summary>
    /// Raised by the VideoChannel setter only when the channel actually changes.
    /// </summary>
    public event EventHandler VideoChannelChanged;

    protected virtual void OnVideoChannelChanged(EventArgs e)
    {
      VideoChannelChanged?.Invoke(this, e);
    }
  }
}
