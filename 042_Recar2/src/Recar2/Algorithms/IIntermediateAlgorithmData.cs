namespace Recar2.Algorithms 
{
    /// <summary>
    /// Interface for custom algorithm settings and data, which are stored inside <see cref="IPlateAlgorithmData{T}"/> structure
    /// </summary>
    public interface IIntermediateAlgorithmData
    {
        /// <summary>
        /// Add instance to container
        /// </summary>
        /// <param name="name">Instance name</param>
        /// <param name="value">Instance value</param>
        void Add<T>(string name, T value);

        /// <summary>
        /// Add instance to container
        /// </summary>
        /// <param name="value">Instance value</param>
        void Add<T>(T value);

        /// <summary>
        /// Try get instance by type
        /// </summary>
        T TryGet<T>();

        /// <summary>
        /// Try get instance by type and name
        /// </summary>
        T TryGet<T>(string name);
    };
}
