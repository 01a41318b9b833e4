/*
 * Holds a parameter's name, category and advanced flag, plus string sources for its display name
 * and description.
 */
using System;
using Dalledor.Localization;

namespace Dalledor.Setup.Settings
{
    public class ParameterMetadata
    {
        public String Name { get; set; }
        public IStringSource DisplayNameSource { get; set; }
        public Boolean IsAdvanced { get; set; }
        public SettingCategory Category { get; set; }
        public IStringSource DescriptionSource { get; set; }
    }
}
