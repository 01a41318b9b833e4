/*
 * Read-only collection and repository of tags. It raises TagsChanged and finds a tag by its string
 * id.
 */
using System;
using System.Collections.Generic;
using CarControl.Framework;
using CarControl.Framework.Tags;

namespace CarControl.Tags
{
    public interface ITagRepository : IReadOnlyCollection<ITag>, IRepository<ITag>
    {
        event EventHandler TagsChanged;

        ITag FindById(string id);
    }
}
