/*
 * Holds a nullable new database id as an object of its own.
 */
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class NewVehicleDatabaseModification
    {
        [CanBeNull]
        public long? NewValue { get; set; } = null;

    }
}
