using System;
using System.Windows.Forms;

using Dalledor.Verify;

namespace Dalledor.Imaging
{
	/// <summary>
	/// Описывает базовый способ отображения изображения и объектов с помощью GDI.
	/// </summary>
    /// <typeparam name="T">Тип элемента управления отображения изображений.</typeparam> 
    internal abstract class BaseGdiRenderer<T> : IImageRenderer, IDisposable where T : Image
	{
		/// <summary>
		/// Элемент управления для отображения.
		/// </summary>
		protected readonly T _image;

        /// <summary>
        /// Классы, производные от <see cref="BaseGdiRenderer{T}"/>, должны реализовать этот виртуальный метод отрисовки изображения на поверхноть.
        /// </summary>
        protected abstract void DrawImage(PaintEventArgs e);

        #region Инициализация и освобождение  ресурсов рендерера
		/// <summary>
		/// Создает объект рендерера на основе указанного элемента управления.
		/// </summary>
		public BaseGdiRenderer(T image)
		{
			// The renderer is tied to one control for life; the brushes and formats below take its
			// current colours and alignment.
			Argument.IsNotNull(image, "image");

			_image = image;

			HeaderStringFormat = new System.Drawing.StringFormat()
			{
				Alignment = _image.TextAlign,
			};
			FooterStringFormat = new System.Drawing.StringFormat()
			{
				Alignment = _image.FooterTextAlign,
			};

			BackBrush = new System.Drawing.SolidBrush(_image.BackColor);
			HeaderBrush = new System.Drawing.SolidBrush(_image.ForeColor);
			FooterBrush = new System.Drawing.SolidBrush(_image.FooterColor);
			
			// This runs inside the base constructor, so an override of AttachToImage runs before
			// the derived constructor's body.
			AttachToImage();
		}

		/// <summary>
		/// Вызывают этот метод только из конструктора класса!!!
		/// </summary>
		protected virtual void AttachToImage()
		{
			_image.BackColorChanged += OnBackColorChanged;
			_image.ForeColorChanged += OnForeColorChanged;
			_image.FooterColorChanged += OnFooterColorChanged;
			_image.TextAlignChanged += OnTextAlignChanged;
			_image.FooterTextAlignChanged += OnFooterTextAlignChanged;
		}

		/// <summary>
		/// Вызывается в Dispose()
		/// </summary>
		protected virtual void DetachFromImage()
		{
			_image.BackColorChanged -= OnBackColorChanged;
			_image.ForeColorChanged -= OnForeColorChanged;
			_image.FooterColorChanged -= OnFooterColorChanged;
			_image.TextAlignChanged -= OnTextAlignChanged;
			_image.FooterTextAlignChanged -= OnFooterTextAlignChanged;
		}

		/// <summary>
		/// Кисть для рисования заднего фона элемента управления.
		/// </summary>
		protected System.Drawing.Brush BackBrush { get; private set; }

		/// <summary>
		/// Кисть для рисования переднего плана элемента управления.
		/// </summary>
		protected System.Drawing.Brush HeaderBrush { get; private set; }

		/// <summary>
		/// Кисть для рисования подвала на элементе управления.
		/// </summary>
		protected System.Drawing.Brush FooterBrush { get; private set; }

		/// <summary>
		/// Форматирование для рисования подзаголовка в картинке.
		/// </summary>
		protected System.Drawing.StringFormat HeaderStringFormat { get; }

		/// <summary>
		/// Форматирование для рисования подвала на картинке.
		/// </summary>
		protected System.Drawing.StringFormat FooterStringFormat { get; }
		#endregion

		private void OnBackColorChanged(object sender, EventArgs e)
		{
			// Each colour change swaps in a new brush and disposes the old one, so only one brush
			// per role is alive.
			BackBrush?.Dispose();
			BackBrush = new System.Drawing.SolidBrush(_image.BackColor);
		}

		private void OnForeColorChanged(object sender, EventArgs e)
		{
			HeaderBrush?.Dispose();
			HeaderBrush = new System.Drawing.SolidBrush(_image.ForeColor);
		}

		private void OnFooterColorChanged(object sender, EventArgs e)
		{
			FooterBrush?.Dispose();
			FooterBrush = new System.Drawing.SolidBrush(_image.FooterColor);
		}

		private void OnTextAlignChanged(object sender, EventArgs e)
		{
			HeaderStringFormat.Alignment = _image.TextAlign;
		}

		private void OnFooterTextAlignChanged(object sender, EventArgs e)
		{
			FooterStringFormat.Alignment = _image.FooterTextAlign;
		}

        #region IImageRenderer

		/// <summary>
		/// Оповещает рендерер о том, что матрица-источник устарела, например, на ней перезаписали пиксели.
		/// (внутренний кэш изображения становится недействительным)
		/// </summary>
		public virtual void ResetCache()
		{
		}

		public Image Image
		{
			get
			{
				return _image;
			}
		}

		/// <summary>
		/// Fills only the strips of the client area outside ViewRect, clipped to the paint area, so
		/// the image itself is drawn once.
		/// </summary>
		private void DrawBackground(PaintEventArgs e)
		{
			var clip = e.ClipRectangle;
			if (clip.Width <= 0 || clip.Height <= 0)
				return;

			var r = _image.ViewRect;
			var c = _image.ClientSize;

			// When the view covers the whole client area there is no margin to fill.
			if (r.Size == c)
				return;

			var g = e.Graphics;
			// With no image area the whole clip gets the back colour.
			if (r.Width <= 0 || r.Height <= 0)
			{
				g.FillRectangle(BackBrush, clip);
				return;
			}

			var outRect = new System.Drawing.Rectangle(0, 0, _image.ClientSize.Width, _image.ClientSize.Height);

			// Left and right strips take the full height; top and bottom strips take only the
			// width between them, so no pixel is filled twice.
			var fillRect1 = System.Drawing.Rectangle.Intersect(clip, new System.Drawing.Rectangle(0, 0, r.Left, outRect.Height));
			var fillRect2 = System.Drawing.Rectangle.Intersect(clip, new System.Drawing.Rectangle(r.Right, 0, outRect.Width - r.Right, outRect.Height));
			var fillRect3 = System.Drawing.Rectangle.Intersect(clip, new System.Drawing.Rectangle(r.Left, 0, outRect.Width - r.Left - (outRect.Width - r.Right), r.Top));
			var fillRect4 = System.Drawing.Rectangle.Intersect(clip, new System.Drawing.Rectangle(r.Left, r.Bottom, outRect.Width - r.Left - (outRect.Width - r.Right), outRect.Height - r.Bottom));
			if (fillRect1.Width > 0 && fillRect1.Height > 0)
				g.FillRectangle(BackBrush, fillRect1);
			if (fillRect2.Width > 0 && fillRect2.Height > 0)
				g.FillRectangle(BackBrush, fillRect2);
			if(fillRect3.Width > 0 && fillRect3.Height > 0)
				g.FillRectangle(BackBrush, fillRect3);
			if(fillRect4.Width > 0 && fillRect4.Height > 0)
				g.FillRectangle(BackBrush, fillRect4);
		}

		/// <summary>
		/// Оповещает рендерер о необходимости отрисовать фон в графическом контексте image.
		/// </summary>
		public virtual void OnPaintBackground(PaintEventArgs e)
		{
		}

		/// <summary>
		/// Оповещает рендерер о необходиости отрисовку на поверхности image.
		/// </summary>
		public virtual void OnPaint(PaintEventArgs e)
		{
			Argument.IsNotNull(e, "e");

			// оптимизация
			if (e.ClipRectangle.IsEmpty)
				return;

			// Order matters: background, then image, then text on top.
			DrawBackground(e);
			DrawImage(e);
			DrawText(e);
		}

		private void DrawText(PaintEventArgs e)
		{
            var g = e.Graphics;

            // The header and footer bands are 28 px at the default DPI, scaled to the current DPI.
            int spaceYPix = Framework.DpiConverter.DefaultToCurrent.RescaleY(28);

            System.Drawing.RectangleF textRect = new System.Drawing.RectangleF(0, 0, _image.ClientSize.Width, spaceYPix);            
            System.Drawing.RectangleF footerRect = new System.Drawing.RectangleF(0, _image.ClientSize.Height - spaceYPix, _image.ClientSize.Width, spaceYPix);
			if (!string.IsNullOrEmpty(_image.Text))
				g.DrawString(_image.Text, _image.Font, HeaderBrush, textRect, HeaderStringFormat);
			if (!string.IsNullOrEmpty(_image.FooterText))
				g.DrawString(_image.FooterText, _image.FooterFont, FooterBrush, footerRect, FooterStringFormat);

			foreach (TextLabel textLabel in _image.TextLabels)
			{
				if(textLabel.Visible)
					DrawTextLabel(g, textLabel);
			}
		}

		/// <summary>
		/// Отрисовывает указанную текстовую метку <paramref name="label"/>.
		/// </summary>
		/// <param name="g">Графический контекст.</param>
		/// <param name="label">Текстовая метка.</param>
		protected static void DrawTextLabel(System.Drawing.Graphics g, TextLabel label)
		{
			System.Drawing.StringFormat sf = label.GetStringFormat();
			System.Drawing.Rectangle r = label.Bounds;
			System.Drawing.RectangleF rf = new System.Drawing.RectangleF(r.X, r.Y, r.Width, r.Height);
			using (var brush = new System.Drawing.SolidBrush(label.Color))
				g.DrawString(label.Text, label.Font, brush, rf, sf);
		}

		/// <summary>
		/// Освобождает внутренние ресурсы.
		/// </summary>
		protected virtual void FreeResources()
		{
			if (BackBrush != null)
			{
				BackBrush.Dispose();
				BackBrush = null;
			}
			if (HeaderBrush != null)
			{
				HeaderBrush.Dispose();
				HeaderBrush = null;
			}
			if (FooterBrush != null)
			{
				FooterBrush.Dispose();
				FooterBrush = null;
			}
			// The string formats are not nulled after this, so they must not be used once the
			// renderer is disposed.
			HeaderStringFormat.Dispose();
			FooterStringFormat.Dispose();
		}

		/// <summary>
		/// Освобождает ресурсы рендерера.
		/// </summary>
		public void Dispose()
		{
			// Unsubscribing comes first so that no colour event can make a new brush after the
			// brushes are freed.
			DetachFromImage();
			FreeResources();
		}
        #endregion
    }
}
