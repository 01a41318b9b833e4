using System;
using CarControl.DataStorage;
using Dalledor;

namespace CarControl.Framework.Tags
{
    /// <summary>
    /// Named tag with an id, wrapping a source; disposable, so whoever owns it disposes it.
    /// </summary>
    public interface ITag : IIdentifiable<string>, INamed, IDisposable
    {
        [NotNull]
        TagMetadata Metadata { get; }

        /// <summary>
        /// Признак, определяющий, надо ли показывать данный тег в интерфейсных элементах
        /// </summary>
        bool IsVisible { get; set; }

        [NotNull]
        ITagSource Source { get; }
    }

    /// <summary>
    /// Creates a tag; when id is left null the factory chooses one.
    /// </summary>
    public interface ITagFactory
    {
        [NotNull]
        ITag CreateTag(TagMetadata metadata, ITagSource source, bool isVisible = false, string id = null);
    }
}
