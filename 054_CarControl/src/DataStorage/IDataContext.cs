/*
 * Pairs a data object of T with the metadata writer that accompanies it.
 */
namespace CarControl.DataStorage
{
    public interface IDataContext<T> where T : class
    {
        T Data { get; }
        IMetadataWriter MetadataWriter { get; }
    }
}
