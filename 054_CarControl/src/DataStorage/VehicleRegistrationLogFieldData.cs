using System;
using System.Linq.Expressions;

using Dalledor;
using Dalledor.Localization;
namespace CarControl.DataStorage
{
    /// <summary>
    /// Vehicle registration system grid column data.
    /// </summary>
    public class VehicleRegistrationLogFieldData
    {
        /// <summary>
        /// Creates a new instance of the <see cref="VehicleRegistrationLogFieldData"/> class.
        /// </summary>
        /// <param name="type">Data record type/data record type name.</param>
        /// <param name="order">Recording display order.</param>
        /// <param name="name">Technical name of the record.</param>
        /// <param name="displayName">Shortened by length of the user-readable text about the record.</param>
        public VehicleRegistrationLogFieldData(string type, int order, string name, string displayName, Permissions permission)
        {
            // No argument is checked, so null strings are stored unchanged.
            Type = type;
            // Order only sets the display position of the column and does not identify it; Name
            // does that.
            Order = order;
            Name = name;
            DisplayName = displayName;
            // The single permission argument is kept as the Permissions flags value checked by
            // VehicleRegistrationLogFieldsFilter.
            Permissions = permission;
        }

        /// <summary>
        /// Data record type/data record type name.
        /// </summary>
        public string Type { get; }

        /// <summary>
        /// Recording display order.
        /// </summary>
        public int Order { get; }

        /// <summary>
        /// Technical name of the record.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Shortened by length of the user-readable text about the record.
        /// </summary>
        public string DisplayName { get; }

        /// <summary>
        /// Permission to access to the field.
        /// </summary>
        public Permissions Permissions { get; }
    }
}
