/*
 * Keeps camera manufacturers both in insertion order and in a name lookup, so
 * GetOrCreateManufacturer returns one shared instance per exact name.
 */
using System.Collections.Generic;

namespace Dalledor.Video.IPConf
{
    /// <summary>
    /// Represents a database of camera IP addresses and URLs.
    /// </summary>
    public class CameraConnectionStringsDatabase
    {
        /// <summary>
        /// The Unknown manufacturer is seeded first, so Manufacturers is never empty and asking for
        /// its name returns the shared instance.
        /// </summary>
        public CameraConnectionStringsDatabase()
        {
            _manufacturers = new List<CameraManufacturer>();
            _manufacturersLookup = new Dictionary<string, CameraManufacturer>();
            _manufacturers.Add(CameraManufacturer.Unknown);
            _manufacturersLookup.Add(CameraManufacturer.Unknown.Name, CameraManufacturer.Unknown);
        }

        /// <summary>
        /// Gets a read-only list of camera manufacturers.
        /// </summary>
        public IReadOnlyList<CameraManufacturer> Manufacturers => _manufacturers;

        public CameraManufacturer GetOrCreateManufacturer(string name)
        {
            if (!_manufacturersLookup.TryGetValue(name, out var manufacturer))
            {
                manufacturer = new CameraManufacturer(name);
                // Lookup and list are updated together, so both always hold the same
                // manufacturers.
                _manufacturersLookup.Add(name, manufacturer);
                _manufacturers.Add(manufacturer);
            }

            return manufacturer;
        }

        private readonly Dictionary<string, CameraManufacturer> _manufacturersLookup;
        private readonly List<CameraManufacturer> _manufacturers;
    }
}
