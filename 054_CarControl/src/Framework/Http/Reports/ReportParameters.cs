// ReSharper disable ClassNeverInstantiated.Global
namespace CarControl.Framework.Http.Reports
{
    using System.Collections.Generic;
    using JsonProperty = Newtonsoft.Json.JsonPropertyAttribute;
    using VehicleRegistrationLog;

    /// <summary>
    /// Report parameters data object.
    /// </summary>
    [System.Runtime.Serialization.DataContract]
    public class ReportParameters
    {
        /// <summary>
        /// Name of the report.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [JsonProperty("name")]
        public string Name { get; set; }

        /// <summary>
        /// Display name of the report.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [JsonProperty("displayName")]
        public string DispalyName { get; set; }

        /// <summary>
        /// Report render format
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [JsonProperty("format")]
        public ReportFormat Format { get; set; }

        /// <summary>
        /// Report time range type
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [JsonProperty("timeRangeType")]
        public ReportTimeRangeType TimeRangeType { get; set; }

        /// <summary>
        /// Filter parameters
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [JsonProperty("filterParameters")]
        public FilterParameters FilterParameters { get; set; }

        /// <summary>
        /// Report fields
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [JsonProperty("fields")]
        public List<ReportField> Fields { get; set; }
    }
}
