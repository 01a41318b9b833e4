using System;
using System.Collections.Generic;
using System.Linq;
using Dalledor;

namespace CarControl.DataStorage
{
    /// <summary>
    ///  Класс информации о ТС за день
    /// </summary>
    public sealed class PlatesStatisticDay
    {
        /// <summary>
        /// The counts are computed once from the list. Entries whose direction is not Exit, Entry
        /// or None add to NumPlates only.
        /// </summary>
        public PlatesStatisticDay(DateTime date, IReadOnlyList<PlateStatistic> platesDayListStatistic)
        {
            Verify.Argument.IsNotNull(platesDayListStatistic, nameof(platesDayListStatistic));

            Date = date;
            PlatesDayListStatistic = platesDayListStatistic;

            NumPlates = PlatesDayListStatistic.Count;
            NumExitPlates = PlatesDayListStatistic.Count(x => x.Direction == ChannelDirection.Exit);
            NumEntryPlates = PlatesDayListStatistic.Count(x => x.Direction == ChannelDirection.Entry);
            NumUndefinedPlates = PlatesDayListStatistic.Count(x => x.Direction == ChannelDirection.None);
        }

        /// <summary>
        /// Дата, за которую записана статистика
        /// </summary>
        public DateTime Date { get; }

        /// <summary>
        /// Количество всех ТС за день
        /// </summary>
        public int NumPlates { get; }

        /// <summary>
        /// Количество ТС с направлением Выезд за день
        /// </summary>
        public int NumExitPlates { get; }

        /// <summary>
        /// Количество ТС с направлением Въезд за день
        /// </summary>
        public int NumEntryPlates { get; }

        /// <summary>
        /// Количество ТС с неозпределенным направлением за день
        /// </summary>
        public int NumUndefinedPlates { get; }

        /// <summary>
        /// Список информации о ТС
        /// </summary>
        public IReadOnlyList<PlateStatistic> PlatesDayListStatistic { get; }
    }

    /// <summary>
    /// Класс, содержаший информацию о ТС
    /// </summary>
    public struct PlateStatistic
    {
        public PlateStatistic(string plate, DateTime date, ChannelDirection direction)
        {
            Plate = plate;
            Date = date;
            Direction = direction;
        }

        /// <summary>
        /// Номер ТС
        /// </summary>
        public string Plate { get; }

        /// <summary>
        /// Время распознавания ТС
        /// </summary>
        public DateTime Date { get; }

        /// <summary>
        /// Направление движения ТС
        /// </summary>
        public ChannelDirection Direction { get; }
    }
}
