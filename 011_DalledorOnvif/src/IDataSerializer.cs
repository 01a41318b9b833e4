using System.IO;

namespace Dalledor.Onvif;

/// <summary>
/// Provides common methods for serializing and deserializing data.
/// </summary>
/// <typeparam name="T">The type of objects being serialized and deserialized.</typeparam>
interface IDataSerializer<T>
{
    /// <summary>
    /// Deserializes an object from a stream.
    /// </summary>
    /// <param name="stream">The stream containing the serialized object.</param>
    T Deserialize(Stream stream);

    /// <summary>
    /// Serializes an object into a stream.
    /// </summary>
    /// <param name="data">The object to be serialized.</param>
    /// <param name="stream">The stream to store the object.</param>
    void Serialize(T data, Stream stream);
}
