using System;
using System.Drawing;

namespace Recar2.Core.UI
{
    /// <summary>
    /// Интференс контроллера отображения видео
    /// </summary>
    public interface IVideoDisplayController
    {
        /// <summary>
        /// Событие, возникающее при смене видеоканала
        /// </summary>
        event EventHandler VideoChannelChanged;

        /// <summary>
        /// Видеоканал
        /// </summary>
        IVideoChannel VideoChannel { get; set; }

        /// <summary>
        /// Отображать имя видеоканала
        /// </summary>
        bool ShowChannelName { get; set; }

        /// <summary>
        /// Отображать контекстное меню
        /// </summary>
        bool ShowContextMenu { get; set; }

        /// <summary>
        /// Отображать блок информации о решении задачи
        /// </summary>
        bool ShowDecisionInfo { get; set; }

        /// <summary>
        /// Отображать частоту кадров
        /// </summary>
        bool ShowFps { get; set; }

        /// <summary>
        /// Отображать информацию о движении
        /// </summary>
        bool ShowMotionData { get; set; }

        /// <summary>
        /// Отображать информацию фазе процесса распознавания
        /// </summary>
        bool ShowRecognitionStage { get; set; }

        /// <summary>
        /// Отображать информацию о распознанном номере
        /// </summary>
        bool ShowRecognizedNumber { get; set; }

        /// <summary>
        /// Отображать информацию о номере для блокировок и запретов.
        /// </summary>
        bool ShowBlockedNumber { get; set; }

        /// <summary>
        /// Отображать видеопоток
        /// </summary>
        bool ShowVideoStream { get; set; }

        /// <summary>
        /// Видимость информационного наложения
        /// </summary>
        OverlayVisibility VideoSourceWidgetsVisibility { get; set; }

        /// <summary>
        /// Обработка двойного клика
        /// </summary>
        bool ShouldProcessDoubleClick(Point location);
    }
}
