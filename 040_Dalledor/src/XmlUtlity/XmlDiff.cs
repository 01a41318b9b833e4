using System;
using System.Collections.Generic;
using System.Text;
using System.Xml.Linq;

namespace Dalledor.XmlUtlity
{
	/// <summary>
	/// Represents a utility class for comparing XML documents.
	/// </summary>
	public static class XmlDiff
	{
		#region Utility Methods

		#region GetName

        /// <summary>
        /// Gets (recursivly) the name of the specified element to the specified record.
        /// </summary>
        /// <param name="object">The element.</param>
        /// <param name="builder">The string builder receiving the name.</param>
		private static void GetName(XElement @object, StringBuilder builder)
		{
			// Recurses up to the root first so that the path reads from the outermost ancestor
			// down, e.g. "root->item->name".
			var parent = @object.Parent;
			if (parent != null)
			{
				GetName(parent, builder);
				builder.Append("->");
			}
			builder.Append(@object.Name);
		}

        /// <summary>
        /// Gets the name of the specified <see cref="XAttribute"/>.
        /// </summary>
        /// <param name="attribute">The <see cref="XAttribute"/>.</param>
        /// <returns>The name.</returns>
		private static String GetName(XAttribute attribute)
		{
			var builder = new StringBuilder();
			// The attribute must belong to an element; the name is the element path plus ".attr",
			// e.g. "root->item.id".
			GetName(attribute.Parent, builder);
			builder.Append('.');
			builder.Append(attribute.Name);
			return builder.ToString();
		}

        /// <summary>
        /// Gets the name of the specified <see cref="XElement"/>.
        /// </summary>
        /// <param name="element">The <see cref="XElement"/>.</param>
        /// <returns>The name.</returns>
		private static String GetName(XElement element)
		{
			var builder = new StringBuilder();
			GetName(element, builder);
			return builder.ToString();
		}

		#endregion

		#endregion

        /// <summary>
        /// Compares the specified XML documents (contents).
        /// </summary>
        /// <param name="a">The a.</param>
        /// <param name="b">The b.</param>
		public static IEnumerable<XmlDiffChange> Compare(XDocument a, XDocument b)
		{
			Verify.Argument.IsNotNull(a, "a");
			Verify.Argument.IsNotNull(b, "b");
			// Only the root elements are compared, so comments, the declaration and processing
			// instructions never produce changes.
			return Compare(a.Root, b.Root);
		}

        /// <summary>
        /// Compares the specified attributes.
        /// </summary>
        /// <param name="a">The a.</param>
        /// <param name="b">The b.</param>
		private static IEnumerable<XmlDiffChange> CompareAttributes(IEnumerable<XAttribute> a, IEnumerable<XAttribute> b)
		{
			// Attribute names are unique within one element, so Add cannot meet a duplicate here.
			var lookup = new Dictionary<XName, XAttribute>();
			foreach (XAttribute attribute in a)
				lookup.Add(attribute.Name, attribute);
			foreach (XAttribute attribute in b)
			{
				XAttribute a1;
				if (lookup.TryGetValue(attribute.Name, out a1))
				{
					// Values are compared as strings, so "1" and "1.0" count as a change.
					if (attribute.Value != a1.Value)
						yield return
							new XmlDiffChange(XmlObjectType.Attribute,
								GetName(attribute),
								XmlDiffChangeType.Changed,
								a1.Value,
								attribute.Value);
					// Matched names are removed so that only attributes missing from b remain for
					// the Removed pass below.
					lookup.Remove(attribute.Name);
				}
				else
				{
					yield return
						new XmlDiffChange(XmlObjectType.Attribute, GetName(attribute),
							XmlDiffChangeType.Added, null, attribute.Value);
				}
			}
			// Whatever is left was present in a but not in b.
			foreach (XAttribute attribute in lookup.Values)
				yield return
					new XmlDiffChange(XmlObjectType.Attribute, GetName(attribute),
						XmlDiffChangeType.Removed, attribute.Value, null);
		}

        /// <summary>
        /// Compares the specified XML element.
        /// </summary>
        /// <param name="a">The a.</param>
        /// <param name="b">The b.</param>
		private static IEnumerable<XmlDiffChange> Compare(XElement a, XElement b)
		{
			// This is evaluated lazily: nothing is compared until the caller enumerates, and any
			// change to the documents during enumeration affects the result.
			foreach (var change in CompareAttributes(a.Attributes(), b.Attributes()))
				yield return change;
			// Same-named children of a are queued in document order so that they can be paired
			// positionally with same-named children of b.
			var lookup = new Dictionary<XName, List<XElement>>();
			foreach (XElement element in a.Elements())
			{
				List<XElement> list;
				if (!lookup.TryGetValue(element.Name, out list))
				{
					list = new List<XElement>();
					lookup.Add(element.Name, list);
				}
				list.Add(element);
			}
			foreach (XElement element in b.Elements())
			{
				List<XElement> list;
				if (lookup.TryGetValue(element.Name, out list))
				{
					// The nth child of b with a given name pairs with the nth child of a with that
					// name, e.g. a has <x/><x/> and b has <x/>, so the second x of a is reported
					// as Removed.
					XElement a1 = list[0];
					if (list.Count <= 1)
						lookup.Remove(element.Name);
					else
						list.RemoveAt(0);
					// Matched children recurse, so a change deep in the tree is reported with its
					// full path; very deep documents deepen the call stack.
					foreach (
						XmlDiffChange change in Compare(a1, element))
						yield return change;
				}
				else
				{
					// An added element is reported once, without its attributes or children.
					yield return
						new XmlDiffChange(XmlObjectType.Element, GetName(element), XmlDiffChangeType.Added,
							null,
							null);
				}
			}
			// Unmatched children of a are reported as Removed, grouped by name rather than in
			// document order.
			foreach (List<XElement> s in lookup.Values)
			{
				foreach (XElement element in s)
				{
					yield return
						new XmlDiffChange(XmlObjectType.Element, GetName(element), XmlDiffChangeType.Removed,
							null, null);
				}
			}
		}
	}
}
