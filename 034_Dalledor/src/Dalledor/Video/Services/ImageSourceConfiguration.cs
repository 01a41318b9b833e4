/*
 * Persists an image source's parameters under a ConfigurationName by pairing a source that holds
 * the current Parameters value with a serializer that reads and writes it.
 */
using System.Diagnostics.CodeAnalysis;

using Dalledor.AppServices;
using Dalledor.Storage;

namespace Dalledor.Video.Services
{
    public class ImageSourceConfiguration<T> : ISerializableConfiguration
        where T : class
    {
        public ImageSourceConfiguration(ConfigurationName name, IParametersSource<T> parametersSource, IParametersSerializer<T> parametersSerializer)
        {
            Verify.Argument.IsNotNull(name, nameof(name));
            Verify.Argument.IsNotNull(parametersSource, nameof(parametersSource));
            Verify.Argument.IsNotNull(parametersSerializer, nameof(parametersSerializer));

            Name = name;
            ParametersSource = parametersSource;
            ParametersSerializer = parametersSerializer;
        }

        public ConfigurationName Name { get; }

        private IParametersSource<T> ParametersSource { get; }

        private IParametersSerializer<T> ParametersSerializer { get; }

        public void Load(IObjectStorageReader reader)
        {
            Verify.Argument.IsNotNull(reader, nameof(reader));

            // Load replaces Parameters with whatever the serializer returns rather than merging it
            // into the existing value.
            ParametersSource.Parameters = ParametersSerializer.Load(reader);
        }

        public void Save(IObjectStorageWriter writer)
        {
            Verify.Argument.IsNotNull(writer, nameof(writer));

            // Writes the current Parameters value, so a Save after SetDefaults stores the
            // defaults.
            ParametersSerializer.Save(ParametersSource.Parameters, writer);
        }

        public void SetDefaults()
        {
            // Resets Parameters to the source's Defaults; unlike Load and Save, this needs no
            // storage object.
            ParametersSource.Parameters = ParametersSource.Defaults;
        }
    }
}
