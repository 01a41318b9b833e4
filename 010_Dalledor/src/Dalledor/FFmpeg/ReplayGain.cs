using FFmpeg;

namespace Dalledor.FFmpeg {
    /// <summary>
    /// Represents the replay gain values.
    /// </summary>
    /// <param name="TrackGain">The peak track gain.</param>
    /// <param name="TrackPeak">The track amplitude.</param>
    /// <param name="AlbumGain">The peak album gain.</param>
    /// <param name="AlbumPeak">The album amplitude.</param>
    public readonly record struct ReplayGain(int TrackGain, uint TrackPeak, int AlbumGain, uint AlbumPeak) {
        /// <summary>
        /// Reads the native struct by value. The pointer must be non-null and valid for the
        /// duration of the call.
        /// </summary>
        internal unsafe ReplayGain(AVReplayGain* replayGain)
            : this((*replayGain).track_gain, (*replayGain).track_peak, (*replayGain).album_gain, (*replayGain).album_peak) {
        }

        /// <summary>
        /// Field-for-field inverse of the pointer constructor, so a round trip keeps all four
        /// values unchanged.
        /// </summary>
        internal AVReplayGain ToNative() {
            return new AVReplayGain {
                track_gain = TrackGain,
                track_peak = TrackPeak,
                album_gain = AlbumGain,
                album_peak = AlbumPeak,
            };
        }
    }
}
