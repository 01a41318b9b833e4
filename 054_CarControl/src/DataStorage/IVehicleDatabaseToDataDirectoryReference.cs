namespace CarControl.DataStorage
{
	/// <summary>
/// База автомобилей ссылается на справочник.
/// </summary>
public interface IVehicleDatabaseToDataDirectoryReference : IIdentifiable<long>
{
/// <summary>
/// Идентификатор базы данных, которая ссылается
/// </summary>
long DatabaseId { get; }

/// <summary>
/// База данных, которая ссылается
/// </summary>
IVehicleDatabase Database { get;  }

/// <summary>
/// Идентификатор ссылаемой базы данных
/// </summary>
long DataDirectoryReferenceId { get; }

/// <summary>
/// База данных, на которую ссылаются
/// </summary>
IDataDirectoryReference DataDirectoryReference { get; }
}
}
