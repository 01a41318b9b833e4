using Dalledor;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Представляет реализацию контекста для данных.
    /// </summary>
    /// <typeparam name="T">Тип данных, для которой предназначен контекст.</typeparam>
    public sealed class DataContext<T> : IDataContext<T> where T : class
    {
        /// <summary>
        /// Создает новый экземпляр класса.
        /// </summary>
        /// <param name="data">Данные контекста.</param>
        public DataContext([NotNull] T data) : this(data, new MetadataAccessor())
        {
        }

        /// <summary>
        /// Создает новый экземпляр класса.
        /// </summary>
        /// <param name="data">Данные контекста.</param>
        /// <param name="metadataWriter">Объект для управления метаинформацией.</param>
        public DataContext([NotNull] T data, [NotNull] IMetadataWriter metadataWriter)
        {
            // Both checks run before any assignment, so a context never holds a null data or
            // writer.
            Verify.Argument.IsNotNull(data, nameof(data));
            Verify.Argument.IsNotNull(metadataWriter, nameof(metadataWriter));
            Data = data;
            MetadataWriter = metadataWriter;
        }

        /// <summary>
        /// Возвращает данные контекста.
        /// </summary>
        [NotNull]
        public T Data { get; }

        /// <summary>
        /// Возвращет объект для управления метаинформацией.
        /// </summary>
        [NotNull]
        public IMetadataWriter MetadataWriter { get; }
    }
}
