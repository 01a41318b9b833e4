using Dalledor.AppServices;
using Dalledor.Framework;
using Dalledor.Imaging.Widgets;
using Dalledor.Imaging;
using Dalledor.Localization.WinForms;
using Dalledor.Localization;
using Dalledor.Video;
using Dalledor.Widgets;
using System;
using System.Drawing;

namespace Dalledor.IPL
{
  /// <summary>
  /// Preview panel: shows either the source frame or the transformed frame of the chosen preview
  /// source, with both sizes, zoom, pan, an optional grid and an equals sign when the transform
  /// leaves the image unchanged.
  /// </summary>
  public class ImageTransformPreviewView : System.Windows.Forms.UserControl
  {
    /// <summary>
    /// Maps each source tab to its image source. Stays null when the context has no preview
    /// sources, so the selection handler is only attached when this exists.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<TabHeaderWidget, IPreviewImageSource> _previewSources;
    private readonly Reference<IImageDataAllocator> _imageDataAllocatorReference;
    private IPreviewImageSource _previewImageSource;
    private IDisposable _sourceImageSubscription;
    private readonly IDisposable _transformedImageSubscription;
    private readonly AsyncImageTransformPreviewThread _previewThread;
    private readonly ImageDataDisplayWidget _previewImageWidget;
    private readonly TabBarWidget _previewSourceSelector;
    private readonly TabBarWidget _previewImageSelector;
    private readonly TabHeaderWidget _previewSourceImageTab;
    private readonly TabHeaderWidget _previewTransformedImageTab;
    private readonly ImageAndDoubleTextContentWidget _previewSourceImageTabContent;
    private readonly ImageAndDoubleTextContentWidget _previewTransformedImageTabContent;
    private readonly EqualsSignWidget _equalsSign;
    private readonly GridWidget _gridWidget;
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.Panel _pnlPreviewImageHost;
    private System.Windows.Forms.Panel _pnlPreviewSourceSelectorHost;
    private System.Windows.Forms.Panel _pnlPreviewImageSelectorHost;

    public ImageTransformPreviewView(ImageTransformSetupContext context, IParametersProvider<ImageTransformParameters> parametersProvider)
    {
      Verify.Argument.IsNotNull<ImageTransformSetupContext>(context, "context");
      Verify.Argument.IsNotNull<IParametersProvider<ImageTransformParameters>>(parametersProvider, "parametersProvider");
      this.InitializeComponent();
      ((System.Windows.Forms.Control) this).Localize(ImageTransformPreviewView.LocalizationScope);
      // The first non-null source becomes the active one; it stays null if every entry is null or
      // there are none.
      IPreviewImageSource defaultPreviewImageSource = (IPreviewImageSource) null;
      this._previewSourceSelector = new TabBarWidget()
      {
        Layout = new WidgetLayout()
        {
          Dock = System.Windows.Forms.DockStyle.Top
        }
      };
      if (context.PreviewImageSources != null)
      {
        this._previewSources = new System.Collections.Generic.Dictionary<TabHeaderWidget, IPreviewImageSource>();
        foreach (IPreviewImageSource previewImageSource1 in (System.Collections.Generic.IEnumerable<IPreviewImageSource>) context.PreviewImageSources)
        {
          // Null entries are skipped, so the tab count can be lower than the list count.
          if (previewImageSource1 != null)
          {
            if (defaultPreviewImageSource == null)
              defaultPreviewImageSource = previewImageSource1;
            TabHeaderWidget sourceTab = new TabHeaderWidget((Widget) new ImageAndTextContentWidget(previewImageSource1.Description.SmallIcon, previewImageSource1.Description.DisplayName), true);
            this._previewSources.Add(sourceTab, previewImageSource1);
            ((System.Collections.ObjectModel.Collection<Widget>) this._previewSourceSelector.Children).Add((Widget) sourceTab);
          }
        }
        // Attached after the tabs are added, so filling the bar does not switch the source while
        // the dictionary is still being built.
        this._previewSourceSelector.SelectedTabChanged += new EventHandler(this.OnSelectedPreviewSourceTabChanged);
      }
      this._previewImageWidget = new ImageDataDisplayWidget()
      {
        Layout = new WidgetLayout()
        {
          Dock = System.Windows.Forms.DockStyle.Fill
        },
        Smooth = context.PreviewRenderContextType == WidgetRenderContextType.OpenGL,
        BackColor = context.PreviewImageBackground
      };
      ((System.Collections.ObjectModel.Collection<IWidgetBehavior>) ((Widget) this._previewImageWidget).Behaviors).Add((IWidgetBehavior) new ImageDataDisplayWidgetZoomBehavior());
      ((System.Collections.ObjectModel.Collection<IWidgetBehavior>) ((Widget) this._previewImageWidget).Behaviors).Add((IWidgetBehavior) new ImageDataDisplayWidgetPanBehavior());
      // The grid is parented to the image widget so it zooms and pans together with the picture;
      // its visibility comes from the GridView toggle.
      this._gridWidget = new GridWidget((GridWidgetParams) null)
      {
        Parent = (Widget) this._previewImageWidget,
        Layout = new WidgetLayout()
        {
          Dock = System.Windows.Forms.DockStyle.Fill
        }
      };
      // The GridView sits one pixel down inside the image selector host, next to the widget host
      // that fills the same panel.
      GridView gridView = new GridView(true);
      ((System.Windows.Forms.Control) gridView).Location = new Point(0, 1);
      ((System.Windows.Forms.Control) gridView).Parent = (System.Windows.Forms.Control) this._pnlPreviewImageSelectorHost;
      Widget widget = new Widget(WidgetFlags.None)
      {
        Layout = new WidgetLayout()
        {
          Dock = System.Windows.Forms.DockStyle.Fill
        }
      };
      this._previewImageSelector = new TabBarWidget()
      {
        Layout = new WidgetLayout()
        {
          Dock = System.Windows.Forms.DockStyle.Fill
        },
        TabAlignment = System.Windows.Forms.LeftRightAlignment.Right,
        IsOnTop = false,
        Parent = widget
      };
      this._previewSourceImageTab = new TabHeaderWidget((Widget) (this._previewSourceImageTabContent = new ImageAndDoubleTextContentWidget(Images.Input, (IStringSource) new LocalizedString(ImageTransformPreviewView.LocalizationScope + "Original", (string) null), (IStringSource) new ConstantString("--"))), false);
      this._previewTransformedImageTab = new TabHeaderWidget((Widget) (this._previewTransformedImageTabContent = new ImageAndDoubleTextContentWidget(Images.Output, (IStringSource) new LocalizedString(ImageTransformPreviewView.LocalizationScope + "Transformed", (string) null), (IStringSource) new ConstantString("--"))), false);
      this._equalsSign = new EqualsSignWidget();
      this._equalsSign.Parent = widget;
      // Keeps the equals sign centred vertically on the source tab and straddling its right edge.
      // For a tab at Left 10, Width 100, Top 0, Height 30 and a 16x16 sign, the sign goes to (102,
      // 7).
      this._previewSourceImageTab.BoundsChanged += (EventHandler<BoundsChangedEventArgs>) ((_, _) =>
      {
        int x = this._previewSourceImageTab.Left + this._previewSourceImageTab.Width - this._equalsSign.Width / 2;
        int y = this._previewSourceImageTab.Top + (this._previewSourceImageTab.Height - this._equalsSign.Height) / 2;
        this._equalsSign.Location = new Point(x, y);
      });
      ((System.Collections.ObjectModel.Collection<Widget>) this._previewImageSelector.Children).Add((Widget) this._previewSourceImageTab);
      ((System.Collections.ObjectModel.Collection<Widget>) this._previewImageSelector.Children).Add((Widget) this._previewTransformedImageTab);
      // Starts on the transformed tab. This is set before the change handler is attached, and the
      // thread starts with PreviewOriginal in its own default state.
      this._previewImageSelector.SelectedTab = this._previewTransformedImageTab;
      // The thread is created further down, but this handler only runs on later tab changes, by
      // which time the field is set.
      this._previewImageSelector.SelectedTabChanged += (EventHandler) ((_, _) => this._previewThread.PreviewOriginal = (object) this._previewImageSelector.SelectedTab == (object) this._previewSourceImageTab);
      WidgetHostControl widgetHostControl1 = new WidgetHostControl();
      ((System.Windows.Forms.Control) widgetHostControl1).Parent = (System.Windows.Forms.Control) this._pnlPreviewSourceSelectorHost;
      ((System.Windows.Forms.Control) widgetHostControl1).Dock = System.Windows.Forms.DockStyle.Fill;
      widgetHostControl1.Widget = (Widget) this._previewSourceSelector;
      WidgetHostControl widgetHostControl2 = new WidgetHostControl();
      widgetHostControl2.Widget = (Widget) this._previewImageWidget;
      ((System.Windows.Forms.Control) widgetHostControl2).Dock = System.Windows.Forms.DockStyle.Fill;
      ((System.Windows.Forms.Control) widgetHostControl2).Parent = (System.Windows.Forms.Control) this._pnlPreviewImageHost;
      widgetHostControl2.RenderContextType = context.PreviewRenderContextType;
      WidgetHostControl widgetHostControl3 = new WidgetHostControl();
      widgetHostControl3.Widget = widget;
      ((System.Windows.Forms.Control) widgetHostControl3).Dock = System.Windows.Forms.DockStyle.Fill;
      ((System.Windows.Forms.Control) widgetHostControl3).Parent = (System.Windows.Forms.Control) this._pnlPreviewImageSelectorHost;
      Reference<IImageDataAllocator> imageDataAllocatorReference = context.ImageDataAllocatorReference;
      // A supplied allocator reference is copied so that disposing this view's reference does not
      // release the caller's. Without one, a private allocator is created and owned here.
      this._imageDataAllocatorReference = (object) imageDataAllocatorReference != null && imageDataAllocatorReference.HasValue ? Reference.Copy<IImageDataAllocator>((IReadOnlyReference<IImageDataAllocator>) context.ImageDataAllocatorReference) : Reference.Create<IImageDataAllocator>(ImageDataAllocator.CreateValueSource());
      this._previewThread = new AsyncImageTransformPreviewThread(this._imageDataAllocatorReference?.Value, parametersProvider);
      this._previewThread.SourceImageSizeChanged += new EventHandler(this.OnSourceImageSizeChanged);
      this._previewThread.TransformedImageSizeChanged += new EventHandler(this.OnTransformedImageSizeChanged);
      this._previewThread.TransformResultChanged += new EventHandler(this.OnTransformResultChanged);
      // Subscribed before the first source is attached, so the first transformed frame is not
      // missed.
      this._transformedImageSubscription = this._previewThread.Images.Subscribe(new DataReceivedDelegate<IReadOnlyReference<ImageData>>(this.OnTransformedFrameReceived), (ImageSourceSubscriptionOptions) null);
      // Assigned through the property so that the source subscription is set up in one place.
      this.PreviewImageSource = defaultPreviewImageSource;
      gridView.GridVisibilityChanged += (EventHandler<bool>) ((s, b) => this._gridWidget.IsVisible = b);
    }

    /// <summary>
    /// Raised by the preview thread, possibly off the UI thread. The call is marshalled with
    /// BeginInvoke, and ObjectDisposedException is swallowed because the handle can be destroyed
    /// between the IsDisposed check and the call.
    /// </summary>
    private void OnSourceImageSizeChanged(object sender, EventArgs e)
    {
      if (((System.Windows.Forms.Control) this).IsDisposed)
        return;
      if (((System.Windows.Forms.Control) this).InvokeRequired)
      {
        try
        {
          ((System.Windows.Forms.Control) this).BeginInvoke((Delegate) new EventHandler(this.OnSourceImageSizeChanged), new object[2]
          {
            sender,
            (object) e
          });
        }
        catch (ObjectDisposedException)
        {
        }
      }
      else
      {
        Dalledor.Primitives.Size sourceImageSize = this._previewThread.SourceImageSize;
        // A zero or negative dimension means no image yet and is shown as "--"; otherwise the text
        // reads like "1920x1080".
        string text = sourceImageSize.Width > 0 && sourceImageSize.Height > 0 ? string.Format("{0}x{1}", (object) sourceImageSize.Width, (object) sourceImageSize.Height) : "--";
        this._previewSourceImageTabContent.TextSource2 = (IStringSource) new ConstantString(text);
      }
    }

    private void OnTransformedImageSizeChanged(object sender, EventArgs e)
    {
      if (((System.Windows.Forms.Control) this).IsDisposed)
        return;
      if (((System.Windows.Forms.Control) this).InvokeRequired)
      {
        try
        {
          ((System.Windows.Forms.Control) this).BeginInvoke((Delegate) new EventHandler(this.OnTransformedImageSizeChanged), new object[2]
          {
            sender,
            (object) e
          });
        }
        catch (ObjectDisposedException)
        {
        }
      }
      else
      {
        Dalledor.Primitives.Size transformedImageSize = this._previewThread.TransformedImageSize;
        string text = transformedImageSize.Width > 0 && transformedImageSize.Height > 0 ? string.Format("{0}x{1}", (object) transformedImageSize.Width, (object) transformedImageSize.Height) : "--";
        this._previewTransformedImageTabContent.TextSource2 = (IStringSource) new ConstantString(text);
      }
    }

    /// <summary>
    /// The equals sign is shown only when the thread reports that the transform left the image
    /// unchanged (NoTransformRequired).
    /// </summary>
    private void OnTransformResultChanged(object sender, EventArgs e)
    {
      if (((System.Windows.Forms.Control) this).IsDisposed)
        return;
      if (((System.Windows.Forms.Control) this).InvokeRequired)
      {
        try
        {
          ((System.Windows.Forms.Control) this).BeginInvoke((Delegate) new EventHandler(this.OnTransformResultChanged), new object[2]
          {
            sender,
            (object) e
          });
        }
        catch (ObjectDisposedException)
        {
        }
      }
      else
        this._equalsSign.IsVisible = this._previewThread.TransformResult == ImageTransformResult.NoTransformRequired;
    }

    private static LocalizationScope LocalizationScope { get; } = new LocalizationScope("Dalledor.IPL.ImageTransformPreviewView");

    private IPreviewImageSource PreviewImageSource
    {
      get => this._previewImageSource;
      // Reassigning the same source does nothing, so the subscription is not dropped and
      // recreated. Otherwise the old subscription is always released before a new one is made.
      set
      {
        if (this._previewImageSource == value)
          return;
        IDisposable imageSubscription = this._sourceImageSubscription;
        if (imageSubscription != null)
          imageSubscription.Dispose();
        this._sourceImageSubscription = (IDisposable) null;
        this._previewImageSource = value;
        // Null leaves the view with no source subscription, and no new frames reach the thread.
        if (value == null)
          return;
        this._sourceImageSubscription = value.Images.Subscribe(new DataReceivedDelegate<IReadOnlyReference<ImageData>>(this.OnSourceFrameReceived), (ImageSourceSubscriptionOptions) null);
      }
    }

    private void OnSelectedPreviewSourceTabChanged(object sender, EventArgs e)
    {
      IPreviewImageSource previewImageSource;
      // A tab missing from the map, such as a null selection, clears the source.
      this.PreviewImageSource = (object) this._previewSourceSelector.SelectedTab != null && this._previewSources.TryGetValue(this._previewSourceSelector.SelectedTab, out previewImageSource) ? previewImageSource : (IPreviewImageSource) null;
    }

    /// <summary>
    /// Frames may arrive while the control is being disposed; they are dropped instead of being
    /// passed on to a thread that is being torn down.
    /// </summary>
    private void OnSourceFrameReceived(IReadOnlyReference<ImageData> imageData, IMetadataProvider metadata)
    {
      if (((System.Windows.Forms.Control) this).Disposing || ((System.Windows.Forms.Control) this).IsDisposed)
        return;
      // The meaning of the false flag is defined by the preview thread.
      this._previewThread.UpdateSourceImage(imageData, false);
    }

    private void OnTransformedFrameReceived(IReadOnlyReference<ImageData> imageData, IMetadataProvider metadata)
    {
      if (((System.Windows.Forms.Control) this).Disposing || ((System.Windows.Forms.Control) this).IsDisposed)
        return;
      this._previewImageWidget.UpdateImage(imageData);
    }

    /// <summary>
    /// Subscriptions are released before the thread so that no frames are delivered into a disposed
    /// thread. The allocator reference goes after the thread that was given its value.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        IDisposable imageSubscription = this._sourceImageSubscription;
        if (imageSubscription != null)
          imageSubscription.Dispose();
        IDisposable imageSubscription1 = this._transformedImageSubscription;
        if (imageSubscription1 != null)
          imageSubscription1.Dispose();
        AsyncImageTransformPreviewThread transformPreviewThread = this._previewThread;
        if (transformPreviewThread != null)
          transformPreviewThread.Dispose();
        Reference<IImageDataAllocator> reference = this._imageDataAllocatorReference;
        if (reference != null)
          reference.Dispose();
        System.ComponentModel.IContainer components = this.components;
        if (components != null)
          components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
      this._pnlPreviewImageHost = new System.Windows.Forms.Panel();
      this._pnlPreviewSourceSelectorHost = new System.Windows.Forms.Panel();
      this._pnlPreviewImageSelectorHost = new System.Windows.Forms.Panel();
      ((System.Windows.Forms.Control) this).SuspendLayout();
      ((System.Windows.Forms.Control) this._pnlPreviewImageHost).Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      ((System.Windows.Forms.Control) this._pnlPreviewImageHost).Location = new Point(0, 23);
      ((System.Windows.Forms.Control) this._pnlPreviewImageHost).Name = "_pnlPreviewImageHost";
      ((System.Windows.Forms.Control) this._pnlPreviewImageHost).Size = new Size(640, 480);
      ((System.Windows.Forms.Control) this._pnlPreviewImageHost).TabIndex = 10;
      ((System.Windows.Forms.Control) this._pnlPreviewSourceSelectorHost).Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      ((System.Windows.Forms.Control) this._pnlPreviewSourceSelectorHost).Location = new Point(0, 0);
      ((System.Windows.Forms.Control) this._pnlPreviewSourceSelectorHost).Name = "_pnlPreviewSourceSelectorHost";
      ((System.Windows.Forms.Control) this._pnlPreviewSourceSelectorHost).Size = new Size(640, 23);
      ((System.Windows.Forms.Control) this._pnlPreviewSourceSelectorHost).TabIndex = 9;
      ((System.Windows.Forms.Control) this._pnlPreviewImageSelectorHost).Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      ((System.Windows.Forms.Control) this._pnlPreviewImageSelectorHost).Location = new Point(0, 503);
      ((System.Windows.Forms.Control) this._pnlPreviewImageSelectorHost).Name = "_pnlPreviewImageSelectorHost";
      ((System.Windows.Forms.Control) this._pnlPreviewImageSelectorHost).Size = new Size(640, 33);
      ((System.Windows.Forms.Control) this._pnlPreviewImageSelectorHost).TabIndex = 9;
      this.AutoScaleDimensions = new SizeF(96f, 96f);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.Controls.Add((System.Windows.Forms.Control) this._pnlPreviewImageHost);
      this.Controls.Add((System.Windows.Forms.Control) this._pnlPreviewImageSelectorHost);
      this.Controls.Add((System.Windows.Forms.Control) this._pnlPreviewSourceSelectorHost);
      this.Name = nameof (ImageTransformPreviewView);
      this.Size = new Size(640, 536);
      ((System.Windows.Forms.Control) this).ResumeLayout(false);
    }

    /// <summary>
    /// Overlay drawn between the two image tabs. It ignores hit testing so clicks go through to the
    /// tabs.
    /// </summary>
    private sealed class EqualsSignWidget : Widget
    {
      public EqualsSignWidget()
        : base(WidgetFlags.None)
      {
        this.Size = Images.Equality.Size;
      }

      public override bool HitTest(int x, int y) => false;

      protected override void OnRender(
        IWidgetRenderContext context,
        Point location,
        Rectangle clipRectangle)
      {
        // Only drawn under a GDI+ context; under any other render context the sign is invisible
        // even when IsVisible is set.
        if (!(context is GdiPlusRenderContext plusRenderContext))
          return;
        plusRenderContext.Graphics.DrawImage(Images.Equality, new Rectangle(location, this.Size));
      }
    }
  }
}
