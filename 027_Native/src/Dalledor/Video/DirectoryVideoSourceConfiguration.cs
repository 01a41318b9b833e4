/*
 * Saves and restores the five DirectoryVideoSource properties in object storage, each keyed by its
 * property name. Directory and Extensions are stored under a "Value" sub-entry, and the other
 * three as plain parameters.
 */
using System;
using Dalledor.Annotations;
using Dalledor.Exceptions;
using Dalledor.Imaging;
using Dalledor.Setup.Settings;
using Dalledor.Storage;

namespace Dalledor.Video
{
    /// <summary>
    /// Manages DirectoryVideoSource specific settings.
    /// </summary>
    [Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
    public class DirectoryVideoSourceConfiguration : VideoSourceConfiguration<DirectoryVideoSource>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DirectoryVideoSourceConfiguration"/> class.
        /// </summary>
        public DirectoryVideoSourceConfiguration()
            : base(false)
        {
        }

        /// <exception cref="StorageException"><see cref="IObjectStorage"/> provided bad data.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="videoSource" /> is null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="writer" /> is null.</exception>
        protected override void SaveVideoSourceConfigurationCore(DirectoryVideoSource videoSource, IObjectStorageWriter writer)
        {
            // Keys come from nameof, so renaming a property changes its stored key and earlier
            // saved data is no longer found.
            writer.WriteParameter<string>(nameof(DirectoryVideoSource.Directory), "Value", videoSource.Directory);
            writer.WriteParameter<string>(nameof(DirectoryVideoSource.Extensions), "Value", videoSource.Extensions);
            writer.WriteParameter<bool>(nameof(DirectoryVideoSource.Repeat), videoSource.Repeat);
            writer.WriteParameter<int>(nameof(DirectoryVideoSource.FrameDelay), videoSource.FrameDelay);
            writer.WriteParameter<int>(nameof(DirectoryVideoSource.FrameRepeat), videoSource.FrameRepeat);
        }

        /// <exception cref="ArgumentNullException"><paramref name="videoSource" /> is null.</exception>
        /// <exception cref="ArgumentNullException"><paramref name="reader" /> is null.</exception>
        protected override void LoadVideoSourceConfigurationCore(DirectoryVideoSource videoSource, IObjectStorageReader reader)
        {
            // Each read falls back to the source's current value when the entry is missing. The
            // order matters: setting Directory rebuilds the list with the old extensions and
            // repeat count, and the later Extensions and FrameRepeat assignments rebuild it again
            // with the loaded values.
            videoSource.Directory = reader.TryReadParameter(nameof(DirectoryVideoSource.Directory), "Value", videoSource.Directory);
            videoSource.Extensions = reader.TryReadParameter(nameof(DirectoryVideoSource.Extensions), "Value", videoSource.Extensions);
            // Repeat and FrameDelay do not trigger a rebuild; they take effect from the next
            // playback step.
            videoSource.Repeat = reader.TryReadParameter(nameof(DirectoryVideoSource.Repeat), videoSource.Repeat);
            videoSource.FrameDelay = reader.TryReadParameter(nameof(DirectoryVideoSource.FrameDelay), videoSource.FrameDelay);
            videoSource.FrameRepeat = reader.TryReadParameter(nameof(DirectoryVideoSource.FrameRepeat), videoSource.FrameRepeat);
        }
    }
}
