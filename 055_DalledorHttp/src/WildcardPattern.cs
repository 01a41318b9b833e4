using System;
using System.Collections.Generic;
using System.Text;

namespace Dalledor.Http
{
	/// <summary>
	/// Provides URI matching parame wildcard patterns.
	/// </summary>
	public class WildcardPattern
	{
		/// <summary>
		/// Shared result for patterns without wildcards. It has no elements, so sharing it cannot
		/// carry values between calls.
		/// </summary>
		private static readonly string[] NoValues = new string[0];

		private readonly Part[] _parts;
		private readonly int _wildCharsCount;

		/// <summary>
		/// Initializes a new instance of <see cref="WildcardPattern" />.
		/// </summary>
		/// <param name="pattern">
		/// Pattern definition string.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <paramref name="pattern" /> is <b>null</b>.
		/// </exception>
		public WildcardPattern(string pattern)
		{
			Verify.Argument.IsNotNull(pattern, "pattern");

			var parts = new List<Part>();
			int strippedCount = 0;

			for (int i = 0; i < pattern.Length; i++)
			{
				char ch = pattern[i];

				if (ch == '*' || ch == '?')
				{
					if (strippedCount < i)
					{
						parts.Add(new Exact(pattern.Substring(strippedCount, i - strippedCount)));
					}

					parts.Add(new WildChar(pattern[i]));
					strippedCount = i + 1;
					_wildCharsCount++;
				}
			}

			// Keeps the literal tail after the last wildcard. An empty pattern yields no parts.
			if (strippedCount < pattern.Length)
			{
				if (strippedCount == 0)
				{
					parts.Add(new Exact(pattern));
				}
				else
				{
					parts.Add(new Exact(pattern.Substring(strippedCount, pattern.Length - strippedCount)));
				}
			}

			_parts = parts.ToArray();
		}

		/// <summary>
		/// Gets whether current instance represents an exact match pattern.
		/// </summary>
		public bool IsExactMatchPattern
		{
			get
			{
				return _parts.Length == 1 && _parts[0] is Exact;
			}
		}

		private bool MatchCore(string value, Action<int, string> onValueDiscovered)
		{
			MatchAction action = MatchAction.FindExactMatch;

			int valuesStart = 0;
			int discoveredValueCount = 0;

			foreach (Part part in this._parts)
			{
				MatchAction partAction = part.Action;

				switch (partAction)
				{
					case MatchAction.FindExactMatch:

						string whatToFind = part.ToString();

						if (value.Length - valuesStart < whatToFind.Length)
						{
							return false;
						}

						if (action == MatchAction.MoveNext)
						{
							// Takes the first occurrence, so a star spans the shortest possible
							// text; a closing literal must sit at the end of the value.
							int found = part == this._parts[this._parts.Length - 1]
								? value.IndexOf(whatToFind, value.Length - whatToFind.Length, whatToFind.Length)
								: value.IndexOf(whatToFind, valuesStart);

							if (found < 0)
							{
								return false;
							}

							if (onValueDiscovered != null)
							{
								onValueDiscovered(discoveredValueCount++,
									value.Substring(valuesStart, found - valuesStart));
							}

							valuesStart = found + whatToFind.Length;
						}
						else
						{
							// The search window is exactly the literal's length, so a literal that
							// does not follow a star must start at the current position.
							if (value.IndexOf(whatToFind, valuesStart, whatToFind.Length) < 0)
							{
								return false;
							}

							valuesStart += whatToFind.Length;
						}

						break;

					case MatchAction.SkipChar:

						if (value.Length - valuesStart == 0)
						{
							return false;
						}

						if (onValueDiscovered != null)
						{
							// A question mark consumes and reports exactly one character.
							onValueDiscovered(discoveredValueCount++, value[valuesStart].ToString());
						}

						valuesStart++;
						break;

					case MatchAction.MoveNext:
						break;
				}

				action = partAction;
			}

			if (action != MatchAction.MoveNext && valuesStart < value.Length)
			{
				return false;
			}

			if (action == MatchAction.MoveNext && onValueDiscovered != null)
			{
				onValueDiscovered(discoveredValueCount++, value.Substring(valuesStart, value.Length - valuesStart));
			}

			return true;
		}

		/// <summary>
		/// Applies current instance to a given value, and checks whether given value matches current pattern.
		/// </summary>
		/// <param name="value">
		/// Value to match.
		/// </param>
		/// <returns>
		/// <b>True</b> if value matches a pattern; otherwise, <b>false</b>.
		/// </returns>
		public bool Check(string value)
		{
			return this.MatchCore(value, null);
		}

		/// <summary>
		/// Applies current instance to a given value, and matches wildcard values, including custom.
		/// </summary>
		/// <param name="value">
		/// Value to match.
		/// </param>
		/// <returns>
		/// Array that contains custom wildcard's values if given value matched a current pattern; otherwise,
		/// <b>null</b>.
		/// </returns>
		public string[] Match(string value)
		{
			Verify.Argument.IsNotNull(value, "value");

			// Without wildcards, a match returns the shared empty array and a mismatch returns
			// null, so callers tell the two apart by null.
			if (this._wildCharsCount == 0)
			{
				return this.MatchCore(value, null) ? NoValues : null;
			}

			var values = new string[this._wildCharsCount];

			if (this.MatchCore(value, (i, s) => values[i] = s))
			{
				return values;
			}

			return null;
		}

		/// <summary>
		/// Formats given set of values.
		/// </summary>
		/// <param name="values">
		/// Values to format. Use an array of values that are returned by a corresponding <see cref="Match" /> call not
		/// to get unexpected results.
		/// </param>
		/// <returns>
		/// Formatted value string.
		/// </returns>
		public string Format(string[] values)
		{
			Verify.Argument.IsNotNull(values, "values");

			var lineMax = values.Length - 1;
			string[] output = new string[this._parts.Length];

			for (int i = this._parts.Length - 1; i >= 0; i--)
			{
				if (this._parts[i].Action == MatchAction.FindExactMatch)
				{
					output[i] = this._parts[i].ToString();
				}
				else
				{
					output[i] = lineMax >= 0 ? values[lineMax--] : string.Empty;
				}
			}

			return string.Concat(output);
		}

		/// <summary>
		/// Returns a string representation for this instance.
		/// </summary>
		/// <returns>
		/// String representation for this instance.
		/// </returns>
		public override string ToString()
		{
			switch (this._parts.Length)
			{
				case 0:
					return string.Empty;

				case 1:
					return this._parts[0].ToString();

				default:
					var output = new StringBuilder();

					foreach (Part part in this._parts)
					{
						output.Append(part);
					}

					return output.ToString();
			}
		}

		#region Nested Types

		private enum MatchAction
		{
			FindExactMatch,
			SkipChar,
			MoveNext,
		}

		private abstract class Part
		{
			public abstract MatchAction Action
			{
				get;
			}
		}

		private class Exact : Part
		{
			public Exact(string value)
			{
				this.Value = value;
			}

			public string Value
			{
				get;
			}

			public override MatchAction Action
			{
				get
				{
					return MatchAction.FindExactMatch;
				}
			}

			public override string ToString()
			{
				return this.Value;
			}
		}

		private class WildChar : Part
		{
			public WildChar(char value)
			{
				this.Value = value;
			}

			public char Value
			{
				get;
			}

			public override MatchAction Action
			{
				get
				{
					switch (this.Value)
					{
						case '*':
							return MatchAction.MoveNext;

						case '?':
							return MatchAction.SkipChar;

						default:
							return MatchAction.FindExactMatch;
					}
				}
			}

			public override string ToString()
			{
				return this.Value.ToString();
			}
		}

		#endregion
	}
}
