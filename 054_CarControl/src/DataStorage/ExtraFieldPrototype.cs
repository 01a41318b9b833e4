/*
 * Describes a built-in extra field for a vehicle registration log, and turns any log field into
 * the record used to create it or the record used to update it. Each prototype holds its position,
 * key name, value type and localized caption. Convert copies type, name, caption and permissions
 * into a VehicleRegistrationLogFieldData. ConvertToModification carries only the order, caption
 * and permissions. The overloads that take no order reuse the field's own Order.
 */
using Dalledor;
using Dalledor.Localization;

namespace CarControl.DataStorage
{
    public sealed class ExtraFieldPrototype : IVehicleRegistrationLogField, IIdentifiable<long>
    {
        /// <summary>
        /// Every prototype returns this same negative id, so Id cannot tell one prototype from
        /// another; Name has to do that.
        /// </summary>
        public const long ExtraFielPrototypeId = -2;

        public long Id => ExtraFielPrototypeId;
        public int Order { get; }
        public string Name { get; }
        public ExtraFieldType Type { get; }

        public IStringSource DisplayName { get; }

        string IVehicleRegistrationLogField.Type
        {
            get
            {
                // Turns the enum into the text the interface expects. Any value outside the five
                // listed cases also gives "String".
                switch (Type)
                {
                    case ExtraFieldType.String:
                        return "String";

                    case ExtraFieldType.Enumerable:
                        return "Enumerable";

                    case ExtraFieldType.Decimal:
                        return "Decimal";

                    case ExtraFieldType.Integer:
                        return "Integer";

                    case ExtraFieldType.Double:
                        return "Double";

                    default:
                        return "String";
                }
            }
        }
        /// <summary>
        /// Reads the localized text at the moment of the call, so a converted field gets whatever
        /// the caption says right then.
        /// </summary>
        string IVehicleRegistrationLogField.DisplayName => DisplayName.Value;
        /// <summary>
        /// The same three flags are returned for every prototype, whatever its name or type.
        /// </summary>
        public Permissions Permissions => Permissions.CanRemove | Permissions.IsDefault | Permissions.IsImmutable;

        internal ExtraFieldPrototype(int order, string name, ExtraFieldType type, IStringSource displayName)
        {
            // Order must be zero or more, the name must contain non-whitespace text, and the
            // caption must be given. Type is not checked.
            Verify.Argument.IsFalse(order < 0, nameof(order));
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            Verify.Argument.IsNotNull(displayName, nameof(displayName));

            Order = order;
            Name = name;
            Type = type;
            DisplayName = displayName;
        }
    }

    public static class ExtraFieldPrototypeExtensions
    {
        public static VehicleRegistrationLogFieldData Convert(this IVehicleRegistrationLogField extraField, int order)
        {
            Verify.Argument.IsNotNull(extraField, nameof(extraField));

            return new VehicleRegistrationLogFieldData(extraField.Type, order, extraField.Name,
                extraField.DisplayName, extraField.Permissions);
        }

        public static VehicleRegistrationLogFieldData Convert(this IVehicleRegistrationLogField extraField)
            => extraField.Convert(extraField.Order);

        public static VehicleRegistrationLogFieldModification ConvertToModification(this IVehicleRegistrationLogField extraField, int order)
        {
            Verify.Argument.IsNotNull(extraField, nameof(extraField));
            // Unlike Convert, this overload rejects a negative order. Name and type are not set on
            // the modification.
            Verify.Argument.IsFalse(order < 0, nameof(order));

            return new VehicleRegistrationLogFieldModification
            {
                NewOrder = order,
                NewDisplayName = extraField.DisplayName,
                NewPermissions = extraField.Permissions
            };
        }

        public static VehicleRegistrationLogFieldModification ConvertToModification(this IVehicleRegistrationLogField extraField)
            => extraField.ConvertToModification(extraField.Order);
    }
}
