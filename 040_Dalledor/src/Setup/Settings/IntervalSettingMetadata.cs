/*
 * Adds a minimum, a maximum, a step and a SafeMode flag to the general setting metadata.
 */
using System;
using Dalledor.Localization;

namespace Dalledor.Setup.Settings
{
    public class IntervalSettingMetadata<T> : SettingMetadata<T>
    {
        public T MinimumValue { get; set; }
        public T MaximumValue { get; set; }
        public T Step { get; set; }
        public Boolean SafeMode { get; set; }
    }
}
