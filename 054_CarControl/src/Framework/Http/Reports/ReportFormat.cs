/*
 * Report output formats. Each member pairs an explicit integer value with a short lowercase text
 * name and a MIME type string. The integers have gaps: 2, 4 and 6 are unassigned. So these exact
 * values matter wherever a format travels as a number, and a new format must take an unused number
 * rather than shift existing members.
 */
using System.Runtime.Serialization;
using Newtonsoft.Json;

namespace CarControl.Framework.Http.Reports
{
    [DataContract]
    public enum ReportFormat
    {
        /// <summary>
        /// Pdf is zero, which is also default(ReportFormat).
        /// </summary>
        [DataMember]
        [JsonProperty("pdf")]
        [FileMimeType("application/pdf")]
        Pdf = 0,
        
        [DataMember]
        [JsonProperty("txt")]
        [FileMimeType("text/plain")]
        Txt = 1,

        [DataMember]                                  // MS Word OpenXml
        [JsonProperty("docx")]
        [FileMimeType("application/vnd.openxmlformats-officedocument.wordprocessingml.document")]
        Docx = 3,

        [DataMember]                                  // MS PowerPoint OpenXml
        [JsonProperty("pptx")]
        [FileMimeType("application/vnd.openxmlformats-officedocument.presentationml.presentation")]
        Pptx = 5,

        [DataMember]                                  // MS Excel OpenXml
        [JsonProperty("xlsx")]
        [FileMimeType("application/vnd.openxmlformats-officedocument.spreadsheetml.sheet")]
        Xlsx = 7,

        /// <summary>
        /// Rtf through Zip run consecutively from 8 to 14. Casting the integer 2 to ReportFormat
        /// gives a value that matches no named member, so parsing numeric input should check
        /// Enum.IsDefined.
        /// </summary>
        [DataMember]
        [JsonProperty("rtf")]
        [FileMimeType("application/rtf")]
        Rtf = 8,
        
        [DataMember]
        [JsonProperty("xps")]
        [FileMimeType("application/vnd.ms-xpsdocument")]
        Xps = 9,
        
        [DataMember]
        [JsonProperty("html")]
        [FileMimeType("text/html")]
        Html = 10,

        [DataMember]                                 // MS XML
        [JsonProperty("xml")]
        [FileMimeType("text/xml")]
        Xml = 11,


        [DataMember]
        [JsonProperty("svg")]
        [FileMimeType("image/svg+xml")]
        Svg = 12,
        
        [DataMember]                                  // CSV файл
        [JsonProperty("csv")]
        [FileMimeType("application/octet-streaml")]
        Csv = 13,
        
        [DataMember]                                  // zip архив
        [JsonProperty("zip")]
        [FileMimeType("application/zip")]
        Zip = 14
    }
}
