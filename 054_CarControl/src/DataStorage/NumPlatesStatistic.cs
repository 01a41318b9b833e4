using System;
using System.Collections.Generic;
using Dalledor;
using Dalledor.Primitives;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Статистика за час
    /// </summary>
    public struct NumPlatesStatistic
    {
        /// <summary>
        /// The numUniqueVehicles argument is stored in NumUniqueRecPlates.
        /// </summary>
        public NumPlatesStatistic(DateTime date, int numRecPlates, int numUniqueVehicles)
        {
            Date = date;
            NumRecPlates = numRecPlates;
            NumUniqueRecPlates = numUniqueVehicles;
        }

        /// <summary>
        /// Дата выделенного периода
        /// </summary>
        public DateTime Date { get; }

        /// <summary>
        /// Кол-во распознанных ТС за выделенный период
        /// </summary>
        public int NumRecPlates { get; }

        /// <summary>
        /// Кол-во уникальных ТС за выделенный период
        /// </summary>
        public int NumUniqueRecPlates { get; }
    }

    /// <summary>
    /// Статистика за временной период
    /// </summary>
    public sealed class NumPlatesStatisticPeriod
    {
        /// <summary>
        /// The statistics list must not be null. It is kept by reference, and NumPlatesPeriod is
        /// computed once here, so later changes to the list are not reflected in the total.
        /// </summary>
        public NumPlatesStatisticPeriod(IReadOnlyList<NumPlatesStatistic> numPlatesListStatistic, Range<DateTime>? dateTimeRange = null)
        {
            Verify.Argument.IsNotNull(numPlatesListStatistic, nameof(numPlatesListStatistic));

            NumPlatesListStatistic = numPlatesListStatistic;
            DateTimeRange = dateTimeRange;

            // The total adds up NumRecPlates only, not the unique counts. For example, hours with
            // 3, 0 and 5 plates give 8. An empty list gives 0.
            NumPlatesPeriod = 0;
            foreach (var numPlatesStatistic in NumPlatesListStatistic)
            {
                NumPlatesPeriod += numPlatesStatistic.NumRecPlates;
            }
        }

        /// <summary>
        /// Временной период статистики
        /// </summary>
        public Range<DateTime>? DateTimeRange { get; }

        /// <summary>
        /// Общее количество распознанных ТС за заданный период
        /// </summary>
        public int NumPlatesPeriod { get; }

        /// <summary>
        /// Список статистик
        /// </summary>
        public IReadOnlyList<NumPlatesStatistic> NumPlatesListStatistic { get; }
    }
}
