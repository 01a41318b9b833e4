using System;

namespace Dalledor.Storage
{
    /// <summary>
    /// Writes objects to a storage without repeating the methods for every destination
    /// (the writing side of <see cref="IObjectStorageReader"/>).
    /// </summary>
    public interface IObjectStorageWriter
    {
        /// <summary>Starts a child object with the specified name and returns its writer.</summary>
        IObjectStorageWriter BeginChildObject(string name);

        /// <summary>Ends a child object started with <see cref="BeginChildObject"/>.</summary>
        void EndChildObject(IObjectStorageWriter writer);

        void WriteAttribute<T>(string name, T? data) where T : struct;

        void WriteAttribute<T>(string name, T data);

        void WriteAttribute(string name, object data);

        void WriteParameter<T>(string name, T? data) where T : struct;

        void WriteParameter<T>(string name, T data);

        void WriteParameter(string name, object data);

        void WriteParameter<T>(string name, string attribute, T? data) where T : struct;

        void WriteParameter<T>(string name, string attribute, T data);

        void WriteParameter(string name, string attribute, object data);
    }
}
