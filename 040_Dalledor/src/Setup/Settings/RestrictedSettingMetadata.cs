/*
 * Adds the sequence of allowed values to the setting metadata.
 */
using System.Collections.Generic;
using Dalledor.Localization;

namespace Dalledor.Setup.Settings
{
    public class RestrictedSettingMetadata<T> : SettingMetadata<T>
    {
        public IEnumerable<T> ValidValues { get; set; }
    }

}
