/*
 * Read-only set of optional criteria for selecting user groups, which can hold a nested
 * GroupByUserFilter for criteria on users. It does not override Equals or GetHashCode, so two
 * instances built from the same arguments are still distinct objects under equality.
 */
using System;


namespace CarControl.DataStorage.UserGroups
{
    public sealed class UserGroupFilter : IFilter
    {
        public UserGroupFilter(
            long? id = null,
            string name = null,
            string containsInName = null,
            string displayName = null,
            bool? isDeleted = null,
            Range<DateTime>? createdOn = null,
            Range<DateTime>? updatedOn = null,
            Range<DateTime>? deletedOn = null,
            GroupByUserFilter userFilter = null,
            Guid? sid = null
            )
        {
            Id = id;
            Name = name;
            ContainsInName = containsInName;
            DisplayName = displayName;
            IsDeleted = isDeleted;
            CreatedOn = createdOn;
            UpdatedOn = updatedOn;
            DeletedOn = deletedOn;
            // Stored as given and may be null. The nested filter brings its own value equality.
            UserFilter = userFilter;
            SID = sid;
        }
        
        public long? Id { get; }

        public string Name { get; }

        public string ContainsInName { get; }

        public string DisplayName { get; }

        public bool? IsDeleted { get; }

        public Range<DateTime>? CreatedOn { get; }

        public Range<DateTime>? UpdatedOn { get; }

        public Range<DateTime>? DeletedOn { get; }

        public GroupByUserFilter UserFilter { get; }

        public Guid? SID { get; }
    }
}
