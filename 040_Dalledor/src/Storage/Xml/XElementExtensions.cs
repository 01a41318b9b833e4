/*
 * Extension helpers fetch a required attribute or child element from an XElement, and throw
 * ArgumentException naming the parent element when it is absent instead of returning null.
 */
using System;
using System.Xml.Linq;

namespace Dalledor.Storage.Xml
{
	internal static class XElementExtensions
	{
		public static XAttribute RequireAttribute(this XElement element, XName name)
		{
			return element.Attribute(name) ?? throw new ArgumentException($"{element.Name}: required attribute '{name}' does not exist.", nameof(name));
		}

		public static XElement RequireElement(this XElement element, XName name)
		{
			// Only direct children match; deeper descendants are not searched.
			return element.Element(name) ?? throw new ArgumentException($"{element.Name}: required child element '{name}' does not exist.", nameof(name));
		}
	}
}
