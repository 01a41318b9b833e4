using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Dalledor;
using Dalledor.Localization;
using Dalledor.Storage;
using Dalledor.Verify;

namespace Recar2.Core
{
    /// <summary>
    /// Предоставляет коллекцию групп видеоканалов.
    /// </summary>
    public class VideoChannelGroupsCollection : IReadOnlyList<VideoChannelGroup>
    {
        #region

        private readonly Kernel _kernel;

        private readonly List<VideoChannelGroup> _list;

        /// <summary>
        /// Событие, возникающее при добавлении новой группы в коллекцию.
        /// </summary>
        public event EventHandler<VideoChannelGroupEventArgs> VideoChannelGroupCreated;

        /// <summary>
        /// Вызывает событие <see cref="VideoChannelGroupCreated"/>.
        /// </summary>
        protected virtual void OnVideoChannelGroupCreated(VideoChannelGroupEventArgs e)
        {
            VideoChannelGroupCreated?.Invoke(this, e);
        }

        /// <summary>
        /// Событие, возникающее при удалении группы из коллекции.
        /// </summary>
        public event EventHandler<VideoChannelGroupEventArgs> VideoChannelGroupRemoved;

        /// <summary>
        /// Вызывает событие <see cref="VideoChannelGroupRemoved"/>.
        /// </summary>
        protected virtual void OnVideoChannelGroupRemoved(VideoChannelGroupEventArgs e)
        {
            VideoChannelGroupRemoved?.Invoke(this, e);
        }

        #endregion

        #region Operations

        /// <summary>
        /// Инициализирует новый экземпляр класса <see cref="VideoChannelGroupsCollection"/>.
        /// </summary>
        internal VideoChannelGroupsCollection(Kernel kernel)
        {
            Argument.IsNotNull(kernel, nameof(kernel));

            _kernel = kernel;
            _list = new List<VideoChannelGroup>();
        }

        private static LocalizationScope LocalizationScope { get; } =
            new LocalizationScope("Recar2.Core.VideoChannelGroupsCollection");

        #endregion

        #region

        /// <summary>
        /// Получает группу видеоканалов в указанной позиции.
        /// </summary>
        public VideoChannelGroup this[int index] => _list[index];

        /// <summary>
        /// Получает количество групп, содержащихся в коллекции.
        /// </summary>
        public int Count => _list.Count;

        /// <summary>
        /// Создает и добавляет новую группу с использованием значений указанных аргументов.
        /// </summary>
        [NotNull]
        public VideoChannelGroup Create(int preferredId = 0, [CanBeNull] string name = null)
        {
            // The preferred id is used only when it is positive and unused. Otherwise the lowest
            // free id from 1 is taken. Example: with ids {1, 2, 4} and preferredId 2, the result
            // is 3.
            var id = (preferredId > 0) && _list.All(g => g.Id != preferredId) ? preferredId : GenerateId();
            // The default name fills the chosen id into the localized "Group {0}" pattern, for
            // example "Group 3".
            name = name ??
                   string.Format(Locale.Current.Culture, Locale.Current.GetString(LocalizationScope + "NewGroupName", "Group {0}"), id);

            var group = new VideoChannelGroup(_kernel, id, name);

            // The group is inserted before the first group with a larger id, keeping the list
            // sorted by Id ascending. If none is larger, it is appended. Example: with ids {1, 2,
            // 4}, new id 3 goes to index 2.
            var n = _list.Count;
            for (var i = 0; i < _list.Count; i++)
            {
                if (_list[i].Id > id)
                {
                    n = i;
                    break;
                }
            }

            _list.Insert(n, group);

            OnVideoChannelGroupCreated(new VideoChannelGroupEventArgs(group));

            return group;
        }

        private int GenerateId()
        {
            // The scan counts up from 1, fills gaps first and never returns an id already in use.
            var ids = new HashSet<int>(_list.Select(g => g.Id));
            var id = 1;
            for (; ids.Contains(id); id++) { }
            return id;
        }

        /// <summary>
        /// Выполняет поиск группы по указанному идентификатору.
        /// </summary>
        [CanBeNull]
        public VideoChannelGroup FindById(int id)
        {
            return _list.FirstOrDefault(g => g.Id == id);
        }

        /// <summary>
        /// Удаляет указанную группу и возвращает значение, указывающее, успешно ли выполнена операция.
        /// </summary>
        public bool Remove([CanBeNull] VideoChannelGroup videoChannelGroup)
        {
            if (videoChannelGroup == null) return false;

            var index = _list.IndexOf(videoChannelGroup);
            if (index < 0) return false;

            // Member channels are detached before removal, so no channel keeps referring to a
            // group that is no longer in the list.
            foreach (var videoChannel in _kernel.VideoChannels)
            {
                if (videoChannel.Group == videoChannelGroup)
                {
                    videoChannel.Group = null;
                }
            }

            _list.RemoveAt(index);

            // Once marked removed, the group's VideoChannels is empty, even through references
            // held elsewhere.
            videoChannelGroup.IsRemoved = true;

            OnVideoChannelGroupRemoved(new VideoChannelGroupEventArgs(videoChannelGroup));

            return true;
        }

        /// <summary>
        /// Удаляет все группы из коллекции.
        /// </summary>
        public void Clear()
        {
            if (_list.Count == 0) return;

            // Every channel loses its group, since all groups are going away.
            foreach (var videoChannel in _kernel.VideoChannels)
            {
                videoChannel.Group = null;
            }

            // Groups are removed from the end. Each removal raises its own event, with the list
            // already shorter.
            for (var i = _list.Count - 1; i >= 0; i--)
            {
                var videoChannelGroup = _list[i];
                _list.RemoveAt(i);
                videoChannelGroup.IsRemoved = true;
                OnVideoChannelGroupRemoved(new VideoChannelGroupEventArgs(videoChannelGroup));
            }
        }

        #endregion

        #region Storage

        /// <summary>
        /// Записывает данные состояния объекта с использованием указанного носителя.
        /// </summary>
        internal void SaveConfiguration([NotNull] IObjectStorageWriter writer)
        {
            Argument.IsNotNull(writer, nameof(writer));

            foreach (var group in _list)
            {
                var groupWriter = writer.BeginChildObject("VideoChannelGroup");

                groupWriter.WriteAttribute(nameof(VideoChannelGroup.Id), group.Id);
                group.SaveConfiguration(groupWriter);

                writer.EndChildObject(groupWriter);
            }
        }

        /// <summary>
        /// Загружает данные состояния объекта из указанного считывателя.
        /// </summary>
        internal void LoadConfiguration([NotNull] IObjectStorageReader reader)
        {
            Argument.IsNotNull(reader, nameof(reader));

            // Loading replaces all groups and raises a removed event for each existing one. Loaded
            // groups raise no created event.
            Clear();

            foreach (var groupReader in reader.GetChildStorages())
            {
                // Entries without an Id attribute are skipped; int.MinValue marks the attribute as
                // absent. Groups are appended in stored order, which matches the sorted order
                // SaveConfiguration writes.
                var id = groupReader.TryReadAttribute(nameof(VideoChannelGroup.Id), int.MinValue);
                if (id != int.MinValue)
                {
                    // The empty name is replaced by the stored one in LoadConfiguration.
                    var group = new VideoChannelGroup(_kernel, id, string.Empty);
                    group.LoadConfiguration(groupReader);
                    _list.Add(group);
                }
            }
        }

        #endregion

        #region IReadOnlyList<VideoChannelGroup> Members

        /// <summary>
        /// Возвращает перечислитель, предназначенный для выполнения итерации по коллекции.
        /// </summary>
        public IEnumerator<VideoChannelGroup> GetEnumerator() => _list.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => _list.GetEnumerator();

        #endregion
    }
}
