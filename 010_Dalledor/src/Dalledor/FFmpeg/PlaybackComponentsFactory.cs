/*
 * Builds playback components by asking each supplied component factory, in array order, for one,
 * and passing the input contexts and playback context to each. Each result goes to the base
 * class's AddIfNotNull, and the optional clock sync factory is handed to the base constructor.
 */
using System.Collections.Generic;

namespace Dalledor.FFmpeg
{
    public class PlaybackComponentsFactory : PlaybackComponentsFactoryBase
    {
        private readonly IPlaybackComponentFactory[] _factories;

        public PlaybackComponentsFactory(IPlaybackComponentFactory[] factories, IClockSyncFactory clockSyncFactory = null)
            : base(clockSyncFactory)
        {
            Verify.Argument.IsNotNull(factories, nameof(factories));

            _factories = factories;
        }

        protected override void CreateComponents(IReadOnlyList<InputContext> inputContexts, PlaybackContext playbackContext, List<IPlaybackComponent> components)
        {
            Verify.Argument.IsNotNull(inputContexts, nameof(inputContexts));
            Verify.Argument.IsNotNull(playbackContext, nameof(playbackContext));
            Verify.Argument.IsNotNull(components, nameof(components));

            foreach (var factory in _factories)
            {
                AddIfNotNull(components, factory.TryCreate(inputContexts, playbackContext));
            }
        }
    }
}
