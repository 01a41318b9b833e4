using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Dalledor.Diagnostics.Logs;
using Dalledor.Imaging.Design;

namespace Dalledor.Imaging
{
   /// <summary>
   /// Class representing an image as Windows Forms Control.
   /// </summary>
   [ToolboxBitmap(typeof(Image), "Dalledor.Imaging.Resources.image.bmp")]
   [Designer(typeof(ImageDesigner))]
    public class Image : Control
   {
      private static readonly ILog Log = LogManager.GetLog(typeof(Image));

      /// <summary>
      /// Gets a value indicating whether the renderer supports DirectX 3D (Shader Model 2.0)
      /// </summary>
      /// <value><c>true</c> if DirectX 3D is supported by the renderer; otherwise, <c>false</c>.</value>
      [Obsolete("D3D renderer is no longer supported.")]
      public static bool CanUseD3D
      {
         get { return false; }
      }

      /// <summary>
      /// Gets or sets a value indicating whether fast drawing is enabled.
      /// При включенном режиме быстрого рисования интерполяция при рисовании ускоряется. 
      /// Это можно использовать, скажем, при перерисовывании после сдвига элемента, когда требуется быстро получить промежуточный результат.
      /// </summary>
      /// <value>
      /// 	<c>true</c> if fast drawing enabled; otherwise, <c>false</c>.
      /// </value>
      [Category(@"Behavior")]
      [DefaultValue(true)]
      public bool FastDraw { get; set; } = true;

      /// <summary>
      /// Initializes a new instance of the <see cref="Image"/> class.
      /// </summary>
      public Image()
      {
         // Opaque and transparency support are turned off, and every pixel is drawn in OnPaint and
         // OnPaintBackground through the renderer.
         SetStyle(ControlStyles.Opaque | ControlStyles.Selectable | ControlStyles.SupportsTransparentBackColor, false);
         SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint | ControlStyles.CacheText, true);

         TabStop = false;
         TextRedraw = true;

         // The field is set directly instead of through Renderer, so no renderer is built in the
         // constructor. It is created on the first paint.
         _imageRendererType = ImageRenderer.GDIPlus;
         DefaultMatrixType = MatrixType.ColorMatrix;

         base.BackColor = DefaultBackColor;
         base.ForeColor = Color.Green;

         // The label collection gets this control and calls OnChangeTextLabelCollection on
         // changes, which triggers a redraw when TextRedraw is on.
         TextLabels = new TextLabelCollection(this);

         _sizeMode = ImageSizeMode.Normal;
         _footerColor = Color.DeepSkyBlue;
         _textAlignment = StringAlignment.Center;
         _footerAlignment = StringAlignment.Far;

         // CoordConverter must exist before anything calls UpdateViewRect or sets the rectangles,
         // since every change to them passes through it.
         CoordConverter = new CoordConverter();

      }

      /// <summary>
      /// Gets the renderer.
      /// </summary>
      /// <param name="renderer">The value.</param>
      /// <returns>Renderer instance.</returns>
      protected virtual IImageRenderer GetRenderer(ImageRenderer renderer)
      {
         switch (renderer)
         {
            case ImageRenderer.GDI:
               return new GdiImageRenderer<Image>(this);
            case ImageRenderer.GDIPlus:
               return new GdiPlusImageRenderer<Image>(this);
            case ImageRenderer.D3D:
               throw new NotSupportedException();
            default:
               return new GdiPlusImageRenderer<Image>(this);
         }
      }

      private void SetRenderer(ImageRenderer rendererType)
      {
         // The new renderer is created before the old one is disposed. If GetRenderer throws, the
         // current renderer, its type and the double-buffer style stay as they were.
         IImageRenderer newRenderer = GetRenderer(rendererType);

         switch (rendererType)
         {
            case ImageRenderer.GDI:
            case ImageRenderer.GDIPlus:
               // For GDI and GDIPlus the double-buffer style follows DoubleBuffer. For D3D it is
               // always off.
               SetStyle(ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, _doubleBuffer);
               break;
            case ImageRenderer.D3D:
               {
                  SetStyle(ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, false);
               }
               break;
         }

         if (_imageRenderer is IDisposable)
         {
            try
            {
               (_imageRenderer as IDisposable).Dispose();
            }
            catch (Exception ex)
            {
               Log.Warn(string.Format(CultureInfo.InvariantCulture, "Image: error disposing renderer '{0}'.", _imageRenderer.GetType()), ex);
            }
         }
         _imageRendererType = rendererType;
         _imageRenderer = newRenderer;
      }

      private void SetRenderer()
      {
         SetRenderer(_imageRendererType);
      }

      /// <summary>
      /// Releases the unmanaged resources used by the Control and its child controls and optionally releases the managed resources.
      /// </summary>
      /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
      protected override void Dispose(bool disposing)
      {
         // The renderer is disposed whether or not disposing is true. Its errors are only logged,
         // so that base.Dispose still runs.
         var renderer = _imageRenderer as IDisposable;
         if (renderer != null)
         {
            try
            {
               renderer.Dispose();
            }
            catch (Exception ex)
            {
               Log.Warn(string.Format(CultureInfo.InvariantCulture, "Image: error disposing renderer '{0}'.", renderer.GetType()), ex);
            }
            // Setting the field to null lets a paint arriving after disposal try to build a new
            // renderer.
            _imageRenderer = null;
         }
         base.Dispose(disposing);
      }

      /// <summary>
      /// Gets the default back color of the control.
      /// </summary>
      public static Color DefaultBackColor
      {
         get { return Color.Black; }
      }

      private bool _doubleBuffer;
      /// <summary>
      /// Gets or sets a value indicating whether this <see cref="Image"/> uses
      /// double buffering.
      /// </summary>
      /// <value><c>true</c> if double buffering; otherwise, <c>false</c>.</value>
      [Category(@"Behavior")]
      [DefaultValue(false)]
      public bool DoubleBuffer
      {
         get { return _doubleBuffer; }
         set
         {
            if (_doubleBuffer != value)
            {
               _doubleBuffer = value;
               // Under D3D the flag is only stored. It takes effect in SetRenderer when a GDI or
               // GDIPlus renderer is chosen.
               if (_imageRendererType != ImageRenderer.D3D)
               {
                  SetStyle(ControlStyles.DoubleBuffer | ControlStyles.OptimizedDoubleBuffer, _doubleBuffer);
               }
            }
         }
      }

      /// <summary>Тип матрицы, создаваемой по умолчанию при выполнении операций Load и Clear, а также при обращении к свойству Matrix, если оно не было установлено.</summary>
      /// <value>Тип матрицы, создаваемой по умолчанию при выполнении операций Load и Clear, а также при обращении к свойству Matrix, если оно не было установлено.</value>
      [Category(@"Behavior")]
      [DefaultValue(MatrixType.ColorMatrix)]
      [Browsable(true)]
      [Description(@"Тип матрицы, создаваемой по умолчанию при выполнении операций Load и Clear, а также при обращении к свойству Matrix, если оно не было установлено.")]
      public MatrixType DefaultMatrixType { get; set; }

      /// <summary>
      /// The method of rendering.
      /// </summary>
      private ImageRenderer _imageRendererType;
      private IImageRenderer _imageRenderer;
      /// <summary>
      /// Gets or sets the method of rendering.
      /// </summary>
      /// <value>The method of rendering.</value>
      [Category(@"Behavior")]
      [DefaultValue(ImageRenderer.GDIPlus)]
      [Browsable(true)]
      [Description(@"Метод отрисовки контрола.")]
      public ImageRenderer Renderer
      {
         get { return _imageRendererType; }
         set
         {
            if (_imageRendererType != value)
            {
               try
               {
                  SetRenderer(value);
               }
               catch (Exception ex)
               {
                  // Any failure while switching, including the D3D NotSupportedException, is
                  // wrapped. The message names the type still active, not the requested one.
                  throw new NotSupportedException(string.Format(CultureInfo.InvariantCulture, "Image: renderer '{0}' is not supported.", _imageRendererType), ex);
               }
               Invalidate();
            }
         }
      }

      private Rectangle _matrixRect;
      /// <summary>
      /// Gets or sets the portion of the matrix to display in the <see cref="Image"/>.
      /// </summary>
      /// <value>The matrix rect.</value>
      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public virtual Rectangle MatrixRect
      {
         get { return _matrixRect; }
         set
         {
            if (_matrixRect != value)
            {
               // intersect value with matrix size
               _matrixRect = Rectangle.Intersect(value, new Rectangle(0, 0, Matrix.Width, Matrix.Height));
               // The converter is updated with the old view and the new matrix part, and then
               // again in the ViewRect setter if UpdateViewRect changes the view.
               CoordConverter.Update(_viewRect, _matrixRect);
               UpdateViewRect();
               OnMatrixRectChanged(EventArgs.Empty);
               Invalidate();
            }
         }
      }

      private Rectangle _viewRect;
      /// <summary>
      /// Gets the rectangle representing the bounds of
      /// the portion of the matrix that the <see cref="Image"/>
      /// is currently viewing.
      /// </summary>
      /// <value>The rectangle representing the bounds of
      /// the portion of the matrix that the <see cref="Image"/>
      /// is currently viewing.</value>
      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public Rectangle ViewRect
      {
         get { return _viewRect; }
         set
         {
            if (_viewRect != value)
            {
               _viewRect = value;
               // Both rectangles are passed on every change, so the converter always maps between
               // the current view and the current matrix part.
               CoordConverter.Update(_viewRect, _matrixRect);
               OnViewRectChanged(EventArgs.Empty);
            }
         }
      }

      /// <summary>
      /// Gets or sets the text.
      /// </summary>
      /// <value>The text.</value>
      [Category("Appearance")]
      [DefaultValue(@"")]
      public override string Text
      {
         get { return base.Text; }
         set
         {
            base.Text = value;
            if (TextRedraw)
            {
               Invalidate();
            }
         }
      }

      /// <summary>
      /// Gets or sets the foreground color of the control.
      /// </summary>
      [DefaultValue(typeof(Color), "Green")]
      public override Color ForeColor
      {
         get { return base.ForeColor; }
         set
         {
            if (value.IsEmpty || value.Equals(base.ForeColor))
            {
               return;
            }
            base.ForeColor = value;
         }
      }

      /// <summary>
      /// Gets or sets the background color for the control.
      /// </summary>
      [DefaultValue(typeof(Color), "Black")]
      public override Color BackColor
      {
         get { return base.BackColor; }
         set { base.BackColor = value; }
      }

      private ImageSizeMode _sizeMode;
      /// <summary>
      /// Gets or sets the way the image is to be zoomed to fit the size 
      /// of the <see cref="Image"/>.
      /// </summary>
      [Category("Behavior")]
      [DefaultValue(ImageSizeMode.Normal)]
      public ImageSizeMode SizeMode
      {
         get { return _sizeMode; }
         set
         {
            if (value == _sizeMode)
            {
               return;
            }
            _sizeMode = value;
            UpdateViewRect();
            OnSizeModeChanged(EventArgs.Empty);
            Invalidate();
         }
      }

      IImageMatrix _matrix;
      /// <summary>
      /// Gets or sets the image to render.
      /// </summary>
      /// <value>The image.</value>
      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      [Bindable(true)]
      public IImageMatrix Matrix
      {
         get
         {
            // Reading Matrix when none is set creates and installs a matrix of DefaultMatrixType.
            // Because of this the getter can raise MatrixRectChanged and resize the control.
            return _matrix ?? InternalSetMatrix(CreateDefaultMatrix());
         }
         set
         {
            SetMatrix(value);
            if (!ManualUpdateRendererCache)
            {
               InvalidateCache();
            }
         }
      }
      private void SetMatrix(IImageMatrix matrix)
      {
         // A null matrix is refused, so once _matrix has been set it is never null again.
         Verify.Argument.IsNotNull(matrix, "matrix");
         if (matrix == _matrix)
         {
            return;
         }
         // MatrixChanging receives the outgoing matrix, which is null on the first set.
         // MatrixChanged receives the new one.
         OnMatrixChanging(new MatrixEventArgs(_matrix));
         InternalSetMatrix(matrix);
         // Raise the Matrix changed event
         OnMatrixChanged(new MatrixEventArgs(_matrix));
         // With manual cache updates on, a new matrix still resets the cache here. With them off,
         // the Matrix setter resets it instead, so either way a new matrix refreshes the renderer
         // cache.
         if (ManualUpdateRendererCache)
         {
            InvalidateCache();
         }
      }

      private IImageMatrix CreateDefaultMatrix()
      {
         switch (DefaultMatrixType)
         {
            case MatrixType.Matrix:
               return new Matrix();
            case MatrixType.ColorMatrix:
               return new ColorMatrix();
            default:
               return new ColorMatrix();
         }
      }

      private IImageMatrix InternalSetMatrix(IImageMatrix matrix)
      {
         var raiseMatrixRectChangedEvent = false;
         // The handler is taken off the old matrix first, so that a replaced matrix cannot resize
         // this control any more.
         if (_matrix != null)
         {
            _matrix.SizeChanged -= _matrix_OnSizeChanged;
         }

         _matrix = matrix;
         // Any new matrix resets the visible part to the whole matrix and discards the previous
         // MatrixRect.
         var newMatrixRect = new Rectangle(0, 0, _matrix.Width, _matrix.Height);
         if (_matrixRect != newMatrixRect)
         {
            _matrixRect = newMatrixRect;
            CoordConverter.Update(_viewRect, _matrixRect);
            raiseMatrixRectChangedEvent = true;
         }

         // In Normal mode the control takes the matrix size. This changes Size only, not Location,
         // so SetBounds ignores the zero X and Y.
         if (_sizeMode == ImageSizeMode.Normal)
         {
            SetBounds(0, 0, _matrix.Width, _matrix.Height, BoundsSpecified.Size);
         }

         _matrix.SizeChanged += _matrix_OnSizeChanged;
         UpdateViewRect();
         // MatrixRectChanged is raised only after the view has been recomputed, so handlers see a
         // consistent MatrixRect and ViewRect.
         if (raiseMatrixRectChangedEvent)
         {
            OnMatrixRectChanged(EventArgs.Empty);
         }
         return _matrix;
      }

      void _matrix_OnSizeChanged(object sender, EventArgs e)
      {
         // Size changes may come from another thread. Those calls are posted to the UI thread
         // through BeginInvoke, and ObjectDisposedException is swallowed in case the control is
         // disposed between the check and the post.
         if (IsDisposed)
         {
            return;
         }
         if (InvokeRequired)
         {
            try
            {
               BeginInvoke(new EventHandler(_matrix_OnSizeChanged), sender, e);
            }
            catch (ObjectDisposedException)
            {
               // ignore this exception, because in some cases :( 
               // technically possible race condition occurs here,
               // so ObjectDisposedException was added for robustness reasons
            }
         }
         else
         {
            UpdateViewRect();
            var matrixRect = new Rectangle(0, 0, _matrix.Width, _matrix.Height);
            var changed = matrixRect != _matrixRect;
            if (changed)
            {
               // Assigning MatrixRect already raises MatrixRectChanged and invalidates, so
               // listeners get that event twice for one size change.
               MatrixRect = matrixRect;
               CoordConverter.Update(_viewRect, _matrixRect);
            }
            if (changed)
            {
               OnMatrixRectChanged(EventArgs.Empty);
            }
         }
      }

      /// <summary>
      /// Called when has been changed text label collection to repaint image.
      /// </summary>
      internal void OnChangeTextLabelCollection()
      {
         if (TextRedraw)
         {
            Invalidate();
         }
      }

    /// <summary>
    /// The default footer font is created once and shared by every instance as a static, so it must
    /// not be disposed through FooterFont.
    /// </summary>
    protected static Font DefaultFooterFont => _defaultFooterFont ?? (_defaultFooterFont = new Font(FontFamily.GenericMonospace, 20f, FontStyle.Bold, GraphicsUnit.Pixel));

    /// <summary>
    /// Gets the default size of the control.
    /// The default <see cref="Size"/> of the control.
    /// The default implementation of this property returns
    /// a <see cref="Size"/> of 384, 288.
    /// </summary>
    protected override Size DefaultSize => new Size(384, 288);

    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    protected override ImeMode DefaultImeMode => ImeMode.Disable;

    protected override void OnCreateControl()
      {
         base.OnCreateControl();
         // The view is recomputed once the control exists, because ClientSize is final only then.
         UpdateViewRect();
      }

      /// <summary>
      /// Raises the <see cref="System.Windows.Forms.Control.Paint"/> event.
      /// </summary>
      /// <param name="args">A <see cref="System.Windows.Forms.PaintEventArgs"/> that contains the event data.</param>
      protected override void OnPaint(PaintEventArgs args)
      {
         // A missing renderer is created lazily on the first paint and again after a renderer
         // failure. If creation fails, the control paints only BackColor.
         if (_imageRenderer == null)
         {
            try
            {
               SetRenderer();
            }
            catch (Exception ex)
            {
               Log.Error(string.Format(CultureInfo.InvariantCulture, "Image: unable to create renderer, rendering disabled."), ex);
            }
         }
         if (_imageRenderer != null)
         {
            try
            {
               _imageRenderer.OnPaint(args);
            }
            catch (Exception ex)
            {
               // Failures inside the renderer are logged at Debug level and do not stop the paint
               // cycle, so one bad frame does not break the control.
               Log.Debug(string.Format(CultureInfo.InvariantCulture, "{0}.OnPaint() failed.", _imageRenderer.GetType()), ex);
            }
         }
         else
         {
            args.Graphics.Clear(BackColor);
         }

         base.OnPaint(args);
      }

      /// <summary>
      /// Paints the background of the control.
      /// </summary>
      /// <param name="args">A <see cref="T:System.Windows.Forms.PaintEventArgs"></see> that contains information about the control to paint.</param>
      [Browsable(false)]
      [EditorBrowsable(EditorBrowsableState.Never)]
      protected override void OnPaintBackground(PaintEventArgs args)
      {
         if (_imageRenderer == null)
         {
            try
            {
               SetRenderer();
            }
            catch (Exception ex)
            {
               Log.Error(string.Format(CultureInfo.InvariantCulture, "Image: unable to create renderer, rendering disabled."), ex);
            }
         }
         if (_imageRenderer != null)
         {
            try
            {
               _imageRenderer.OnPaintBackground(args);
            }
            catch (Exception ex)
            {
               Log.Debug(string.Format(CultureInfo.InvariantCulture, "{0}.OnPaintBackground() failed.", _imageRenderer.GetType()), ex);
            }
         }
         else
         {
            args.Graphics.Clear(BackColor);
         }
      }

      private Size _oldSize;
      /// <summary>
      /// Raises the <see cref="E:System.Windows.Forms.Control.HandleCreated"/> event.
      /// </summary>
      /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
      protected override void OnHandleCreated(EventArgs e)
      {
         base.OnHandleCreated(e);
         // This records the starting size that later resizes of the text labels are measured
         // against.
         _oldSize = ClientSize;
      }

      /// <summary>
      /// Raises the <see cref="E:System.Windows.Forms.Control.Resize"/> event.
      /// </summary>
      /// <param name="e">An <see cref="T:System.EventArgs"/> that contains the event data.</param>
      protected override void OnResize(EventArgs e)
      {
         // ViewRect is recomputed before the labels move, and before base.OnResize raises Resize,
         // so handlers already see the new view area.
         UpdateViewRect();
         var newClientSize = ClientSize;
         // The delta is measured from the size seen at the last labelled resize, so several
         // resizes in a row add up. Example: a 384x288 client growing to 400x300 gives a delta of
         // 16x12, and a Right-anchored label then moves 16 pixels right.
         var clientSizeDelta = newClientSize - _oldSize;
         // Before the handle exists, _oldSize has not been taken from ClientSize, so labels are
         // shifted only once the control is Created. A zero delta leaves _oldSize and every label
         // unchanged.
         if (Created && !clientSizeDelta.IsEmpty)
         {
            _oldSize = newClientSize;
            foreach(TextLabel textLabel in TextLabels)
            {
               var anchorsMask = textLabel.Anchor & (AnchorStyles.Left | AnchorStyles.Right);
               var bounds = textLabel.Bounds;
               // Only the horizontal anchor pair is looked at here. Right alone moves the label by
               // the width change, Left|Right stretches it, and Left alone or no horizontal anchor
               // leaves X and Width as they are.
               switch (anchorsMask)
               {
                  case AnchorStyles.Right:
                     bounds.X += clientSizeDelta.Width;
                     break;
                  case AnchorStyles.Left | AnchorStyles.Right:
                     bounds.Width += clientSizeDelta.Width;
                     break;
               }
               // The vertical pair follows the same rule as the horizontal one. Bottom moves the
               // label by the height change, Top|Bottom stretches it, and anything else keeps Y
               // and Height.
               anchorsMask = textLabel.Anchor & (AnchorStyles.Top | AnchorStyles.Bottom);
               switch (anchorsMask)
               {
                  case AnchorStyles.Bottom:
                     bounds.Y += clientSizeDelta.Height;
                     break;
                  case AnchorStyles.Top | AnchorStyles.Bottom:
                     bounds.Height += clientSizeDelta.Height;
                     break;
               }
               textLabel.Bounds = bounds;
            }
         }

         base.OnResize(e);
      }

      private static Point CenterAreaLocation(Rectangle rectangle, Size areaSize)
      {
         // Integer halving rounds toward zero. When the area is larger than the rectangle the
         // offset goes negative, which is how ZoomFill and Center place an oversized view centred
         // on the client area.
         return new Point(rectangle.X + (rectangle.Width - areaSize.Width) / 2, rectangle.Y + (rectangle.Height - areaSize.Height) / 2);
      }

      /// <summary>
      /// Updates <see cref="ViewRect"/> according to <see cref="ImageSizeMode"/> and client area size.
      /// </summary>
      private void UpdateViewRect()
      {
         // проверка должна быть первой, чтобы selectionManager вел себя стабильно
         // если вызывается после SizeMode
         // часто вызывается при new 
         if (Matrix == null || Matrix.Width == 0 || Matrix.Height == 0)
         {
            // An empty matrix gives an empty view, which also keeps the zoom math below from
            // dividing by zero.
            ViewRect = Rectangle.Empty;
            return;
         }

         // sizeMode switch
         switch (_sizeMode)
         {
            case ImageSizeMode.Normal:
               // for a non-scaling view use only MatrixRect.Size (ignore MatrixRect.Location)
               ViewRect = new Rectangle(0, 0, _matrixRect.Width, _matrixRect.Height);
               break;
            case ImageSizeMode.AutoSize:
               {
                  // for a non-scaling view use only MatrixRect.Size (ignore MatrixRect.Location)
                  ViewRect = new Rectangle(0, 0, _matrixRect.Width, _matrixRect.Height);
                  // resize control to preferred size (autosize)
                  SetBounds(0, 0, _matrixRect.Width, _matrixRect.Height, BoundsSpecified.Size);
               }
               break;
            case ImageSizeMode.Stretch:
               // Stretch ignores the aspect ratio and maps the matrix part onto the whole client
               // area.
               ViewRect = ClientRectangle; // stretch to fill client area
               break;
            case ImageSizeMode.Zoom:
               {
                  // scale to fit, same ratio
                  var size = ClientSize;
                  // The aspect is width over height of the visible matrix part. Division by zero
                  // cannot happen here because the check at the top returns when the matrix has a
                  // zero side.
                  var matrixAspect = (double)_matrixRect.Width / (double)_matrixRect.Height;
                  var widthRatio = (double)size.Width / (double)_matrixRect.Width;
                  var heightRatio = (double)size.Height / (double)_matrixRect.Height;
                  // Zoom fits the whole image by scaling along the tighter side. Example: a
                  // 400x300 client with a 200x100 matrix gives ratios of 2 and 3, so the width
                  // wins and the height becomes 400/2 = 200. The result is a 400x200 view at
                  // (0,50).
                  if (widthRatio < heightRatio)
                  {
                     // The cast to int truncates, so the computed side can come out one pixel
                     // short of the exact ratio.
                     size.Height = (int)(size.Width / matrixAspect);
                  }
                  else
                  {
                     size.Width = (int)(size.Height * matrixAspect);
                  }
                  ViewRect = new Rectangle(CenterAreaLocation(ClientRectangle, size), size);
               }
               break;
            case ImageSizeMode.ZoomFill:
               {
                  // scale to fill, same ratio, may cut the image
                  var size = ClientSize;
                  var matrixAspect = (double)_matrixRect.Width / (double)_matrixRect.Height;
                  var widthRatio = (double)size.Width / (double)_matrixRect.Width;
                  var heightRatio = (double)size.Height / (double)_matrixRect.Height;
                  // ZoomFill uses the opposite comparison, so the larger ratio wins and the view
                  // covers the whole client area while parts spill outside. With the same 400x300
                  // client and 200x100 matrix the view becomes 600x300 at (-100,0).
                  if (widthRatio > heightRatio)
                  {
                     size.Height = (int)(size.Width / matrixAspect);
                  }
                  else
                  {
                     size.Width = (int)(size.Height * matrixAspect);
                  }
                  ViewRect = new Rectangle(CenterAreaLocation(ClientRectangle, size), size);
               }
               break;
            case ImageSizeMode.Center:
               {
                  // center image, no transformation
                  var size = _matrixRect.Size;
                  ViewRect = new Rectangle(CenterAreaLocation(ClientRectangle, size), size);
               }
               break;
            default:
               // stretch to fill client area
               ViewRect = ClientRectangle;
               break;
         }
      }


      static readonly object FooterColorChangedEvent = new object();
      /// <summary>
      /// Occurs when the <see cref="FooterColor"/> property changes.
      /// </summary>
      public event EventHandler FooterColorChanged
      {
         add { Events.AddHandler(FooterColorChangedEvent, value); }
         remove { Events.RemoveHandler(FooterColorChangedEvent, value); }
      }
      /// <summary>
      /// Raises the <see cref="FooterColorChanged"/> event.
      /// </summary>
      /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
      protected virtual void OnFooterColorChanged(EventArgs e)
      {
         (Events[FooterColorChangedEvent] as EventHandler)?.Invoke(this, e);
      }

      static readonly object FooterFontChangedEvent = new object();
      /// <summary>
      /// Occurs when the <see cref="FooterFont"/> property changes.
      /// </summary>
      public event EventHandler FooterFontChanged
      {
         add { Events.AddHandler(FooterFontChangedEvent, value); }
         remove { Events.RemoveHandler(FooterFontChangedEvent, value); }
      }
      /// <summary>
      /// Raises the <see cref="FooterFontChanged"/> event.
      /// </summary>
      /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
      protected virtual void OnFooterFontChanged(EventArgs e)
      {
         (Events[FooterFontChangedEvent] as EventHandler)?.Invoke(this, e);
      }

      static readonly object FooterTextAlignChangedEvent = new object();
      /// <summary>
      /// Occurs when the <see cref="FooterTextAlign"/> property changes.
      /// </summary>
      public event EventHandler FooterTextAlignChanged
      {
         add { Events.AddHandler(FooterTextAlignChangedEvent, value); }
         remove { Events.RemoveHandler(FooterTextAlignChangedEvent, value); }
      }
      /// <summary>
      /// Raises the <see cref="FooterTextAlignChanged"/> event.
      /// </summary>
      /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
      protected virtual void OnFooterTextAlignChanged(EventArgs e)
      {
         (Events[FooterTextAlignChangedEvent] as EventHandler)?.Invoke(this, e);
      }

      static readonly object FooterTextChangedEvent = new object();
      /// <summary>
      /// Occurs when the <see cref="FooterText"/> property changes.
      /// </summary>
      public event EventHandler FooterTextChanged
      {
         add { Events.AddHandler(FooterTextChangedEvent, value); }
         remove { Events.RemoveHandler(FooterTextChangedEvent, value); }
      }
      /// <summary>
      /// Raises the <see cref="FooterTextChanged"/> event.
      /// </summary>
      /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
      protected virtual void OnFooterTextChanged(EventArgs e)
      {
         (Events[FooterTextChangedEvent] as EventHandler)?.Invoke(this, e);
      }

      static readonly object MatrixChangingEvent = new object();
      /// <summary>
      /// Occurs when the <see cref="Image.Matrix"/> property is being changed.
      /// </summary>
      public event EventHandler<MatrixEventArgs> MatrixChanging
      {
         add { Events.AddHandler(MatrixChangingEvent, value); }
         remove { Events.RemoveHandler(MatrixChangingEvent, value); }
      }

      /// <summary>
      /// Raises the <see cref="MatrixChanging"/> event.
      /// </summary>
      /// <param name="args">The <see cref="MatrixEventArgs"/> instance containing the event data.</param>
      protected virtual void OnMatrixChanging(MatrixEventArgs args)
      {
         (Events[MatrixChangingEvent] as EventHandler<MatrixEventArgs>)?.Invoke(this, args);
      }

      static readonly object MatrixChangedEvent = new object();
      /// <summary>
      /// Occurs when the <see cref="Image.Matrix"/> property has been changed.
      /// </summary>
      public event EventHandler<MatrixEventArgs> MatrixChanged
      {
         add { Events.AddHandler(MatrixChangedEvent, value); }
         remove { Events.RemoveHandler(MatrixChangedEvent, value); }
      }
      /// <summary>
      /// Raises the <see cref="MatrixChanged"/> event.
      /// </summary>
      /// <param name="args">The <see cref="MatrixEventArgs"/> instance containing the event data.</param>
      protected virtual void OnMatrixChanged(MatrixEventArgs args)
      {
         (Events[MatrixChangedEvent] as EventHandler<MatrixEventArgs>)?.Invoke(this, args);
      }

      static readonly object MatrixRectChangedEvent = new object();
      /// <summary>
      /// Occurs when <see cref="Image.MatrixRect"/> property has been changed.
      /// </summary>
      public event EventHandler MatrixRectChanged
      {
         add { Events.AddHandler(MatrixRectChangedEvent, value); }
         remove { Events.RemoveHandler(MatrixRectChangedEvent, value); }
      }
      /// <summary>
      /// Raises the <see cref="MatrixRectChanged"/> event.
      /// </summary>
      /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
      protected virtual void OnMatrixRectChanged(EventArgs e)
      {
         (Events[MatrixRectChangedEvent] as EventHandler)?.Invoke(this, e);
      }

      static readonly object ViewRectChangedEvent = new object();
      /// <summary>
      /// Occurs when the <see cref="Image.ViewRect"/> property has changed.
      /// </summary>
      public event EventHandler ViewRectChanged
      {
         add { Events.AddHandler(ViewRectChangedEvent, value); }
         remove { Events.RemoveHandler(ViewRectChangedEvent, value); }
      }
      /// <summary>
      /// Raises the <see cref="ViewRectChanged"/> event.
      /// </summary>
      /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
      protected virtual void OnViewRectChanged(EventArgs e)
      {
         (Events[ViewRectChangedEvent] as EventHandler)?.Invoke(this, e);
      }

      static readonly object SizeModeChangedEvent = new object();
      /// <summary>
      /// Occurs when the <see cref="SizeMode"/> property has changed.
      /// </summary>
      public event EventHandler SizeModeChanged
      {
         add { Events.AddHandler(SizeModeChangedEvent, value); }
         remove { Events.RemoveHandler(SizeModeChangedEvent, value); }
      }
      /// <summary>
      /// Raises the <see cref="SizeModeChanged"/> event.
      /// </summary>
      /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
      protected virtual void OnSizeModeChanged(EventArgs e)
      {
         (Events[SizeModeChangedEvent] as EventHandler)?.Invoke(this, e);
      }

      static readonly object SmoothChangedEvent = new object();
      /// <summary>
      /// Occurs when the <see cref="Smooth"/> property has changed.
      /// </summary>
      public event EventHandler SmoothChanged
      {
         add { Events.AddHandler(SmoothChangedEvent, value); }
         remove { Events.RemoveHandler(SmoothChangedEvent, value); }
      }
      /// <summary>
      /// Raises the <see cref="SmoothChanged"/> event.
      /// </summary>
      /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
      protected virtual void OnSmoothChanged(EventArgs e)
      {
         (Events[SmoothChangedEvent] as EventHandler)?.Invoke(this, e);
      }

      static readonly object TextAlignChangedEvent = new object();
      /// <summary>
      /// Occurs when <see cref="TextAlign"/> property has been changed.
      /// </summary>
      public event EventHandler TextAlignChanged
      {
         add { Events.AddHandler(TextAlignChangedEvent, value); }
         remove { Events.RemoveHandler(TextAlignChangedEvent, value); }
      }
      /// <summary>
      /// Raises the <see cref="TextAlignChanged"/> event.
      /// </summary>
      /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
      protected virtual void OnTextAlignChanged(EventArgs e)
      {
         (Events[TextAlignChangedEvent] as EventHandler)?.Invoke(this, e);
      }

      private StringAlignment _textAlignment; // For Label rect
      /// <summary>
      /// Gets or sets a value aligning the text to <see cref="Image"/>.
      /// </summary>
      /// <value>A value aligning the text to <see cref="Image"/>.</value>
      [Category(@"Appearance")]
      [DefaultValue(StringAlignment.Center)]
      public StringAlignment TextAlign
      {
         get { return _textAlignment; }
         set
         {
            // No equality check is made, so setting the same value still raises TextAlignChanged
            // and redraws. FooterTextAlign behaves the same way.
            _textAlignment = value;
            OnTextAlignChanged(EventArgs.Empty);
            if (TextRedraw)
            {
               Invalidate();
            }
         }
      }

      private static Font _defaultFooterFont;
      private Font _footerFont;
      /// <summary>
      /// Gets or sets the footer font.
      /// </summary>
      /// <value>The footer font.</value>
      [Category(@"Appearance")]
      public Font FooterFont
      {
         // A null or unset font falls back to the shared default. The change check compares
         // references, so an equal Font object still counts as a change.
         get { return _footerFont ?? DefaultFooterFont; }
         set
         {
            if (ReferenceEquals(value, _footerFont))
            {
               return;
            }
            _footerFont = value;
            OnFooterFontChanged(EventArgs.Empty);
            if (TextRedraw)
            {
               Invalidate();
            }
         }
      }

      private Color _footerColor;
      /// <summary>
      /// Gets or sets the footer font color.
      /// </summary>
      /// <value>The color of the footer font.</value>
      [Category(@"Appearance")]
      [DefaultValue(typeof(Color), "DeepSkyBlue")]
      public Color FooterColor
      {
         get { return _footerColor; }
         set
         {
            // An empty color is ignored, so FooterColor can never become Color.Empty. ForeColor
            // follows the same rule.
            if (value.IsEmpty || value.Equals(_footerColor))
            {
               return;
            }
            _footerColor = value;
            OnFooterColorChanged(EventArgs.Empty);
            if (TextRedraw)
            {
               Invalidate();
            }
         }
      }

      private string _footerText;
      /// <summary>
      /// Gets or sets the footer text.
      /// </summary>
      /// <value>The footer text.</value>
      [Category(@"Appearance")]
      [DefaultValue(@"")]
      [Localizable(true)]
      public string FooterText
      {
         get { return _footerText ?? string.Empty; }
         set
         {
            // Null is stored as an empty string, so FooterText never returns null.
            if (value == null)
            {
               value = string.Empty;
            }
            if (value != _footerText)
            {
               _footerText = value;
               OnFooterTextChanged(EventArgs.Empty);
               if (TextRedraw)
               {
                  Invalidate();
               }
            }
         }
      }

      private StringAlignment _footerAlignment;
      /// <summary>
      /// Gets or sets a value aligning the footer text to <see cref="Image"/>.
      /// </summary>
      /// <value>A value aligning the footer text to <see cref="Image"/>.</value>
      [Category(@"Appearance")]
      [DefaultValue(StringAlignment.Far)]
      public StringAlignment FooterTextAlign
      {
         get { return _footerAlignment; }
         set
         {
            _footerAlignment = value;
            OnFooterTextAlignChanged(EventArgs.Empty);
            if (TextRedraw)
            {
               Invalidate();
            }
         }
      }

      /// <summary>
      /// Gets or sets a value indicating whether text should auto redraw.
      /// </summary>
      /// <value>
      /// 	<c>true</c> if text should auto redraw; otherwise, <c>false</c>.
      /// </value>
      [Category(@"Appearance")]
      [DefaultValue(true)]
      [Description(@"Автоматическая перерисовка контрола при изменении текстовых меток.")]
      public bool TextRedraw { get; set; }

      private bool _smooth;
      /// <summary>
      /// Gets or sets a value indicating whether to use smoothing (antialiasing) when zooming an image.
      /// </summary>
      /// <value>
      /// 	<c>true</c> if smoothing is on; otherwise, <c>false</c>.
      /// </value>
      [Category(@"Appearance")]
      [DefaultValue(false)]
      [Description(@"Сглаживание изображения при масштабировании. При сглаживании различные методы отрисовки могут давать различные по качеству результаты.")]
      public bool Smooth
      {
         get { return _smooth; }
         set
         {
            if (_smooth != value)
            {
               _smooth = value;
               OnSmoothChanged(EventArgs.Empty);
               Invalidate();
            }
         }
      }

      /// <summary>
      /// Gets or sets a value indicating whether to manually update renderer cache.
      /// If set to <c>true</c> the user must use <see cref="InvalidateCache"/> function
      /// to update some renderer cached information.
      /// See also <see cref="Invalidate"/>
      /// </summary>
      /// <value>
      /// 	<c>true</c> if the user must use <see cref="InvalidateCache"/> function
      /// to update some renderer cached information; otherwise, <c>false</c>.
      /// </value>
      [Category(@"Behaviour")]
      [DefaultValue(false)]
      [Description(@"Управление обновлением кэша рендерера вручную (функцией InvalidateCache). Рекомендуется включить эту опцию и использовать InvalidateCache при обновлении матрицы вместо Invalidate. Эффект заметен, если контрол перерисовывается чаще, чем обновляется матрица изображения.")]
      public bool ManualUpdateRendererCache { get; set; }

      /// <summary>
      /// Gets or sets a value indicating whether the control can accept focus.
      /// </summary>
      /// <returns>true if the control can accept focus; otherwise, false.</returns>
      [DefaultValue(false)]
      [Browsable(false)]
      [EditorBrowsable(EditorBrowsableState.Never)]
      public new bool TabStop
      {
         get { return base.TabStop; }
         set { base.TabStop = value; }
      }

      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public CoordConverter CoordConverter { get; }

      /// <summary>
      /// Gets the text label collection.
      /// </summary>
      /// <value>The text labels.</value>
      [Browsable(false)]
      [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
      public TextLabelCollection TextLabels { get; }

      /// <summary>
      /// Очищает матрицу и устанавливает ее тип по умолчанию (<see cref="DefaultMatrixType"/>).
      /// </summary>
      public void Clear()
      {
         // Clear always resets the cache, whatever ManualUpdateRendererCache is set to.
         SetMatrix(CreateDefaultMatrix());
         InvalidateCache();
      }

      public void Load(string filename)
      {

      }

      public void Save(string filename)
      {
         
      }

      /// <summary>
      /// Updates the view image cache by resetting renderer instance cache.
      /// </summary>
      public void InvalidateCache()
      {
         // When no renderer exists yet this only invalidates. The renderer that is created later
         // starts with an empty cache.
         _imageRenderer?.ResetCache();
         Invalidate();
      }
   }

}
