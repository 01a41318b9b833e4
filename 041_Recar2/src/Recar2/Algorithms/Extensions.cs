/*
 * Helpers for comparing plate readings: a bounded stepping walk over an array, and mismatch counts
 * for strings and symbol arrays.
 */
namespace Recar2.Algorithms
{
	using System.Collections.Generic;
	using Dalledor;

	internal static partial class Extensions
	{
		public static IEnumerable<T> EnumerateElements<T>(this T[] array, int startIndex, int step)
		{
			// Steps while the index stays inside the array; a negative step walks backward. With
			// length 5, start 2 and step -1 it yields 2, 1, 0, and a start outside the array
			// yields nothing.
			for (int i = startIndex; i >= 0 && i < array.Length; i += step)
			{
				yield return array[i];
			}
		}

		public static int MismatchCount(this string str1, string str2)
		{
			Verify.Argument.IsNotNull(str1, nameof(str1));
			Verify.Argument.IsNotNull(str2, nameof(str2));

			int n = (str1.Length < str2.Length) ? str1.Length : str2.Length;
			// The length difference counts as mismatches, then positions up to the shorter length
			// are compared: "A123" against "A124B" gives 1 + 1 = 2.
			int mismatches = System.Math.Abs(str1.Length - str2.Length);
			for (int i = 0; i < n; i++)
			{
				if (str1[i] != str2[i])
				{
					mismatches++;
				}
			}
			return mismatches;
		}

		public static int MismatchCount(this string str1, string str2, char ignore)
		{
			int n   = (str1.Length < str2.Length) ? str1.Length : str2.Length;
			int mismatches = System.Math.Abs(str1.Length - str2.Length);
			for (int i = 0; i < n; i++)
			{
				// A position where either character equals ignore never counts; with '?' as
				// ignore, "A?2" against "AB3" gives 1.
				if (!str1[i].Equals(str2[i]))
				{
					if (!str1[i].Equals(ignore))
					{
						if (!str2[i].Equals(ignore))
						{
							mismatches++;
						}
					}
				}
			}
			return mismatches;
		}

		public static int MismatchCount(this Symbol[] str1, Symbol[] str2, string ignore)
		{
			int n   = (str1.Length < str2.Length) ? str1.Length : str2.Length;
			int mismatches = System.Math.Abs(str1.Length - str2.Length);

			for (int i = 0; i < n; i++)
			{
				string symb1 = str1[i].Char;
				string symb2 = str2[i].Char;

				if (symb1 != symb2)
				{
					if (symb1 != ignore)
					{
						if (symb2 != ignore)
						{
							mismatches++;
						}
					}
				}
			}
			return mismatches;
		}
	}
}
