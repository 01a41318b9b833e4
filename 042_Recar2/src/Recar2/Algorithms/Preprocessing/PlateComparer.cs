/*
 * Scores how alike two plate numbers are by aligning them at several shifts and summing
 * per-character similarity. CalcSimilarity tries every shift from 0 to maxShift in both
 * directions, keeps the highest raw sum and divides it by a length chosen through NormalizeMode.
 * Differing characters are scored through a character similarity table, which by default is loaded
 * once from an embedded resource.
 */
using System;

using Dalledor;
using Dalledor.Verify;


namespace Recar2.Algorithms.Preprocessing
{
    public static class PlateComparer
    {
        [CanBeNull]
        private static ICharSimilarityTable DefaultSymbolSimilarityTable { get; } =
            CharSimilarityTable.LoadFromAssemblyResource(
                typeof(PlateComparer).Assembly,
                "Recar2.Algorithms.Resources.SimilarityDictionary.cfg");


        public enum NormalizeMode
        {
            Max,
            First,
            Second
        }


        public static double CalcSimilarity(
            string plate1,
            string plate2,
            int maxShift,
            NormalizeMode normalizeMode = NormalizeMode.Max,
            ICharSimilarityTable charSimilarityTable = null)
        {
            Argument.IsNeitherNullNorEmpty(plate1, nameof(plate1));
            Argument.IsNeitherNullNorEmpty(plate2, nameof(plate2));

            double similarity = ComputePlatesSimilarity(plate1, plate2, 0, charSimilarityTable ?? DefaultSymbolSimilarityTable);

            // Shifting both ways lets the rest of the number still line up when a character is
            // dropped or added at the start of either number.
            for (int s = 1; s <= maxShift; s++)
            {
                similarity = Math.Max(similarity, ComputePlatesSimilarity(plate1, plate2, s, charSimilarityTable ?? DefaultSymbolSimilarityTable));
                similarity = Math.Max(similarity, ComputePlatesSimilarity(plate2, plate1, s, charSimilarityTable ?? DefaultSymbolSimilarityTable));
            }

            int normalizeFactor;
            switch (normalizeMode)
            {
                case NormalizeMode.First:
                    normalizeFactor = plate1.Length;
                    break;
                case NormalizeMode.Max:
                    normalizeFactor = Math.Max(plate1.Length, plate2.Length);
                    break;
                default:
                    normalizeFactor = plate2.Length;
                    break;
            }

            // Example: 'AB123' against 'B123' at shift 1 in the first direction gives 4 matches,
            // and Max mode divides by 5, giving 0.8.
            return similarity /= normalizeFactor;
        }


        private static double ComputePlatesSimilarity(
            string plate1,
            string plate2,
            int shift,
            ICharSimilarityTable charSimilarityTable)
        {
            double similarity = 0;
            // Compares plate1 from index shift with plate2 from index 0; a shift beyond plate1's
            // length gives a negative length and a zero sum.
            int length = Math.Min(plate1.Length - shift, plate2.Length);

            for (int i = 0; i < length; i++)
            {
                char ch1 = plate1[i + shift];
                char ch2 = plate2[i];
                if (ch1 == ch2)
                    similarity += 1;
                else
                    similarity += charSimilarityTable[ch1, ch2];
            }
            return similarity;
        }
    }
}
