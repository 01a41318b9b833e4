/*
 * Declares a registry that exposes IVehiclesRepository instances as a read-only list and provides
 * Add and Remove to change its contents.
 */
using System.Collections.Generic;
namespace CarControl.DataStorage
{
	public interface IVehicleRepositoriesRepository
	{
		IReadOnlyList<IVehiclesRepository> AvailableRepositories { get; }

		void Add(IVehiclesRepository repository);
		void Remove(IVehiclesRepository repository);
	}
}
