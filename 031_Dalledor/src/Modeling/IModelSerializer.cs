using System;
using System.IO;

namespace Dalledor.Modeling
{
    /// <summary>
    /// Reads and writes a <see cref="Model"/> in one binary format version.
    /// </summary>
    public interface IModelSerializer
    {
        /// <summary>
        /// The format version this serializer writes.
        /// </summary>
        Version FormatVersion { get; }

        Model Load(Stream stream);

        void Save(Model model, Stream stream);
    }
}
