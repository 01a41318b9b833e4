/*
 * Creates a SOAP 1.2 mustUnderstand attribute with value 1; each call returns a new XAttribute.
 */
using System.Xml.Linq;

namespace Dalledor.Onvif {
	internal static class CommonAttributes {
		private static readonly XName MustUnderstandName =
			XName.Get("mustUnderstand", "http://www.w3.org/2003/05/soap-envelope");

		public static XAttribute MustUnderstand() {
			return new XAttribute(MustUnderstandName, 1);
		}
	}
}
