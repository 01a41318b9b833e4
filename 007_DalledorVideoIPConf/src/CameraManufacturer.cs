using System.Collections.Generic;

namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// Represents a manufacturer of IP cameras.
    /// </summary>
    public sealed class CameraManufacturer
    {
        /// <summary>
        /// Unknown manufacturer.
        /// </summary>
        public static CameraManufacturer Unknown { get; } = Predefined.UnknownCameraManufacturer;

        public CameraManufacturer(string name)
        {
            Name = name;
            _modelsLookup = new Dictionary<string, CameraModel>();
            _models = new List<CameraModel>();
        }

        /// <summary>
        /// Gets a name of the manufacturer.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets a list of camera models associated with this manufacturer.
        /// </summary>
        public IReadOnlyList<CameraModel> Models => _models;

        /// <summary>
        /// Returns the existing model for a name, or creates one and appends it so that Models
        /// keeps insertion order.
        /// </summary>
        public CameraModel GetOrCreateModel(string modelName)
        {
            if (!_modelsLookup.TryGetValue(modelName, out var model))
            {
                model = new CameraModel(this, modelName);
                _modelsLookup.Add(model.Name, model);
                _models.Add(model);
            }
            return model;
        }

        public override string ToString()
        {
            return Name;
        }

        private readonly Dictionary<string, CameraModel> _modelsLookup;
        private readonly List<CameraModel> _models;
    }
}
