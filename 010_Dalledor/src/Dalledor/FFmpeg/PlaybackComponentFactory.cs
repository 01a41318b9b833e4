/*
 * Abstract base for factories that each try to build one playback component from the inputs.
 * Subclasses implement TryCreate. PickStreamDefault is a shared helper for finding the stream a
 * component should use.
 */
using System.Collections.Generic;


namespace Dalledor.FFmpeg
{
    public abstract class PlaybackComponentFactory : IPlaybackComponentFactory
    {
        protected PlaybackComponentFactory() { }

        public abstract IPlaybackComponent TryCreate(IReadOnlyList<InputContext> inputContexts, IPlaybackContext playbackContext);


        /// <summary>
        /// Scans the input contexts in order and returns the first stream of the requested media
        /// type, so earlier inputs take priority. A null list or no match returns null rather than
        /// throwing.
        /// </summary>
        protected static InputMediaStream PickStreamDefault(IReadOnlyList<InputContext> inputContexts, MediaType mediaType)
        {
            if (inputContexts == null)
            {
                return null;
            }

            int count = inputContexts.Count;

            for (int i = 0; i < count; ++i)
            {
                InputContext inputContext = inputContexts[i];
                InputContextStreamsCollection streamDescriptor = inputContext.Streams;
                InputMediaStream stream = streamDescriptor.TryFind(mediaType);

                if (stream != null)
                {
                    return stream;
                }
            }

            return null;
        }
    }
}
