/*
 * Identifies something by a type and an id, both required to be non-empty, and compares two
 * signatures by ordinal case-insensitive matching on both parts, so type "ABC" with id "x1" equals
 * type "abc" with id "X1".
 */
using System;
using Dalledor.Verify;

namespace Recar2.Protection
{
	//=========================================================================
	public sealed class Signature : IEquatable<Signature>
	{
		public string Type { get; }
		public string Id { get; }

		//---------------------------------------------------------------------
		public Signature(string type, string id)
		{
			Argument.IsNeitherNullNorEmpty(type, nameof(type));
			Argument.IsNeitherNullNorEmpty(id, nameof(id));

			Type = type;
			Id = id;
		}

		//---------------------------------------------------------------------
		public bool Equals(Signature other)
		{
			// Null is never equal; the same instance is equal without comparing the strings.
			if (other == null)
				return false;

			if (ReferenceEquals(this, other))
				return true;

			// Letter case is ignored in both parts, and no culture rules are applied.
			return string.Equals(Type, other.Type, StringComparison.OrdinalIgnoreCase) &&
			       string.Equals(Id, other.Id, StringComparison.OrdinalIgnoreCase);
		}

		//---------------------------------------------------------------------
		public override bool Equals(object obj)
		{
			if (obj == null)
				return false;

			if (ReferenceEquals(this, obj))
				return true;

			// Objects that are not Signature are never equal.
			return obj is Signature s && Equals(s);
		}

		//---------------------------------------------------------------------
		public override int GetHashCode() =>
			(Type != null ? Type.ToLower().GetHashCode() : 0) * 397 ^ (Id != null ? Id.ToLower().GetHashCode() : 0);

		//---------------------------------------------------------------------
		public override string ToString() =>
			$"Type: {Type}, Id: {Id}";
	}
}
