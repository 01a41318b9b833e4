namespace CarControl.Framework.Http.Reports
{
    using System.Reflection;

    /// <summary>
    /// Shared extension methods for <see cref="ReportTimeRangeType"/>
    /// </summary>
    public static class ReportTypeExtension
    {
        /// <summary>
        /// Calculates GetReportName for the supplied report format.
        /// </summary>
        /// <returns><see cref="ReportNameAttribute.ReportName"/>.
        /// </returns>
        public static string GetReportName(this ReportTimeRangeType reportFormat)
        {
            // Looks up the attribute on the enum field of this value; a value with no named member
            // fails at memInfo[0].
            var memInfo = reportFormat.GetType().GetMember(reportFormat.ToString());
            var attributes = memInfo[0].GetCustomAttributes(typeof(ReportNameAttribute), false);
            // Values without the attribute fall back to "StandardReport".
            return attributes.Length > 0 ? ((ReportNameAttribute)attributes[0]).ReportName : "StandardReport";
        }
    }
}
