/*
 * Declares vehicle types with a name, description, comment, SpaceRatio and default flag, and a
 * repository for them. The repository adds a way to create the default type without any input
 * data.
 */
using Dalledor.Primitives;
using System.Threading.Tasks;

namespace CarControl.DataStorage
{
	public interface IVehicleType : IIdentifiable<long>
	{
		string Name { get; }
		string Description { get; }
		string Comment { get; }
		double SpaceRatio { get; }
		bool IsDefault { get; }
	}


	public interface IVehicleTypesRepository : IModifiableRepository<IVehicleType, VehicleTypeFilter, Order<VehicleTypeEntryField>, VehicleTypeData, VehicleTypeModification>
	{
			IVehicleType AddDefautVehicleType();
			Task<IVehicleType> AddDefautVehicleTypeAsync();
	}
}
