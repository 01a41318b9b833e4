/*
 * A string-identified trigger key with a localized display name and description, plus a settable
 * UserKeyName.
 */
using CarControl.DataStorage;
using Dalledor;
using Dalledor.Localization;

namespace CarControl.Framework.Triggers
{
    public interface ITriggerKeyDefinition : IIdentifiable<string>
    {
        [NotNull]
        IStringSource DisplayName { get; }

        [NotNull]
        IStringSource Description { get; }

        string UserKeyName { get; set; }
    }
}
