using System.Collections.Generic;

namespace CarControl.DataStorage
{
	/// <summary>
/// Типизированная коллекция экземпляров баз данных.
/// </summary>
public interface IVehicleDatabaseInstancesCollection : IReadOnlyCollection<IVehicleDatabaseInstance>
{
/// <summary>
/// Экземпляр базы данных по идентификатору.
/// </summary>
/// <param name="instanceId">Идентификатор экземпляра.</param>
IVehicleDatabaseInstance this[long instanceId] { get; }

/// <summary>
/// Экземпляр базы данных по имени.
/// </summary>
/// <param name="instanceName">Имя экземпляра.</param>
IVehicleDatabaseInstance this[string instanceName] { get; }
}
}
