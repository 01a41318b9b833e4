using System.Threading;

namespace Dalledor.FFmpeg
{
    /// <summary>
    /// Definieert de algemene ondertitelspeler-opties.
    /// </summary>
    /// <param name="SubtitleQueueCapacity">De ondertitelrij capaciteit.</param>
    /// <param name="DecoderThreadPriority">De prioriteit van de decoder draad.</param>
    /// <param name="PresenterThreadPriority">De prioriteit van de afbeeldingspresentator draad.</param>
    public record SubtitlePlaybackOptions(
        int SubtitleQueueCapacity = 20,
        ThreadPriority DecoderThreadPriority = ThreadPriority.Normal,
        ThreadPriority PresenterThreadPriority = ThreadPriority.Normal)
    {
        /// <summary>
        /// Verkrijgt of stelt de capaciteit van de ondertitelrij in.
        /// </summary>
        public int SubtitleQueueCapacity { get; init; } = SubtitleQueueCapacity;

        /// <summary>
        /// Verkrijgt of stelt de prioriteit in van het decoder thread.
        /// </summary>
        public ThreadPriority DecoderThreadPriority { get; init; } = DecoderThreadPriority;

        /// <summary>
        /// Verkrijgt of stelt de prioriteit in van het beeld-presentator thread.
        /// </summary>
        public ThreadPriority PresenterThreadPriority { get; init; } = PresenterThreadPriority;

        /// <summary>
        /// Verkrijgt de standaard decoderopties.
        /// </summary>
        public static SubtitlePlaybackOptions Default { get; } = new();
    }
}
