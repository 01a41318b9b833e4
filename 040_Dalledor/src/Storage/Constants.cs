using System.Xml.Linq;

namespace Dalledor.Storage
{
    /// <summary>
    /// These names have to match what the writers emit, or saved parameters will not read back.
    /// </summary>
    internal static class Constants
    {
        #region Public

        /// <summary>
        /// The default attribute name.
        /// </summary>
        public const string DefaultAttributeName = "Value";
        /// <summary>
        /// The default attribute XName.
        /// </summary>
        public static readonly XName XDefaultAttributeName = XName.Get(DefaultAttributeName);

        #endregion
    }
}
