/*
 * Filter with an optional list id, SID and deleted flag for a vehicle database. It uses value
 * equality, so two filters with the same three values compare equal and hash alike.
 */
using System;
using System.Collections.Generic;

namespace CarControl.DataStorage
{
    public class RecordPermisionsFilter : IFilter
    {
        public long? ListId { get; }
        public Guid? SID { get; }
        public bool? IsVehicleDatabaseDeleted { get; }

        public RecordPermisionsFilter(long? listId = null, Guid? sid = null, bool? isVehicleDatabaseDeleted = null)
        {
            ListId = listId;
            SID = sid;
            IsVehicleDatabaseDeleted = isVehicleDatabaseDeleted;
        }

        public override bool Equals(object obj)
        {
            var filter = obj as RecordPermisionsFilter;
            // The as cast also accepts subclasses. Two unset values count as equal, so any two
            // filters with all three fields null are equal.
            return filter != null &&
                   ListId == filter.ListId &&
                   EqualityComparer<Guid?>.Default.Equals(SID, filter.SID) &&
                   IsVehicleDatabaseDeleted == filter.IsVehicleDatabaseDeleted;
        }

        public override int GetHashCode()
        {
            var hashCode = -1590767554;
            // GetHashCode on a null Nullable returns 0, so unset fields still feed the hash
            // without throwing.
            hashCode = hashCode * -1521134295 + ListId.GetHashCode();
            hashCode = hashCode * -1521134295 + SID.GetHashCode();
            hashCode = hashCode * -1521134295 + IsVehicleDatabaseDeleted.GetHashCode();
            return hashCode;
        }
    }
}
