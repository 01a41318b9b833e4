/*
 * Builds a video source configuration from its element. The shared token, name and use count come
 * from ConfigurationEntity.ParseBase. Then come a required SourceToken and Bounds, an optional
 * ViewMode attribute, and an optional Rotate setting nested under Extension. A missing required
 * child throws a MessageFormatException carrying the element path.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif
{
	public class VideoSourceConfiguration : ConfigurationEntity
	{
		private static class Schema
		{
			/// <summary>
			/// ViewMode has no namespace because it is read as an attribute; every other name here
			/// is a child element in the ONVIF schema namespace.
			/// </summary>
			public static readonly XName ViewMode = XName.Get("ViewMode");
			public static readonly XName SourceToken = XName.Get("SourceToken", XmlNames.OnvifSchemaNamespace);
			public static readonly XName Bounds = XName.Get("Bounds", XmlNames.OnvifSchemaNamespace);
			public static readonly XName Extension = XName.Get("Extension", XmlNames.OnvifSchemaNamespace);
			public static readonly XName Rotate = XName.Get("Rotate", XmlNames.OnvifSchemaNamespace);
			public static readonly XName LensDescription = XName.Get("LensDescription", XmlNames.OnvifSchemaNamespace);
			public static readonly XName SceneOrientation = XName.Get("SceneOrientation", XmlNames.OnvifSchemaNamespace);
		}

		[return: NotNullIfNotNull("configuration")]
		internal static VideoSourceConfiguration Parse(XElement configuration)
		{
			if (configuration is null)
				return null;

			ParseBase(configuration, out string token, out string name, out int userCount);

			var viewMode = configuration.Attribute(Schema.ViewMode);
			var sourceToken = configuration.RequireElement(Schema.SourceToken);
			var bounds = configuration.RequireElement(Schema.Bounds);
			// Either Extension or its Rotate child may be missing, and in both cases null is
			// passed on to Rotate.Parse.
			var rotate = configuration.Element(Schema.Extension)?.Element(Schema.Rotate);

			// The string cast of an absent attribute is null, so ViewMode may be null, while
			// SourceToken comes from a required element and is never null.
			return new VideoSourceConfiguration(
				token,
				name,
				userCount,
				(string)sourceToken,
				(string)viewMode,
				IntRectangle.Parse(bounds),
				Onvif.Rotate.Parse(rotate));
		}

		public VideoSourceConfiguration(
			string token,
			string name,
			int useCount,
			string sourceToken,
			string viewMode,
			IntRectangle bounds,
			Rotate rotate)
			: base(token, name, useCount)
		{
			SourceToken = sourceToken;
			ViewMode = viewMode;
			Bounds = bounds;
			Rotate = rotate;
		}

		public string SourceToken { get; }

		public string ViewMode { get; }

		public IntRectangle Bounds { get; }

		public Rotate Rotate { get; }
	}
}
