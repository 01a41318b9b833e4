/*
 * Subtitle kinds with explicit values; Bitmap is 1 though declared last.
 */
namespace Dalledor.FFmpeg {
    public enum SubtitleType {
        None = 0,
        Text = 2,
        Ass = 3,
        Bitmap = 1,
    }
}
