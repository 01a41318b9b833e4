using CarControl.Territories;
using System.Collections.Generic;

namespace CarControl.DataStorage
{
	/// <summary>
/// Описывает решение о распознавании полного номера транспортного средства.
/// </summary>
public interface IValidatedDecision
{
/// <summary>
/// Полный номер.
/// </summary>
string Plate { get; }

/// <summary>
/// Полный номер (пришел от сервера).
/// </summary>
string PlateWithoutRegion { get; }

/// <summary>
/// Id реализации трафарета.
/// </summary>
string PlateStencilId{ get; }

/// <summary>
/// Значения пользовательских полей.
/// </summary>
IReadOnlyDictionary<long, string> FieldValues { get; }

/// <summary>
/// Тип транспортного средства.
/// </summary>
IVehicleType VehicleType{ get; }

/// <summary>
/// Движение транспортного средства.
/// </summary>
VehicleMovementDefinition? VehicleMovement { get; }

/// <summary>
/// Дополнительные снимки.
/// </summary>
IEnumerable<StoredImageDescription> AdditionalImages { get; }

/// <summary>
/// Флаги записи.
/// </summary>
VehicleRegistrationLogRecordFlags? Flags { get; }

/// <summary>
/// Водитель автомобиля
/// </summary>
IVehicleDriverInstance VehicleDriverInstance { get; }

/// <summary>
/// Парковочное зона для не учтенного пропуска.
/// </summary>
IParkingZone NotAllocatedParkingZone { get; }

/// <summary>
/// Парковочная зона для учтенного пропуска.
/// </summary>
IParkingZone AllocatedParkingZone { get; }
}
}
