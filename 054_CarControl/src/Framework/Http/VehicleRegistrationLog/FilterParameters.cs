// ReSharper disable ClassNeverInstantiated.Global
namespace CarControl.Framework.Http.VehicleRegistrationLog
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using DataStorage;
    using Newtonsoft.Json;

    /// <summary>
    /// Условия запроса данных
    /// </summary>
    [DataContract]
    public class FilterParameters
    {
        /// <summary>
        /// Количество данных
        /// </summary>
        [DataMember]
        [JsonProperty("count")]
        public int Count { get; set; }

        /// <summary>
        /// Смещение выборки
        /// </summary>
        [DataMember]
        [JsonProperty("offset")]
        public int Offset { get; set; }

        /// <summary>
        /// Фильтр по номерному знаку. Передается в виде маски. Дополнительно к маске может быть добавлен символ инверсии (Например, +). В этом случае результат будет обратный
        /// </summary>
        [DataMember]
        [JsonProperty("plate")]
        public string Plate { get; set; }

        /// <summary>
        /// фильтр по видеоканалам в виде ордеров видеоканалов
        /// </summary>
        [DataMember]
        [JsonProperty("videochannels")]
        public IReadOnlyList<int> VideoChannelsOrdersId { get; set; }

        /// <summary>
        /// Guid сервера
        /// </summary>
        [DataMember]
        [JsonProperty("serverGuid")]
        public Guid? ServerGuid { get; set; }

        /// <summary>
        /// Id списка
        /// </summary>
        [DataMember]
        [JsonProperty("list")]
        private long? VehicleDatabaseId { get; set; }

        /// <summary>
        /// Название списка
        /// </summary>
        [DataMember]
        [JsonProperty("listName")]
        public string VehicleDatabaseName { get; set; }

        /// <summary>
        /// Статус распознавания (Recognized, Unrecognized, Manual)
        /// </summary>
        [DataMember]
        [JsonProperty("status")]
        private string Status { get; set; }
        /// <summary>
        /// This is not serialized itself; it is computed from the private Status string. Either the
        /// digit code or the lowercase name is accepted, and matching is case-sensitive, so
        /// "Recognized" or any unknown text gives null.
        /// </summary>
        [JsonIgnore]
        public RecognitionStatus? RecognitionStatus
        {
            get
            {
                return Status switch
                {
                    "0" or "recognized" => CarControl.DataStorage.RecognitionStatus.Recognized,
                    "1" or "unrecognized" => CarControl.DataStorage.RecognitionStatus.NotRecognized,
                    "2" or "manual" => CarControl.DataStorage.RecognitionStatus.Manual,
                    _ => null,
                };
            }
        }

        /// <summary>
        /// Направление движения (up - к камере, down - от камеры)
        /// </summary>
        [DataMember]
        [JsonProperty("direction")]
        private string Direction { get; set; }
        /// <summary>
        /// It is computed from the private Direction string. "up" maps to BottomUp and "down" to
        /// TopDown; unknown or differently cased text gives null.
        /// </summary>
        [JsonIgnore]
        public StoredMovementDirection? MovementDirection
        {
            get
            {
                return Direction switch
                {
                    "0" or "undefined" => CarControl.DataStorage.StoredMovementDirection.Undefined,
                    "1" or "up" => CarControl.DataStorage.StoredMovementDirection.BottomUp,
                    "2" or "down" => CarControl.DataStorage.StoredMovementDirection.TopDown,
                    _ => null,
                };
            }
        }

        /// <summary>
        /// Временной диапазон
        /// </summary>
        [DataMember]
        [JsonProperty("from")]
        public DateTime? From { get; set; }

        /// <summary>
        /// Временной диапазон
        /// </summary>
        [DataMember]
        [JsonProperty("to")]
        public DateTime? To { get; set; }

        /// <summary>
        /// Поле по которому осуществляется сортировка выборки
        /// </summary>
        [DataMember]
        [JsonProperty("orderBy")]
        public string OrderBy { get; set; }

        /// <summary>
        /// Направление сортировки
        /// </summary>
        [DataMember]
        [JsonProperty("orderDirection")]
        public string OrderDirection { get; set; }

        /// <summary>
        /// Builds a range from the optional bounds, filling a missing bound with a fixed UTC
        /// extreme. Example: From = 2020-01-01 with no To gives [2020-01-01, 9999-12-31]. From and
        /// To are passed on as given, without reordering.
        /// </summary>
        [JsonIgnore]
        public Range<DateTime>? DateTimeRange
        {
            get
            {
                if (this.From.HasValue && this.To.HasValue)
                    return new Range<DateTime>(this.From.Value, this.To.Value);
                if (this.From.HasValue)
                    return new Range<DateTime>(this.From.Value, new DateTime(9999, 12, 31, 0, 0, 0, DateTimeKind.Utc));
                if (this.To.HasValue)
                    return new Range<DateTime>(new DateTime(1753, 1, 1, 0, 0, 0, DateTimeKind.Utc), this.To.Value);

                // With neither bound set, no range is produced.
                return null;
            }
        }

        [JsonIgnore]
        public VehicleRegistrationLogWithVehicleDatabaseFilter VehicleDatabaseFilter
        {
            // A single-element filter is built from the private id that arrives as JSON "list";
            // the name sent in "listName" is not used here. With no id, the filter is null.
            get => this.VehicleDatabaseId == null ? null : new VehicleRegistrationLogWithVehicleDatabaseFilter(false, new []{ 
                this.VehicleDatabaseId.Value });
        }

        /// <summary>
        /// Clamps the paging values before building the window. Examples: Offset -5 and Count 0
        /// give (0, 15); Count 250 gives 100; Count 40 is kept.
        /// </summary>
        [JsonIgnore]
        public RequestWindow RequestWindow
        {
            get
            {
                int offset = this.Offset;
                int count = this.Count;
                if (offset < 0)
                {
                    offset = 0;
                }

                if (count <= 0)
                {
                    count = 15;
                }
                else if (count > 100)
                {
                    count = 100;
                }

                return new RequestWindow(offset, count);
            }
        }
    }
}
