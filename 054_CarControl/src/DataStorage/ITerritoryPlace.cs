namespace CarControl.DataStorage
{
	/// <summary>
	/// Block of places for one vehicle type within a territory. PlacesOffset positions the block
	/// among the territory's places.
	/// </summary>
	public interface ITerritoryPlace : IIdentifiable<long>
{
/// <summary>
/// Идентификатор типа автомобиля
/// </summary>
long VehicleTypeId { get; }

/// <summary>
/// Идентификатор территории
/// </summary>
long TerritoryId { get; }

/// <summary>
/// Кол-во мест
/// </summary>
int PlacesCount{ get; }

/// <summary>
/// Смещение мест в территории
/// </summary>
int PlacesOffset{ get; }

/// <summary>
/// Описание мест
/// </summary>
string Description{ get; }

/// <summary>
/// Комментарий
/// </summary>
string Comment{ get; }

/// <summary>
/// Территория
/// </summary>
ITerritory Territory{ get; }

/// <summary>
/// Тип автомобиля
/// </summary>
IVehicleType VehicleType{ get; }

}
}
