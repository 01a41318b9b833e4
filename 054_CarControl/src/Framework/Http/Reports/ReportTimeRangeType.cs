/*
 * Preset time ranges for reports. Each member has an explicit integer, a JSON text name and a
 * ReportName string. Value 1 is unassigned; Today starts at 2 and the presets run consecutively up
 * to 12.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace CarControl.Framework.Http.Reports
{
    [DataContract]
    public enum ReportTimeRangeType
    {
        [DataMember]
        [JsonProperty("none")]
        [ReportName("")]
        None = 0,

        /// <summary>
        /// Casting the integer 1 to this enum yields an unnamed value, so numeric input should be
        /// checked with Enum.IsDefined.
        /// </summary>
        [DataMember]
        [JsonProperty("today")]
        [ReportName("Today")]
        Today = 2,

        [DataMember]
        [JsonProperty("yesterday")]
        [ReportName("Yesterday")]
        Yesterday = 3,

        [DataMember]
        [JsonProperty("currentWeek")]
        [ReportName("CurrentWeek")]
        CurrentWeek = 4,

        [DataMember]
        [JsonProperty("pastWeek")]
        [ReportName("PastWeek")]
        PastWeek = 5,

        [DataMember]
        [JsonProperty("last7Days")]
        [ReportName("Last7Days")]
        Last7Days = 6,

        [DataMember]
        [JsonProperty("currentMonth")]
        [ReportName("CurrentMonth")]
        CurrentMonth = 7,

        [DataMember]
        [JsonProperty("pastMonth")]
        [ReportName("PastMonth")]
        PastMonth = 8,

        /// <summary>
        /// From Last30Days on, the JSON text names start with a capital letter, unlike the
        /// camel-case names above. Code matching the text exactly must use these spellings.
        /// </summary>
        [DataMember]
        [JsonProperty("Last30Days")]
        [ReportName("Last30Days")]
        Last30Days = 9,

        [DataMember]
        [JsonProperty("Last60Days")]
        [ReportName("Last60Days")]
        Last60Days = 10,

        [DataMember]
        [JsonProperty("Last90Days")]
        [ReportName("Last90Days")]
        Last90Days = 11,

        /// <summary>
        /// The member is named AllDays, but both its JSON name and its ReportName are
        /// "AllDaysToNow". Lookups by text use that string, while code refers to AllDays.
        /// </summary>
        [DataMember]
        [JsonProperty("AllDaysToNow")]
        [ReportName("AllDaysToNow")]
        AllDays = 12
    }
}
