using System;

namespace Dalledor.Storage
{
    /// <summary>
    /// Event arguments for document storage.
    /// </summary>
    public class ObjectStorageReaderEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes an instance of the <see cref="ObjectStorageReaderEventArgs" /> class
        /// with the specified reader.
        /// </summary>
        /// <param name="reader">The event arguments are based on this object.</param>
        public ObjectStorageReaderEventArgs(IObjectStorageReader reader)
        {
            // The reader is not checked, so Reader may be null.
            Reader = reader;
        }

        /// <summary>
        /// Returns the <see cref="IObjectStorageReader" />.
        /// </summary>
        public IObjectStorageReader Reader { get; }
    }
}
