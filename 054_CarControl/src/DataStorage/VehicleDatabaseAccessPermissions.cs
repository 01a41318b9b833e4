/*
 * Access rights to a vehicle database as a Flags enum. Each right is its own power of two, from 1
 * to 1024, so rights combine with bitwise OR. For example, IsRecordsVisible | IsAllowedEditRecords
 * gives 8 | 32 = 40. Each member carries a StringId for localized display text.
 */
using System;
using Dalledor.Localization;

namespace CarControl.DataStorage
{
    [Flags]
    [LocalizationScope("Automarshal.Framework.VehicleDatabaseAccessPermissions")]
    public enum VehicleDatabaseAccessPermissions
    {
        /// <summary>
        /// None is zero, so flags.HasFlag(None) is true for any value; to test for no rights,
        /// compare with == None.
        /// </summary>
        [StringId("None")]
        None = 0,
        
        [StringId("IsAllowedEditParameters")]
        IsAllowedEditParameters = 1,
        
        [StringId("IsAllowedEditFields")]
        IsAllowedEditFields = 2,
        
        [StringId("IsAllowedEditPassTemplate")]
        IsAllowedEditPassTemplate = 4,
        
        [StringId("IsRecordsVisible")]
        IsRecordsVisible = 8,
        
        [StringId("IsAllowedCreateRecords")]
        IsAllowedCreateRecords = 16,
        
        [StringId("IsAllowedEditRecords")]
        IsAllowedEditRecords = 32,
        
        [StringId("IsAllowedRemoveRecords")]
        IsAllowedRemoveRecords = 64,
        
        [StringId("IsAllowedEditRecordsPasses")]
        IsAllowedEditRecordsPasses = 128,
        
        [StringId("IsParkingVisible")]
        IsParkingVisible = 256,
        
        [StringId("IsAllowedAllocatePlaces")]
        IsAllowedAllocatePlaces = 512,
        
        /// <summary>
        /// A new right must take the next unused power of two, 2048, so that it does not overlap
        /// the existing bits.
        /// </summary>
        [StringId("IsAllowedRemoveAllocatedPlaces")]
        IsAllowedRemoveAllocatedPlaces = 1024
    }
}
