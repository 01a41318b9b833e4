namespace Dalledor.FFmpeg;

/// <summary>
/// Shows a subtitle, or clears it when given null.
/// </summary>
public interface ISubtitleRenderer
{
    void Show(Subtitle? subtitle);
}
