using System;
using System.Linq.Expressions;

using Dalledor;
using Dalledor.Localization;

namespace CarControl.DataStorage
{
    /// <summary>
    /// Filters for obtaining data from the vehicle registration system grid columns table.
    /// </summary>
    public sealed class VehicleRegistrationLogFieldsFilter : BaseFilter<IVehicleRegistrationLogField>, IFilter
    {
        /// <summary>
        /// Data record identifier in the vehicle registration system grid columns table.
        /// </summary>
        [CanBeNull]
        public long? Id { get; }

        /// <summary>
        /// Technical record name.
        /// </summary>
        [CanBeNull]
        public string Name { get; }

        /// <summary>
        /// Record display name.
        /// </summary>
        [CanBeNull]
        public string DisplayName { get; }

        /// <summary>
        /// Permission to access to the vehicle registration system grid column.
        /// </summary>
        [CanBeNull]
        public Permissions? Permissions { get; }

        /// <summary>
        /// Creates a new instance of the <see cref="VehicleRegistrationLogFieldsFilter"/> class.
        /// </summary>
        public VehicleRegistrationLogFieldsFilter(Expression<Func<IVehicleRegistrationLogField, bool>> expression) : base(expression)
        {
        }

        /// <summary>
        /// Creates a new instance of the <see cref="VehicleRegistrationLogFieldsFilter"/> class.
        /// </summary>
        /// <param name="id">Data record identifier in the vehicle registration system grid columns table.</param>
        /// <param name="name">Technical record name.</param>
        /// <param name="displayName">Record display name.</param>
        /// <param name="permissions">Permission to access to the vehicle registration system grid column.</param>
        public VehicleRegistrationLogFieldsFilter(
            long? id = null,
            string name = null,
            string displayName = null,
            Permissions? permissions = null) : base(GetExpression(id, name, displayName, permissions))
        {
            // The properties keep the raw arguments so callers can read which criteria were set,
            // while the base class receives the expression built from them.
            Id = id;
            Name = name;
            DisplayName = displayName;
            Permissions = permissions;
        }

        /// <summary>
        /// Builds the predicate passed to the base filter from whichever criteria are non-null.
        /// </summary>
        private static Expression<Func<IVehicleRegistrationLogField, bool>> GetExpression(
            long? id = null,
            string name = null,
            string displayName = null,
            Permissions? permissions = null)
        {
            FilterBuilder<IVehicleRegistrationLogField> builder = new FilterBuilder<IVehicleRegistrationLogField>();
            IFilter<IVehicleRegistrationLogField> result = null;

            // The builder combines each set criterion with the earlier ones by And, so all set
            // criteria must match.
            if (id.HasValue)
                result = builder.Create(x => x.Id == id.Value);

            if (name != null)
                result = builder.Create(x => x.Name == name);

            if (displayName != null)
                result = builder.Create(x => x.DisplayName == displayName);

            // HasFlag matches columns that hold all bits of the requested permissions, not only
            // columns whose permissions are exactly equal.
            if (permissions != null)
                result = builder.Create(x => x.Permissions.HasFlag(permissions.Value));

            // With no criteria set, the fallback Id > 0 matches every stored row, since stored
            // rows have positive identifiers.
            return result != null
                ? result.Expression
                : x => x.Id > 0;
        }
    }
}
