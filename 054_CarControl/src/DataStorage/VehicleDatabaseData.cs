using System.Collections.Generic;

using Dalledor;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Provides basic vehicle database data.
    /// </summary>
    public sealed class VehicleDatabaseData
    {
        /// <summary>
        /// Creates new instance of the <see cref="VehicleDatabaseData"/> class.
        /// </summary>
        /// <param name="order">Order of display.</param>
        /// <param name="name">Technical database name of vehicles.</param>
        /// <param name="displayName">Human-readable database name of vehicles.</param>
        /// <param name="color">Database color.</param>
        /// <param name="permissions">Database permissions.</param>
        /// <param name="status">Database status.</param>
        /// <param name="dataFields">Data fields.</param>
        /// <param name="passTemplateData">Database pass template.</param>
        /// <param name="defaultVehicleTypeId">The default vehicle type for new records.</param>
        public VehicleDatabaseData(
            int order,
            [NotNull] string name,
            [NotNull] string displayName,
            int color,
            Permissions permissions,
            VehicleDatabaseStatus status,
            IReadOnlyList<VehicleDataFieldData> dataFields,
            [NotNull] PassTemplateData passTemplateData,
            long? defaultVehicleTypeId)
        {
            // Both names must contain a non-whitespace character.
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            Verify.Argument.IsNeitherNullNorWhitespace(displayName, nameof(displayName));
            // The pass template is required, but dataFields may be null and is stored as given.
            Verify.Argument.IsNotNull(passTemplateData, nameof(passTemplateData));

            Order = order;
            Name = name;
            DisplayName = displayName;
            // Color is an int holding the color value as given; no format is checked here.
            Color = color;
            Permissions = permissions;
            Status = status;
            DataFields = dataFields;
            PassTemplateData = passTemplateData;
            // A null default vehicle type means new records get no default type.
            DefaultVehicleTypeId = defaultVehicleTypeId;
        }

        /// <summary>
        /// Order of display.
        /// </summary>
        public int Order { get; }

        /// <summary>
        /// Technical database name of vehicles.
        /// </summary>
        [NotNull]
        public string Name { get; }

        /// <summary>
        /// Human-readable database name of vehicles.
        /// </summary>
        [NotNull]
        public string DisplayName { get; }

        /// <summary>
        /// Database color.
        /// </summary>
        public int Color { get; }

        /// <summary>
        /// Database permissions.
        /// </summary>
        public Permissions Permissions { get; }

        /// <summary>
        /// Database status.
        /// </summary>
        public VehicleDatabaseStatus Status { get; }

        /// <summary>
        /// Data fields.
        /// </summary>
        [CanBeNull]
        public IReadOnlyList<VehicleDataFieldData> DataFields { get; }

        /// <summary>
        /// Database pass template.
        /// </summary>
        [NotNull]
        public PassTemplateData PassTemplateData { get; }

        /// <summary>
        /// The default vehicle type for new records.
        /// </summary>
        public long? DefaultVehicleTypeId { get;  }
    }
}
