/*
 * Turns a video encoder configuration element into an immutable object. The token, name and use
 * count come from ConfigurationEntity.ParseBase. Encoding, Resolution, Quality, Multicast and
 * SessionTimeout must be present, and a missing one throws a MessageFormatException naming the
 * path to it. RateControl, MPEG4 and H264 may be absent. VideoRateControl.Parse returns null for a
 * missing element, and the other two are passed on as possibly null.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif
{
	public class VideoEncoderConfiguration : ConfigurationEntity
	{
		private static class Schema
		{
			public static readonly XName Encoding = XName.Get("Encoding", XmlNames.OnvifSchemaNamespace);
			public static readonly XName Resolution = XName.Get("Resolution", XmlNames.OnvifSchemaNamespace);
			public static readonly XName Quality = XName.Get("Quality", XmlNames.OnvifSchemaNamespace);
			public static readonly XName RateControl = XName.Get("RateControl", XmlNames.OnvifSchemaNamespace);
			public static readonly XName MPEG4 = XName.Get("MPEG4", XmlNames.OnvifSchemaNamespace);
			public static readonly XName H264 = XName.Get("H264", XmlNames.OnvifSchemaNamespace);
			public static readonly XName Multicast = XName.Get("Multicast", XmlNames.OnvifSchemaNamespace);
			public static readonly XName SessionTimeout = XName.Get("SessionTimeout", XmlNames.OnvifSchemaNamespace);
			/// <summary>
			/// GuaranteedFrameRate is an attribute with no namespace, so it is matched by local
			/// name alone, unlike the child elements above.
			/// </summary>
			public static readonly XName GuaranteedFrameRate = XName.Get("GuaranteedFrameRate");
		}

		/// <summary>
		/// The attribute tells nullable analysis that a non-null element gives a non-null result;
		/// null input returns null.
		/// </summary>
		[return: NotNullIfNotNull("configuration")]
		internal static VideoEncoderConfiguration Parse(XElement configuration)
		{
			if (configuration is null)
				return null;

			ParseBase(configuration, out string token, out string name, out int userCount);

			var encoding = configuration.RequireElement(Schema.Encoding);
			var resolution = configuration.RequireElement(Schema.Resolution);
			var quality = configuration.RequireElement(Schema.Quality);
			var rateControl = configuration.Element(Schema.RateControl);
			var mpeg4 = configuration.Element(Schema.MPEG4);
			var h264 = configuration.Element(Schema.H264);
			var multicast = configuration.RequireElement(Schema.Multicast);
			var sessionTimeout = configuration.RequireElement(Schema.SessionTimeout);
			var guaranteedFrameRate = configuration.Attribute(Schema.GuaranteedFrameRate);

			// Conversions use XML schema rules. Encoding text is kept as a raw string. The float
			// cast of Quality throws FormatException on non-numeric text. The TimeSpan cast
			// expects an XML duration such as PT60S, meaning 60 seconds, and throws on other
			// formats. A missing GuaranteedFrameRate attribute means false. A present one must be
			// xs:boolean text ("true", "false", "1" or "0"), or the cast throws FormatException.
			// Resolution is passed after Multicast to match the constructor's parameter order.
			return new VideoEncoderConfiguration(
				token,
				name,
				userCount,
				(string)encoding,
				(float)quality,
				VideoRateControl.Parse(rateControl),
				Mpeg4Configuration.Parse(mpeg4),
				H264Configuration.Parse(h264),
				MulticastConfiguration.Parse(multicast),
				VideoResolution.Parse(resolution),
				(TimeSpan)sessionTimeout,
				guaranteedFrameRate != null && (bool)guaranteedFrameRate
				);
		}

		public VideoEncoderConfiguration(
			string token,
			string name,
			int useCount,
			string encoding,
			float quality,
			VideoRateControl rateControl,
			Mpeg4Configuration mpeg4,
			H264Configuration h264,
			MulticastConfiguration multicast,
			VideoResolution resolution,
			TimeSpan sessionTiomeout,
			bool guaranteedFrameRate)
			: base(token, name, useCount)
		{
			Encoding = encoding;
			Quality = quality;
			RateControl = rateControl;
			MPEG4 = mpeg4;
			H264 = h264;
			Multicast = multicast;
			Resolution = resolution;
			SessionTimeout = sessionTiomeout;
			GuaranteedFrameRate = guaranteedFrameRate;
		}

		public string Encoding { get; }

		public VideoResolution Resolution { get; }

		public float Quality { get; }

		public VideoRateControl RateControl { get; }

		public Mpeg4Configuration MPEG4 { get; }

		public H264Configuration H264 { get; }

		public MulticastConfiguration Multicast { get; }

		public TimeSpan SessionTimeout { get; }

		public bool GuaranteedFrameRate { get; }
	}
}
