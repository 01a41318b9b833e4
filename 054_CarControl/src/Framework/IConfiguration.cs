/*
 * A named configuration that loads from an object storage reader, saves to a writer, or resets
 * itself with SetDefaults.
 */
using Dalledor.Storage;

namespace CarControl.Framework
{
    public interface IConfiguration : INamed
    {
        void Load(IObjectStorageReader reader);

        void Save(IObjectStorageWriter writer);
        
        void SetDefaults();
    }
}
