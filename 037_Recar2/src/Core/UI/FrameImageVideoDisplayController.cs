/*
 * Drives a frame image that shows a video stream and adds an optional contrast zone. The zone is
 * an on-image frame inside which contrast is measured while it is shown, then drawn as a badge
 * centred on the right edge. OnFrameReceived converts each incoming frame into a shared matrix and
 * stores the result in _contrast. OnImagePaint reads that value and draws the badge before running
 * the base paint. The zone caption follows locale changes, and the non-generic subclass fixes the
 * image type to FrameImage.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Localization;

namespace Recar2.Core.UI
{
	/// <inheritdoc />
	public class FrameImageVideoDisplayController : FrameImageVideoDisplayController<FrameImage>
	{
		/// <summary>
		/// Инициализирует новый экземпляр <see cref="FrameImageVideoDisplayController"/>.
		/// Используется для тестов.
		/// </summary>
		/// <param name="image">Изображение для инициализации.</param>
		/// <param name="configuration">Текущие настройки GUI.</param>
		public FrameImageVideoDisplayController(FrameImage image, KernelUIConfiguration configuration)
			: base(image, configuration)
		{
		}
	}

    /// <summary>
    /// Контроллер изображения с видеопотоком для FrameImage.
    /// </summary>
    public class FrameImageVideoDisplayController<T> : ImageVideoDisplayController<T>
		where T : FrameImage
    {
        #region Инициализация и деинициализация

	    #region Локализация

		private static LocalizationScope LocalizationScope { get; }

	    /// <summary>
	    /// Creates the scope and loads locales from this assembly before any instance reads
	    /// LocalizedContrastFrameText.
	    /// </summary>
	    static FrameImageVideoDisplayController()
	    {
		    LocalizationScope = new LocalizationScope("Recar2.Core.FrameImageVideoDisplayController");
		    Locales.LoadFromAssembly(typeof(FrameImageVideoDisplayController<>).Assembly);
	    }

		#endregion

		/// <summary>
		/// A single frame object is added to and removed from the image's frame list, so its bounds
		/// persist across hiding and showing.
		/// </summary>
		private readonly Frame _contrastFrame;
		private bool _showImageContrast;
	    private double _contrast;
		/// <summary>
		/// Reused for every received frame as the colour-space conversion target.
		/// </summary>
		private readonly Matrix _contrastMatrix = new Matrix();
		private readonly KernelUIConfiguration _configuration;

        /// <summary>
        /// Инициализирует новый экземпляр <see cref="FrameImageVideoDisplayController{TImage}"/> со значениями по умолчанию.
        /// Используется для тестов.
        /// </summary>
        /// <param name="image">Изображение для инициализации.</param>
        /// <param name="configuration">Текущие настройки GUI.</param>
        public FrameImageVideoDisplayController(T image, KernelUIConfiguration configuration)
			: base(image)
		{
            _configuration = configuration;
			_contrastFrame = new Frame(
				10,
				10,
				100,
				60,
				Color.LightGreen);

			_contrastFrame.Text = LocalizedContrastFrameText;
			_contrastFrame.Specified = BoundsSpecified.All;

		    // NaN means no contrast has been measured yet, so OnImagePaint draws no badge until a
		    // value is computed.
		    _contrast = Double.NaN;

			image.FPSVisible = false;
        }

        #endregion

		#region Рамка контраста

		/// <summary>
		/// Показывает или скрывает рамку контраста изображения.
		/// </summary>
		public bool ShowImageContrast
		{
			get { return _showImageContrast; }
			set
			{
				Verify.State.IsNotDisposed(this, IsDisposed);

				// The frame list is touched only on a change, so setting the same value twice
				// never adds the frame twice.
				if (_showImageContrast != value)
				{
					_showImageContrast = value;

					if (value)
					{
						Image.Frames.Add(_contrastFrame);
					}
					else
					{
						Image.Frames.Remove(_contrastFrame);
					}
				}
			}
		}

		/// <summary>
		/// Возвращает или задает границы (прямоугольник) рамки контраста изображения.
		/// </summary>
		public Rectangle ImageContrastBounds
		{
			get { return _contrastFrame.Rect; }
			set
			{
				Verify.State.IsNotDisposed(this, IsDisposed);
				_contrastFrame.SetBounds(value.X, value.Y, value.Width, value.Height, BoundsSpecified.All);
			}
		}

		private static string LocalizedContrastFrameText
		{
			get { return Locale.Current.GetString(LocalizationScope + "ContrastFrameText", "Contrast Zone"); }
		} 

		#endregion

		#region Обработчики событий

	    /// <summary>Обработчика события — изменение локали.</summary>
	    protected override void OnCurrentLocaleChanged()
	    {
			base.OnCurrentLocaleChanged();
			// Refreshes the zone caption, which was set at construction in the locale current at
			// that time.
			_contrastFrame.Text = LocalizedContrastFrameText;
	    }

		protected override void DetachFromVideoChannel(IVideoChannel videoChannel)
	    {
			base.DetachFromVideoChannel(videoChannel);
		}

	    #endregion

		#region Мягкая работа с графикой

		/// <summary>
		/// Draws a white circle outline and fills its left half (a 180-degree sweep starting at
		/// 90), then restores the caller's smoothing mode.
		/// </summary>
		private static void PaintContrastIcon(Graphics graphics, Rectangle bounds)
		{
			var smoothingMode = graphics.SmoothingMode;
			graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			graphics.DrawEllipse(Pens.White, bounds);
			graphics.FillPie(Brushes.White, bounds, 90F, 180F);
			graphics.SmoothingMode = smoothingMode;
		}

		#endregion

		#region Переопределения

		/// <summary>
		/// While the contrast zone is shown, measures the contrast of the frame's grey levels inside
		/// the zone (clipped to the frame) for the badge that OnImagePaint draws. The base shows the
		/// frame first, so a screen zone maps onto this frame's size.
		/// </summary>
		protected override void OnFrameReceived(IReadOnlyReference<ImageData> frameImageDataReference, IMetadataProvider frameMetadataProvider)
		{
			base.OnFrameReceived(frameImageDataReference, frameMetadataProvider);

			if (ShowImageContrast)
			{
				ColorSpaceConverter.Convert(frameImageDataReference.Value, _contrastMatrix);
				// With screen pixels the zone is in control coordinates and must be mapped into
				// matrix coordinates; otherwise its rectangle is used unchanged.
				var rect = Image.FramePixel == FramePixel.Screen
					? Image.CoordConverter.ConvertScreenToMatrix(_contrastFrame.Rect)
					: _contrastFrame.Rect;
				// Clipping keeps the measured area inside the matrix. For example, the zone
				// 10,10,100,60 on a 64 by 48 matrix becomes 10,10,54,38.
				rect.Intersect(new Rectangle(0, 0, _contrastMatrix.Width, _contrastMatrix.Height));
				_contrast = UIUtils.CalcContrastStd(_contrastMatrix, rect);
			}
		}

		/// <summary>Обработчик события — перерисовка изображения.</summary>
		/// <param name="sender">Источник события.</param>
		/// <param name="args">Аргументы обработчика.</param>
		protected override void OnImagePaint(object sender, PaintEventArgs args)
		{
		    if (ShowImageContrast)
		    {
		        double contrast = _contrast;
		        // Negative values and NaN, including the initial NaN, leave the badge undrawn.
		        if (!double.IsNaN(contrast) && contrast >= 0)
		        {
		            var clientRectangle = Image.ClientRectangle;

                    // Places a 65 by 20 badge 5 pixels from the right edge, centred vertically.
                    // For example, a 532 by 400 client area gives X 462 and Y 190.
                    clientRectangle.X += clientRectangle.Width - 65 - 5;
                    clientRectangle.Width = 65;
                    clientRectangle.Y = (clientRectangle.Height - 20) / 2;
                    clientRectangle.Height = 20;

                    if (clientRectangle.Width > 0 && clientRectangle.Height > 0)
                    {
                        var graphics = args.Graphics;
                        // Draws a semi-transparent black backing (alpha 175 of 255) beneath the
                        // icon and the text.
                        using (var backBrush = new SolidBrush(Color.FromArgb(175, 0, 0, 0)))
                        {
                            graphics.FillRectangle(backBrush, clientRectangle);
                        }
                        var iconSize = new Size(12, 12);
                        // The icon sits 2 pixels in from the badge's left edge and is centred
                        // vertically, (20 - 12) / 2 = 4 pixels down.
                        var iconRect = new Rectangle(
                            new Point(clientRectangle.X + 2, clientRectangle.Y + (clientRectangle.Height - iconSize.Height) / 2),
                            iconSize);
                        PaintContrastIcon(graphics, iconRect);

                        // Moves the text area past the icon plus a 4-pixel gap, leaving 49 of the
                        // 65 pixels for the value, which is printed with five decimals in the
                        // invariant culture.
                        clientRectangle.X += iconSize.Width + 4;
                        clientRectangle.Width -= iconSize.Width + 4;
                        TextRenderer.DrawText(
                            graphics,
                            String.Format(System.Globalization.CultureInfo.InvariantCulture, "{0:F5}", contrast),
                            Image.Font,
                            clientRectangle,
                            Color.White,
                            TextFormatFlags.VerticalCenter);
                    }
                }
            }

			base.OnImagePaint(sender, args);
		}

		/// <summary>
		/// Возвращает меню изображения.
		/// </summary>
		protected override ContextMenuStrip CreateContextMenu()
	    {
           // The menu receives this controller and the configuration passed in at construction.
           return new Recar2.Controls.VideoChannelMenu(this, _configuration);
	    }

		#endregion
    }
}
