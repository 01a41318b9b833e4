using System;
using System.Windows.Forms;
using Dalledor.Native;
using static Dalledor.Diagnostics.Logs.Tracing;
using static Dalledor.Native.User32;

namespace Dalledor.Widgets.OpenGL
{
    /// <summary>
    /// Представляет <see cref="Control"/> с изменением обработки сообщений о рисовании окна.
    /// </summary>
    public class OverlayControl : Control
    {
        /// <summary>
        /// This is taken once on first use and cached. With CS_OWNDC the window keeps a private
        /// device context, so the same handle serves every paint.
        /// </summary>
        private IntPtr _deviceContext;

        private bool _isPainting;

        /// <summary>
        /// Инициализирует новый экземпляр <see cref="OverlayControl"/>.
        /// </summary>
        public OverlayControl()
        {
            // The control is opaque and everything is painted in WM_PAINT, so WinForms does no
            // background clearing of its own.
            SetStyle(ControlStyles.UserPaint | ControlStyles.Opaque | ControlStyles.AllPaintingInWmPaint, true);
            // Turning off double buffering keeps WinForms from painting into an off-screen buffer.
            // With Selectable off the control takes no focus. With ResizeRedraw off a resize does
            // not invalidate the whole control.
            SetStyle(ControlStyles.ResizeRedraw |
                     ControlStyles.Selectable |
                     ControlStyles.OptimizedDoubleBuffer, false);
        }

        /// <summary>
        /// Возвращает дескриптор контекста устройства для области отрисовки данного <see cref="OverlayControl"/>.
        /// </summary>
        public IntPtr DeviceContext
        {
            get
            {
                if (_deviceContext == IntPtr.Zero)
                {
                    // GetDC needs a window handle, so reading DeviceContext forces the handle to
                    // be created.
                    if (!IsHandleCreated)
                        CreateControl();

                    _deviceContext = GetDC(Handle);
                }

                return _deviceContext;
            }
        }

        /// <summary>
        /// Возвращает или задаёт значение, обозначающее метод, вызывающийся, когда <see cref="OverlayControl"/> необходимо что-то
        /// нарисовать.
        /// </summary>
        public Action RenderCallback { get; set; }

        /// <summary>
        /// Возвращает объединение <see cref="CreateParams"/>, необходимых для создания контрола.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams createParams = base.CreateParams;
                // CS_OWNDC keeps the device context and its state across paints, which the cached
                // DeviceContext relies on.
                createParams.ClassStyle |= 0x0020 /*CS_OWNDC*/;

                return createParams;
            }
        }

        /// <summary>
        /// Не обрабатывает сообщения о рисовании в свойстве <see cref="OverlayControl"/>.
        /// </summary>
        /// <param name="e">Информация о событии.</param>
        protected override void OnPaint(PaintEventArgs e)
        {
            /* Не вызывает метод OnPaint() базового класса! */
        }

        /// <summary>
        /// Не обрабатывает сообщения о рисовании фона в свойстве <see cref="OverlayControl"/>.
        /// </summary>
        /// <param name="e">Информация о событии.</param>
        protected override void OnPaintBackground(PaintEventArgs e)
        {
            /* Не вызывает метод OnPaintBackground() базового класса! */
        }

        /// <summary>
        /// Перегрузка WndProc(), обрабатывающая сообщения для объекта <see cref="OverlayControl"/>.
        /// </summary>
        /// <param name="m">Объект <see cref="Message"/> с объединением задействованных сообщений WM_ в остальных полях.</param>
        protected override void WndProc(ref Message m)
        {
            switch ((WM)m.Msg)
            {
                case WM.ERASEBKGND:
                    // A nonzero result reports the background as erased, so Windows clears nothing
                    // under the rendered image.
                    m.Result = (IntPtr)1;
                    return;

                case WM.PAINT:
                    // WM_PAINT is handled without BeginPaint and EndPaint. Validating the whole
                    // client area stops Windows from resending it. A failure is only logged.
                    if (!ValidateRect(m.HWnd, IntPtr.Zero))
                        Tracer?.Write("OverlayControl: ValidateRect() failed.");

                    m.Result = IntPtr.Zero;

                    // This guard drops a WM_PAINT that arrives while the callback is still
                    // running, for example if it pumps messages, instead of nesting a second
                    // render.
                    if (!_isPainting)
                    {
                        _isPainting = true;

                        // Exceptions from the callback go to Application.OnThreadException rather
                        // than out of WndProc. OutOfMemoryException still propagates. The flag is
                        // reset in finally so later paints render.
                        try
                        {
                            RenderCallback?.Invoke();
                        }
                        catch (Exception exception) when (!(exception is OutOfMemoryException))
                        {
                            Application.OnThreadException(exception);
                        }
                        finally
                        {
                            _isPainting = false;
                        }
                    }

                    return;

                case WM.NCHITTEST: //Ограничиваем WM_NCHITTEST сообщения
                    // HTTRANSPARENT makes the control invisible to mouse hit testing, so input
                    // goes to the window underneath in the same thread.
                    m.Result = (IntPtr)(-1) /*HTTRANSPARENT*/;
                    return;
            }

            base.WndProc(ref m); // Все сообщения, не обработанные в Overlay, направляются
                                 //обработчику сообщений Windows по умолчанию
        }
    }
}
