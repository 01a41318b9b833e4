/*
 * Declares six recognition-statistic queries, and every one of them takes the same
 * StatisticFilter. Each query comes as a blocking call and as a Task-returning twin. The twin also
 * accepts a CancellationToken, so the caller can request cancellation. The symbol query yields a
 * read-only list of StatisticEntry. The other five each yield a single day-level or period-level
 * result object.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CarControl.DataStorage
{
	public interface IStatisticsRecognitionProvider
{
IReadOnlyList<StatisticEntry> FetchSymbolStatistic(StatisticFilter filter);
Task<IReadOnlyList<StatisticEntry>> FetchSymbolStatisticAsync(StatisticFilter filter, CancellationToken cancellationToken);

RecogStatisticPeriod FetchRecogStatisticPeriod(StatisticFilter filter);
Task<RecogStatisticPeriod> FetchRecogStatisticPeriodAsync(StatisticFilter filter, CancellationToken cancellationToken);

PlatesStatisticDay FetchPlatesStatisticDay(StatisticFilter filter);
Task<PlatesStatisticDay> FetchPlatesStatisticDayAsync(StatisticFilter filter, CancellationToken cancellationToken);

NumPlatesStatisticDay FetchNumPlatesStatisticDay(StatisticFilter filter);
Task<NumPlatesStatisticDay> FetchNumPlatesStatisticDayAsync(StatisticFilter filter, CancellationToken cancellationToken);

NumPlatesStatisticPeriod FetchNumPlatesStatisticPeriod(StatisticFilter filter);
Task<NumPlatesStatisticPeriod> FetchNumPlatesStatisticPeriodAsync(StatisticFilter filter, CancellationToken cancellationToken);

PlateStatisticPeriod FetchPlateStatisticPeriod(StatisticFilter filter);
Task<PlateStatisticPeriod> FetchPlateStatisticPeriodAsync(StatisticFilter filter, CancellationToken cancellationToken);
}
}
