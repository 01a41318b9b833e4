/*
 * Links a vehicle database to a data directory reference, either by the two ids or by the loaded
 * objects.
 */
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class VehicleDatabaseReferenceData
    {
        [NotNull]
        public long DatabaseId { get; }

        [CanBeNull]
        public IVehicleDatabase Database { get; }

        [NotNull]
        public long DataDirectoryReferenceId { get; }

        [CanBeNull]
        public IDataDirectoryReference DataDirectoryReference { get; }

        /// <summary>
        /// The id-only constructor leaves Database and DataDirectoryReference null.
        /// </summary>
        public VehicleDatabaseReferenceData(
            long databaseId,
            long dataDrectoryReferenceId)
        {
            this.DatabaseId = databaseId;
            this.DataDirectoryReferenceId = dataDrectoryReferenceId;
        }

        /// <summary>
        /// Both arguments are dereferenced with no null check, so a null argument throws. The ids
        /// are taken from the objects.
        /// </summary>
        public VehicleDatabaseReferenceData(
            IVehicleDatabase database, 
            IDataDirectoryReference dataDirectoryReference)
        {
            this.DatabaseId = database.Id;
            this.Database = database;
            this.DataDirectoryReferenceId = dataDirectoryReference.Id;
            this.DataDirectoryReference = dataDirectoryReference;
        }
    }
}
