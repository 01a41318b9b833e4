/*
 * Immutable vehicle type: a name, a space ratio, a default flag, and an optional description and
 * comment.
 */
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class VehicleTypeData
    {
        [NotNull]
        public string Name { get; }

        [CanBeNull]
        public string Description { get; }

        [CanBeNull]
        public string Comment { get; }

        public double SpaceRatio { get; }

        public bool IsDefault { get; }

        public VehicleTypeData(string name, double spaceRatio, bool isDefault = false, string description = null, string comment = null)
        {
            Verify.Argument.IsNotNull(name, nameof(name));
            // The name length is checked against the range 0 to 100, so a 150-character name is
            // rejected.
            Verify.Argument.IsInRange(0, name.Length, 100, nameof(name)); // Строка должна содержать от 0 до 100 символов.

            Name = name;
            Description = description;
            Comment = comment;
            SpaceRatio = spaceRatio;
            IsDefault = isDefault;
        }
    }
}
