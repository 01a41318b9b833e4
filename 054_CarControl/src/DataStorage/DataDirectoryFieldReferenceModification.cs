/*
 * Holds optional new ids for either side of a field reference, with null meaning no new id.
 */
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class DataDirectoryFieldReferenceModification
    {
        [CanBeNull]
        public long? NewVehicleRegistrationLogFieldId { get; set; }

        [CanBeNull]
        public long? NewDataDirectoryFieldId { get; set; }
    }
}
