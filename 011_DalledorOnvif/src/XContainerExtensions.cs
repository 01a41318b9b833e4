/*
 * Looks up required child elements and attributes. When one is missing it throws a
 * MessageFormatException whose message spells out the path from the root. For a Fault element
 * under Envelope and Body that lacks Code, the message is "Envelope->Body->Fault->Code element is
 * missing".
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;
using System.Xml.Linq;

namespace Dalledor.Onvif
{
	internal static class XContainerExtensions
	{
		/// <summary>
		/// Pushes the element and each Parent onto a stack, then pops it so names come out root
		/// first, each followed by "-&gt;". The element must be non-null, since the first loop
		/// reads it before any check.
		/// </summary>
		private static void BuildPath(XElement e, StringBuilder sb)
		{
			var stack = new Stack<XElement>();
			do
			{
				stack.Push(e);
				e = e.Parent;
			}
			while (e != null);
			do
			{
				sb.Append(stack.Pop().Name.LocalName);
				sb.Append("->");
			}
			while (stack.Count > 0);
		}

		private static Exception GetMissingElementException(this XContainer container, XName name)
		{
			var sb = new StringBuilder();
			// When the container is an XDocument rather than an element, no path is built and the
			// message starts with the missing name.
			if (container is XElement e)
				BuildPath(e, sb);

			sb.Append(name.LocalName);
			sb.Append(" element is missing");
			return new MessageFormatException(sb.ToString());
		}

		private static Exception GetMissingAttributeException(this XElement element, XName name)
		{
			var sb = new StringBuilder();
			BuildPath(element, sb);
			sb.Append(name.LocalName);
			sb.Append(" attribute is missing");
			return new MessageFormatException(sb.ToString());
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static XElement RequireElement(this XContainer container, XName name)
			=> container.Element(name) ?? throw GetMissingElementException(container, name);

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static XAttribute RequireAttribute(this XElement element, XName name)
			=> element.Attribute(name) ?? throw GetMissingAttributeException(element, name);
	}
}
