/*
 * Pairs a localized label, which must not be null, with a raw value that may be null; ToString
 * renders them as 'label: value'.
 */
using Dalledor.Localization;

namespace Dalledor.Video.IPConf
{
    public class DeviceInformationValue
    {
        public DeviceInformationValue(IStringSource name, string value)
        {
            Verify.Argument.IsNotNull(name, nameof(name));

            Name = name;
            Value = value;
        }

        public IStringSource Name { get; }
        public string Value { get; }

        public override string ToString()
        {
            return Name.Value + ": " + Value;
        }
    }
}
