using System;
using System.Collections.Generic;
using System.Linq;
using CarControl.Framework;
using Dalledor;
using Dalledor.Primitives;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Класс показывающий статистику по ТС за временной период
    /// </summary>
    public sealed class PlateStatisticPeriod
    {
        /// <summary>
        /// The plate must be neither null nor empty. The counts are taken once and follow the same
        /// direction rules as PlatesStatisticDay.
        /// </summary>
        public PlateStatisticPeriod(string plate, IReadOnlyList<PlateStatistic> plateListStatistic, Range<DateTime>? dateTimeRange = null)
        {
            Verify.Argument.IsNeitherNullNorEmpty(plate, nameof(plate));
            Verify.Argument.IsNotNull(plateListStatistic, nameof(plateListStatistic));

            Plate = plate;
            DateTimeRange = dateTimeRange;
            PlateListStatistic = plateListStatistic;
            NumPlate = PlateListStatistic.Count;
            NumExitPlate = PlateListStatistic.Count(x => x.Direction == ChannelDirection.Exit);
            NumEntryPlate = PlateListStatistic.Count(x => x.Direction == ChannelDirection.Entry);
            NumUndefinedPlate = PlateListStatistic.Count(x => x.Direction == ChannelDirection.None);
        }

        /// <summary>
        /// Номер ТС
        /// </summary>
        public string Plate { get; }

        /// <summary>
        /// Временной период статистики
        /// </summary>
        public Range<DateTime>? DateTimeRange { get; }

        /// <summary>
        /// Количество распознанных номеров за заданный период
        /// </summary>
        public int NumPlate { get; }

        /// <summary>
        /// Количество распознанных с направлением Выезд номеров за заданный период
        /// </summary>
        public int NumExitPlate { get; }

        /// <summary>
        /// Количество распознанных с направлением Въезд номеров за заданный период
        /// </summary>
        public int NumEntryPlate { get; }

        /// <summary>
        /// Количество распознанных с неопределенным направлением номеров за заданный период
        /// </summary>
        public int NumUndefinedPlate { get; }
 
        /// <summary>
        /// Информация о распознанных номерах
        /// </summary>
        public IReadOnlyList<PlateStatistic> PlateListStatistic { get; }
    }

    /// <summary>
    /// Класс, содержащий информацию о ТС для расчета статистики в сервисе статистики
    /// </summary>
    public sealed class StatisticEntry
    {
        /// <summary>
        /// The channel and plate metadata are required. Without an image size, VehicleImageSize
        /// stays Size.Empty.
        /// </summary>
        public StatisticEntry(IVideoChannelRecord videoChannel, IPlateData plateMetadata, Size? vehicleImageSize = null)
        {
            Verify.Argument.IsNotNull(videoChannel, nameof(videoChannel));
            Verify.Argument.IsNotNull(plateMetadata, nameof(plateMetadata));

            VideoChannel = videoChannel;
            PlateMetadata = plateMetadata;

            if (vehicleImageSize.HasValue)
            {
                VehicleImageSize = vehicleImageSize.Value;
            }
        }

        /// <summary>
        /// Видеоканал
        /// </summary>
        public IVideoChannelRecord VideoChannel { get; }

        /// <summary>
        /// Метаданные ТС
        /// </summary>
        public IPlateData PlateMetadata { get; }

        public Size VehicleImageSize { get; } = Size.Empty;
    }

    /// <summary>
    /// Фильтр для расчет статистики по ТС
    /// </summary>
    public sealed class StatisticFilter : IFilter
    {
        /// <summary>
        /// Each null criterion is left out of the selection.
        /// </summary>
        public StatisticFilter(IReadOnlyList<IVideoChannelRecord> videoChannels = null, Range<DateTime>? dateTimeRange = null, string plate = null)
        {
            VideoChannels = videoChannels;
            DateTimeRange = dateTimeRange;
            Plate = plate;
        }

        /// <summary>
        /// Временной период статистики
        /// </summary>
        public Range<DateTime>? DateTimeRange { get; }

        /// <summary>
        /// Список видеоканалов
        /// </summary>
        public IReadOnlyList<IVideoChannelRecord> VideoChannels { get; }

        /// <summary>
        /// Номер ТС по которому делается выборка
        /// </summary>
        public string Plate { get; }
    }
}
