/*
 * Query filter selecting pass templates by id; a null id leaves the id criterion unset.
 */
using CarControl.Framework;

namespace CarControl.DataStorage
{
    public sealed class PassTemplateFilter
    {
        public PassTemplateFilter(long? passTemplateId = null)
        {
            PassTemplateId = passTemplateId;
        }

        public long? PassTemplateId { get; }
    }
}
