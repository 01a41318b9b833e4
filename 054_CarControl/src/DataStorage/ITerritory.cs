using System.Collections.Generic;

namespace CarControl.DataStorage
{
	/// <summary>
	/// Territory with its parking places and entry points.
	/// </summary>
	public interface ITerritory : IIdentifiable<long>
{
/// <summary>
/// Название территории
/// </summary>
System.String Name{ get; }

/// <summary>
/// Описание территории
/// </summary>
System.String Description{ get; }

/// <summary>
/// Комментарий
/// </summary>
System.String Comment{ get; }

/// <summary>
/// Автомобильные места территории
/// </summary>
IReadOnlyList<ITerritoryPlace> Places { get; }

/// <summary>
/// Точки въезда на территорию
/// </summary>
IReadOnlyList<ITerritoryEntryPoint> EntryPoints { get; }

}
}
