// Stand-in for System.Index and System.Range, which .NET Core 3+ has and .NET Framework 4.8 and
// mono lack (see shared/BUILD.md). The compiler needs them for the C# 8 index and range operators
// (s[^1], s[a..b]); these carry the same meaning: an index counted from the start or the end, and
// a range of two such indexes.
namespace System
{
	internal readonly struct Index : IEquatable<Index>
	{
		private readonly int _value;

		public Index(int value, bool fromEnd = false)
		{
			if (value < 0)
				throw new ArgumentOutOfRangeException(nameof(value), "Index must not be negative.");
			_value = fromEnd ? ~value : value;
		}

		public static Index Start => new Index(0);

		public static Index End => new Index(0, true);

		public static Index FromStart(int value) => new Index(value);

		public static Index FromEnd(int value) => new Index(value, true);

		public int Value => _value < 0 ? ~_value : _value;

		public bool IsFromEnd => _value < 0;

		public int GetOffset(int length) => IsFromEnd ? length - Value : Value;

		public static implicit operator Index(int value) => FromStart(value);

		public bool Equals(Index other) => _value == other._value;

		public override bool Equals(object value) => value is Index other && Equals(other);

		public override int GetHashCode() => _value;

		public override string ToString() => IsFromEnd ? "^" + Value : Value.ToString();
	}

	internal readonly struct Range : IEquatable<Range>
	{
		public Range(Index start, Index end)
		{
			Start = start;
			End = end;
		}

		public Index Start { get; }

		public Index End { get; }

		public static Range StartAt(Index start) => new Range(start, Index.End);

		public static Range EndAt(Index end) => new Range(Index.Start, end);

		public static Range All => new Range(Index.Start, Index.End);

		public (int Offset, int Length) GetOffsetAndLength(int length)
		{
			var start = Start.GetOffset(length);
			var end = End.GetOffset(length);
			if ((uint)end > (uint)length || (uint)start > (uint)end)
				throw new ArgumentOutOfRangeException(nameof(length));
			return (start, end - start);
		}

		public bool Equals(Range other) => Start.Equals(other.Start) && End.Equals(other.End);

		public override bool Equals(object value) => value is Range other && Equals(other);

		public override int GetHashCode() => Start.GetHashCode() * 31 + End.GetHashCode();

		public override string ToString() => Start + ".." + End;
	}
}
