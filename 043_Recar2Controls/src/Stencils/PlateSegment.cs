/*
 * Represents a run of same-type pattern characters as a length plus a type character, fixed at
 * construction. Equality, hashing and both operators compare Length and Type together, so
 * separately created segments with equal values are equal, which lets layout matching test
 * segments with ==.
 */
namespace Recar2.Controls.Stencils
{
    using System;
    using System.Collections.Generic;

    /// <summary>A group of plate characters of one kind.</summary>
    internal sealed class PlateSegment : IEquatable<PlateSegment>
    {
        public int Length { get; }

        public char Type { get; }

        public PlateSegment(int segmentLength, char type)
        {
            Length = segmentLength;
            Type = type;
        }

        public PlateSegment(char type)
        {
            Length = 1;
            Type = type;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PlateSegment);
        }

        public bool Equals(PlateSegment other)
        {
            return other != null && Length == other.Length && Type == other.Type;
        }

        public override int GetHashCode()
        {
            int hashCode = 1381987050;
            hashCode = hashCode * -1521134295 + Length.GetHashCode();
            hashCode = hashCode * -1521134295 + Type.GetHashCode();
            return hashCode;
        }

        public static bool operator ==(PlateSegment segment1, PlateSegment segment2)
        {
            // EqualityComparer handles null on either side before calling Equals, so two nulls
            // compare equal and a null against a segment gives false.
            return EqualityComparer<PlateSegment>.Default.Equals(segment1, segment2);
        }

        public static bool operator !=(PlateSegment segment1, PlateSegment segment2)
        {
            return !(segment1 == segment2);
        }
    }
}
