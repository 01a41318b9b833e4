namespace CarControl.Framework.Http.Reports
{
    using JsonProperty = Newtonsoft.Json.JsonPropertyAttribute;

    /// <summary>
    /// Report parameter data object.
    /// </summary>
    public class ReportField
    {
        /// <summary>
        /// Name of the report parameter.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [JsonProperty("fieldFullName")]
        public string FieldFullName { get; set; }

        /// <summary>
        /// Value of the report parameter.
        /// </summary>
        [System.Runtime.Serialization.DataMember]
        [JsonProperty("value")]
        public string Value { get; set; }
    }
}
