/*
 * Keeps one reusable frame slot that Update overwrites in place: a timestamp, an image reference
 * and metadata. Update copies the incoming image reference into the owned one, or drops the image
 * when none is given. Reset drops only the image, and Dispose releases the owned reference.
 * ProcessUnitInitParameters requires a video channel and carries the providers, configuration and
 * flags, which are set after construction.
 */
using Dalledor;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Verify;
using System;

namespace Recar2.Core
{
    using IStencilWeightsProvider = Recar2.Algorithms.IStencilWeightsProvider;

    public sealed class ProcessUnitFrameData : IDisposable
    {
        private DateTimeOffset _timestamp;

        private readonly MetadataContainer _frameMetadata;

        private readonly Reference<ImageData> _frameImageReference;

        public ProcessUnitFrameData()
        {
            // The container and reference are created once, so every Update writes into the same
            // instances that the properties expose.
            _frameMetadata = new MetadataContainer();
            _frameImageReference = new Reference<ImageData>();
        }

        public void Update(DateTimeOffset timestamp, IReadOnlyReference<ImageData> frameImageReference, IMetadataProvider frameMetadataProvider)
        {
            _timestamp = timestamp;
            if (frameImageReference != null)
            {
                // Copying into the owned reference, instead of storing the caller's object, keeps
                // FrameImageReference the same instance across updates.
                frameImageReference.CopyTo(_frameImageReference);
            }
            else
            {
                _frameImageReference.UnreferenceValue();
            }

            // When no provider is given, the previous metadata is left as it was, while the
            // timestamp and image still change.
            frameMetadataProvider?.CopyTo(_frameMetadata, true);
        }

        public DateTimeOffset Timestamp => _timestamp;

        [NotNull]
        public IMetadataProvider FrameMetadata => _frameMetadata;

        [NotNull]
        public IReadOnlyReference<ImageData> FrameImageReference => _frameImageReference;

        internal void Reset()
        {
            // Only the image is dropped; the timestamp and metadata keep their last values.
            _frameImageReference.UnreferenceValue();
        }

        public void Dispose()
        {
            _frameImageReference.Dispose();
        }
    }

    internal sealed class ProcessUnitInitParameters
    {
        public IVideoChannel VideoChannel { get; }

        public DecisionHelper DecisionHelper { get; set; }

        public Algorithms.IModelProvider ModelProvider { get; set; }

        public Algorithms.IStencilWeightsProvider StencilWeightsProvider { get; set; }

        public Algorithms.IOpenVinoModelsProvider OpenVinoModelsProvider { get; set; }

        public ProcessUnitConfiguration Configuration { get; set; }

        public ProcessIxrinoUnitFlags Flags { get; set; }

        public Algorithms.IModifierDecisionProvider ModifierDecisionProvider { get; set; }

        public bool HasFlag(ProcessIxrinoUnitFlags flag)
        {
            // Every bit of flag must be set. For example, asking for two flags together succeeds
            // only when both are present. A zero flag always gives true.
            return (Flags & flag) == flag;
        }

        public ProcessUnitInitParameters(IVideoChannel videoChannel)
        {
            // Only the video channel is required; the other members may stay null.
            Argument.IsNotNull(videoChannel, nameof(videoChannel));

            VideoChannel = videoChannel;
        }
    }
}
