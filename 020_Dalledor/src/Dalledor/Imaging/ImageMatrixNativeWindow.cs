using System;
using System.Windows.Forms;
using Dalledor.Verify;
using Dalledor.Primitives;

namespace Dalledor.Imaging
{
	/// <summary>
	/// Окно без обертки .Net, основанное на прямом взаимодействии с WinAPI.
	/// </summary>
	public class ImageMatrixNativeWindow : NativeWindow
	{
		private readonly GdiImageMatrixRenderer _renderer;
		private Rectangle _viewRect;

		/// <summary>
		/// Создает объект по указанному хэндлу окна.
		/// </summary>
		/// <param name="handle">Хэндл окна.</param>
		public static ImageMatrixNativeWindow FromHandle(IntPtr handle)
		{
			// A zero handle is refused here, so a window built by this method always starts
			// attached to a real window.
			Argument.IsNotEqualTo(IntPtr.Zero, handle, "Invalid window handle.");

			ImageMatrixNativeWindow ret = new ImageMatrixNativeWindow();
			// AssignHandle subclasses the existing window, so from here on WndProc sees its
			// messages; OnHandleChange runs and takes the first client size.
			ret.AssignHandle(handle);
			return ret;
		}

		/// <summary>
		/// Оповещает о том, что объект уничтожен.
		/// </summary>
		public event EventHandler Destroyed;

		/// <summary>
		/// Оповещает о том, что объект уничтожен.
		/// </summary>
		protected virtual void OnDestroyed(EventArgs e)
		{
			if (Destroyed != null)
				Destroyed(this, e);
		}

		/// <summary>
		/// Создает объект.
		/// </summary>
		public ImageMatrixNativeWindow()
		{
			_renderer = new GdiImageMatrixRenderer();
		}

		/// <summary>
		/// Указывает нужно ли сглаживать при растягивании WinAPI-методом StretchDIBits,
		/// иначе используется BitBlt.
		/// </summary>
		public bool Smooth
		{
			get
			{
				return _renderer.Smooth;
			}
			set
			{
				if (_renderer.Smooth != value)
				{
					_renderer.Smooth = value;
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Матрица-источник для отображения в окне.
		/// </summary>
		public IImageMatrix ImageMatrix
		{
			get
			{
				return _renderer.ImageMatrix;
			}
			set
			{
				if (_renderer.SetImageMatrix(value))
				{
					Invalidate();
				}
			}
		}

		/// <summary>
		/// Иногда изменения в матрице-источнике не могут быть отслежены автоматически, 
		/// в этом случае можно принудительно сбросить кэш и отрисовать все заново.
		/// </summary>
		public void InvalidateCache()
		{
			_renderer.InvalidateCache();
			Invalidate();
		}

		/// <summary>
		/// Вызывает перерисовку окна.
		/// </summary>
		public void Invalidate()
		{
			IntPtr ptr = this.Handle;
			if (ptr != IntPtr.Zero)
				Native.User32.RedrawWindow(ptr, IntPtr.Zero, IntPtr.Zero, Native.RDW.INVALIDATE);
		}

		/// <summary>
		/// Returns an empty rectangle when the handle is zero or GetClientRect fails, so the
		/// renderer then gets nothing to draw into.
		/// </summary>
		static Rectangle GetViewRect(IntPtr handle)
		{
			Native.RECT rect;
			if (handle != IntPtr.Zero &&
				Native.User32.GetClientRect(handle, out rect))
			{
				return Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
			}
			else
			{
				return Rectangle.Empty;
			}
		}

		/// <summary>
		/// Вызывается, когда меняется хэндл.
		/// </summary>
		protected override void OnHandleChange()
		{
			base.OnHandleChange();

			if (Handle != IntPtr.Zero)
			{
				_viewRect = GetViewRect(Handle);
				this.Invalidate();
			}
		}

		/// <summary>
		/// Отрисовывает картинку на указанный hDC.
		/// </summary>
		protected virtual void OnPaint(IntPtr hDC)
		{
			_renderer.Render(hDC, _viewRect);
		}

		/// <summary>
		/// Переопределяет метод для обработки оконных команд.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			bool ret = false;
			switch ((Native.WM)m.Msg)
			{
				// Reporting the background as handled with no erase avoids a flash before WM_PAINT
				// paints the whole view.
				case Native.WM.ERASEBKGND:
					m.Result = IntPtr.Zero;
					ret = true;
					break;

				case Native.WM.PAINT:
					// BeginPaint validates the update region; EndPaint in the finally keeps that
					// pairing even if OnPaint throws.
					IntPtr hDC = Native.User32.BeginPaint(m.HWnd, out Native.PAINTSTRUCT ps);
					if (hDC != IntPtr.Zero)
					{
						try
						{
							OnPaint(hDC);
						}
						finally
						{
							Native.User32.EndPaint(m.HWnd, ref ps);
						}
					}
					m.Result = IntPtr.Zero;
					ret = true;
					break;

				// The low word of lParam is the new client width and the high word the height,
				// e.g. 0x01E00280 gives 640 x 480. The message still goes on to the base handler.
				case Native.WM.SIZE:
					unchecked
					{
						long lval = m.LParam.ToInt64();
						// Masking with 0xffff keeps each word unsigned, and unchecked lets the
						// 64-bit value narrow to int without an overflow check.
						_viewRect = new Rectangle(0, 0, (int)((lval & 0xffff)), (int)((lval >> 16) & 0xffff));
					}
					break;

				// Subscribers hear about destruction before the base handler runs, while the
				// handle is still valid.
				case Native.WM.DESTROY:
					OnDestroyed(EventArgs.Empty);
					break;
			}
			if (!ret)
				base.WndProc(ref m);
		}
	}
}
