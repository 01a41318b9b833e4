/*
 * Keeps descriptive name, display-name and value items about a capture device, keyed by item name,
 * and exposes them as an enumerable collection. Items are added either from three strings, which
 * are wrapped in a CaptureDeviceInformationItem, or as ready-made items. Adding a name that is
 * already present throws from the underlying Dictionary.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Dalledor.RuntimeModel;

namespace Dalledor.Video
{
	[Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
	public class CaptureDeviceInformation: ICaptureDeviceInformation, IEnumerable<ICaptureDeviceInformationItem>
	{
		private readonly Dictionary<string, ICaptureDeviceInformationItem> _information;

        public CaptureDeviceInformation()
        {
            _information = new Dictionary<string, ICaptureDeviceInformationItem>();
        }

        public void AddInformation(string name, string displayName, string value)
        {
            _information.Add(name, new CaptureDeviceInformationItem(name, displayName, value));
        }

        public void AddInformation(ICaptureDeviceInformationItem item)
        {
            // Item.Name becomes the key, so an item with a null name would make Dictionary.Add
            // throw.
            Verify.Argument.IsNotNull(item, nameof(item));
            _information.Add(item.Name, item);
        }

        /// <summary>
        /// An unknown name yields null rather than throwing, so callers must check the result.
        /// </summary>
        public ICaptureDeviceInformationItem this[string name] => _information.TryGetValue(name, out var item) ? item : null;
        public int Count => _information.Count;
        public IEnumerator<ICaptureDeviceInformationItem> GetEnumerator() => _information.Values.GetEnumerator();
		IEnumerator IEnumerable.GetEnumerator() => _information.Values.GetEnumerator();
	}
}
