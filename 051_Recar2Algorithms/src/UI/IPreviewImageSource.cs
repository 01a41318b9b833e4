using System;
using Dalledor.Framework;
using Dalledor.Imaging;

namespace Recar2.Algorithms.UI;

/// <summary>
/// Стрим изображений, все компоненты будут выводить именно то,
/// что видит данный IMatrix.Может и буфер воспроизводить, и камеру выводить
/// и даже внешние данные использовать
/// </summary>
public interface IPreviewImageSource
{
    /// <summary>
    /// Событие появления - удаления источника-воспроизведения видео
    /// </summary>
    event EventHandler IsVideoChanged;

    /// <summary>
    /// Событие вывода нового изображения
    /// </summary>
    event EventHandler CurrentImageChanged;

    /// <summary>
    /// Показывает CurrentImage содержит ли новое изображение
    /// каждый раз по событию получения кадра.
    /// Во всех объектах false, а для видео источника там это управляется и true
    /// </summary>
    Boolean IsVideo { get; }

    /// <summary>
    /// Управление запросом кадра в свойстве CurrentImage
    /// </summary>
    bool IsActive { get; set; }

    /// <summary>
    /// Получение текущего изображения
    /// </summary>
    IReadOnlyReference<ImageData> CurrentImage { get; }
}
