/*
 * Holds a label's text, bounds, alignment, format flags, font, color and visibility, and raises
 * Changed when one of these is set to a different value, so a host can redraw. Setting the same
 * value again raises nothing. Anchor is a plain property and raises no event. GetStringFormat
 * builds a new StringFormat on each call, which the caller owns and should dispose.
 */
namespace Dalledor.Imaging
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	public class TextLabel
	{
		private string _text;
		private Rectangle _bounds;
		private StringAlignment _alignment;
		private StringAlignment _lineAlignment;
		private StringFormatFlags _formatFlags;
		private Font _font;
		private Color _color;
		private bool _visible;

		public event EventHandler Changed;

		public TextLabel(string text, Rectangle bounds)
		{
			_text = text;
			_bounds = bounds;
			_alignment = StringAlignment.Near;
			_lineAlignment = StringAlignment.Near;
			Anchor = AnchorStyles.Top | AnchorStyles.Left;
			// Defaults take the WinForms control font and fore color, with near/near alignment and
			// a top-left anchor.
			_font = Control.DefaultFont;
			_color = Control.DefaultForeColor;
			_visible = true;
		}

		protected void OnChanged()
		{
			Changed?.Invoke(this, EventArgs.Empty);
		}

		public StringFormat GetStringFormat()
		{
			return new StringFormat
				{
					Alignment = _alignment,
					LineAlignment = _lineAlignment,
					FormatFlags = _formatFlags
				};
		}

		public string Text
		{
			get => _text;
			set
			{
				if (_text != value)
				{
					_text = value;
					OnChanged();
				}
			}
		}

		public Rectangle Bounds
		{
			get => _bounds;
			set
			{
				if (_bounds != value)
				{
					_bounds = value;
					OnChanged();
				}
			}
		}

		public StringAlignment Alignment
		{
			get => _alignment;
			set
			{
				if (_alignment != value)
				{
					_alignment = value;
					OnChanged();
				}
			}
		}

		public StringAlignment LineAlignment
		{
			get => _lineAlignment;
			set
			{
				if (_lineAlignment != value)
				{
					_lineAlignment = value;
					OnChanged();
				}
			}
		}

		public StringFormatFlags FormatFlags
		{
			get => _formatFlags;
			set
			{
				if (_formatFlags != value)
				{
					_formatFlags = value;
					OnChanged();
				}
			}
		}

		public AnchorStyles Anchor { get; set; }

		public Font Font
		{
			get => _font;
			set
			{
				Verify.Argument.IsNotNull(value, "value");

				// Compared by reference, so assigning an equal but distinct Font instance still
				// raises Changed.
				if (!ReferenceEquals(_font, value))
				{
					_font = value;
					OnChanged();
				}
			}
		}

		public Color Color
		{
			get => _color;
			set
			{
				if (_color != value)
				{
					_color = value;
					OnChanged();
				}
			}
		}

		public bool Visible
		{
			get => _visible;
			set
			{
				if (_visible != value)
				{
					_visible = value;
					OnChanged();
				}
			}
		}

		/// <summary>
		/// Returns the raw text, which is null if the label was built with null.
		/// </summary>
		public override string ToString()
		{
			return _text;
		}
	}
}
