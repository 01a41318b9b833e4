/*
 * Holds the fixed catalogue of built-in extra fields, sorted into four named groups whose captions
 * come from localized resources. The static list PrototypeGroups is built once, when the type is
 * first used. Each group has an order, a key name, a caption and a read-only list of
 * ExtraFieldPrototype entries. Groups are numbered 1 to 4. Their fields use 7 and then 9 to 29, so
 * field orders carry on across group boundaries instead of starting again in each group. The
 * constructor is private and the lists are read-only, so callers can read the catalogue but cannot
 * add or replace entries.
 */
using System;
using System.Collections.Generic;
using Dalledor;
using Dalledor.Localization;

namespace CarControl.DataStorage
{
    public sealed class ExtraFieldPrototypeGroup
    {
        /// <summary>
        /// Every caption key below is this scope plus a relative path such as "Groups.VehicleData"
        /// or "ExtraFields.Remark". That path repeats the group or field name as a separate
        /// literal, so a name and its key are kept in step by hand in each entry.
        /// </summary>
        static readonly LocalizationScope LocalizationScope = new LocalizationScope("Automarshal.ExtraFieldPrototypes");

        /// <summary>
        /// Array.AsReadOnly wraps the outer array and every inner array, so neither the group list
        /// nor any field list can be changed through these references. Each LocalizedString gets
        /// null as its second argument.
        /// </summary>
        public static readonly IReadOnlyList<ExtraFieldPrototypeGroup> PrototypeGroups = Array.AsReadOnly(new[]
        {
            new ExtraFieldPrototypeGroup(1, "VehicleData", new LocalizedString(LocalizationScope + "Groups.VehicleData", null), Array.AsReadOnly(new[]
            {
                new ExtraFieldPrototype(7, "VehicleTrailerPlate", ExtraFieldType.String,
                    new LocalizedString(LocalizationScope + "ExtraFields.VehicleTrailerPlate", null)),

                new ExtraFieldPrototype(9, "VehicleManufacturer", ExtraFieldType.String,
                    new LocalizedString(LocalizationScope + "ExtraFields.VehicleManufacturer", null)),

                new ExtraFieldPrototype(10, "VehicleModel", ExtraFieldType.String,
                    new LocalizedString(LocalizationScope + "ExtraFields.VehicleModel", null)),

                new ExtraFieldPrototype(11, "VehicleColor", ExtraFieldType.String,
                    new LocalizedString(LocalizationScope + "ExtraFields.VehicleColor", null)),

                new ExtraFieldPrototype(12, "VehicleCompanyName", ExtraFieldType.String,
                    new LocalizedString(LocalizationScope + "ExtraFields.VehicleCompanyName", null)),

                new ExtraFieldPrototype(13, "VehicleManufactureYear", ExtraFieldType.Integer,
                    new LocalizedString(LocalizationScope + "ExtraFields.VehicleManufactureYear", null))
            })),

            new ExtraFieldPrototypeGroup(2, "CargoData", new LocalizedString(LocalizationScope + "Groups.CargoData", null), Array.AsReadOnly(new[]
            {
                new ExtraFieldPrototype(14, "VisitPurpose", ExtraFieldType.String,
                    new LocalizedString(LocalizationScope + "ExtraFields.VisitPurpose", null)),

                new ExtraFieldPrototype(15, "DocumentNumber", ExtraFieldType.String,
                    new LocalizedString(LocalizationScope + "ExtraFields.DocumentNumber", null)),

                new ExtraFieldPrototype(16, "Destination", ExtraFieldType.String,
                    new LocalizedString(LocalizationScope + "ExtraFields.Destination", null)),

                new ExtraFieldPrototype(17, "CargoName", ExtraFieldType.String,
                    new LocalizedString(LocalizationScope + "ExtraFields.CargoName", null)),

                new ExtraFieldPrototype(18, "ShipperCompanyName", ExtraFieldType.String,
                    new LocalizedString(LocalizationScope + "ExtraFields.ShipperCompanyName", null)),

                new ExtraFieldPrototype(19, "ConsigneeCompanyName", ExtraFieldType.String,
                    new LocalizedString(LocalizationScope + "ExtraFields.ConsigneeCompanyName", null)),

                new ExtraFieldPrototype(20, "CargoWeight", ExtraFieldType.Double,
                    new LocalizedString(LocalizationScope + "ExtraFields.CargoWeight", null))
            })),

            new ExtraFieldPrototypeGroup(3, "PassengersData", new LocalizedString(LocalizationScope + "Groups.PassengersData", null), Array.AsReadOnly(new[]
            {
                new ExtraFieldPrototype(21, "PassengerFullName", ExtraFieldType.String,
                    new LocalizedString(LocalizationScope + "ExtraFields.PassengerFullName", null)),

                new ExtraFieldPrototype(22, "FirstPassengerFullName",
                    ExtraFieldType.String, new LocalizedString(LocalizationScope + "ExtraFields.FirstPassengerFullName", null)),

                new ExtraFieldPrototype(23, "SecondPassengerFullName",
                    ExtraFieldType.String, new LocalizedString(LocalizationScope + "ExtraFields.SecondPassengerFullName", null)),

                new ExtraFieldPrototype(24, "ThirdPassengerFullName",
                    ExtraFieldType.String, new LocalizedString(LocalizationScope + "ExtraFields.ThirdPassengerFullName", null)),

                new ExtraFieldPrototype(25, "FourthPassengerFullName",
                    ExtraFieldType.String, new LocalizedString(LocalizationScope + "ExtraFields.FourthPassengerFullName", null)),

                new ExtraFieldPrototype(26, "PassengersFullName",
                    ExtraFieldType.String, new LocalizedString(LocalizationScope + "ExtraFields.PassengersFullName", null))
            })),

            new ExtraFieldPrototypeGroup(4, "OtherData", new LocalizedString(LocalizationScope + "Groups.OtherData", null), Array.AsReadOnly(new[]
            {
                new ExtraFieldPrototype(27, "Remark", ExtraFieldType.String,
                    new LocalizedString(LocalizationScope + "ExtraFields.Remark", null)),

                new ExtraFieldPrototype(28, "Comment", ExtraFieldType.String,
                    new LocalizedString(LocalizationScope + "ExtraFields.Comment", null)),

                new ExtraFieldPrototype(29, "CreatedBy", ExtraFieldType.String,
                    new LocalizedString(LocalizationScope + "ExtraFields.CreatedBy", null))
            }))
        });

        /// <summary>
        /// Runs once, the first time the type is used. C# runs the static field initializers above
        /// before this body, so every LocalizedString in PrototypeGroups already exists when the
        /// assembly's locale resources are loaded.
        /// </summary>
        static ExtraFieldPrototypeGroup()
        {
            Locales.LoadFromAssembly(typeof(ExtraFieldPrototypeGroup).Assembly);
        }

        /// <summary>
        /// Position of the group itself, separate from the Order values of the fields inside it.
        /// Example: group 2 holds fields 14 to 20.
        /// </summary>
        public int Order { get; }
        public string Name { get; }
        public IStringSource DisplayName { get; }
        /// <summary>
        /// The same list object that was passed to the constructor; it is stored by reference, not
        /// copied.
        /// </summary>
        public IReadOnlyList<ExtraFieldPrototype> ExtraFieldPrototypes { get; }

        /// <summary>
        /// Private, so the static list above is the only place that creates groups.
        /// </summary>
        ExtraFieldPrototypeGroup(int order, string name, IStringSource displayName, IReadOnlyList<ExtraFieldPrototype> extraFieldPrototypes)
        {
            // The order must not be negative, the name needs non-whitespace text, and the caption
            // and the field list must both be given.
            Verify.Argument.IsFalse(order < 0, nameof(order));
            Verify.Argument.IsNeitherNullNorWhitespace(name, nameof(name));
            Verify.Argument.IsNotNull(displayName, nameof(displayName));
            Verify.Argument.IsNotNull(extraFieldPrototypes,  nameof(extraFieldPrototypes));
            // IsPositive on Count rejects an empty list, so every group has at least one field.
            Verify.Argument.IsPositive(extraFieldPrototypes.Count, nameof(extraFieldPrototypes));

            Order = order;
            Name = name;
            DisplayName = displayName;
            ExtraFieldPrototypes = extraFieldPrototypes;
        }
    }
}
