/*
 * Adds a predicate for checking string setting values.
 */
using System;

namespace Dalledor.Setup.Settings
{
    public class StringSettingMetadata : SettingMetadata<String>
    {
        public Predicate<String> ValidateValue { get; set; }
    }
}
