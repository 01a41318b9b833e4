/*
 * A WinForms control that previews an image transform. Frames from the selected preview source are
 * pushed into an AsyncImageTransformPreviewThread, and the thread's output frames are drawn in a
 * display widget that can be zoomed and panned. A top tab bar picks the preview source. A bottom
 * tab bar switches the thread between showing the original and the transformed image, and each of
 * its tabs shows that image's current size. Size and result events from the thread are posted to
 * the UI thread with BeginInvoke before they touch any widget. Dispose releases the subscriptions,
 * the thread and the allocator reference.
 */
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
  public class ImageTransformPreviewView : System.Windows.Forms.UserControl
  {
    /// <summary>
    /// Maps each source tab to its preview source. It stays null when context.PreviewImageSources
    /// is null; in that case no SelectedTabChanged handler is attached, so the lookup in
    /// OnSelectedPreviewSourceTabChanged is never reached.
    /// </summary>
    private readonly System.Collections.Generic.Dictionary<TabHeaderWidget, IPreviewImageSource> _previewSources;
    /// <summary>
    /// Owned by this view and disposed in Dispose: either a copy of the context's reference or one
    /// created here.
    /// </summary>
    private readonly Reference<IImageDataAllocator> _imageDataAllocatorReference;
    private IPreviewImageSource _previewImageSource;
    /// <summary>
    /// Subscription to the current source's frames; PreviewImageSource replaces it whenever the
    /// source changes.
    /// </summary>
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
      this.Localize(ImageTransformPreviewView.LocalizationScope);
      // The first non-null source becomes the one previewed initially; null entries get no tab.
      IPreviewImageSource defaultPreviewImageSource = null;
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
        foreach (IPreviewImageSource previewImageSource in context.PreviewImageSources)
        {
          if (previewImageSource != null)
          {
            if (defaultPreviewImageSource == null)
              defaultPreviewImageSource = previewImageSource;
            TabHeaderWidget sourceTab = new TabHeaderWidget(new ImageAndTextContentWidget(previewImageSource.Description.SmallIcon, previewImageSource.Description.DisplayName), true);
            this._previewSources.Add(sourceTab, previewImageSource);
            this._previewSourceSelector.Children.Add(sourceTab);
          }
        }
        this._previewSourceSelector.SelectedTabChanged += new EventHandler(this.OnSelectedPreviewSourceTabChanged);
      }
      // Smoothing is turned on only when the preview is rendered through OpenGL.
      this._previewImageWidget = new ImageDataDisplayWidget()
      {
        Layout = new WidgetLayout()
        {
          Dock = System.Windows.Forms.DockStyle.Fill
        },
        Smooth = context.PreviewRenderContextType == WidgetRenderContextType.OpenGL,
        BackColor = context.PreviewImageBackground
      };
      this._previewImageWidget.Behaviors.Add(new ImageDataDisplayWidgetZoomBehavior());
      this._previewImageWidget.Behaviors.Add(new ImageDataDisplayWidgetPanBehavior());
      // Grid overlay drawn on top of the preview image; the GridView handler at the end of the
      // constructor shows or hides it.
      this._gridWidget = new GridWidget(null)
      {
        Parent = this._previewImageWidget,
        Layout = new WidgetLayout()
        {
          Dock = System.Windows.Forms.DockStyle.Fill
        }
      };
      GridView gridView = new GridView(true);
      gridView.Location = new Point(0, 1);
      gridView.Parent = this._pnlPreviewImageSelectorHost;
      // Container that holds both the image selector tabs and the equals sign, so the sign can be
      // placed over the tabs in the same coordinate space.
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
      // Both tabs show "--" as their size text until the thread reports a size.
      this._previewSourceImageTab = new TabHeaderWidget(this._previewSourceImageTabContent = new ImageAndDoubleTextContentWidget(Images.Input, new LocalizedString(ImageTransformPreviewView.LocalizationScope + "Original", null), new ConstantString("--")), false);
      this._previewTransformedImageTab = new TabHeaderWidget(this._previewTransformedImageTabContent = new ImageAndDoubleTextContentWidget(Images.Output, new LocalizedString(ImageTransformPreviewView.LocalizationScope + "Transformed", null), new ConstantString("--")), false);
      this._equalsSign = new EqualsSignWidget();
      this._equalsSign.Parent = widget;
      // Centres the sign vertically on the original tab and on its right edge. For example, with a
      // tab Left 10, Width 100, Top 0, Height 30 and a 16x16 sign: x = 10 + 100 - 8 = 102 and y =
      // 0 + (30 - 16) / 2 = 7.
      this._previewSourceImageTab.BoundsChanged += (_, _) =>
      {
        int x = this._previewSourceImageTab.Left + this._previewSourceImageTab.Width - this._equalsSign.Width / 2;
        int y = this._previewSourceImageTab.Top + (this._previewSourceImageTab.Height - this._equalsSign.Height) / 2;
        this._equalsSign.Location = new Point(x, y);
      };
      this._previewImageSelector.Children.Add(this._previewSourceImageTab);
      this._previewImageSelector.Children.Add(this._previewTransformedImageTab);
      // The handler below is attached only after this line, so the initial selection does not set
      // PreviewOriginal.
      this._previewImageSelector.SelectedTab = this._previewTransformedImageTab;
      // Reads _previewThread when the event fires, not now; the field is assigned further down in
      // this constructor.
      this._previewImageSelector.SelectedTabChanged += (_, _) => this._previewThread.PreviewOriginal = this._previewImageSelector.SelectedTab == this._previewSourceImageTab;
      WidgetHostControl sourceSelectorHostControl = new WidgetHostControl();
      sourceSelectorHostControl.Parent = this._pnlPreviewSourceSelectorHost;
      sourceSelectorHostControl.Dock = System.Windows.Forms.DockStyle.Fill;
      sourceSelectorHostControl.Widget = this._previewSourceSelector;
      WidgetHostControl previewImageHostControl = new WidgetHostControl();
      previewImageHostControl.Widget = this._previewImageWidget;
      previewImageHostControl.Dock = System.Windows.Forms.DockStyle.Fill;
      previewImageHostControl.Parent = this._pnlPreviewImageHost;
      previewImageHostControl.RenderContextType = context.PreviewRenderContextType;
      WidgetHostControl imageSelectorHostControl = new WidgetHostControl();
      imageSelectorHostControl.Widget = widget;
      imageSelectorHostControl.Dock = System.Windows.Forms.DockStyle.Fill;
      imageSelectorHostControl.Parent = this._pnlPreviewImageSelectorHost;
      Reference<IImageDataAllocator> imageDataAllocatorReference = context.ImageDataAllocatorReference;
      // If the context supplies a reference that has a value, the view takes its own
      // Reference.Copy of it. Otherwise it creates a reference to a new allocator value source.
      this._imageDataAllocatorReference = imageDataAllocatorReference != null && imageDataAllocatorReference.HasValue ? Reference.Copy<IImageDataAllocator>(context.ImageDataAllocatorReference) : Reference.Create<IImageDataAllocator>(ImageDataAllocator.CreateValueSource());
      this._previewThread = new AsyncImageTransformPreviewThread(this._imageDataAllocatorReference?.Value, parametersProvider);
      this._previewThread.SourceImageSizeChanged += new EventHandler(this.OnSourceImageSizeChanged);
      this._previewThread.TransformedImageSizeChanged += new EventHandler(this.OnTransformedImageSizeChanged);
      this._previewThread.TransformResultChanged += new EventHandler(this.OnTransformResultChanged);
      // Transformed output frames go straight to the display widget; they are not routed through
      // PreviewImageSource.
      this._transformedImageSubscription = this._previewThread.Images.Subscribe(new DataReceivedDelegate<IReadOnlyReference<ImageData>>(this.OnTransformedFrameReceived), null);
      // Set only after the thread exists, because subscribing makes OnSourceFrameReceived forward
      // frames to _previewThread.
      this.PreviewImageSource = defaultPreviewImageSource;
      gridView.GridVisibilityChanged += (s, b) => this._gridWidget.IsVisible = b;
    }

    /// <summary>
    /// Raised by the preview thread, possibly off the UI thread, in which case it re-posts itself
    /// through BeginInvoke. ObjectDisposedException is ignored if the control is torn down between
    /// the IsDisposed check and the post. A 1920x1080 size shows as "1920x1080"; a zero or negative
    /// dimension shows as "--".
    /// </summary>
    private void OnSourceImageSizeChanged(object sender, EventArgs e)
    {
      if (this.IsDisposed)
        return;
      if (this.InvokeRequired)
      {
        try
        {
          this.BeginInvoke(new EventHandler(this.OnSourceImageSizeChanged), new object[2]
          {
            sender,
            e
          });
        }
        catch (ObjectDisposedException)
        {
        }
      }
      else
      {
        Dalledor.Primitives.Size sourceImageSize = this._previewThread.SourceImageSize;
        string text = sourceImageSize.Width > 0 && sourceImageSize.Height > 0 ? string.Format("{0}x{1}", sourceImageSize.Width, sourceImageSize.Height) : "--";
        this._previewSourceImageTabContent.TextSource2 = new ConstantString(text);
      }
    }

    /// <summary>
    /// Same marshalling as OnSourceImageSizeChanged, but it updates the size text on the
    /// transformed tab.
    /// </summary>
    private void OnTransformedImageSizeChanged(object sender, EventArgs e)
    {
      if (this.IsDisposed)
        return;
      if (this.InvokeRequired)
      {
        try
        {
          this.BeginInvoke(new EventHandler(this.OnTransformedImageSizeChanged), new object[2]
          {
            sender,
            e
          });
        }
        catch (ObjectDisposedException)
        {
        }
      }
      else
      {
        Dalledor.Primitives.Size transformedImageSize = this._previewThread.TransformedImageSize;
        string text = transformedImageSize.Width > 0 && transformedImageSize.Height > 0 ? string.Format("{0}x{1}", transformedImageSize.Width, transformedImageSize.Height) : "--";
        this._previewTransformedImageTabContent.TextSource2 = new ConstantString(text);
      }
    }

    /// <summary>
    /// The equals sign is shown only when the thread reports that the transform left the image
    /// unchanged (NoTransformRequired).
    /// </summary>
    private void OnTransformResultChanged(object sender, EventArgs e)
    {
      if (this.IsDisposed)
        return;
      // Same BeginInvoke marshalling and ObjectDisposedException handling as the size handlers.
      if (this.InvokeRequired)
      {
        try
        {
          this.BeginInvoke(new EventHandler(this.OnTransformResultChanged), new object[2]
          {
            sender,
            e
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

    /// <summary>
    /// Setting the same source again does nothing, which avoids a duplicate subscription. Otherwise
    /// the old subscription is disposed before the new one is made, so frames from the previous
    /// source stop reaching the thread. A null value leaves the view with no source subscription.
    /// </summary>
    private IPreviewImageSource PreviewImageSource
    {
      get => this._previewImageSource;
      set
      {
        if (this._previewImageSource == value)
          return;
        IDisposable sourceImageSubscription = this._sourceImageSubscription;
        if (sourceImageSubscription != null)
          sourceImageSubscription.Dispose();
        this._sourceImageSubscription = null;
        this._previewImageSource = value;
        if (value == null)
          return;
        this._sourceImageSubscription = value.Images.Subscribe(new DataReceivedDelegate<IReadOnlyReference<ImageData>>(this.OnSourceFrameReceived), null);
      }
    }

    /// <summary>
    /// An empty selection, or a tab with no entry in _previewSources, resolves to null, which
    /// unsubscribes from the current source.
    /// </summary>
    private void OnSelectedPreviewSourceTabChanged(object sender, EventArgs e)
    {
      IPreviewImageSource previewImageSource;
      this.PreviewImageSource = this._previewSourceSelector.SelectedTab != null && this._previewSources.TryGetValue(this._previewSourceSelector.SelectedTab, out previewImageSource) ? previewImageSource : null;
    }

    /// <summary>
    /// Frames can arrive while the control is being disposed, so both Disposing and IsDisposed are
    /// checked before anything is handed to the thread.
    /// </summary>
    private void OnSourceFrameReceived(IReadOnlyReference<ImageData> imageData, IMetadataProvider metadata)
    {
      if (this.Disposing || this.IsDisposed)
        return;
      this._previewThread.UpdateSourceImage(imageData, false);
    }

    /// <summary>
    /// Guarded like OnSourceFrameReceived so that a disposing view does not update its widget.
    /// </summary>
    private void OnTransformedFrameReceived(IReadOnlyReference<ImageData> imageData, IMetadataProvider metadata)
    {
      if (this.Disposing || this.IsDisposed)
        return;
      this._previewImageWidget.UpdateImage(imageData);
    }

    /// <summary>
    /// The source subscription is disposed first so that no more frames are pushed into the thread.
    /// Next go the thread's output subscription and then the thread itself. The allocator reference
    /// whose value the thread was built with is disposed last.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        IDisposable sourceImageSubscription = this._sourceImageSubscription;
        if (sourceImageSubscription != null)
          sourceImageSubscription.Dispose();
        IDisposable transformedImageSubscription = this._transformedImageSubscription;
        if (transformedImageSubscription != null)
          transformedImageSubscription.Dispose();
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

    /// <summary>
    /// Fixed layout for a 640x536 control: a 23 px source selector at the top, a 640x480 image host
    /// at y 23, and a 33 px image selector at y 503 (23 + 480 = 503, 503 + 33 = 536). The anchors
    /// let the image host absorb any resize.
    /// </summary>
    private void InitializeComponent()
    {
      this._pnlPreviewImageHost = new System.Windows.Forms.Panel();
      this._pnlPreviewSourceSelectorHost = new System.Windows.Forms.Panel();
      this._pnlPreviewImageSelectorHost = new System.Windows.Forms.Panel();
      this.SuspendLayout();
      this._pnlPreviewImageHost.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this._pnlPreviewImageHost.Location = new Point(0, 23);
      this._pnlPreviewImageHost.Name = "_pnlPreviewImageHost";
      this._pnlPreviewImageHost.Size = new Size(640, 480);
      this._pnlPreviewImageHost.TabIndex = 10;
      this._pnlPreviewSourceSelectorHost.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this._pnlPreviewSourceSelectorHost.Location = new Point(0, 0);
      this._pnlPreviewSourceSelectorHost.Name = "_pnlPreviewSourceSelectorHost";
      this._pnlPreviewSourceSelectorHost.Size = new Size(640, 23);
      this._pnlPreviewSourceSelectorHost.TabIndex = 9;
      this._pnlPreviewImageSelectorHost.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
      this._pnlPreviewImageSelectorHost.Location = new Point(0, 503);
      this._pnlPreviewImageSelectorHost.Name = "_pnlPreviewImageSelectorHost";
      this._pnlPreviewImageSelectorHost.Size = new Size(640, 33);
      this._pnlPreviewImageSelectorHost.TabIndex = 9;
      this.AutoScaleDimensions = new SizeF(96f, 96f);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
      this.Controls.Add(this._pnlPreviewImageHost);
      this.Controls.Add(this._pnlPreviewImageSelectorHost);
      this.Controls.Add(this._pnlPreviewSourceSelectorHost);
      this.Name = nameof (ImageTransformPreviewView);
      this.Size = new Size(640, 536);
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Draws Images.Equality at its own size only on a GDI+ render context; on any other context it
    /// draws nothing. HitTest returns false, so clicks pass through to the tabs beneath it.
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
        if (!(context is GdiPlusRenderContext plusRenderContext))
          return;
        plusRenderContext.Graphics.DrawImage(Images.Equality, new Rectangle(location, this.Size));
      }
    }
  }
}
