using System.Diagnostics.CodeAnalysis;
using System.Xml.Linq;

namespace Dalledor.Onvif {
	/// <summary>
	/// Provides information about URI of the media to be retrieved.
	/// </summary>
	public class MediaUri {
		#region Schema

		/// <summary>
		/// Element names for the media URI fields in the ONVIF schema namespace. The namespace must
		/// match exactly or the lookups fail.
		/// </summary>
		private static class Schema {
			public static readonly XName Uri = XName.Get("Uri", "http://www.onvif.org/ver10/schema");
			public static readonly XName InvalidAfterConnect = XName.Get("InvalidAfterConnect", "http://www.onvif.org/ver10/schema");
			public static readonly XName InvalidAfterReboot = XName.Get("InvalidAfterReboot", "http://www.onvif.org/ver10/schema");
			public static readonly XName Timeout = XName.Get("Timeout", "http://www.onvif.org/ver10/schema");
		}

		#endregion

		/// <summary>
		/// Null input gives null, which lets callers pass an optional element straight in. Any
		/// other input must carry all four child elements.
		/// </summary>
		[return: NotNullIfNotNull("mediaUri")]
		internal static MediaUri Parse(XElement mediaUri) {
			if(mediaUri == null) {
				return null;
			}

			// All four children are required, so an incomplete reply throws instead of producing a
			// partial object.
			var uri = mediaUri.RequireElement(Schema.Uri);
			var invalidAfterConnect = mediaUri.RequireElement(Schema.InvalidAfterConnect);
			var invalidAfterReboot = mediaUri.RequireElement(Schema.InvalidAfterReboot);
			var timeout = mediaUri.RequireElement(Schema.Timeout);

			// The Uri constructor throws on a relative or malformed address. The TimeSpan cast
			// expects an XML duration such as PT60S, which gives 60 seconds.
			return new MediaUri(
				new System.Uri((string)uri),
				(bool)invalidAfterConnect,
				(bool)invalidAfterReboot,
				(System.TimeSpan)timeout
			);
		}

		/// <summary>
		/// Initializes new instance of <see cref="MediaUri"/> class with the specified values.
		/// </summary>
		/// <param name="uri">The actual information of the media.</param>
		/// <param name="invalidAfterConnect">The value that indicates whether the specified parameter is invalid.</param>
		/// <param name="invalidAfterReboot">The value that indicates whether the specified parameter is invalidated after reboot.</param>
		/// <param name="timeout">The timeout parameter of how long the URI is valid.</param>
		public MediaUri(System.Uri uri, bool invalidAfterConnect, bool invalidAfterReboot, System.TimeSpan timeout) {
			Uri = uri;
			InvalidAfterConnect = invalidAfterConnect;
			InvalidAfterReboot = invalidAfterReboot;
			Timeout = timeout;
		}

		/// <summary>
		/// Gets the actual information of the media.
		/// </summary>
		public System.Uri Uri { get; }

		/// <summary>
		/// Gets the value that indicates whether the specified parameter is invalid.
		/// </summary>
		public bool InvalidAfterConnect { get; }

		/// <summary>
		/// Gets the value that indicates whether the specified parameter is invalidated after reboot.
		/// </summary>
		public bool InvalidAfterReboot { get; }

		/// <summary>
		/// Gets the timeout parameter of how long the URI is valid.
		/// </summary>
		public System.TimeSpan Timeout { get; }
	}
}
