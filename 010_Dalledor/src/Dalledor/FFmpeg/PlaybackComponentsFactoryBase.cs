/*
 * Builds the full set of playback components for a session. Open validates the inputs, then lets
 * the subclass fill a list through CreateComponents. If that throws, every component already added
 * is disposed and the exception is rethrown, so nothing leaks. An empty result raises an
 * FFmpegException. Otherwise the components are sorted by MediaType and wrapped, together with the
 * clock sync factory, into a PlaybackComponents object. AddIfNotNull lets subclasses add optional
 * results without null checks.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;


namespace Dalledor.FFmpeg
{
    public abstract class PlaybackComponentsFactoryBase : IPlaybackComponentsFactory
    {
        /// <summary>
        /// A null argument falls back to ClockSyncFactory.Default, so the property is non-null
        /// whenever Default is.
        /// </summary>
        protected PlaybackComponentsFactoryBase(IClockSyncFactory clockSyncFactory = null) => ClockSyncFactory = clockSyncFactory ?? Dalledor.FFmpeg.ClockSyncFactory.Default;

        protected IClockSyncFactory ClockSyncFactory { get; }


        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        protected static void AddIfNotNull<T>(List<T> values, T value) where T : class
        {
            if (value == null)
            {
                return;
            }

            values.Add(value);
        }

        protected abstract void CreateComponents(IReadOnlyList<InputContext> inputContexts, PlaybackContext playbackContext, List<IPlaybackComponent> components);


        public PlaybackComponents Open(IReadOnlyList<InputContext> inputContexts, PlaybackContext playbackContext)
        {
            Verify.Argument.IsNotNull(inputContexts, nameof(inputContexts));
            Verify.Argument.IsTrue(inputContexts.Count > 0, nameof(inputContexts), "At least 1 input context is required.");
            Verify.Argument.IsNotNull(playbackContext, nameof(playbackContext));

            List<IPlaybackComponent> components = new List<IPlaybackComponent>();

            try
            {
                CreateComponents(inputContexts, playbackContext, components);
            }
            catch 
            {
                // Only the components added before the failure are in the list, so exactly those
                // are disposed.
                for (int i = 0; i < components.Count; ++i)
                {
                    components[i].Dispose();
                }

                throw;
            }

            if (components.Count == 0)
            {
                throw new FFmpegException("No playable streams found.");
            }

            // Sorting follows the numeric order of the MediaType values. List.Sort is not stable,
            // so components sharing a media type may change relative order.
            if (components.Count > 1)
            {
                components.Sort((IPlaybackComponent a, IPlaybackComponent b) => a.MediaType.CompareTo(b.MediaType));
            }

            return new PlaybackComponents(inputContexts, components.ToArray(), ClockSyncFactory);
        }
    }
}
