using System;
using System.Collections.Generic;
using System.IO;

namespace Dalledor.Storage
{
    using Dalledor.Framework;

    /// <summary>
    /// Serialize or deserialize objects without methodes
    /// duplication for every stream source or destination.
    /// </summary>
    public interface IObjectStorageReader
    {
        /// <summary>
        /// Gets the storage name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Creates a child object reader with the specified name.
        /// </summary>
        /// <param name="name">The name of the child object.</param>
        /// <returns>
        /// <para>
        ///     Returns an instance of <see cref="IObjectStorageReader" />.
        /// </para>
        /// <para>
        ///     <seealso cref="ChildStorageExists"></seealso>
        ///     <seealso cref="TryGetChildStorage"></seealso>
        /// </para>
        /// </returns>
        /// <exception cref="System.ArgumentException"><para>
        ///     The specified child object named <paramref name="name" /> does not exist.
        /// </para>
        /// <para>
        ///     The specified object name is in an invalid format.
        /// </para>
        /// </exception>
        /// <exception cref="System.ArgumentNullException"><paramref name="name" /> is a null reference.</exception>
        IObjectStorageReader GetChildStorage(string name);

        /// <summary>
        /// Tries to create a child object reader with the specified name.
        /// </summary>
        /// <param name="name">The name of the child object.</param>
        /// <returns>
        ///     Returns an instance of <see cref="IObjectStorageReader" />.
        ///     or <see langword="null " />if the specified child object does not exist
        ///     or the specified object name is in an invalid format.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="name"/> is a null reference.</exception>
        [CanBeNull] IObjectStorageReader TryGetChildStorage(string name);

        /// <summary>
        /// Determines whether the specified child object with the specified name exists.
        /// </summary>
        /// <param name="name">The name of the child object.</param>
        /// <returns>True if the object exists; otherwise, false.</returns>
        bool ChildStorageExists(string name);

        /// <summary>
        /// Gets a list of all child objects.
        /// </summary>
        /// <returns>An <see cref="IEnumerable{IObjectStorageReader}"/>.</returns>
        IEnumerable<IObjectStorageReader> GetChildStorages();

        /// <summary>
        /// Gets a list of all attributes in the object.
        /// </summary>
        /// <returns>An <see cref="IEnumerable{T}"/>.</returns>
        IEnumerable<string> GetAttributes();

        /// <summary>
        /// Read the value of the specified attribute.
        /// </summary>
        /// <typeparam name="T">The type of the data.</typeparam>
        /// <param name="name">The name of the attribute.</param>
        /// <returns>The specified attribute value.</returns>
        /// <exception cref="InvalidDataException">Failed to read the specified attribute.</exception>
        T ReadAttribute<T>(string name);

        /// <summary>
        /// Tries to read the value of the specified attribute.
        /// </summary>
        /// <typeparam name="T">The type of the data.</typeparam>
        /// <param name="name">The name of the attribute.</param>
        /// <param name="value">When this method returns,
        /// contains the value of the specified attribute
        /// or the default value for the data type if the read operation failed.</param>
        /// <returns>True if the attribute value is successfuly read; otherwise, false.</returns>
        bool TryReadAttribute<T>(string name, out T value);

        /// <summary>
        /// Read the value of the specified attribute of the parameter.
        /// </summary>
        /// <typeparam name="T">The type of the data.</typeparam>
        /// <param name="name">The name of the parameter.</param>
        /// <param name="attribute">The name of the attribute</param>
        /// <returns>The specified attribute value.</returns>
        /// <exception cref="InvalidDataException">Failed to read the specified parameter attribute.</exception>
        T ReadParameter<T>(string name, string attribute);

        /// <summary>
        /// Try to read the value of the specified attribute of the parameter.
        /// </summary>
        /// <typeparam name="T">The type of the data.</typeparam>
        /// <param name="name">The name of the parameter.</param>
        /// <param name="attribute">The name of the attribute</param>
        /// <param name="value">When this method returns,
        /// contains the value of the specified attribute
        /// or the default value for the data type if the read operation failed.</param>
        /// <returns>True if the attribute value is successfuly read; otherwise, false.</returns>
        bool TryReadParameter<T>(string name, string attribute, out T value);

        /// <summary>
        /// Read the value of the specified attribute based on the object type.
        /// </summary>
        /// <param name="type">The type of the data. If <see langword="null"/> the type is determined by the reader.</param>
        /// <param name="name">The name of the attribute.</param>
        /// <returns>The specified attribute value.</returns>
        /// <exception cref="InvalidDataException">Failed to read the specified attribute.</exception>
        object ReadAttribute(Type type, string name);

        /// <summary>
        /// Try to read the value of the specified attribute based on the object type.
        /// </summary>
        /// <param name="type">The type of the data. If <see langword="null"/> the type is determined by the reader.</param>
        /// <param name="name">The name of the attribute.</param>
        /// <param name="value">When this method returns,
        /// contains the value of the specified attribute
        /// or the default value for the data type if the read operation failed.</param>
        /// <returns>True if the attribute value is successfuly read; otherwise, false.</returns>
        bool TryReadAttribute(Type type, string name, out object value);

        /// <summary>
        /// Reads the value of the specified attribute of the parameter declared bt the object type.
        /// </summary>
        /// <param name="type">The type of the data. If <see langword="null"/> the type is determined by the reader.</param>
        /// <param name="name">The name of the parameter.</param>
        /// <param name="attribute">The name of the attribute.</param>
        /// <returns>The specified attribute.</returns>
        /// <exception cref="InvalidDataException">Failed to read the specified parameter attribute.</exception>
        object ReadParameter(Type type, string name, string attribute);

        /// <summary>
        /// Try to reads the value of the specified attribute of the parameter declared bt the object type.
        /// </summary>
        /// <param name="type">The type of the data. If <see langword="null"/> the type is determined by the reader.</param>
        /// <param name="name">The name of the parameter.</param>
        /// <param name="attribute">The name of the attribute.</param>
        /// <param name="value">When this method returns,
        /// contains the value of the specified attribute
        /// or the default value for the data type if the read operation failed.</param>
        /// <returns>True if the attribute value is successfuly read; otherwise, false.</returns>
        bool TryReadParameter(Type type, string name, string attribute, out object value);
    }
}
