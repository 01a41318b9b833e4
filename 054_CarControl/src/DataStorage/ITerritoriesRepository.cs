/*
 * Extends the modifiable territory repository with operations on three kinds of child rows: entry
 * points, territory places and allocated places. Fetches take a type-specific filter, an Order
 * over that type's fields and a RequestWindow. Count, offset and ratio queries take only the
 * filter. Most operations have a blocking form and a Task form, and only some Task forms accept a
 * CancellationToken.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CarControl.DataStorage
{
	public interface ITerritoriesRepository : IModifiableRepository<ITerritory, TerritoryFilter, Order<TerritoryEntryField>, TerritoryData, TerritoryModification>
	{
/// <summary>
/// Entry points are only fetched here; no add, modify or delete is declared for them.
/// </summary>
IReadOnlyList<ITerritoryEntryPoint> FetchEntryPoints(TerritoryEntryPointFilter filter, Order<TerritoryEntryPointEntryField> order, RequestWindow window);

Task<IReadOnlyList<ITerritoryEntryPoint>> FetchEntryPointsAsync(TerritoryEntryPointFilter filter, Order<TerritoryEntryPointEntryField> order, RequestWindow window, CancellationToken cancellationToken);

IReadOnlyList<ITerritoryPlace> FetchPlaces(TerritoryPlaceFilter filter, Order<TerritoryPlaceEntryField> order, RequestWindow window);

Task<IReadOnlyList<ITerritoryPlace>> FetchPlacesAsync(TerritoryPlaceFilter filter, Order<TerritoryPlaceEntryField> order, RequestWindow window, CancellationToken cancellationToken);

/// <summary>
/// Takes the parent territory's id rather than an ITerritory object; the async form takes no
/// CancellationToken.
/// </summary>
ITerritoryPlace AddTerritoryPlace(long territoryId, TerritoryPlaceData data);

Task<ITerritoryPlace> AddTerritoryPlaceAsync(long territoryId, TerritoryPlaceData data);

IReadOnlyList<ITerritory> AddRange(IReadOnlyList<TerritoryData> datas);

Task<IReadOnlyList<ITerritory>> AddRangeAsync(IReadOnlyList<TerritoryData> datas, CancellationToken cancellationToken);

ITerritoryPlace ModifyTerritoryPlace(ITerritoryPlace territoryPlace, TerritoryPlaceModification modification);

Task<ITerritoryPlace> ModifyTerritoryPlaceAsync(ITerritoryPlace territoryPlace, TerritoryPlaceModification modification);

/// <summary>
/// Keys are long ids, so a dictionary can carry at most one TerritoryModification per key in a
/// single call.
/// </summary>
Task<IReadOnlyList<ITerritory>> ModifyRecordsAsync(IReadOnlyDictionary<long, TerritoryModification> modifications, CancellationToken cancellationToken);

IReadOnlyList<ITerritory> ModifyRecords(IReadOnlyDictionary<long, TerritoryModification> modifications);

/// <summary>
/// A place can be deleted by id or by the ITerritoryPlace object; neither form returns a value.
/// </summary>
void DeleteTerritoryPlace(long territoryPlaceId);

Task DeleteTerritoryPlaceAsync(long territoryPlaceId);

void DeleteTerritoryPlace(ITerritoryPlace territoryPlace);

Task DeleteTerritoryPlaceAsync(ITerritoryPlace territoryPlace);

/// <summary>
/// GetPlacesCount is overloaded by filter type: this one takes TerritoryPlaceFilter, and the one
/// further down takes AllocatedTerritoryPlacesFilter.
/// </summary>
int GetPlacesCount(TerritoryPlaceFilter filter);
/// <summary>
/// Unlike the count and ratio queries around it, this has no async counterpart.
/// </summary>
int GetOffset(TerritoryPlaceFilter filter);

Task<int> GetPlacesCountAsync(TerritoryPlaceFilter filter, CancellationToken cancellationToken);

double GetSpaceRatio(TerritoryPlaceFilter filter);

Task<double> GetSpaceRatioAsync(TerritoryPlaceFilter filter, CancellationToken cancellationToken);

IReadOnlyList<IAllocatedTerritoryPlace> FetchAllocatedPlaces(AllocatedTerritoryPlacesFilter filter, Order<AllocatedTerritoryPlaceEntryField> order, RequestWindow window);

Task<IReadOnlyList<IAllocatedTerritoryPlace>> FetchAllocatedPlacesAsync(AllocatedTerritoryPlacesFilter filter,
	Order<AllocatedTerritoryPlaceEntryField> order,
	RequestWindow window,
	CancellationToken cancellationToken);

/// <summary>
/// Each allocated place is passed wrapped in IDataContext&lt;AllocatedTerritoryPlaceData&gt; and
/// tied to the leading long id. That id is named databaseId here and territoryId in the async form.
/// </summary>
IAllocatedTerritoryPlace AddAllocatedPlace(long databaseId, IDataContext<AllocatedTerritoryPlaceData> dataContext);

Task<IAllocatedTerritoryPlace> AddAllocatedPlaceAsync(long territoryId, IDataContext<AllocatedTerritoryPlaceData> dataContext);

IReadOnlyList<IAllocatedTerritoryPlace> AddAllocatedPlaces(long databaseId, IReadOnlyList<IDataContext<AllocatedTerritoryPlaceData>> dataContexts);

Task<IReadOnlyList<IAllocatedTerritoryPlace>> AddAllocatedPlacesAsync(long databaseId, IReadOnlyList<IDataContext<AllocatedTerritoryPlaceData>> dataContexts);

IAllocatedTerritoryPlace ModifyAllocatedPlace(long allocatedPlaceId, AllecatedTerritoryPlaceModification modification);

Task<IAllocatedTerritoryPlace> ModifyAllocatedPlaceAsync(long allocatedPlaceId, AllecatedTerritoryPlaceModification modification);

/// <summary>
/// Removing one allocated place returns a bool, while removing many returns an int, and only the
/// bulk async form takes a CancellationToken.
/// </summary>
bool RemoveAllocatedPlace(long allocatedPlaceId);

Task<bool> RemoveAllocatedPlaceAsync(long allocatedPlaceId);

int RemoveAllocatedPlaces(IReadOnlyList<long> allocatedPlaceIds);
Task<int> RemoveAllocatedPlacesAsync(IReadOnlyList<long> allocatedPlaceIds, CancellationToken cancellationToken);

int GetPlacesCount(AllocatedTerritoryPlacesFilter filter);
int GetOffsetPlaces(AllocatedTerritoryPlacesFilter filter);

Task<int> GetPlacesCountAsync(AllocatedTerritoryPlacesFilter filter, CancellationToken cancellationToken);

double GetAllocatedSpaceRatio(AllocatedTerritoryPlacesFilter filter);

Task<double> GetAllocatedSpaceRatioAsync(AllocatedTerritoryPlacesFilter filter, CancellationToken cancellationToken);

/// <summary>
/// Accepts any IFilter&lt;ITerritory&gt;, not only TerritoryFilter, and returns an int.
/// </summary>
int RemoveByFilter(IFilter<ITerritory> filter);

Task<int> RemoveByFilterAsync(IFilter<ITerritory> filter, CancellationToken cancellationToken);
	}
}
