using System.Collections.Generic;

namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// Represents a camera model.
    /// </summary>
    public sealed class CameraModel
    {
        /// <summary>
        /// Unknown camera.
        /// </summary>
        public static CameraModel Unknown { get; } = Predefined.UnknownCameraModel;

        internal CameraModel(CameraManufacturer manufacturer, string name)
        {
            Manufacturer = manufacturer;
            Name = name;

            _connectionStrings = new List<CameraConnectionString>();
        }

        /// <summary>
        /// Gets a manufacturer of the camera.
        /// </summary>
        public CameraManufacturer Manufacturer { get; }

        /// <summary>
        /// Gets a name of the camera model.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets a list of URLs strings associated with this camera model.
        /// </summary>
        public IReadOnlyList<CameraConnectionString> ConnectionStrings => _connectionStrings;

        /// <summary>
        /// Setting CameraModel here ties the string to this model. Adding the same instance to a
        /// second model re-points it while the first list still holds it.
        /// </summary>
        public void AddConnectionString(CameraConnectionString connectionString)
        {
            _connectionStrings.Add(connectionString);
            connectionString.CameraModel = this;
        }

        public override string ToString()
        {
            return Name;
        }

        private readonly List<CameraConnectionString> _connectionStrings;
    }
}
