/*
 * Reads a width and height, both required integer children, from a resolution element and formats
 * them as text.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif
{
	public class VideoResolution
	{
		private static class Schema
		{
			public static readonly XName Width = XName.Get("Width", XmlNames.OnvifSchemaNamespace);
			public static readonly XName Height = XName.Get("Height", XmlNames.OnvifSchemaNamespace);
		}

		[return: NotNullIfNotNull("videoResolution")]
		internal static VideoResolution Parse(XElement videoResolution)
		{
			if (videoResolution is null)
				return null;

			var width = videoResolution.RequireElement(Schema.Width);
			var height = videoResolution.RequireElement(Schema.Height);

			return new VideoResolution((int)width, (int)height);
		}

		public VideoResolution(int width, int height)
		{
			Width = width;
			Height = height;
		}

		public int Width { get; }

		public int Height { get; }

		/// <summary>
		/// For a width of 1920 and a height of 1080 this gives "1920x1080"; values are not checked
		/// for being positive.
		/// </summary>
		public override string ToString() => $"{Width}x{Height}";
	}
}
