/*
 * Holds two flags that choose horizontal and vertical mirroring for a video-processing algorithm,
 * and both default to false. Each setter goes through the base UpdateValue instead of assigning
 * the field directly. The constructor calls the base SetDefaults. The three Core overrides assign
 * defaults to both flags, save them and load them.
 */
using Dalledor.IPL.Settings;
using Dalledor.Setup.Settings;
using Dalledor.Systems.Config;
using Dalledor.Storage;

namespace Dalledor.IPL.Settings
{
    public sealed class VideoMirrorAlgConfiguration : VideoProcessAlgConfigurationBase
    {
        private bool _isMirrorHorizontally;

        [ConfigurationParameter(Default = Defaults.IsMirrorHorizontally)]
        [Setting("IsMirrorHorizontally", Defaults.IsMirrorHorizontally, CategoryName = "Горизонтальное отражение.")]
        public bool IsMirrorHorizontally
        {
            get => _isMirrorHorizontally;
            set => UpdateValue(ref _isMirrorHorizontally, value);
        }

        private bool _isMirrorVertically;

        [ConfigurationParameter(Default = Defaults.IsMirrorVertically)]
        [Setting("IsMirrorVertically", Defaults.IsMirrorVertically, CategoryName = "Вертикальное отражение.")]
        public bool IsMirrorVertically
        {
            get => _isMirrorVertically;
            set => UpdateValue(ref _isMirrorVertically, value);
        }

        public VideoMirrorAlgConfiguration()
        {
            // SetDefaultsCore below assigns both flags from the Defaults constants.
            SetDefaults();
        }

        protected override void SetDefaultsCore()
        {
            IsMirrorHorizontally = Defaults.IsMirrorHorizontally;
            IsMirrorVertically = Defaults.IsMirrorVertically;
        }

        protected override void SaveCore(IObjectStorageWriter writer)
        {
            // The keys come from nameof, so renaming a property changes the stored key, and
            // LoadCore must read the same names.
            writer.WriteParameter(nameof(IsMirrorHorizontally), IsMirrorHorizontally);
            writer.WriteParameter(nameof(IsMirrorVertically), IsMirrorVertically);
        }

        protected override void LoadCore(IObjectStorageReader reader)
        {
            // Each read passes the matching Defaults constant together with the key that SaveCore
            // writes.
            IsMirrorHorizontally = reader.TryReadParameter(nameof(IsMirrorHorizontally), Defaults.IsMirrorHorizontally);
            IsMirrorVertically = reader.TryReadParameter(nameof(IsMirrorVertically), Defaults.IsMirrorVertically);
        }

        public VideoMirrorAlgConfiguration Clone()
        {
            // The explicit cast throws InvalidCastException if CloneCore returns an object of
            // another type.
            return (VideoMirrorAlgConfiguration) CloneCore();
        }

        /// <summary>
        /// Attribute arguments must be constants, so the attributes, SetDefaultsCore and LoadCore
        /// all share these values.
        /// </summary>
        public static class Defaults
        {
            public const bool IsMirrorHorizontally = false;
            public const bool IsMirrorVertically = false;
        }
    }
}
