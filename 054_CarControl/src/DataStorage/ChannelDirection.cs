/*
 * Direction of a channel, None, Entry or Exit, each with a localized string id for display.
 */
using Dalledor.Localization;

namespace CarControl.DataStorage
{
    [LocalizationScope("Automarshal.Framework.ChannelDirection")]
    public enum ChannelDirection
    {
        [StringId("None")]
        None,

        [StringId("Entry")]
        Entry,

        [StringId("Exit")]
        Exit
    }
}
