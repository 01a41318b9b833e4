using Dalledor.Verify;
using Dalledor.Localization;

namespace Dalledor.Video;

/// <summary>
///   Содержит состояние <see cref="IImageSource"/>.
/// </summary>
public class ImageSourceState
{
    /// <summary>
    ///   Разделяемая область локализации для всех объявлений <see cref="ImageSourceState"/>.
    /// </summary>
    private static LocalizationScope LocalizationScope { get; } = new("Dalledor.Video.ImageSourceState");

    /// <summary>
    ///   содержит состояние <see cref="ImageSourceStateType.NotConfigured"/>.
    /// </summary>
    public static ImageSourceState NotConfigured { get; } = new(ImageSourceStateType.NotConfigured, new LocalizedString(LocalizationScope + "NotConfigured", "Not Configured"));

    /// <summary>
    ///   содержит состояние <see cref="ImageSourceStateType.Closed"/>.
    /// </summary>
    public static ImageSourceState Closed { get; } = new(ImageSourceStateType.Closed, new LocalizedString(LocalizationScope + "Closed", "Closed"));

    /// <summary>
    ///   содержит состояние <see cref="ImageSourceStateType.Opening"/>.
    /// </summary>
    public static ImageSourceState Opening { get; } = new(ImageSourceStateType.Opening, new LocalizedString(LocalizationScope + "Opening", "Opening"));

    /// <summary>
    ///   содержит состояние <see cref="ImageSourceStateType.Running"/>.
    /// </summary>
    public static ImageSourceState Running { get; } = new(ImageSourceStateType.Running, new LocalizedString(LocalizationScope + "Running", "Running"));

    /// <summary>
    ///   содержит состояние <see cref="ImageSourceStateType.Closing"/>.
    /// </summary>
    public static ImageSourceState Closing { get; } = new(ImageSourceStateType.Closing, new LocalizedString(LocalizationScope + "Closing", "Closing"));

    /// <summary>
    ///   содержит состояние <see cref="ImageSourceStateType.NoSignal"/>.
    /// </summary>
    public static ImageSourceState NoSignal { get; } = new(ImageSourceStateType.NoSignal, new LocalizedString(LocalizationScope + "NoSignal", "No Signal"));

    /// <summary>
    ///   содержит состояние <see cref="ImageSourceStateType.Disposing"/>.
    /// </summary>
    public static ImageSourceState Disposing { get; } = new(ImageSourceStateType.Disposing, new LocalizedString(LocalizationScope + "Closing", "Closing"));

    /// <summary>
    ///   содержит состояние <see cref="ImageSourceStateType.Disposed"/>.
    /// </summary>
    public static ImageSourceState Disposed { get; } = new(ImageSourceStateType.Disposed, new LocalizedString(LocalizationScope + "Closed", "Closed"));

    /// <summary>
    ///   Возвращает стандартное состояние для заданного типа.
    /// </summary>
    public static ImageSourceState? GetDefaultState(ImageSourceStateType type)
    {
        // Opened has no shared instance, so it maps to null just like an unknown value; callers
        // must handle a null result.
        return type switch
        {
            ImageSourceStateType.NotConfigured => NotConfigured,
            ImageSourceStateType.Closed => Closed,
            ImageSourceStateType.Opening => Opening,
            ImageSourceStateType.Opened => null,
            ImageSourceStateType.Running => Running,
            ImageSourceStateType.Closing => Closing,
            ImageSourceStateType.NoSignal => NoSignal,
            ImageSourceStateType.Disposing => Disposing,
            ImageSourceStateType.Disposed => Disposed,
            _ => null,
        };
    }

    /// <summary>
    ///   Инициализирует новый экземпляр класса <see cref="ImageSourceState"/>.
    /// </summary>
    /// <param name="type">
    ///   The type of the state.
    /// </param>
    /// <param name="description">
    ///   A textual description of the state.
    /// </param>
    public ImageSourceState(ImageSourceStateType type, IStringSource description)
    {
        // A null description is rejected here so that ToString and any display of the state never
        // meet a null source.
        Argument.IsNotNull(description, "description");

        // States are compared by reference elsewhere, so a new instance with the same type is a
        // different state from the shared one.
        Type = type;
        Description = description;
    }

    /// <summary>
    ///   Возвращает тип состояния.
    /// </summary>
    public ImageSourceStateType Type { get; }

    /// <summary>
    ///   Возвращает текстовое описание состояния.
    /// </summary>
    public IStringSource Description { get; }

    /// <summary>
    ///   A value indicating whether the state is transitional.
    /// </summary>
    public bool IsTransitional => (Type & ImageSourceStateType.TransitionalFlag) == ImageSourceStateType.TransitionalFlag;

    /// <summary>
    ///   Returns a string representation of the object.
    /// </summary>
    public override string? ToString()
    {
        // An empty string stands in when the description yields null, so display code never gets
        // null from this override.
        return Description.ToString() ?? string.Empty;
    }
}
