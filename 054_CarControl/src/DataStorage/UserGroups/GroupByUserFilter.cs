/*
 * Optional criteria about users, carried inside a UserGroupFilter through its UserFilter property.
 * All values are stored without checks. Equals compares all five properties with lifted nullable
 * equality, and GetHashCode folds the same five properties in with the multiply-and-add scheme, so
 * equal filters hash alike.
 */
using System;


namespace CarControl.DataStorage.UserGroups
{
    public class GroupByUserFilter
    {
        public GroupByUserFilter(
            long? userId = null, 
            bool? isUserActive = null, 
            bool? isUserDeleted = null, 
            bool? checkRole = null,
            Guid? sid = null
            )
        {
            UserId = userId;
            IsUserActive = isUserActive;
            IsUserDeleted = isUserDeleted;
            SID = sid;
            CheckRole = checkRole;
        }
        
        public long? UserId { get; }

        public bool? IsUserActive { get; }

        public bool? IsUserDeleted { get; }

        public bool? CheckRole { get; }

        public Guid? SID { get; }
    

        public override bool Equals(object obj)
        {
            var that = obj as GroupByUserFilter;
            if (that == null)
            {
                return false;
            }
            // Each nullable pair is equal when both are null or both hold equal values. For
            // example, CheckRole null and CheckRole false make the filters unequal.
            return this.UserId == that.UserId && this.IsUserActive == that.IsUserActive && this.IsUserDeleted == that.IsUserDeleted && this.CheckRole == that.CheckRole && this.SID == that.SID;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Same seed-multiply-add hash as UserFilter, with its own seed. Unset properties
                // contribute 0.
                var result = -2014511288;
                result = result * -1521134295 + this.UserId.GetHashCode();
                result = result * -1521134295 + this.IsUserActive.GetHashCode();
                result = result * -1521134295 + this.IsUserDeleted.GetHashCode();
                result = result * -1521134295 + this.CheckRole.GetHashCode();
                result = result * -1521134295 + this.SID.GetHashCode();
                return result;
            }
        }
    }
}
