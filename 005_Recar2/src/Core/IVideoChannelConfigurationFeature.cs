/*
 * Feature that saves and loads its settings through object storage, or resets them to defaults.
 */
using Dalledor.Storage;

namespace Recar2.Core
{
    public interface IVideoChannelConfigurationFeature : IVideoChannelFeature
    {
        void Save(IObjectStorageWriter writer);

        void Load(IObjectStorageReader reader);

        void SetDefaults();
    }
}
