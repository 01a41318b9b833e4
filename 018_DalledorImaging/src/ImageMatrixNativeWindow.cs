/*
 * Subclasses an existing native window and paints an image matrix over its client area with
 * GdiImageMatrixRenderer. WndProc handles WM_PAINT itself, skips background erasing, tracks the
 * client size from WM_SIZE and raises Destroyed on WM_DESTROY. Other messages go to the default
 * handling. Setters that change the picture mark the window invalid, so the next WM_PAINT redraws
 * it.
 */
using System;
using System.Windows.Forms;
using Dalledor.Primitives;

namespace Dalledor.Imaging
{
    public class ImageMatrixNativeWindow : NativeWindow
    {
        /// <summary>
        /// Создает новый экземпляр класса <see cref="ImageMatrixNativeWindow" />
        /// из существующего дескриптора окна, обрабатывает WM_PAINT
        /// и выводит изображение масштабируемое по размеру окна.
        /// </summary>
        /// <param name="handle">
        /// Дескриптор окна.
        /// </param>
        public static ImageMatrixNativeWindow FromHandle(IntPtr handle)
        {
            // A zero handle is rejected before AssignHandle, which starts routing the window's
            // messages through this instance.
            Verify.Argument.IsNotEqualTo(IntPtr.Zero, handle, "Invalid window handle.");
            var window = new ImageMatrixNativeWindow();
            window.AssignHandle(handle);
            return window;
        }

        public event EventHandler Destroyed;

        /// <summary>
        /// Вызывает событие <see cref="ImageMatrixNativeWindow.Destroyed" /> при уничтожении окна.
        /// </summary>
        /// <param name="e">
        /// Данные события.
        /// </param>
        protected virtual void OnDestroyed(EventArgs e)
        {
            EventHandler handler = Destroyed;
            handler?.Invoke(this, e);
        }

        private readonly GdiImageMatrixRenderer _renderer;
        /// <summary>
        /// The target rectangle for rendering, kept equal to the client area by OnHandleChange and
        /// WM_SIZE.
        /// </summary>
        private Rectangle _viewRect;

        public ImageMatrixNativeWindow()
        {
            _renderer = new GdiImageMatrixRenderer();
        }

        public bool Smooth
        {
            get { return _renderer.Smooth; }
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
        /// Матрица изображения который необходимо нарисовать.
        /// </summary>
        public IImageMatrix ImageMatrix
        {
            get { return _renderer.ImageMatrix; }
            set
            {
                // Invalidates only when SetImageMatrix reports a change.
                if (_renderer.SetImageMatrix(value))
                    Invalidate();
            }
        }

        /// <summary>
        /// Сброс кэширования рендерером полученного матричного изображения.
        /// </summary>
        public void InvalidateCache()
        {
            _renderer.InvalidateCache();
            Invalidate();
        }

        /// <summary>
        /// RedrawWindow with RDW_INVALIDATE and no rectangle or region marks the whole client area
        /// dirty without painting at once. Before a handle is assigned, nothing happens.
        /// </summary>
        public void Invalidate()
        {
            var hWnd = Handle;
            if (hWnd != IntPtr.Zero)
                Native.User32.RedrawWindow(hWnd, IntPtr.Zero,
                    IntPtr.Zero, Native.RDW.INVALIDATE);
        }

        /// <summary>
        /// Returns Empty for a zero handle or when GetClientRect fails.
        /// </summary>
        private static Rectangle GetViewRect(IntPtr handle)
        {
            Native.RECT rect;
            if (handle != IntPtr.Zero &&
                Native.User32.GetClientRect(handle, out rect))
                return Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
            return Rectangle.Empty;
        }

        protected override void OnHandleChange()
        {
            base.OnHandleChange();
            if (Handle != IntPtr.Zero)
            {
                _viewRect = GetViewRect(Handle);
                Invalidate();
            }
        }

        protected virtual void OnPaint(IntPtr hDC)
        {
            _renderer.Render(hDC, _viewRect);
        }

        protected override void WndProc(ref Message m)
        {
            bool handled = false;
            switch ((Native.WM) m.Msg)
            {
                // Returning zero without calling the default handler leaves the background
                // unerased; the client area is painted in WM_PAINT instead.
                case Native.WM.ERASEBKGND:
                    // Ignore WM_ERASEBKGND
                    m.Result = IntPtr.Zero;
                    handled = true;
                    break;

                case Native.WM.PAINT:
                    Native.PAINTSTRUCT paintStruct;
                    // BeginPaint and EndPaint must pair, so EndPaint runs in finally even if
                    // OnPaint throws. A zero DC skips painting, but the message is still reported
                    // as handled.
                    IntPtr hDC = Native.User32.BeginPaint(m.HWnd, out paintStruct);
                    if (hDC != IntPtr.Zero)
                    {
                        try
                        {
                            OnPaint(hDC);
                        }
                        finally
                        {
                            Native.User32.EndPaint(m.HWnd, ref paintStruct);
                        }
                    }
                    // Handled WM_PAINT
                    m.Result = IntPtr.Zero;
                    handled = true;
                    break;

                case Native.WM.SIZE:
                    // Width is the low word and height the high word of lParam, so 0x00C80140
                    // gives 320 by 200. handled stays false, so the default handler also sees
                    // WM_SIZE.
                    long lParam = m.LParam.ToInt64();
                    _viewRect = new Rectangle(0, 0, (int) (lParam & 0xFFFF), (int) ((lParam >> 16) & 0xFFFF));
                    break;

                // Destroyed is raised before the default handler processes WM_DESTROY.
                case Native.WM.DESTROY:
                    OnDestroyed(EventArgs.Empty);
                    break;
            }
            if (!handled)
            {
                base.WndProc(ref m);
            }
        }
    }
}
