namespace Dalledor.Storage
{
    /// <summary>
    /// An object that writes its own content to an object storage. It is read back through a
    /// public constructor taking an <see cref="IObjectStorageReader"/>
    /// (see <see cref="StorageHelper.LoadCustomObject(System.Type, IObjectStorageReader)"/>).
    /// </summary>
    public interface ISupportSerialization
    {
        void Save(IObjectStorageWriter writer);
    }
}
