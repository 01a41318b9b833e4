/*
 * Lists the differences between two XML documents as changes going from a to b, starting at the
 * roots. Attributes are paired by name. Child elements are paired by name in document order, and
 * each pair is compared recursively. An unpaired element is reported as added or removed without
 * its contents. Results are produced lazily as the caller enumerates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Dalledor.XmlUtlity;
using System.Xml.Linq;

namespace Dalledor.XmlUtility
{
    public static class XmlDiff
    {
		/// <summary>
		/// The path is built root first by recursing to the parent before appending this name,
		/// giving for example root-&gt;item-&gt;name.
		/// </summary>
		private static void GetName(XElement @object, StringBuilder builder)
		{
			var parent = @object.Parent;
			if (parent != null)
			{
				GetName(parent, builder);
				builder.Append("->");
			}
			builder.Append(@object.Name);
		}
		
		private static string GetName(XAttribute attribute)
		{
			var builder = new StringBuilder();
			GetName(attribute.Parent, builder);
			// An attribute path joins its element path with a dot, for example root->item.id.
			builder.Append('.');
			builder.Append(attribute.Name);
			return builder.ToString();
		}
		
		private static string GetName(XElement element)
		{
			var builder = new StringBuilder();
			GetName(element, builder);
			return builder.ToString();
		}

		public static IEnumerable<XmlDiffChange> Compare(XDocument a, XDocument b)
		{
			Verify.Argument.IsNotNull(a, nameof(a));
			Verify.Argument.IsNotNull(b, nameof(b));
			// The roots are compared even when their names differ; only their attributes and
			// children are examined.
			return Compare(a.Root, b.Root);
		}
		
		private static IEnumerable<XmlDiffChange> CompareAttributes(IEnumerable<XAttribute> a, IEnumerable<XAttribute> b)
		{
			var lookup = new Dictionary<XName, XAttribute>();
			foreach (var xAttribute in a)
            {
                // Attribute names are unique within one element, so Add cannot hit a duplicate key
                // here.
                lookup.Add(xAttribute.Name, xAttribute);
            }
			foreach (var attribute in b)
			{
				if (lookup.TryGetValue(attribute.Name, out var other))
				{
					if (attribute.Value != other.Value)
					{
						// A's value is recorded as old and b's as new.
						yield return new XmlDiffChange(XmlObjectType.Attribute, GetName(attribute), XmlDiffChangeType.Changed, other.Value, attribute.Value);
					}
					// Removing matched names leaves only the attributes that b lacks, and these
					// are reported as removed below.
					lookup.Remove(attribute.Name);
				}
				else
				{
					yield return new XmlDiffChange(XmlObjectType.Attribute, GetName(attribute), XmlDiffChangeType.Added, null, attribute.Value);
				}
			}
			foreach (var attribute in lookup.Values)
			{
			    yield return new XmlDiffChange(XmlObjectType.Attribute, GetName(attribute), XmlDiffChangeType.Removed, attribute.Value, null);
			}
		}
		
		private static IEnumerable<XmlDiffChange> Compare(XElement a, XElement b)
		{
			foreach (var change in CompareAttributes(a.Attributes(), b.Attributes()))
			{
				yield return change;
			}
			// Children of a are grouped by name, each list in document order, so the nth b child
			// with a name pairs with the nth a child of that name. For example, if a has item,
			// item and b has item, the first pair is compared and the second a item is reported
			// removed.
			var lookup = new Dictionary<XName, List<XElement>>();
			foreach (var child in a.Elements())
			{
				if (!lookup.TryGetValue(child.Name, out var list))
				{
					list = new List<XElement>();
					lookup.Add(child.Name, list);
				}
				list.Add(child);
			}
			foreach (var child in b.Elements())
			{
				if (lookup.TryGetValue(child.Name, out var list))
				{
					var other = list[0];
					// The key is dropped when its last element is taken, so any further b child
					// with that name is reported as added.
					if (list.Count <= 1)
					{
						lookup.Remove(child.Name);
					}
					else
					{
						list.RemoveAt(0);
					}
					foreach (var change in Compare(other, child))
					{
						yield return change;
					}
				}
				else
				{
					// Added elements carry no values, and their descendants are not listed.
					yield return new XmlDiffChange(XmlObjectType.Element, GetName(child), XmlDiffChangeType.Added, null, null);
				}
			}
			// The remaining entries are a-children with no partner in b. They are reported after
			// all of this element's additions and nested changes.
			foreach (var list in lookup.Values)
			{
				foreach (var element in list)
				{
					yield return new XmlDiffChange(XmlObjectType.Element, GetName(element), XmlDiffChangeType.Removed, null, null);
				}
			}
		}
    }
}
