/*
 * Pairs a vehicle database id and a SID with a set of access permissions. Only the SID is checked,
 * and it must not be Guid.Empty; any id or permission value is accepted.
 */
using System;
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class VehicleDatabasePermissionData
    {
        public long VehicleDatabaseId { get; }
        public Guid SID { get; }
        public VehicleDatabaseAccessPermissions VehicleDatabaseAccessPermissions { get; }

        public VehicleDatabasePermissionData(long vehicleDatabaseId, Guid sid, VehicleDatabaseAccessPermissions accessPermissions)
        {
            Verify.Argument.IsNotEqualTo(Guid.Empty, sid, nameof(sid));

            VehicleDatabaseAccessPermissions = accessPermissions;
            VehicleDatabaseId = vehicleDatabaseId;
            SID = sid;
        }
    }
}
