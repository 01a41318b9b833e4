/*
 * Read-only set of optional criteria for selecting users, where every constructor parameter
 * defaults to null. Equals and GetHashCode cover all thirteen properties, so two filters built
 * from the same arguments compare equal and hash alike. The one exception is the excluded role
 * list, which is compared by reference.
 */
using System;
using System.Collections.Generic;


namespace CarControl.DataStorage
{
    public sealed class UserFilter: IFilter
    {
        /// <summary>
        /// Arguments are stored as given, with no validation, so conflicting criteria such as
        /// UserName together with UserNameOrDisplayName are both kept.
        /// </summary>
        public UserFilter(
            long? id = null,
            bool? isActive = null,
            bool? isDeleted = null,
            string userName = null,
            string displayName = null,
            string userNameOrDisplayName = null,
            Range<DateTime>? createdOn = null,
            Range<DateTime>? updatedOn = null,
            Range<DateTime>? deletedOn = null,
            long? userGroupId = null,
            string userRoleName = null,
            IEnumerable<string> excludedUserRoleNames = null,
            Guid? sid = null
            )
        {
            Id = id;
            SID = sid;
            IsActive = isActive;
            IsDeleted = isDeleted;
            UserName = userName;
            DisplayName = displayName;
            UserNameOrDisplayName = userNameOrDisplayName;
            CreatedOn = createdOn;
            UpdatedOn = updatedOn;
            DeletedOn = deletedOn;
            UserGroupId = userGroupId;
            UserRoleName = userRoleName;
            ExcludedUserRoleNames = excludedUserRoleNames;
        }
        
        public long? Id { get; }

        public bool? IsActive { get; }

        public bool? IsDeleted { get; }

        public string UserName { get; }

        public string DisplayName { get; }

        public string UserNameOrDisplayName { get; }

        public Range<DateTime>? CreatedOn { get; }

        public Range<DateTime>? UpdatedOn { get; }

        public Range<DateTime>? DeletedOn { get; }

        public long? UserGroupId { get; }

        public string UserRoleName { get; }

        public IEnumerable<string> ExcludedUserRoleNames { get; }

        public Guid? SID { get; }
    
    
        public override bool Equals(object obj)
        {
            // Using "as" makes null and any non-UserFilter object unequal.
            var that = obj as UserFilter;
            if (that == null)
            {
                return false;
            }
            // The lifted == on nullables is true when both sides are null or both hold equal
            // values. Range<DateTime>? uses Range's operator, which compares both bounds. Strings
            // compare by value, but ExcludedUserRoleNames uses reference ==, so two separate lists
            // with the same names make the filters unequal.
            return this.Id == that.Id && this.IsActive == that.IsActive && this.IsDeleted == that.IsDeleted &&
                   this.UserName == that.UserName && this.DisplayName == that.DisplayName && this.UserNameOrDisplayName == that.UserNameOrDisplayName &&
                   this.CreatedOn == that.CreatedOn && this.UpdatedOn == that.UpdatedOn && this.DeletedOn == that.DeletedOn &&
                   this.UserGroupId == that.UserGroupId && this.UserRoleName == that.UserRoleName &&
                   this.ExcludedUserRoleNames == that.ExcludedUserRoleNames && this.SID == that.SID;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Each property is folded in as result * -1521134295 + hash, starting from a fixed
                // seed, and unchecked lets the overflow wrap. A nullable with no value hashes to
                // 0, and the default string comparer gives 0 for null.
                var result = -231086757;
                result = result * -1521134295 + this.Id.GetHashCode();
                result = result * -1521134295 + this.IsActive.GetHashCode();
                result = result * -1521134295 + this.IsDeleted.GetHashCode();
                result = result * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.UserName);
                result = result * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.DisplayName);
                result = result * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.UserNameOrDisplayName);
                result = result * -1521134295 + this.CreatedOn.GetHashCode();
                result = result * -1521134295 + this.UpdatedOn.GetHashCode();
                result = result * -1521134295 + this.DeletedOn.GetHashCode();
                result = result * -1521134295 + this.UserGroupId.GetHashCode();
                result = result * -1521134295 + EqualityComparer<string>.Default.GetHashCode(this.UserRoleName);
                // The default comparer uses the collection instance's own GetHashCode, which for
                // lists and arrays is identity-based. This matches the reference comparison in
                // Equals.
                result = result * -1521134295 + EqualityComparer<IEnumerable<string>>.Default.GetHashCode(this.ExcludedUserRoleNames);
                result = result * -1521134295 + this.SID.GetHashCode();
                return result;
            }
        }
    }
}
