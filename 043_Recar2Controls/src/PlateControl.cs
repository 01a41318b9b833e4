using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

using Dalledor;

namespace Recar2.Controls
{
    /// <summary>
	/// Описывает элемент управления для отображения ГРЗ.
	/// </summary>
	[DesignerCategory("Code")]
    public class PlateControl : Control
    {
		#region Constructor and destructor

		/// <summary>
		/// Создает новый экземпляр класса <see cref="PlateControl"/>.
		/// </summary>
		public PlateControl()
		{
			SuspendLayout();

			Name = "PlateControl";
			Size = new Size(152, 32);

			ResumeLayout(false);

			// The drawing state lives in PlateImage; the control only forwards properties to it
			// and repaints when it asks. BackColor is copied once here, and afterwards the
			// control's BackColor reads and writes the image's value instead of the base one.
			_image = new PlateImage
			{
				// Особые требования
				BackColor = base.BackColor
			};

			_image.InvalidateRequired += OnInvalidateRequired;
			_image.PlateNumberChanged += OnPlateNumberChanged;

			// Переопределяем требуемые стили.
			SetStyle(ControlStyles.UserPaint | ControlStyles.ResizeRedraw | ControlStyles.AllPaintingInWmPaint, true);
			// Double buffering is turned off because PlateImage already renders into its own
			// bitmap and OnPaint only blits that bitmap.
			SetStyle(ControlStyles.ContainerControl | ControlStyles.SupportsTransparentBackColor | ControlStyles.OptimizedDoubleBuffer, false);
		}

		/// <summary>
		/// Уничтожает элемент управления.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Handlers are detached before disposing the image so that no late event reaches a
				// control that is being torn down.
				_image.InvalidateRequired -= OnInvalidateRequired;
				_image.PlateNumberChanged -= OnPlateNumberChanged;
				_image.Dispose();
			}

			base.Dispose(disposing);
		}

		#endregion
		#region Values and properties

		/// <summary>
		/// Буфер с отображением ГРЗ.
		/// </summary>
		private readonly PlateImage _image;

		#endregion
		#region Public and protected members

		/// <summary>
		/// Получает или задает цвет фона окна.
		/// </summary>
		public new Color BackColor
		{
			get { return _image.BackColor; }
			set { _image.BackColor = value; }
		}

		/// <summary>
		/// Получает или задает текст, связанный с этим элементом управления.
		/// </summary>
		[DefaultValue("")]
		[Browsable(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[Description("Отображаемый ГРЗ")]
		public override string Text
		{
			// Text maps straight onto the plate number, so a null number comes back as null rather
			// than as an empty string.
			get { return _image.Number; }
			set
			{
				Verify.State.IsNotDisposed(this, IsDisposed);
				_image.Number = value;
			}
		}

		/// <summary>
		/// Получает или задает значение, указывающее, определять ли автоматически тип шаблона ГРЗ.
		/// </summary>
		[DefaultValue(true)]
		[Description("Автоматически определять тип шаблона")]
		public bool IsAutoResolveStencil
		{
			get { return _image.IsAutoResolveStencil; }
			set { _image.IsAutoResolveStencil = value; }
		}

		/// <summary>
		/// Получает или задает шаблон ГРЗ.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IPlateControlStencil Stencil
		{
			get { return _image.Stencil; }
			set
			{
				Verify.State.IsNotDisposed(this, IsDisposed);
				_image.Stencil = value;
			}
		}

		/// <summary>
		/// Получает фактический используемый шаблон ГРЗ.
		/// </summary>
		public IPlateControlStencil ActualStencil
		{
			get { return _image.ActualStencil; }
		}

		/// <summary>
		/// Получает или задает идентификатор шаблона ГРЗ.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string StencilId
		{
			get { return _image.StencilId; }
			set
			{
				Verify.State.IsNotDisposed(this, IsDisposed);
				_image.StencilId = value;
			}
		}

		/// <summary>
		/// Рисует ГРЗ в клиентской области окна.
		/// </summary>
		protected override void OnPaint(PaintEventArgs args)
		{
			// PlateImage rebuilds its cached bitmap here whenever the client size or the plate
			// state has changed since the last paint.
			_image.Paint(args.Graphics, ClientRectangle);
		}

		/// <summary>
		/// Не отрисовывает фон.
		/// </summary>
		protected override void OnPaintBackground(PaintEventArgs args)
		{
		}

		/// <summary>
		/// Обработчик события <see cref="PlateImage.InvalidateRequired"/>.
		/// </summary>
		/// <param name="sender">Объект, отправивший событие.</param>
		/// <param name="args">Аргументы события.</param>
		private void OnInvalidateRequired(object sender, EventArgs args)
		{
			Invalidate();
		}

		/// <summary>
		/// Обработчик события <see cref="PlateImage.PlateNumberChanged"/>.
		/// </summary>
		/// <param name="sender">Объект, отправивший событие.</param>
		/// <param name="args">Аргументы события.</param>
		private void OnPlateNumberChanged(object sender, EventArgs args)
		{
			// Raising TextChanged keeps bindings and listeners on Text in step when the number
			// changes inside the image.
			OnTextChanged(args);
		}

		#endregion
	}
}
