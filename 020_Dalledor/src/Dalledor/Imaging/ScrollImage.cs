namespace Dalledor.Imaging
{
  using Dalledor.Imaging.Design;
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;

  /// <summary>
  /// Image with zoom by wheel, buttons or a selection box, and pan by dragging with the middle
  /// mouse button.
  /// </summary>
  [Designer(typeof(ImageDesigner))]
  [DesignerCategory("")]
  public class ScrollImage : FrameImage
  {
    #region Consts

    /// <summary>
    /// Each scale level shrinks the view by this many matrix pixels per side.
    /// </summary>
    private const int ScaleStep = 5;

    /// <summary>
    /// The view is never made smaller than 15 by 15 matrix pixels.
    /// </summary>
    private const int MinWidth = 15;
    private const int MinHeight = 15;

    #endregion Consts

    [Category("Appearance")]
    [DefaultValue(ScrollStyle.NoScroll)]
    [Localizable(true)]
    public ScrollStyle ScrollStyle { get; set; } = ScrollStyle.NoScroll;

    [DefaultValue(1)]
    public int MouseWheelZoomDirection { get; set; } = 1;

    #region Private variables

    // Zoom parameters
    private int _scale;
    
    private Point _location;

    // Pan parameters
    private int _mX;
    private int _mY;

    private Frame _zoomFrame;

    #endregion Private variables

    #region Constructors

    public ScrollImage()
    {
      this.FramePixel = FramePixel.Matrix;
      this.SizeMode = ImageSizeMode.Zoom;
      this.MinimumZoomSize = new Size(MinWidth, MinHeight);
    }

    #endregion Constructors

    #region Public properties

    /// <summary>
    /// Gets or sets the minimum zoom size.
    /// </summary>
    [Category("Behaviour")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public Size MinimumZoomSize { get; set; }

    /// <summary>
    /// Gets or changes current zoom rect position in the Matrix coordinates.
    /// </summary>
    public Point MatrixRectPosition
    {
      get { return MatrixRect.Location; }

      set
      {
        // locate inside the image
        int x = value.X < 0 ? 0 : (value.X > this.Matrix.Width- this.MinimumZoomSize.Width ? this.Matrix.Width - this.MinimumZoomSize.Width : value.X);
        int y = value.Y < 0 ? 0 : (value.Y > this.Matrix.Height - this.MinimumZoomSize.Height ? this.Matrix.Height - this.MinimumZoomSize.Height : value.Y);

        // If the current width would no longer fit past x, the minimum width is used instead, and
        // likewise for height.
        int width = (this.Matrix.Width - x - this.MatrixRect.Width) < this.MinimumZoomSize.Width ? this.MinimumZoomSize.Width : this.MatrixRect.Width;
        int height = (this.Matrix.Height - y - this.MatrixRect.Height) < this.MinimumZoomSize.Height ? this.MinimumZoomSize.Height : this.MatrixRect.Height;

        // Turns the rectangle into a scale level and location, so the final size comes from the
        // scale, not from the width and height given.
        this.MatrixRect = this.GetScaleRect(new Rectangle(x, y, width, height));
      }
    }

    /// <summary>
    /// Gets or changes current zoom scale (0..Scale_Max).
    /// </summary>
    public int Scale
    {
      get
      {
        return _scale;
      }

      // Negative values become 0; no upper limit is applied here, because GetScaleRect clamps to
      // the maximum level.
      set
      {
        int correctValue = value < 0 ? 0 : value;

        if (_scale == correctValue)
          return;

        _scale = correctValue;
        this.MatrixRect = this.GetScaleRect(ZoomType.None);
      }
    }

    #endregion Public properties

    #region Public methods

    /// <summary>
    /// Sets the scale rect parameters.
    /// </summary>
    /// <param name="rect">The rect.</param>
    /// <param name="scale">The scale.</param>
    public void SetScaleRectParam(Rectangle rect, int scale)
    {
      // The scale is not clamped here; GetScaleRect limits it to the valid range.
      _scale = scale;
      _location = rect.Location;
      this.MatrixRect = this.GetScaleRect(ZoomType.None);
    }

    public void ZoomOut()
    {
      this.MatrixRect = this.GetScaleRect(ZoomType.Out);
    }

    public void ZoomIn()
    {
      this.MatrixRect = this.GetScaleRect(ZoomType.In);
    }

    #endregion Public methods

    /// <summary>
    /// Derives the scale level from how much smaller the rectangle is than the matrix. For example,
    /// a 1000x800 matrix and a 500x400 rect give min(100, 80) = 80.
    /// </summary>
    private Rectangle GetScaleRect(Rectangle rect)
    {
      _scale = Math.Min((this.Matrix.Width - rect.Width) / ScaleStep, (this.Matrix.Height - rect.Height) / ScaleStep);
      _location = rect.Location;

      return this.GetScaleRect(ZoomType.None);
    }

    private Rectangle GetScaleRect(ZoomType type)
    {
      if (this.Matrix.IsEmpty)
      {
        return Rectangle.Empty;
      }

      // Highest level that still leaves the minimum size. For example, a 1000x800 matrix gives
      // min(197, 157) = 157.
      int scaleMax = Math.Min((this.Matrix.Width - MinWidth) / ScaleStep, (this.Matrix.Height - MinHeight) / ScaleStep);
      int deltaScale = 0;

      switch (type)
      {
        case ZoomType.Out:
          deltaScale = -1;
          if (_scale == 0)
            return this.MatrixRect;
          break;

        case ZoomType.In:
          deltaScale = 1;
          if (_scale == scaleMax)
            return this.MatrixRect;
          break;
      }

      int scaleStep = ScaleStep;

      // Stepping the location by one step per side keeps the zoom centered on the current view.
      _scale += deltaScale;

      // limit scale levels
      _scale = _scale < 0 ? 0 : (_scale > scaleMax ? scaleMax : _scale);

      int newX = _location.X - deltaScale * scaleStep;
      int newY = _location.Y - deltaScale * scaleStep;
      int newWidth = this.MatrixRect.Width + 2 * deltaScale * scaleStep;
      int newHeight = this.MatrixRect.Height + 2 * deltaScale * scaleStep;

      // The size is linear in the remaining levels, which replaces the values just computed above.
      // With scaleMax at 0 the whole matrix is used, as happens for a matrix close to the minimum
      // size.
      newWidth = scaleMax == 0 ? this.Matrix.Width : (scaleMax - _scale) * this.Matrix.Width / scaleMax;
      newHeight = scaleMax == 0 ? this.Matrix.Height : (scaleMax - _scale) * this.Matrix.Height / scaleMax;

      // The longer side is clamped to the minimum and the other side follows the matrix aspect
      // ratio, so the view keeps the image proportions.
      if ((double)this.Matrix.Width / (double)this.Matrix.Height < (double)newWidth / (double)newHeight)
      {
        newWidth = newWidth < 15 ? 15 : newWidth;
        newHeight = newWidth * this.Matrix.Height / (this.Matrix.Width == 0 ? 1 : this.Matrix.Width);
      }
      else
      {
        newHeight = newHeight < 15 ? 15 : newHeight;
        newWidth = newHeight * this.Matrix.Width / (this.Matrix.Height == 0 ? 1 : this.Matrix.Height);
      }

      // locate inside the image
      newX = newX < 0 ? 0 : newX;
      newY = newY < 0 ? 0 : newY;
      // Shifts the view back inside the matrix on the right and bottom edges after the left and
      // top edges were clamped to zero.
      newX = (newX + newWidth > this.Matrix.Width ? this.Matrix.Width - newWidth : newX);
      newY = (newY + newHeight > this.Matrix.Height ? this.Matrix.Height - newHeight : newY);

      _location.X = newX;
      _location.Y = newY;

      return new Rectangle(newX, newY, newWidth, newHeight);
    }

    #region Protected methods

    /// <summary>
    /// Raises the <see cref="E:Control.MouseDown"/> event.
    /// </summary>
    /// <param name="args">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
    protected override void OnMouseDown(MouseEventArgs args)
    {
      base.OnMouseDown(args);

      if (this.ScrollStyle == ScrollStyle.NoScroll)
        return;

      // Focus is needed so that the control receives later mouse wheel messages.
      this.Focus();

      // store current mouse position
      _mX = args.X;
      _mY = args.Y;

      if (this.ScrollStyle == ScrollStyle.MouseButtons || this.ScrollStyle == ScrollStyle.MouseWheelAndButtons)
      {
        // left button
        if (args.Button == MouseButtons.Left)
        {
          MatrixPoint n = this.CoordConverter.ConvertScreenToMatrix(new Point(args.X, args.Y));

          // A locked, zero-sized frame marks the selection start in matrix coordinates. It starts
          // red, which means too small until it reaches the minimum size.
          _zoomFrame = new Frame(new Rectangle(n.X, n.Y, 0, 0))
          {
            Locked = true,
            Color = Color.Red,
            Specified = BoundsSpecified.All,
            Brush = new SolidBrush(Color.FromArgb(15, 0, 0, 255))
          };

          this.Frames.Add(_zoomFrame);
        }
        else if (args.Button == MouseButtons.Right)
        {
          // zoom out
          this.ZoomOut();
        }
      }
    }

    /// <summary>
    /// Raises the <see cref="E:MouseWheel"/> event.
    /// </summary>
    /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
    protected override void OnMouseWheel(MouseEventArgs e)
    {
      base.OnMouseWheel(e);

      if (this.ScrollStyle == ScrollStyle.NoScroll)
        return;

      if (this.ScrollStyle == ScrollStyle.MouseWheel || this.ScrollStyle == ScrollStyle.MouseWheelAndButtons)
      {
        // Any selection in progress is dropped so that wheel zoom and box zoom do not act on the
        // view at the same time.
        if (_zoomFrame != null)
        {
          this.Frames.Remove(_zoomFrame);
          _zoomFrame = null;
        }

        // A value of -1 reverses the wheel direction: a positive result zooms out and a negative
        // one zooms in.
        int delta = e.Delta * this.MouseWheelZoomDirection;

        // horth
        if (delta > 0)
        {
          this.MatrixRect = this.GetScaleRect(ZoomType.Out);
        }
        // south
        else if (delta < 0)
        {
          this.MatrixRect = this.GetScaleRect(ZoomType.In);
        }
      }
    }

    /// <summary>
    /// Raises the Matrix value changed event.
    /// </summary>
    /// <param name="args">The event arguments.</param>
    protected override void OnMatrixChanged(MatrixEventArgs args)
    {
      // When a new matrix arrives, the view is reset to the whole image. Errors here are ignored
      // so that the base handler still runs.
      try
      {
        if (args.Matrix != null)
        {
          Rectangle rect = new Rectangle(0, 0, args.Matrix.Width, args.Matrix.Height);
          this.MatrixRect = this.GetScaleRect(rect);
        }
      }
      catch
      {
        // Ignore error
      }

      base.OnMatrixChanged(args);
    }

    /// <summary>
    /// Raises the <see cref="E:Control.MouseMove"/> event.
    /// </summary>
    /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
    protected override void OnMouseMove(MouseEventArgs e)
    {
      base.OnMouseMove(e);

      if (this.ScrollStyle == ScrollStyle.NoScroll)
        return;

      if (e.Button == MouseButtons.Left)
      {
        if ((this.ScrollStyle == ScrollStyle.MouseButtons || this.ScrollStyle == ScrollStyle.MouseWheelAndButtons) && _zoomFrame != null)
        {
          int mX = e.X;
          int mY = e.Y;

          // Plus one so that a click without movement still gives a 1x1 rectangle.
          Rectangle rect = new Rectangle(Math.Min(mX, _mX), Math.Min(mY, _mY), Math.Abs(mX - _mX) + 1,
            Math.Abs(_mY - mY) + 1);

          rect = this.CoordConverter.ConvertScreenToMatrix(rect);

          _zoomFrame.SetBounds(rect.X, rect.Y, rect.Width, rect.Height, BoundsSpecified.All);

          // A red frame shows that the selection is below the minimum zoom size and will be
          // ignored when the button is released.
          if (rect.Width < this.MinimumZoomSize.Width || rect.Height < this.MinimumZoomSize.Height)
          {
            _zoomFrame.Color = Color.Red;
          }
          else
          {
            _zoomFrame.Color = Color.Yellow;
          }
        }
      }
      else if (e.Button == MouseButtons.Middle)
      {
        // convert initial screen point to current matrix value

        Point initialPoint = new Point(_mX, _mY);
        Point newPoint = new Point(e.X, e.Y);
        SizeF matrixOffset = this.CoordConverter.ConvertScreenToMatrix(initialPoint, newPoint);

        // reverse offset for showing different part of the image
        int matrixX = -(int)matrixOffset.Width;
        int matrixY = -(int)matrixOffset.Height;

        // The anchor point only moves on an axis that actually panned, so small movements add up
        // until they make a whole matrix pixel.
        if (matrixX != 0)
          _mX = e.X;
        if (matrixY != 0)
          _mY = e.Y;

        // correct offset not to limit motion
        Rectangle r = this.MatrixRect;

        // The offset is limited so the view stays inside the matrix on both sides of each axis.
        int max = this.Matrix.Width - r.Width - r.Left;
        int min = -r.Left;

        if (matrixX < min)
          matrixX = min;
        else if (matrixX > max)
          matrixX = max;

        max = this.Matrix.Height - r.Height - r.Top;
        min = -r.Top;

        if (matrixY < min)
          matrixY = min;
        else if (matrixY > max)
          matrixY = max;

        _location.Offset(matrixX, matrixY);

        if (matrixX != 0 || matrixY != 0)
        {
          this.MatrixRect = this.GetScaleRect(ZoomType.None);
        }
      }
    }

    /// <summary>
    /// Raises the <see cref="E:MouseUp"/> event.
    /// </summary>
    /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
    protected override void OnMouseUp(MouseEventArgs e)
    {
      base.OnMouseUp(e);

      if (this.ScrollStyle == ScrollStyle.NoScroll)
        return;

      if (e.Button == MouseButtons.Left)
      {
        if (this.ScrollStyle == ScrollStyle.MouseButtons || this.ScrollStyle == ScrollStyle.MouseWheelAndButtons)
        {
          if (_zoomFrame != null)
          {
            Rectangle rect = _zoomFrame.Rect;

            if (rect.Width >= this.MinimumZoomSize.Width && rect.Height >= this.MinimumZoomSize.Height)
            {
              // The frame rectangle is already in matrix coordinates and becomes the new view.
              this.MatrixRect = this.GetScaleRect(rect);

              rect.Offset(this.MatrixRect.X, this.MatrixRect.Y);
            }

            this.Frames.Remove(_zoomFrame);
            _zoomFrame = null;

            this.Invalidate();
          }
        }
      }

      if (e.Button == MouseButtons.Middle)
      {
        this.Cursor = Cursors.Default;
      }
    }

    /// <summary>
    /// Raises the <see cref="E:Control.Resize"/>-event.
    /// </summary>
    /// <param name="e">An <see cref="EventArgs"/> that contains the eventdata.</param>
    protected override void OnResize(EventArgs e)
    {
      base.OnResize(e);

      // Recomputes the view for the current scale and location whenever the control changes size.
      this.MatrixRect = this.GetScaleRect(ZoomType.None);
    }

    #endregion Protected methods
  }
}
