/*
 * Shows the latest ImageData pushed to it, using a buffer chain that matches the host's GDI+ or
 * OpenGL render context. Producers call UpdateImage or Clear. Each call writes the chain's Back
 * entry under that entry's SyncRoot and then flips. OnRender draws the Front entry under its own
 * SyncRoot. A reader/writer lock guards the chain reference: updates and rendering take it shared,
 * while replacing the chain on a host or context change takes it exclusively. Each render maps the
 * visible part of the image into the widget and publishes ImageSize and the rendered bounds.
 */
using System;
using System.Drawing;
using Dalledor.Framework;
using Dalledor.OpenGL;
using Dalledor.Verify;
using Dalledor.Widgets;

namespace Dalledor.Imaging.Widgets
{
    /// <summary>
    /// Defines a widget for displaying <see cref="ImageData"/> buffers.
    /// Instances of this class do not provide thread affinity and are not attached to a
    /// specific thread.
    /// </summary>
    public class ImageDataDisplayWidget : Widget
    {
        #region Public events

        /// <summary>
        /// Key that identifies this event's handlers in the inherited Events store; one shared key
        /// object serves all instances.
        /// </summary>
        private static readonly Object ImageSizeChangedEvent = new Object();

        /// <summary>
        /// Raised when the <see cref="ImageSize"/> property value changes.
        /// This event may be raised on any thread.
        /// </summary>
        public event EventHandler ImageSizeChanged
        {
            add { Events.AddHandler(ImageSizeChangedEvent, value); }
            remove { Events.RemoveHandler(ImageSizeChangedEvent, value); }
        }

        /// <summary>
        /// Raises the <see cref="ImageSizeChanged"/> event.
        /// This method may be called from any thread.
        /// </summary>
        /// <param name="e">
        /// The <see cref="EventArgs"/> that contains the event data.
        /// </param>
        protected virtual void OnImageSizeChanged(EventArgs e)
        {
            Events.Raise(this, ImageSizeChangedEvent, e);
        }

        /// <summary>
        /// A separate key keeps bounds handlers stored apart from size handlers in the same Events
        /// store.
        /// </summary>
        private static readonly Object ImageRenderBoundsChangedEvent = new Object();

        /// <summary>
        /// Raised when the <see cref="ImageRenderSourceBounds"/> and/or <see cref="ImageRenderTargetBounds"/>
        /// property value changes.
        /// This event may be raised on any thread.
        /// </summary>
        public event EventHandler<ImageRenderBoundsChangedEventArgs> ImageRenderBoundsChanged
        {
            add { Events.AddHandler(ImageRenderBoundsChangedEvent, value); }
            remove { Events.RemoveHandler(ImageRenderBoundsChangedEvent, value); }
        }

        /// <summary>
        /// Raises the <see cref="ImageRenderBoundsChanged"/> event.
        /// This method may be called from any thread.
        /// </summary>
        /// <param name="e">
        /// The <see cref="EventArgs"/> that contains the event data.
        /// </param>
        protected virtual void OnImageRenderBoundsChanged(ImageRenderBoundsChangedEventArgs e)
        {
            Events.Raise(this, ImageRenderBoundsChangedEvent, e);
        }

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the ImageDataDisplayWidget class.
        /// </summary>
        public ImageDataDisplayWidget()
            : base(WidgetFlags.None)
        {
            // This lock protects only the _bufferChain reference; the contents of each buffer are
            // guarded by that entry's own SyncRoot.
            _bufferChainLock = new SimpleReaderWriterLock();
            // Used by the update methods to request a repaint after new data is flipped in.
            _invalidateHelper = new WidgetInvalidateHelper(this);

            // Defaults are a black fill, smoothing on and aspect ratio kept; _renderOptions stays
            // null until the first render builds it.
            _backColor = Color.Black;
            _smooth = true;
            _keepAspectRatio = true;
        }
        #endregion

        #region Rendering logic

        /// <summary>
        /// Result bits returned by an IBufferEntry Update or Clear; the update methods test them
        /// after the entry lock has been released.
        /// </summary>
        [Flags]
        internal enum BufferUpdateFlags
        {
            None = 0x0000,

            InvalidateRequested = 0x0001,
            Terminated = 0x0002
        }
        /// <summary>
        /// One image slot of a chain. Callers hold SyncRoot around Update, Clear and Render, and
        /// ImageSize reports the size of the image the entry last received.
        /// </summary>
        internal interface IBufferEntry
        {
            #region Public properties

            Object SyncRoot { get; }

            Size ImageSize { get; }

            #endregion
            #region Public methods

            BufferUpdateFlags Update(ImageData imageData);
            BufferUpdateFlags Update(IReadOnlyReference<ImageData> imageData);

            BufferUpdateFlags Clear(
                Int32 width, Int32 height);
            /// <summary>
            /// source is in image pixels and target is in widget-local pixels; bounds is the widget
            /// rectangle at its render location, and clipRectangle limits what is drawn.
            /// </summary>
            void Render(
                    Rectangle source, Rectangle target,
                    Rectangle bounds, Rectangle clipRectangle, RenderOptions options);

            #endregion
        }

        /// <summary>
        /// Back receives new data from UpdateImage and Clear, Front is what OnRender draws, and
        /// Flip is called after each write to hand that write over to rendering.
        /// </summary>
        internal interface IBufferChain
        {
            #region Public properties

            IBufferEntry Back { get; }
            IBufferEntry Front { get; }

            #endregion
            #region Public methods

            void Flip();

            #endregion
        }

        /// <summary>
        /// Immutable snapshot of the drawing settings, cached in _renderOptions and rebuilt after
        /// BackColor or Smooth changes.
        /// </summary>
        internal class RenderOptions
        {
            #region Public properties

            public Color BackColor { get; }
            public Boolean Smooth { get; }

            #endregion
            #region Construction

            public RenderOptions(
                Color backColor, Boolean smooth)
            {
                BackColor = backColor;
                Smooth = smooth;
            }
            #endregion
        }

        private readonly SimpleReaderWriterLock _bufferChainLock;
        private readonly WidgetInvalidateHelper _invalidateHelper;

        /// <summary>
        /// Null when there is no host, no usable render context, or an OpenGL context that fails
        /// CanRunOn; updates and renders then do nothing.
        /// </summary>
        private IBufferChain _bufferChain;
        private Color _backColor;
        private Boolean _smooth;
        private Boolean _keepAspectRatio;
        private RenderOptions _renderOptions;

        /// <summary>
        /// Host whose RenderContextChanging and RenderContextChanged events are currently
        /// subscribed.
        /// </summary>
        private WidgetHost _activeHost;

        /// <summary>
        /// Requested crop in image pixels, where null means the whole image; it may extend past the
        /// image and is clipped at render time.
        /// </summary>
        private Rectangle? _imageRenderBounds;

        /// <summary>
        /// These three fields are written by RenderFrameCore, so they describe the most recent
        /// render rather than the most recent update.
        /// </summary>
        private Size _imageSize;
        private Rectangle _imageRenderSourceBounds;
        private Rectangle _imageRenderTargetBounds;
        #endregion
        #region Private methods

        /// <summary>
        /// Fits imageRect's shape inside viewRect and centers it on the spare axis, using integer
        /// division. An image of 200x100 in view (0,0,400,400) gives a scaled height of 100*400/200
        /// = 200, which fits, so the result is (0,100,400,200). An image of 100x200 gives a height
        /// of 800, which is too tall, so the width becomes 100*400/200 = 200 and the result is
        /// (100,0,200,400).
        /// </summary>
        private static Rectangle MaintainAspectRatio(
            Rectangle imageRect, Rectangle viewRect)
        {
            Int32 imageW = imageRect.Width;
            Int32 imageH = imageRect.Height;
            Int32 viewW = viewRect.Width;
            Int32 viewH = viewRect.Height;
            // A zero-sized image cannot be scaled and an exact size match needs no scaling, so
            // both return the view unchanged.
            if (imageW == 0 || imageH == 0 ||
                imageW == viewW && imageH == viewH)
            {
                return viewRect;
            }

            Int32 imageScaledW, imageScaledH;
            Int32 viewX, viewY;

            // First try filling the whole view width; if the resulting height fits, the bars go
            // above and below, otherwise fill the height and put the bars on the sides.
            Int32 imageScaledH2 = imageH * viewW / imageW;

            if (imageScaledH2 <= viewH)
            {
                imageScaledW = viewW;
                imageScaledH = imageScaledH2;
                viewX = viewRect.X + 0;
                viewY = viewRect.Y + (viewRect.Height - imageScaledH) / 2;
            }
            else
            {
                imageScaledH = viewH;
                imageScaledW = imageW * viewH / imageH;
                viewX = viewRect.X + (viewRect.Width - imageScaledW) / 2;
                viewY = viewRect.Y + 0;
            }

            return new Rectangle(viewX, viewY, imageScaledW, imageScaledH);
        }
        #endregion
        #region Protected methods

        /// <inheritdoc/>
        protected override void OnHostChanged(EventArgs e)
        {
            // Routing through ActiveHost moves the context subscriptions and rebuilds the chain
            // for the new host before the base handler runs.
            ActiveHost = Host;
            base.OnHostChanged(e);
        }
        #endregion

        #region Implementation

        private WidgetHost ActiveHost
        {
            get { return _activeHost; }
            set
            {
                // The same host means no work, so repeated host notifications neither recreate nor
                // dispose a working chain.
                if (!ReferenceEquals(_activeHost, value))
                {
                    WidgetHost oldHost = _activeHost;
                    WidgetHost newHost = value;
                    if (oldHost != null)
                    {
                        // Unsubscribing first means context changes on the previous host can no
                        // longer replace this widget's chain.
                        oldHost.RenderContextChanging -= OnRenderContextChanging;
                        oldHost.RenderContextChanged -= OnRenderContextChanged;
                    }
                    _activeHost = newHost;
                    if (newHost != null)
                    {
                        newHost.RenderContextChanging += OnRenderContextChanging;
                        newHost.RenderContextChanged += OnRenderContextChanged;
                    }

                    // A null host yields a null chain, which disposes the current one.
                    BufferChain = CreateBufferChain(this, value);
                }
            }
        }

        private IBufferChain BufferChain
        {
            get { return _bufferChain; }
            set
            {
                // Exclusive access waits until every UpdateImage, Clear and OnRender in progress
                // has released its shared lock, so the old chain is not disposed while one of them
                // uses it.
                _bufferChainLock.EnterWriteLock();
                try
                {
                    // Assigning the installed chain again is a no-op, so it is not disposed while
                    // still in use; otherwise the old chain is disposed, if it implements
                    // IDisposable, before the new one is stored.
                    if (!ReferenceEquals(_bufferChain, value))
                    {
                        (_bufferChain as IDisposable)?.Dispose();
                        _bufferChain = value;
                    }
                }
                finally { _bufferChainLock.ExitWriteLock(); }
            }
        }

        /// <summary>
        /// Picks a chain that matches the host's context: double buffering for GDI+, single
        /// buffering for OpenGL. It returns null when there is no context, when the context type is
        /// Null, or when the OpenGL context is below the minimum version.
        /// </summary>
        private static IBufferChain CreateBufferChain(
            ImageDataDisplayWidget widget, WidgetHost host)
        {
            IWidgetRenderContext currentContext = host?.RenderContext;
            if (currentContext == null || currentContext.Type == WidgetRenderContextType.Null) { return null; }

            if (currentContext is GdiPlusRenderContext gdiPlusContext)
            {
                return new GDI.GdiDoubleBufferChain(gdiPlusContext);
            }
            else if (currentContext is OpenGLRenderContext openGLContext)
            {
                return CanRunOn(openGLContext.RenderContext) ?
                    (IBufferChain)new OpenGL.OpenGLSingleBufferChain(widget, openGLContext) :
                    null;
            }

            return null;
        }

        /// <summary>
        /// Drops and disposes the chain before the host's context changes, since that chain was
        /// created from the current context.
        /// </summary>
        private void OnRenderContextChanging(Object sender, EventArgs e)
        {
            BufferChain = null;
        }
        /// <summary>
        /// Builds a chain for the context now installed on the host that raised the event.
        /// </summary>
        private void OnRenderContextChanged(Object sender, EventArgs e)
        {
            BufferChain = CreateBufferChain(this, (WidgetHost)sender);
        }

        /// <summary>
        /// Gets or sets the bounds of <see cref="ImageSize"/> that will be rendered to the display.
        /// This allows you to 'crop' and/or 'zoom' on portions of the source image.
        /// </summary>
        public Rectangle? ImageRenderBounds
        {
            get { return _imageRenderBounds; }
            set
            {
                // Nullable comparison, so switching between null and a rectangle counts as a
                // change; only a real change triggers a repaint.
                if (_imageRenderBounds != value)
                {
                    _imageRenderBounds = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets the width and height of the image in pixels.
        /// </summary>
        public Size ImageSize {
            get { return _imageSize; }
            private set
            {
                // Set from RenderFrameCore, so ImageSizeChanged handlers run on the rendering call
                // while the chain read lock and the front entry lock are held.
                if (_imageSize != value)
                {
                    _imageSize = value;
                    OnImageSizeChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets the bounds of the last-rendered part of <see cref="ImageSize"/> within the image.
        /// </summary>
        public Rectangle ImageRenderSourceBounds
        {
            get { return _imageRenderSourceBounds; }
            private set
            {
                if (_imageRenderSourceBounds != value)
                {
                    _imageRenderSourceBounds = value;
                    OnImageRenderBoundsChanged(ImageRenderBoundsChangedEventArgs.GetCached(
                        ImageRenderBoundsChangedFlags.Source));
                }
            }
        }
        /// <summary>
        /// Gets the bounds of the last-rendered part of <see cref="ImageSize"/> within the widget.
        /// </summary>
        public Rectangle ImageRenderTargetBounds
        {
            get { return _imageRenderTargetBounds; }
            private set
            {
                if (_imageRenderTargetBounds != value)
                {
                    _imageRenderTargetBounds = value;
                    OnImageRenderBoundsChanged(ImageRenderBoundsChangedEventArgs.GetCached(
                        ImageRenderBoundsChangedFlags.Target));
                }
            }
        }

        /// <summary>
        /// Writes both fields directly instead of going through the property setters, so a render
        /// that moves both rectangles raises a single event flagged Source and Target.
        /// </summary>
        private void UpdateImageBounds(Rectangle source, Rectangle target)
        {
            ImageRenderBoundsChangedFlags changedFlags = ImageRenderBoundsChangedFlags.None;
            if (_imageRenderSourceBounds != source)
            {
                _imageRenderSourceBounds = source;
                changedFlags |= ImageRenderBoundsChangedFlags.Source;
            }
            if (_imageRenderTargetBounds != target)
            {
                _imageRenderTargetBounds = target;
                changedFlags |= ImageRenderBoundsChangedFlags.Target;
            }
            // Nothing is raised when neither rectangle changed, so repeated renders of the same
            // frame produce no events.
            if (changedFlags != ImageRenderBoundsChangedFlags.None)
            {
                OnImageRenderBoundsChanged(ImageRenderBoundsChangedEventArgs.GetCached(changedFlags));
            }
        }
        #endregion

        #region Public properties

        public Color BackColor
        {
            get { return _backColor; }
            set
            {
                if (_backColor != value)
                {
                    _backColor = value;
                    // Clearing the cached options makes the next render build new ones with this
                    // color.
                    _renderOptions = null;
                    Invalidate();
                }
            }
        }

        public Boolean Smooth
        {
            get { return _smooth; }
            set
            {
                if (_smooth != value)
                {
                    _smooth = value;
                    // Same cache reset as BackColor, so the next render picks up the new smoothing
                    // mode.
                    _renderOptions = null;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Only the target rectangle computed in RenderFrameCore depends on this flag, so the
        /// cached RenderOptions can stay.
        /// </summary>
        public Boolean KeepAspectRatio
        {
            get { return _keepAspectRatio; }
            set
            {
                if (_keepAspectRatio != value)
                {
                    _keepAspectRatio = value;
                    Invalidate();
                }
            }
        }
        #endregion
        #region Public methods

        /// <summary>
        /// Pushes a frame into the chain; with no chain, nothing is written and no repaint is
        /// requested.
        /// </summary>
        public Boolean UpdateImage(ImageData imageData)
        {
            Argument.IsNotNull(imageData, "imageData");

            Boolean invalidate = false, target = false;

            // The shared lock lets producers and the renderer run at the same time while stopping
            // the chain from being swapped or disposed mid-call; concurrent producers are
            // serialized only by the back entry's SyncRoot.
            _bufferChainLock.EnterReadLock();
            try
            {
                IBufferChain chain = _bufferChain;
                if (chain != null)
                {
                    BufferUpdateFlags flags;
                    IBufferEntry buffer = chain.Back;
                    lock (buffer.SyncRoot)
                    {
                        flags = buffer.Update(imageData);
                    }
                    // Flip runs after the entry lock is released and is the step that hands the
                    // written Back entry over to rendering.
                    chain.Flip();
                    invalidate = (flags & BufferUpdateFlags.InvalidateRequested) != BufferUpdateFlags.InvalidateRequested;
                    target = (flags & BufferUpdateFlags.Terminated) != BufferUpdateFlags.Terminated;
                }
            }
            finally { _bufferChainLock.ExitReadLock(); }

            // The repaint request happens after the read lock is released, so the lock is not held
            // during it.
            if (invalidate)
            {
                _invalidateHelper.Invalidate();
            }

            return target;
        }

        /// <summary>
        /// Same sequence as the ImageData overload; only the argument passed to the back entry's
        /// Update differs.
        /// </summary>
        public Boolean UpdateImage(IReadOnlyReference<ImageData> imageData)
        {
            Argument.IsNotNull(imageData, "imageData");

            Boolean invalidate = false, target = false;

            _bufferChainLock.EnterReadLock();
            try
            {
                IBufferChain chain = _bufferChain;
                if (chain != null)
                {
                    BufferUpdateFlags flags;
                    IBufferEntry buffer = chain.Back;
                    lock (buffer.SyncRoot)
                    {
                        flags = buffer.Update(imageData);
                    }
                    chain.Flip();
                    invalidate = (flags & BufferUpdateFlags.InvalidateRequested) != BufferUpdateFlags.InvalidateRequested;
                    target = (flags & BufferUpdateFlags.Terminated) != BufferUpdateFlags.Terminated;
                }
            }
            finally { _bufferChainLock.ExitReadLock(); }

            if (invalidate)
            {
                _invalidateHelper.Invalidate();
            }

            return target;
        }

        /// <summary>
        /// Clears the back entry with zero width and height, then flips it; without a chain it does
        /// nothing.
        /// </summary>
        public void Clear()
        {
            Boolean invalidate = false;

            _bufferChainLock.EnterReadLock();
            try
            {
                IBufferChain chain = _bufferChain;
                if (chain != null)
                {
                    IBufferEntry buffer = chain.Back;
                    BufferUpdateFlags flags;
                    lock (buffer.SyncRoot)
                    {
                        flags = buffer.Clear(0, 0);
                    }
                    chain.Flip();
                    invalidate = (flags & BufferUpdateFlags.InvalidateRequested) != BufferUpdateFlags.InvalidateRequested;
                }
            }
            finally { _bufferChainLock.ExitReadLock(); }

            if (invalidate)
            {
                _invalidateHelper.Invalidate();
            }
        }

        /// <summary>
        /// Runs under the chain read lock and the front entry's SyncRoot, both taken by OnRender.
        /// </summary>
        private void RenderFrameCore(
            IBufferEntry front,
            Rectangle bounds, Rectangle clipRectangle, RenderOptions renderOptions)
        {
            ImageSize = front.ImageSize;

            Rectangle zoomRect = new Rectangle(Point.Empty, ImageSize);
            // The crop is clipped to the image: a 640x480 image with ImageRenderBounds
            // (600,400,100,100) gives (600,400,40,80).
            if (ImageRenderBounds != null)
            {
                zoomRect = Rectangle.Intersect(zoomRect, ImageRenderBounds.Value);
            }

            Rectangle viewRect;
            // A crop entirely outside the image, or an empty image, makes both rectangles empty;
            // Render is still called with them.
            if (zoomRect.Width <= 0 || zoomRect.Height <= 0)
            {
                zoomRect = Rectangle.Empty;
                viewRect = Rectangle.Empty;
            }
            else
            {
                // The target uses widget-local coordinates starting at 0,0; the widget's location
                // travels separately in bounds.
                viewRect = new Rectangle(0, 0, Width, Height);

                if (KeepAspectRatio)
                {
                    viewRect = MaintainAspectRatio(
                        zoomRect, viewRect);
                }
            }

            front.Render(
                zoomRect, viewRect,
                bounds, clipRectangle, renderOptions);

            // Recorded after drawing, so the bounds properties describe what was just rendered;
            // the pan and zoom behaviors read them.
            UpdateImageBounds(zoomRect, viewRect);
        }

        /// <summary>
        /// Built on first use and reused across renders until BackColor or Smooth clears the cache.
        /// </summary>
        private RenderOptions GetRenderOptions()
        {
            return _renderOptions ??
                (_renderOptions = new RenderOptions(BackColor, Smooth));
        }

        /// <inheritdoc/>
        protected override void OnRender(IWidgetRenderContext context,
            Point location, Rectangle clipRectangle)
        {
            _bufferChainLock.EnterReadLock();
            try
            {
                IBufferChain chain = _bufferChain;
                // With no chain nothing is drawn, and the finally block still releases the read
                // lock.
                if (chain == null) { return; }

                RenderOptions options = GetRenderOptions();

                Rectangle bounds = new Rectangle(location, Size);

                IBufferEntry front = chain.Front;
                // The lock order here, chain read lock then entry SyncRoot, matches the order in
                // the update methods.
                lock (front.SyncRoot)
                {
                    RenderFrameCore(front,
                        bounds, clipRectangle, options);
                }
            }
            finally { _bufferChainLock.ExitReadLock(); }
        }
        #endregion

        #region RenderContext capabilities

        /// <summary>
        /// Both minimums must be met for an OpenGL chain to be created; otherwise CreateBufferChain
        /// returns null and nothing is drawn.
        /// </summary>
        private static readonly KhronosVersion MinOpenGLVersion = Gl.Version_200;
        private static readonly KhronosVersion MinGlslVersion =
            new KhronosVersion(1, 4, "glsl");

        /// <summary>
        /// A missing version fails. A version reported for a different API than the minimum also
        /// fails, even when its number is higher. Otherwise an ordinary version comparison decides.
        /// </summary>
        private static Boolean CheckVersion(
            KhronosVersion version, KhronosVersion minVersion)
        {
            if (version == null) { return false; }
            if (version.Api != minVersion.Api) { return false; }
            if (version < minVersion) { return false; }
            return true;
        }

        /// <summary>
        /// Returns false for a null or disposed context, then requires both the GL and the GLSL
        /// version to reach their minimums.
        /// </summary>
        public static Boolean CanRunOn(RenderContext renderContext)
        {
            if (renderContext == null || renderContext.IsDisposed) { return false; }

            if (!CheckVersion(renderContext.GlVersion, MinOpenGLVersion)) { return false; }
            if (!CheckVersion(renderContext.GlslVersion, MinGlslVersion)) { return false; }

            return true;
        }
        #endregion
    }
}
