/*
 * Extends parameter metadata with value storage, a typed default value and a format string.
 */
using System;

namespace Dalledor.Setup.Settings
{
    public class SettingMetadata<T> : ParameterMetadata
    {
        public ISettingValueStorage<T> ValueStorage { get; set; }
        public T DefaultValue { get; set; }
        public String FormatString { get; set; }
    }
}
