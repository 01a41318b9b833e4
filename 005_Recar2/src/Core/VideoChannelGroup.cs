using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor;
using Dalledor.Storage;
using Dalledor.Verify;

namespace Recar2.Core
{
    /// <summary>
    /// Представляет группу видеоканалов.
    /// </summary>
    public class VideoChannelGroup
    {
        #region

        /// <summary>
        /// Значение свойства <see cref="Name"/>.
        /// </summary>
        private string _name;

        /// <summary>
        /// Событие, возникающее при изменении названия группы.
        /// </summary>
        public event EventHandler NameChanged;

        /// <summary>
        /// Вызывает событие <see cref="NameChanged"/>.
        /// </summary>
        /// <param name="args">
        /// Аргументы события.
        /// </param>
        protected virtual void OnNameChanged(EventArgs args)
        {
            NameChanged?.Invoke(this, args);
        }

        #endregion

        #region Operations

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="VideoChannelGroup"/>.
        /// </summary>
        /// <param name="kernel">
        /// Владелец группы видеоканалов.
        /// </param>
        /// <param name="id">
        /// Идентификатор группы.
        /// </param>
        /// <param name="name">
        /// Название группы.
        /// </param>
        internal VideoChannelGroup([NotNull] IVideoChannelContainer kernel, int id, 
            [NotNull] string name)
        {
            // The kernel supplies the channel list that VideoChannels filters by reference to this
            // group. Once IsRemoved is set, that list is empty.
            Argument.IsNotNull(kernel, nameof(kernel));
            Argument.IsNotNull(name, nameof(name));

            Kernel = kernel;
            Id = id;
            _name = name;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Получает контейнер видеоканалов.
        /// </summary>
        internal IVideoChannelContainer Kernel { get; }

        /// <summary>
        /// Получает идентификатор группы видеоканалов.
        /// </summary>
        public int Id { get; }

        /// <summary>
        /// Получает или задает название группы видеоканалов.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                // Null is rejected. NameChanged fires only when the text actually differs, using
                // ordinal string equality.
                Argument.IsNotNull(value, nameof(value));

                if (_name != value)
                {
                    _name = value;
                    OnNameChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Получает признак того, что данная группа была удалена из своего контейнера.
        /// </summary>
        public bool IsRemoved { get; internal set; }

        /// <summary>
        /// Получает перечисление видеоканалов, принадлежащих данной группе.
        /// </summary>
        [NotNull]
        public IEnumerable<IVideoChannel> VideoChannels => !IsRemoved
            ? Kernel.VideoChannels.Where(c => c.Group == this)
            : Enumerable.Empty<VideoChannel>();

        #endregion

        #region Storage

        /// <summary>
        /// Записывает данные состояния объекта с использованием указанного носителя.
        /// </summary>
        internal void SaveConfiguration([NotNull] IObjectStorageWriter writer)
        {
            Argument.IsNotNull(writer, nameof(writer));

            // Only the name is stored here. The Id is written as an attribute by the owning
            // collection.
            writer.WriteParameter(nameof(Name), Name);
        }

        /// <summary>
        /// Загружает данные состояния объекта из указанного считывателя.
        /// </summary>
        internal void LoadConfiguration([NotNull] IObjectStorageReader reader)
        {
            Argument.IsNotNull(reader, nameof(reader));

            // This goes through the Name setter. A null stored value fails its check, and a
            // differing value raises NameChanged.
            Name = reader.ReadParameter<string>(nameof(Name));
        }

        #endregion

        /// <summary>
        /// Возвращает представление объекта в виде строки.
        /// </summary>
        public override string ToString() => Name;
    }
}
