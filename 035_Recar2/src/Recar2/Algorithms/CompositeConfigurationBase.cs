/*
 * Keeps an ordered list of child configurations and acts as one serializable configuration over
 * them. Subclasses add children with RegisterConfiguration, and Load, Save and SetDefaults then
 * visit them in registration order. Each child lives under the nested storage path formed by the
 * parts of its name. Load walks that path and resets the child to defaults when any level is
 * absent. Save opens the same path with WriterContext and closes it again afterwards.
 */
using System.Collections;
using System.Collections.Generic;
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Storage;

namespace Recar2.Algorithms
{
    public class CompositeConfigurationBase : ISerializableConfiguration, IEnumerable<ISerializableConfiguration>
    {
        private readonly List<ISerializableConfiguration> _configurations;

        /// <summary>
        /// Descends one child storage per name part and stops with null as soon as a level is
        /// missing. For example, parts P1 and P2 with P1 present but P2 absent give null.
        /// </summary>
        private static IObjectStorageReader TryNavigate(IObjectStorageReader reader, ConfigurationName configurationName)
        {
            var parts = configurationName.Parts;
            for (var index = 0; index < parts.Count && reader is not null; index++)
            {
                reader = reader.TryGetChildStorage(parts[index]);
            }

            return reader;
        }

        [NotNull]
        public ConfigurationName Name { get; } = new ConfigurationName("Composite");

        public CompositeConfigurationBase()
        {
            this._configurations = new List<ISerializableConfiguration>();
        }

        /// <summary>
        /// Returns its argument so a subclass can register and assign in one expression. A null
        /// argument throws. Registering the same object twice makes every pass visit it twice.
        /// </summary>
        protected T RegisterConfiguration<T>(T configuration)
            where T : class, ISerializableConfiguration
        {
            Verify.Argument.IsNotNull(configuration, nameof(configuration));
            this._configurations.Add(configuration);
            return configuration;
        }

        /// <summary>
        /// A child whose path is missing is reset to defaults rather than keeping its earlier
        /// values.
        /// </summary>
        public virtual void Load(IObjectStorageReader reader)
        {
            Verify.Argument.IsNotNull(reader, nameof(reader));
            foreach (var configuration in this._configurations)
            {
                var configurationReader = TryNavigate(reader, configuration.Name);
                if (configurationReader is not null)
                {
                    configuration.Load(configurationReader);
                }
                else
                {
                    configuration.SetDefaults();
                }
            }
        }

        public virtual void Save(IObjectStorageWriter writer)
        {
            Verify.Argument.IsNotNull(writer, nameof(writer));
            foreach (var configuration in this._configurations)
            {
                using (var writerContext = new WriterContext(writer, configuration.Name))
                {
                    configuration.Save(writerContext.Writer);
                }
            }
        }

        public virtual void SetDefaults()
        {
            foreach (var configuration in this._configurations)
            {
                configuration.SetDefaults();
            }
        }

        public IEnumerator<ISerializableConfiguration> GetEnumerator()
        {
            return this._configurations.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>
        /// Opens one nested writer per name part and pushes each parent. On Dispose it closes them
        /// innermost first: for parts P1 and P2, it ends P2 on the P1 writer, then P1 on the root
        /// writer. The using block keeps begin and end calls paired even when a child's Save
        /// throws.
        /// </summary>
        private sealed class WriterContext : System.IDisposable
        {
            private readonly Stack<IObjectStorageWriter> _writers;

            public WriterContext(IObjectStorageWriter writer, ConfigurationName configurationName)
            {
                this._writers = new Stack<IObjectStorageWriter>();
                var parts = configurationName.Parts;
                for (var index = 0; index < parts.Count; index++)
                {
                    var newWriter = writer.BeginChildObject(parts[index]);
                    this._writers.Push(writer);
                    writer = newWriter;
                }

                this.Writer = writer;
            }

            public IObjectStorageWriter Writer { get; }

            public void Dispose()
            {
                var prevWriter = Writer;
                while (this._writers.Count > 0)
                {
                    var currentWriter = this._writers.Pop();
                    currentWriter.EndChildObject(prevWriter);
                    prevWriter = currentWriter;
                }
            }
        }
    }
}
