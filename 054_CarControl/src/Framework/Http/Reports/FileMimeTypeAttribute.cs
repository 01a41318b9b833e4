namespace CarControl.Framework.Http.Reports
{
    using System;

    /// <summary>
    /// Attribute that marks corresponding field or property by file MIME type.
    /// </summary>
    public class FileMimeTypeAttribute : Attribute
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FileMimeTypeAttribute"/>
        /// </summary>
        /// <param name="mimeType">MIME type of the file. Example: <c>application/pdf</c>.</param>
        public FileMimeTypeAttribute(string mimeType)
        {
            // The value is stored as given; no check is made that it is a valid MIME type.
            this.MimeType = mimeType;
        }

        /// <summary>
        /// Gets MIME type.
        /// </summary>
        public string MimeType { get; }
    }
}
