using System;
using System.Drawing;
using System.Windows.Forms;
using Dalledor.Native;

namespace Dalledor.Touch
{
    /// <summary>
    /// Представляет событие, указывающее на перемещение, нажатие или отжатие указателя на сенсорной панели
    /// управления.
    /// </summary>
    public class PointerEventArgs : EventArgs
    {
        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="PointerEventArgs"/> с заданными параметрами.
        /// </summary>
        /// <param name="pointerId">Идентификатор указателя, с которым связан текущий кадр.</param>
        /// <param name="isNew">Значение, указывающее, является ли указатель новым.</param>
        /// <param name="isInRange">Значение, указывающее, находится ли указатель в диапазоне обнаружения устройства.</param>
        /// <param name="isInContact">
        /// Значение, указывающее, находится ли указатель в физическом контакте с сенсорной панелью.
        /// </param>
        /// <param name="buttons">
        /// Значение, задающее кнопки на сенсорном устройстве, связанные с указателем.
        /// </param>
        /// <param name="isPrimary">Значение, указывающее, является ли указатель основным.</param>
        /// <param name="hasConfidence">Значение, указывающее, является ли указатель действительным.</param>
        /// <param name="isCanceled">Значение, указывающее, был ли указатель отменён.</param>
        /// <param name="x">Горизонтальная координата указателя.</param>
        /// <param name="y">Вертикальная координата указателя.</param>
        public PointerEventArgs(int pointerId, bool isNew, bool isInRange, bool isInContact, MouseButtons buttons, bool isPrimary,
            bool hasConfidence, bool isCanceled, int x, int y)
        {
            // Every value is fixed at construction. Only Handled can be set later, so a handler
            // can mark the event as consumed. Handled starts out false.
            PointerId = pointerId;
            IsNew = isNew;
            IsInRange = isInRange;
            IsInContact = isInContact;
            // MouseButtons is a flags value, so several buttons can be reported at once, or none.
            Buttons = buttons;
            IsPrimary = isPrimary;
            HasConfidence = hasConfidence;
            IsCanceled = isCanceled;
            X = x;
            Y = y;
        }

        /// <summary>
        /// Возвращает идентификатор указателя, с которым связан текущий кадр.
        /// </summary>
        public int PointerId { get; }

        /// <summary>
        /// Возвращает значение, указывающее, является ли указатель новым.
        /// </summary>
        public bool IsNew { get; }

        /// <summary>
        /// Возвращает значение, указывающее, находится ли указатель в диапазоне обнаружения устройства.
        /// </summary>
        public bool IsInRange { get; }

        /// <summary>
        /// Возвращает значение, указывающее, находится ли указатель в физическом контакте с сенсорной панелью.
        /// </summary>
        public bool IsInContact { get; }

        /// <summary>
        /// Возвращает значение, задающее кнопки на сенсорном устройстве, связанные с указателем.
        /// </summary>
        public MouseButtons Buttons { get; }

        /// <summary>
        /// Возвращает значение, указывающее, является ли указатель основным.
        /// </summary>
        public bool IsPrimary { get; }

        /// <summary>
        /// Возвращает значение, указывающее, является ли указатель действительным.
        /// </summary>
        public bool HasConfidence { get; }

        /// <summary>
        /// Возвращает значение, указывающее, был ли указатель отменён.
        /// </summary>
        public bool IsCanceled { get; }

        /// <summary>
        /// Возвращает горизонтальную координату указателя.
        /// </summary>
        public int X { get; }

        /// <summary>
        /// Возвращает вертикальную координату указателя.
        /// </summary>
        public int Y { get; }

        /// <summary>
        /// Возвращает координаты указателя в виде значения <see cref="Point"/>.
        /// </summary>
        public Point Location
        {
            // A new Point is built from X and Y on every read. Changing the returned value does
            // not affect the event.
            get { return new Point(X, Y); }
        }

        /// <summary>
        /// Возвращает или задаёт значение, указывающее обработанность события.
        /// </summary>
        public bool Handled { get; set; }
    }
}
