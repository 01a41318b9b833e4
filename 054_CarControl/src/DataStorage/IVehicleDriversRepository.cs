/*
 * Declares drivers and their links to vehicle data records. IVehicleDriver is a driver tied to an
 * optional database through DatabaseId and Database, and it points to an IVehicleDriverInstance
 * through InstanceId. The instance mirrors the driver's fields against an optional database
 * instance and adds DeletedOn and IsDeleted. IVehicleDriverReference joins one data record to one
 * driver and marks one link as the default. Its repository adds, removes and clears these links
 * and sets the default.
 */
using Dalledor.Primitives;
using System.Threading.Tasks;

namespace CarControl.DataStorage
{
	public interface IVehicleDriver : IIdentifiable<long>, IStoredImageOwner
	{
		long? DatabaseId { get; }
		IVehicleDatabase? Database { get; }

		string Name { get; }
		string FullName { get; }

		string DocumentNumber { get; }
		string PhoneNumber { get; }
		VehicleDriverStatus Status { get; }
		long CreatedById { get; }
		IUser CreatedBy { get; }
		System.DateTime CreatedOn { get; }
		System.DateTime? ModifiedOn { get; }
		long InstanceId { get; }
		IVehicleDriverInstance Instance { get; }
	}

	public interface IVehicleDriverInstance : IIdentifiable<long>
	{
		long? DatabaseInstanceId { get; }
		IVehicleDatabaseInstance? DatabaseInstance { get; }
 
		string Name { get; }
		string FullName { get; }

		string DocumentNumber { get; }
		string PhoneNumber { get; }
		VehicleDriverStatus Status { get; }
		long CreatedById { get; }
		IUser CreatedBy { get; }
		System.DateTime CreatedOn { get; }
		System.DateTime? DeletedOn { get; }
		bool IsDeleted { get; }
	}
	public interface IVehicleDriverReference
	{
		long Id { get; }
		long RecordId { get; }
		IVehicleDataRecord Record { get; }
		long DriverId { get; }
		IVehicleDriver Driver { get; }
		bool IsDefault { get; }
	}

	public interface IVehicleDriverReferenceRepository : IRepository<IVehicleDriverReference, VehicleDriverReferenceFilter, Order<VehicleDriverReferenceEntryField>>
	{
		IVehicleDriverReference Add(VehicleDriverReferenceData data);
		Task<IVehicleDriverReference> AddAsync(VehicleDriverReferenceData data);

		bool Remove(long id);
		Task<bool> RemoveAsync(long id);

		/// <summary>
		/// Removes every driver link for one record id and returns nothing.
		/// </summary>
		void RemoveAllDriversForRecord(long recordId);
		Task RemoveAllDriversForRecordAsync(long recordId);

		/// <summary>
		/// Identifies the link by record id and driver id, not by reference id, and returns the
		/// resulting reference.
		/// </summary>
		IVehicleDriverReference SetDefaultDriver(long recordId, long driverId);
		Task<IVehicleDriverReference> SetDefaultDriverAsync(long recordId, long driverId);
 
	}
}
