using Dalledor.Imaging;

namespace Dalledor.Video;

/// <summary>
///   Источник видеоизображений.
/// </summary>
/// <seealso cref="ImageProvider"/>
[Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
public interface IVideoSource : IImageProvider
{
    /// <summary>
    ///   Возникает при открытии источника
    /// </summary>
    event EventHandler Opened;

    /// <summary>
    ///   Возникает при закрытии источника
    /// </summary>
    event EventHandler Closed;

    /// <summary>
    ///   Возникает при запуске источника
    /// </summary>
    event EventHandler Started;

    /// <summary>
    ///   Возникает при остановке источника
    /// </summary>
    event EventHandler Stopped;

    /// <summary>
    ///   Получает состояние видеоисточника.
    /// </summary>
    VideoSourceState State { get; }

    /// <summary>
    ///   Возвращает или задает задержку между выборкой слещующей матрицы при воспроизведении
    /// </summary>
    int FrameDelay { get; set; }

    /// <summary>
    ///   Открывает источник видеоданных
    /// </summary>
    void Open();

    /// <summary>
    ///   Закрывает источник видеоданных
    /// </summary>
    void Close();

    /// <summary>
    ///   Запускает источник видеоданных
    /// </summary>
    void Start();

    /// <summary>
    ///   Останавливает источник видеоданных
    /// </summary>
    void Stop();
}

/// <summary>
///   Базовый класс видеоисточников, поддерживающих <see cref="IImageProvider{IMatrix}"/>
/// </summary>
[Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
public abstract class VideoSource : ImageProvider, IVideoSource
{
    /// <summary>
    ///   Инициализирует новый экземпляр класса <see cref="VideoSource"/>.
    /// </summary>
    protected VideoSource()
    {}

    /// <summary>
    /// Opened is raised before the preferred matrix type notice; Close does the same two steps in
    /// reverse order.
    /// </summary>
    public virtual void Open()
    {
        Opened?.Invoke(this, EventArgs.Empty);
        OnPreferredMatrixTypeChanged();
    }

    public virtual void Close()
    {
        OnPreferredMatrixTypeChanged();
        Closed?.Invoke(this, EventArgs.Empty);
    }

    public virtual void Start()
    {
        Started?.Invoke(this, EventArgs.Empty);
    }

    public virtual void Stop()
    {
        Stopped?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    ///   Получает состояние видеоисточника.
    /// </summary>
    public abstract VideoSourceState State { get; }

    /// <summary>
    /// The name is returned, which may be null.
    /// </summary>
    public override string? ToString()
    {
        return Name;
    }

    public event EventHandler? Opened;
    public event EventHandler? Closed;
    public event EventHandler? Started;
    public event EventHandler? Stopped;

    /// <summary>
    ///   Возвращает или задает задержку между выборкой слещующей матрицы при воспроизведении
    /// </summary>
    public virtual int FrameDelay { get; set; }
}
