/*
 * Kinds of stream content; Unknown is -1, so Video starts at 0.
 */
namespace Dalledor.FFmpeg {
    public enum MediaType {
        Unknown = -1,
        Video,
        Audio,
        Data,
        Subtitle,
        Attachment,
    }
}
