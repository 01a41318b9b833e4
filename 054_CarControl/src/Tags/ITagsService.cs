/*
 * Creates tags, gets tags, reads tag values and updates tags.
 */
using System.Collections.Generic;
using CarControl.Framework.Tags;

namespace CarControl.Tags
{
    public interface ITagsService
    {
        /// <summary>
        /// isVisible defaults to false and id to null.
        /// </summary>
        ITag CreateTag(TagMetadata metadata, ITagSource source, bool isVisible = false, string id = null);
        ITag GetTag(string id);
        IReadOnlyCollection<ITag> GetTags();
        /// <summary>
        /// Returns the subset of tags that are marked visible.
        /// </summary>
        IReadOnlyCollection<ITag> GetVisibleTags();

        /// <summary>
        /// Nullable result, so a tag can have no value.
        /// </summary>
        bool? GetTagValue(ITag tag);
        
        void UpdateTags(IReadOnlyCollection<ITag> tags);
    }
}
