/*
 * Pairs a localization strategy with an image resizing strategy; the three static presets differ
 * only in localization, and all of them use Standard resizing.
 */
namespace Recar2.Algorithms;

public sealed class ProcessingStrategy
{
    public static readonly ProcessingStrategy PreLocalization =
        new(LocalizationStrategy.PreLocalization, ImageResizingStrategy.Standard);

    public static readonly ProcessingStrategy Lite =
        new(LocalizationStrategy.Lite, ImageResizingStrategy.Standard);
    
    public static readonly ProcessingStrategy YoloLocalization =
        new(LocalizationStrategy.YoloLocalization, ImageResizingStrategy.Standard);

    /// <summary>
    /// With no arguments this gives Lite and Standard, the same values as the Lite preset, but as a
    /// new object. The class does not override Equals or ==, so comparing it with Lite compares
    /// references and is false.
    /// </summary>
    public ProcessingStrategy(
        LocalizationStrategy localization = LocalizationStrategy.Lite,
        ImageResizingStrategy imageResizing = ImageResizingStrategy.Standard)
    {
        Localization = localization;
        ImageResizing = imageResizing;
    }

    public LocalizationStrategy Localization { get; }

    public ImageResizingStrategy ImageResizing { get; }

    public override string ToString()
    {
        return $"Localization: {Localization}, ImageResizing: {ImageResizing}";
    }
}
