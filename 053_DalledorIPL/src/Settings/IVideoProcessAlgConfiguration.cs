using Dalledor.Storage;

namespace Dalledor.IPL.Settings
{
    /// <summary>
    /// Configuration of a video processing algorithm, as an IVideoProcessAlgProvider hands it out
    /// and takes it back.
    /// </summary>
    public interface IVideoProcessAlgConfiguration
    {
        /// <summary>
        /// Grows by one with every change of a value, so a cached result can tell it is stale.
        /// </summary>
        int Version { get; }

        void SetDefaults();

        void Save(IObjectStorageWriter writer);

        void Load(IObjectStorageReader reader);
    }
}
