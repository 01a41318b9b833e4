namespace CarControl.DataStorage
{
	/// <summary>
	/// Entry point that links a server to a territory. OrderId is the sequence number of the entry
	/// point.
	/// </summary>
	public interface ITerritoryEntryPoint : IIdentifiable<long>
{
/// <summary>
/// Идентификатор сервера
/// </summary>
long ServerId { get; }

/// <summary>
/// Идентификатор территории
/// </summary>
long TerritoryId { get; }

/// <summary>
/// Порядковый номер точки въезда
/// </summary>
int OrderId{ get; }

/// <summary>
/// Территория
/// </summary>
ITerritory Territory{ get; }

/// <summary>
/// Сервер
/// </summary>
IServer Server{ get; }
}
}
