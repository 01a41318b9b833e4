/*
 * Reads a video rate control element with three required integer children: frame rate limit,
 * encoding interval and bitrate limit. A missing child throws a MessageFormatException with its
 * path, and a null element gives null.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif
{
	public class VideoRateControl
	{
		private static class Schema
		{
			public static readonly XName FrameRateLimit = XName.Get("FrameRateLimit", XmlNames.OnvifSchemaNamespace);
			public static readonly XName EncodingInterval = XName.Get("EncodingInterval", XmlNames.OnvifSchemaNamespace);
			public static readonly XName BitrateLimit = XName.Get("BitrateLimit", XmlNames.OnvifSchemaNamespace);
		}

		[return: NotNullIfNotNull("rateControl")]
		internal static VideoRateControl Parse(XElement rateControl)
		{
			if (rateControl is null)
				return null;

			var frameRateLimit = rateControl.RequireElement(Schema.FrameRateLimit);
			var encodingInterval = rateControl.RequireElement(Schema.EncodingInterval);
			var bitrateLimit = rateControl.RequireElement(Schema.BitrateLimit);

			// The int casts parse the text with XML rules. "25" gives 25, while "25.0" or empty
			// text throws FormatException. A value beyond the Int32 range throws
			// OverflowException.
			return new VideoRateControl((int)frameRateLimit, (int)encodingInterval, (int)bitrateLimit);
		}

		public VideoRateControl(int frameRateLimit, int encodingInterval, int bitrateLimit)
		{
			FrameRateLimit = frameRateLimit;
			EncodingInterval = encodingInterval;
			BitrateLimit = bitrateLimit;
		}

		public int FrameRateLimit { get; }

		public int EncodingInterval { get; }

		public int BitrateLimit { get; }
	}
}
