/*
 * Wraps an enum value so list controls display its name through ToString.
 */
using System;

namespace Recar2.Controls
{
	public class Item<T> where T : System.Enum
	{
		public T EnumValue { get; }

		public string Value => EnumValue.ToString();

		public Item(T item)
		{
			EnumValue = item;
		}

		public override string ToString()
		{
			return Value;
		}
	}
}
