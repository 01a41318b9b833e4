namespace CarControl.Framework.Http.Reports
{
    using System.Reflection;

    /// <summary>
    /// Shared extension methods for <see cref="ReportFormat"/>
    /// </summary>
    public static class ReportFormatExtension
    {
        /// <summary>
        /// Calculates MIME type for the supplied report format.
        /// </summary>
        /// <returns><see cref="FileMimeTypeAttribute.MimeType"/> property value if corresponding attribute is specified on the <paramref name="reportFormat"/>.
        /// Otherwise <c>"application/octet-stream"</c> value will be returned.</returns>
        /// <remarks>This is an extension method and could be called with the following syntax:
        /// <code>ReportFormat.Pdf.GetMimeType()</code></remarks>
        public static string GetMimeType(this ReportFormat reportFormat)
        {
            // The enum value's name is used to find its field, so a value with no named member,
            // such as a combined or out-of-range number, fails at memInfo[0].
            var memInfo = reportFormat.GetType().GetMember(reportFormat.ToString());
            var attributes = memInfo[0].GetCustomAttributes(typeof(FileMimeTypeAttribute), false);
            // Formats without the attribute are served as generic binary data.
            return attributes.Length > 0 ? ((FileMimeTypeAttribute)attributes[0]).MimeType : "application/octet-stream";
        }
    }
}
