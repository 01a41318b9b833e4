/*
 * Optional criteria for selecting vehicle types by id, text fields, space ratio or default flag,
 * each null unless given.
 */
using Dalledor;

namespace CarControl.DataStorage
{
    public sealed class VehicleTypeFilter : IFilter
    {
        [CanBeNull]
        public long? Id { get; }

        [CanBeNull]
        public string Name { get; }

        [CanBeNull]
        public string Description { get; }

        [CanBeNull]
        public string Comment { get; }

        public double? SpaceRatio { get; }

        public bool? IsDefault { get; }

        /// <summary>
        /// Arguments are stored unchanged, with none of the length checks that VehicleTypeData
        /// applies.
        /// </summary>
        public VehicleTypeFilter(long? id = null, string name = null, string description = null, string comment = null,
                                 double? spaceRatio = null, bool? isDefault = null)
        {
            Id = id;
            Name = name;
            Description = description;
            Comment = comment;
            SpaceRatio = spaceRatio;
            IsDefault = isDefault;
        }
    }
}
