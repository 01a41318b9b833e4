using System.Drawing;
using System.Windows.Forms;
using System.Diagnostics;

namespace Dalledor.Imaging
{
	/// <summary>
	/// Описывает способ отображения 
	/// изображения и объектов
	/// с помощью GDI+ для видеооборудования.
	/// </summary>
	internal class GdiPlusVideoImageRenderer<T> : GdiPlusImageRenderer<T> where T : VideoImage
	{
		Brush _fpsBrush1;
		Brush _fpsBrush2;

		bool _flagFPSColor;

		long _rtime;
		long _rprevSec;
		int _rtempFPS;
		int _rFPS;
		readonly Stopwatch _stopwatch;

		/// <summary>
		/// Создает рендерер на основе указанного
		/// элемента управления.
		/// </summary>
		/// <param name="videoImage">Элемент управления,
		/// на основе которого будет создан
		/// рендерер.</param>
		public GdiPlusVideoImageRenderer(T videoImage) : base(videoImage)
		{
			_stopwatch = Stopwatch.StartNew();
			_fpsBrush1 = new SolidBrush(_image.FPSColor1);
			_fpsBrush2 = new SolidBrush(_image.FPSColor2);
		}

		/// <summary>
		/// Оповещает рендерер о необходиости отрисовку
		/// на поверхности image.
		/// </summary>
		public override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			DrawFPS(e.Graphics);
		}

		/// <summary>
		/// Оповещает рендерер о том, что матрица-источник устарела,
		/// например, на ней перезаписали пиксели.
		/// (внутренний кэш изображения становится недействительным)
		/// </summary>
		public override void ResetCache()
		{
			base.ResetCache();

			// In manual cache mode frames are counted per ResetCache, which means per new source
			// frame rather than per repaint.
			if (_image.ManualUpdateRendererCache)
			{
				_rtime = _stopwatch.ElapsedMilliseconds;
				// The count is published once 1000 ms have passed; e.g. 25 calls in that second
				// show "FPS: 25".
				if (_rtime - _rprevSec >= 1000)
				{
					_rFPS = this._rtempFPS;
					this._rtempFPS = 0;
					_rprevSec = _rtime;
				}
				this._rtempFPS++;
			}
		}

		/// <summary>
		/// Вызывают этот метод только из конструктора класса!!!
		/// </summary>
		protected override void AttachToImage()
		{
			base.AttachToImage();
			_image.FPSColor1Changed += OnFPSColor1Changed;
			_image.FPSColor2Changed += OnFPSColor2Changed;
		}

		/// <summary>
		/// Вызывается в Dispose()
		/// </summary>
		protected override void DetachFromImage()
		{
			base.DetachFromImage();
			_image.FPSColor1Changed -= OnFPSColor1Changed;
			_image.FPSColor2Changed -= OnFPSColor2Changed;
		}

		private void OnFPSColor1Changed(object sender, System.EventArgs e)
		{
			if (_fpsBrush1 != null)
				_fpsBrush1.Dispose();
			_fpsBrush1 = new SolidBrush(_image.FPSColor1);
		}

		private void OnFPSColor2Changed(object sender, System.EventArgs e)
		{
			if (_fpsBrush2 != null)
				_fpsBrush2.Dispose();
			_fpsBrush2 = new SolidBrush(_image.FPSColor2);
		}

		/// <summary>
		/// Отрисовывает FPS
		/// </summary>
		/// <param name="g">Графический контекст.</param>
		protected void DrawFPS(Graphics g)
		{
			if (g == null)
				return;

			if (_image.FPSVisible)
			{
				// Without manual cache, every repaint with the counter visible counts as a frame.
				if (!_image.ManualUpdateRendererCache)
				{
					_rtime = _stopwatch.ElapsedMilliseconds;
					if (_rtime - _rprevSec >= 1000)
					{
						_rFPS = this._rtempFPS;
						this._rtempFPS = 0;
						_rprevSec = _rtime;
					}
					this._rtempFPS++;
				}
				// The colour alternates on each paint, which makes the counter blink.
				_flagFPSColor = !_flagFPSColor;
				Brush fpsBrush = _flagFPSColor ? _fpsBrush1 : _fpsBrush2;
				g.DrawString("FPS: " + _rFPS.ToString(), _image.FPSFont, fpsBrush, 5, _image.ClientSize.Height - 20);
			}
		}

		/// <summary>
		/// Освобождает внутренние ресурсы.
		/// </summary>
		protected override void FreeResources()
		{
			base.FreeResources();
			_fpsBrush1.Dispose();
			_fpsBrush2.Dispose();
		}
	}
}
