using Dalledor.Imaging;

namespace Dalledor.Video;

/// <summary>
///   Параметры события, которые получит подписчик объекта <see cref="VideoSource"/> при модификации матрицы.
/// </summary>
[Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
public class MatrixUpdatedEventArgs : EventArgs
{
    /// <summary>
    ///   Создает экземпляр класса <see cref="MatrixUpdatedEventArgs"/>.
    /// </summary>
    /// <param name="timeStamp">
    ///   Информация о времени последней модификации объекта <see cref="VideoSource"/>.
    /// </param>
    public MatrixUpdatedEventArgs(DateTime timeStamp)
    {
        // The time is set by the caller; TestVideoSource passes local time.
        this.TimeStamp = timeStamp;
    }

    /// <summary>
    ///   Возвращает информацию о времени последней модификации объекта <see cref="VideoSource"/>.
    /// </summary>
    public DateTime TimeStamp { get; }
}
