namespace CarControl.Framework.Http.Reports
{
    using System;

    /// <summary>
    /// Attribute that marks corresponding field or property by report name.
    /// </summary>
    public class ReportNameAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportNameAttribute"/>
        /// </summary>
        /// <param name="reportName">Имя отчета. Example: StandardReport.jrxml</param>
        public ReportNameAttribute(string reportName)
        {
            // The name is stored as given, with no check for null or format.
            this.ReportName = reportName;
        }

        /// <summary>
        /// Gets ReportName
        /// </summary>
        public string ReportName { get; }
    }
}
