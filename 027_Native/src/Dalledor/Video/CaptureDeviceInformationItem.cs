/*
 * An immutable triple of name, display name and value that describes one capture device property.
 * ToString renders it as "DisplayName: Value". The constants are item names whose values equal
 * their own identifiers, for use as lookup keys.
 */
using System;

namespace Dalledor.Video
{
	[Obsolete("VideoSource and related types are deprecated. Use IImageSource instead.")]
	public class CaptureDeviceInformationItem: ICaptureDeviceInformationItem
	{
		public const string Vendor         = nameof(Vendor);
		public const string DecoderName    = nameof(DecoderName);
		public const string DecoderVendor  = nameof(DecoderVendor);
		public const string Location       = nameof(Location);

		public CaptureDeviceInformationItem(string name, string displayName, string value)
		{
			Name        = name;
			DisplayName = displayName;
			Value       = value;
		}

		public string Name        { get; }
		public string DisplayName { get; }
		public string Value       { get; }

        public override string ToString()
		{
			return string.Concat(DisplayName, ": ", Value);
		}
	}
}
