using System.Collections;
using System.Collections.Generic;

namespace Dalledor.Video {
    /// <summary>
    /// Provides standard names for capture device information.
    /// </summary>
    /// <inheritdoc />
    public class CaptureDeviceInformationItem : ICaptureDeviceInformationItem {

        /// <summary>
        /// Vendor
        /// </summary>
        public const string Vendor = nameof(Vendor);

        /// <summary>
        /// Decoder name
        /// </summary>
        public const string DecoderName = nameof(DecoderName);

        /// <summary>
        /// Decoder vendor.
        /// </summary>
        public const string DecoderVendor = nameof(DecoderVendor);

        /// <summary>
        /// Location.
        /// </summary>
        public const string Location = nameof(Location);

        /// <summary>
        /// There are no argument checks here, and any value, including null, is stored.
        /// </summary>
        public CaptureDeviceInformationItem(string name, string displayName, string value) {
            Name = name;
            DisplayName = displayName;
            Value = value;
        }

        /// <inheritdoc />
        public string Name { get; }

        /// <inheritdoc />
        public string DisplayName { get; }

        /// <inheritdoc />
        public string Value { get; }

        /// <inheritdoc />
        public override string ToString() {
            // For example, display name "Vendor" and value "abc" give "Vendor: abc".
            return $"{DisplayName}: {Value}";
        }
    }

    /// <summary>
    /// Provides information about capture device.
    /// </summary>
    public class CaptureDeviceInformation : ICaptureDeviceInformation {

        public CaptureDeviceInformation() {
            // The default comparer makes names case-sensitive, so "Vendor" and "vendor" are
            // separate items.
            _information = new Dictionary<string, ICaptureDeviceInformationItem>();
        }

        private readonly Dictionary<string, ICaptureDeviceInformationItem> _information;

        /// <summary>
        /// Add information item with specified name, displayed name and value.
        /// </summary>
        /// <param name="name">Name.</param>
        /// <param name="displayName">Displayed name.</param>
        /// <param name="value">Value.</param>
        public void AddInformation(string name, string displayName, string value) {
            // Dictionary.Add throws ArgumentException for a name already present and
            // ArgumentNullException for a null name.
            _information.Add(name, new CaptureDeviceInformationItem(name, displayName, value));
        }

        /// <summary>
        /// Add information item.
        /// </summary>
        /// <exception cref="VerifyArgumentException"><paramref name="item"/> is null.</exception>
        public void AddInformation(ICaptureDeviceInformationItem item) {
            Verify.Argument.IsNotNull(item, nameof(item));
            // The item is keyed by its Name at the time it is added.
            _information.Add(item.Name, item);
        }

        /// <inheritdoc />
        public ICaptureDeviceInformationItem this[string name] => _information.TryGetValue(name, out var item) ? item : null;

        /// <inheritdoc />
        public int Count => _information.Count;

        /// <inheritdoc />
        public IEnumerator<ICaptureDeviceInformationItem> GetEnumerator() {
            // Items are enumerated in Dictionary.Values order, which is not guaranteed to be
            // insertion order.
            return _information.Values.GetEnumerator();
        }

        /// <inheritdoc />
        IEnumerator IEnumerable.GetEnumerator() {
            return _information.Values.GetEnumerator();
        }
    }
}
