using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using Dalledor;

namespace Recar2.Controls
{
    /// <summary>
	/// Представление ГРЗ.
	/// </summary>
	public class PlateImage : IDisposable
    {
		#region Events

		/// <summary>
		/// Событие, возникающее в случае необходимости перерисовки в представителе
		/// интерфейса пользователя.
		/// </summary>
		public event EventHandler InvalidateRequired;

		/// <summary>
		/// Возбуждает событие <see cref="InvalidateRequired"/>.
		/// </summary>
		protected virtual void OnInvalidateRequired()
		{
			InvalidateRequired?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Событие, возникающее в случае изменения ГРЗ.
		/// </summary>
		public event EventHandler PlateNumberChanged;

		/// <summary>
		/// Возбуждает событие <see cref="PlateNumberChanged"/>.
		/// </summary>
		protected virtual void OnPlateNumberChanged()
		{
			PlateNumberChanged?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Событие, возникающее в случае изменения типа шаблона ГРЗ.
		/// </summary>
		public event EventHandler PlateStencilChanged;

		/// <summary>
		/// Возбуждает событие <see cref="PlateStencilChanged"/>.
		/// </summary>
		protected virtual void OnPlateStencilChanged()
		{
			PlateStencilChanged?.Invoke(this, EventArgs.Empty);
		}

		#endregion
		#region Values and properties

		/// <summary>
		/// Буфер для временного хранения отображения ГРЗ.
		/// </summary>
		private Bitmap _buffer;

		/// <summary>
		/// Номер ГРЗ.
		/// </summary>
		private string _number;

		/// <summary>
		/// Идентификатор шаблона ГРЗ.
		/// </summary>
		private string _stencilId;

		/// <summary>
		/// Шаблон ГРЗ.
		/// </summary>
		private IPlateControlStencil _stencil;

		/// <summary>
		/// Значение, указывающее, является ли буфер недействительным.
		/// </summary>
		private bool _invalidBuffer;

		/// <summary>
		/// Цвет фона ГРЗ.
		/// </summary>
		private Color _backColor;

		/// <summary>
		/// Значение, указывающее, определять ли автоматически тип шаблона ГРЗ.
		/// </summary>
		private bool _isAutoResolveStencil;

		/// <summary>
		/// Атрибуты изображения.
		/// </summary>
		private readonly ImageAttributes _opacityImageAttributes;

		/// <summary>
		/// Матрица цвета.
		/// </summary>
		private readonly ColorMatrix _opacityMatrix;

		/// <summary>
		/// Получает буфер для временного хранения отображения ГРЗ.
		/// </summary>
		[CanBeNull]
		public Bitmap Buffer
		{
			get { return _buffer; }
		}

		/// <summary>
		/// Получает или задает значение, указывающее, определять ли автоматически тип шаблона ГРЗ.
		/// </summary>
		public bool IsAutoResolveStencil
		{
			get { return _isAutoResolveStencil; }
			set
			{
				Verify.State.IsNotDisposed(this, IsDisposed);
				if (value != _isAutoResolveStencil)
				{
					_isAutoResolveStencil = value;
					_invalidBuffer = true;
					// Each setter marks the buffer stale and calls Update, which re-picks the
					// template and asks for a repaint; the bitmap itself is redrawn only on the
					// next Paint.
					Update();
				}
			}
		}

		/// <summary>
		/// Получает или задает идентификатор шаблона ГРЗ.
		/// </summary>
		public string StencilId
		{
			get { return _stencilId; }
			set
			{
				Verify.State.IsNotDisposed(this, IsDisposed);
				// Ordinal string comparison, so an identifier that differs only in case counts as
				// a change.
				if (value != _stencilId)
				{
					_stencilId = value;
					_invalidBuffer = true;
					Update();
				}
			}
		}

		/// <summary>
		/// Получает или задает шаблон ГРЗ.
		/// </summary>
		public IPlateControlStencil Stencil
		{
			get { return _stencil; }
			set
			{
				Verify.State.IsNotDisposed(this, IsDisposed);
				// Compared by reference, so assigning an equal but distinct template object still
				// forces a rebuild.
				if (!ReferenceEquals(value, _stencil))
				{
					_stencil = value;
					_invalidBuffer = true;
					Update();
				}
			}
		}

		/// <summary>
		/// Получает фактический используемый шаблон ГРЗ.
		/// </summary>
		public IPlateControlStencil ActualStencil { get; private set; }

		/// <summary>
		/// Получает или задает номер ГРЗ.
		/// </summary>
		public string Number
		{
			get { return _number; }
			set
			{
				Verify.State.IsNotDisposed(this, IsDisposed);
				if (_number != value)
				{
					_number = value;
					_invalidBuffer = true;
					Update();
				}
			}
		}

		/// <summary>
		/// Шаблон ГРЗ по умолчанию.
		/// </summary>
		[NotNull]
		public static readonly IPlateControlStencil DefaultStencil = new SimplePlateStencil(false);

		/// <summary>
		/// Получает или задает цвет фона ГРЗ.
		/// </summary>
		public Color BackColor
		{
			get { return _backColor; }
			set
			{
				Verify.State.IsNotDisposed(this, IsDisposed);
				if (_backColor != value)
				{
					_backColor = value;
					// The buffer is marked stale so the next Paint refills it with the new colour.
					_invalidBuffer = true;
					OnInvalidateRequired();
				}
			}
		}

		/// <summary>
		/// Получает или задает уровень прозрачности.
		/// </summary>
		public float Opacity
		{
			get { return _opacityMatrix.Matrix33; }
			set
			{
				Verify.State.IsNotDisposed(this, IsDisposed);
				// Matrix33 scales the alpha channel, so 1 draws the bitmap as is and 0.5 draws it
				// at half opacity. The value is passed through without a range check.
				_opacityMatrix.Matrix33 = value;
				_opacityImageAttributes.SetColorMatrix(_opacityMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
			}
		}

        #endregion
        #region Constructor and destructor

        /// <summary>
        /// Создает новый экземпляр класса <see cref="PlateImage"/>.
        /// </summary>
        public PlateImage()
		{
			ActualStencil = DefaultStencil;
			_backColor = Color.Transparent;
			// This goes through the setter, but false equals the field's default, so Update is not
			// called and no events are raised during construction.
			IsAutoResolveStencil = false;
			_opacityMatrix = new ColorMatrix();
			_opacityImageAttributes = new ImageAttributes();
		}

		/// <summary>
		/// Получает значение, указывающее, был ли объект высвобожден.
		/// </summary>
		public bool IsDisposed { get; private set; }

        /// <summary>
        /// Высвобождает все ресурсы, занятые объектом.
        /// </summary>
        public void Dispose()
		{
			if (!IsDisposed)
			{
				// GC.SuppressFinalize is called before the actual cleanup, and IsDisposed is set
				// only after it, so a repeated call does nothing.
				GC.SuppressFinalize(this);
				Dispose(true);
				IsDisposed = true;
			}
		}

		/// <summary>
		/// Высвобождает управляемые и неуправляемые ресурсы, используемые объектом.
		/// </summary>
		/// <param name="disposing">
		/// <c>true</c> для высвобождения управляемых и неуправляемых ресурсов; <c>false</c>, если
		/// необходимо высвободить только неуправляемые ресурсы.
		/// </param>
		protected virtual void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (_buffer != null)
				{
					_buffer.Dispose();
					_buffer = null;
				}
				
				_opacityImageAttributes.Dispose();
			}
		}

		#endregion
		#region Public and protected members

		/// <summary>
		/// Рисует изображения.
		/// </summary>
		/// <param name="graphics">Объект <see cref="Graphics"/>, используемый для рисования.</param>
		/// <param name="bounds">Границы изображения.</param>
		/// <exception cref="ArgumentNullException">Параметр <paramref name="graphics"/> равен <c>null</c>.</exception>
		/// <exception cref="ObjectDisposedException">Текущий объект был высвобожден.</exception>
		public void Paint(Graphics graphics, Rectangle bounds)
		{
			Verify.Argument.IsNotNull(graphics, nameof(graphics));
			Verify.State.IsNotDisposed(this, IsDisposed);

			// The cached bitmap is drawn stretched to the bounds; the source rectangle covers the
			// whole buffer.
			UpdateBufferIfRequired(bounds.Size);
			graphics.DrawImage(_buffer, bounds,
				0, 0, _buffer.Width, _buffer.Height,
				GraphicsUnit.Pixel, _opacityImageAttributes);
		}

		/// <summary>
		/// Обновляет буфер, если это необходимо.
		/// </summary>
		/// <param name="size">Размер, необходимый для рисования.</param>
		/// <returns>
		/// Значение <c>true</c>, если текущий буфер перерисован или воссоздан;
		/// в противном случае — <c>false</c>.
		/// </returns>
		/// <exception cref="ObjectDisposedException">Текущий объект был высвобожден.</exception>
		public bool UpdateBufferIfRequired(Size size)
		{
			Verify.State.IsNotDisposed(this, IsDisposed);

			// Returns false only when a buffer exists, is not stale and already has the requested
			// size.
			if (_buffer != null && !_invalidBuffer && _buffer.Size == size)
				return false;

			UpdateBuffer(size);
			return true;
		}

		/// <summary>
		/// Обновляет состояние объекта.
		/// </summary>
		private void Update()
		{
			// Template priority is: the explicitly set template, then lookup by identifier, then
			// detection from the number when auto-detection is on, then DefaultStencil.
			// ActualStencil is therefore never null after this point.
			var stencil = _stencil ?? StencilManager.ResolveStencilById(_stencilId);
			if (IsAutoResolveStencil && stencil == null)
				stencil = StencilManager.ResolveStencil(_number);

			if (stencil == null)
				stencil = DefaultStencil;

			if (!ReferenceEquals(stencil, ActualStencil))
			{
				ActualStencil = stencil;
				OnPlateStencilChanged();
			}

			// PlateNumberChanged is raised on every Update, including changes to the template,
			// identifier or auto flag, not only when the number changes.
			OnPlateNumberChanged();
			OnInvalidateRequired();
		}

		/// <summary>
		/// Обновляет отображение номера на буфере.
		/// </summary>
		/// <param name="size">Размер буфера.</param>
		private void UpdateBuffer(Size size)
		{
			// An empty or negative size, such as a minimised control, becomes a 1×1 bitmap,
			// because a Bitmap cannot be created with a zero dimension.
			if (size.Width <= 0 || size.Height <= 0) size = new Size(1, 1);

			// Если размер имеющегося буфера не совпадает с требуемым,
			// высвобождаем его и сбрасываем ссылку на буфер.
			if (_buffer != null && _buffer.Size != size)
			{
				_buffer.Dispose();
				_buffer = null;
			}

			// Если отсутствует буфер создаем новый
			if (_buffer == null)
				_buffer = new Bitmap(size.Width, size.Height, PixelFormat.Format32bppArgb);

			// Рисуем на буфере
			using (var graphics = Graphics.FromImage(_buffer))
			{
				// Заливаем буфер базовым цветом
				graphics.Clear(BackColor);
				if (ActualStencil != null)
				{
					// Задаем режим сглаживания
					graphics.SmoothingMode = SmoothingMode.AntiAlias;
					// The number may be null here; the template receives it as is.
					ActualStencil.Draw(graphics, new Rectangle(Point.Empty, size), _number);
				}
			}

			// Сбрасываем флаг
			_invalidBuffer = false;
        }

        #endregion
    }
}
