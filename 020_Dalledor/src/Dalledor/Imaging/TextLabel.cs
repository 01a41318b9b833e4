namespace Dalledor.Imaging
{
  using System;
  using System.Drawing;
  using System.Windows.Forms;

  /// <summary>
  /// Represnets text label
  /// </summary>
  public class TextLabel
  {
    /// <summary>
    /// Event that it has raised when properties of text label are changed
    /// </summary>
    public event EventHandler Changed;

    private string _text;
    private System.Drawing.Rectangle _bounds;
    private StringAlignment _alignment;
    private StringAlignment _lineAlignment;
    private StringFormatFlags _formatFlags;
    private Font _font;
    private Color _color;
    private bool _visible;

    /// <summary>
    /// Initializes a new instance of the <see cref="TextLabel"/> class.
    /// </summary>
    /// <param name="text">The text that represents this instanse of TextLabel.</param>
    /// <param name="bounds">The bounds.</param>
    public TextLabel(string text, Rectangle bounds)
    {
      _text = text;
      _bounds = bounds;

      _alignment = StringAlignment.Near;
      _lineAlignment = StringAlignment.Near;

      this.Anchor = AnchorStyles.Top | AnchorStyles.Left;
      _font = Control.DefaultFont;
      _color = Control.DefaultForeColor;
      _visible = true;
    }

    /// <summary>
    /// Raises the <see cref="Changed"/> event.
    /// </summary>
    protected void OnChanged()
    {
      this.Changed?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// Gets the string format.
    /// </summary>
    public StringFormat GetStringFormat()
    {
      StringFormat format = new StringFormat();

      format.Alignment = _alignment;
      format.LineAlignment = _lineAlignment;
      format.FormatFlags = _formatFlags;

      return format;
    }

    #region Properties

    /// <summary>
    /// Gets or sets the text.
    /// </summary>
    public string Text
    {
      get { return _text; }

      set
      {
        if (_text != value)
        {
          _text = value;

          OnChanged();
        }
      }
    }

    /// <summary>
    /// Gets or sets the bounds.
    /// </summary>
    public Rectangle Bounds
    {
      get { return _bounds; }

      set
      {
        if (_bounds != value)
        {
          _bounds = value;

          this.OnChanged();
        }
      }
    }

    /// <summary>
    /// Gets or sets the alignment.
    /// </summary>
    public StringAlignment Alignment
    {
      get { return _alignment; }

      set
      {
        if (_alignment != value)
        {
          _alignment = value;

          this.OnChanged();
        }
      }
    }

    /// <summary>
    /// Gets or sets the line alignment.
    /// </summary>
    public StringAlignment LineAlignment
    {
      get { return _lineAlignment; }

      set
      {
        if (_lineAlignment != value)
        {
          _lineAlignment = value;
          this.OnChanged();
        }
      }
    }

    /// <summary>
    /// Gets or sets the format flags.
    /// </summary>
    /// <value>The format flags.</value>
    public StringFormatFlags FormatFlags
    {
      get { return _formatFlags; }

      set
      {
        if (_formatFlags != value)
        {
          _formatFlags = value;

          this.OnChanged();
        }
      }
    }

    /// <summary>
    /// Gets or sets the anchor.
    /// </summary>
    public AnchorStyles Anchor { get; set; }

    /// <summary>
    /// Gets or sets the font.
    /// </summary>
    public Font Font
    {
      get { return _font; }

      set
      {
        // A null font is rejected because labels are drawn with this font.
        Verify.Argument.IsNotNull(value, "value");

        // Fonts are compared by reference here, so assigning a different but equal font still
        // raises Changed.
        if (_font != value)
        {
          _font = value;
          this.OnChanged();
        }
      }
    }

    /// <summary>
    /// Gets or sets the color.
    /// </summary>
    public Color Color
    {
      get { return _color; }
      set
      {
        if (_color != value)
        {
          _color = value;

          this.OnChanged();
        }
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="TextLabel"/> is visible.
    /// </summary>
    public bool Visible
    {
      get { return _visible; }

      set
      {
        if (_visible != value)
        {
          _visible = value;

          this.OnChanged();
        }
      }
    }

    #endregion Properties

    /// <summary>
    /// Returns this instance text as a string.
    /// </summary>
    /// <returns>
    /// A <see cref="System.String" /> that represents this instance.
    /// </returns>
    public override string ToString()
    {
      // Returns null when the label was created with null text.
      return _text;
    }
  }
}
