/*
 * Infers whether a plate moved up or down across timestamped recognition readings by comparing
 * vertical positions between readings. Detect keeps the two readings whose text differs least from
 * a given plate number, orders those two by Timestamp and compares the Y of their middle symbols.
 * Detect2 instead votes over every pair of readings in the array's sorted order, and reports a
 * direction only when the net vote is large enough. Both methods share the UndefinedNoise
 * tolerance, so small shifts count as no movement.
 */
using Dalledor.Verify;
using System;
using System.Linq;

namespace Recar2.Algorithms
{
    /// <summary>
    /// Movement detector.
    /// </summary>
    sealed class MovementDetector
    {
        /// <summary>
        /// Pixel tolerance shared by both methods: a Y difference from -2 to 2 counts as no
        /// movement.
        /// </summary>
        private const int UndefinedNoise = 2;

        /// <summary>
        /// Detect variant movement direction.
        /// </summary>
        /// <param name="plateNumber">Plate number.</param>
        /// <param name="variants">Source variants.</param>
        /// <returns>Movement direction.</returns>
        public static MovementDirection Detect(string plateNumber, TimeStampVariant[] variants)
        {
            // These checks run before anything else, so the plate number must contain visible
            // characters and the array must exist.
            Argument.IsNeitherNullNorWhitespace(plateNumber, nameof(plateNumber));
            Argument.IsNotNull(variants, nameof(variants));

            // One reading, or none, gives no pair to compare.
            if (variants.Length < 2)
            {
                return MovementDirection.Undefined;
            }

            // Both minima start at the plate length, so a reading only qualifies when its mismatch
            // count is at most that length.
            var firstMinimum = plateNumber.Length;
            var secondMinimum = plateNumber.Length;
            TimeStampVariant firstMinimumVariant = null;
            TimeStampVariant secondMinimumVariant = null;

            foreach (var variant in variants)
            {
                var value = Extensions.MismatchCount(plateNumber, variant.ToText());

                // A tie with the current best also takes this branch and pushes the old best down
                // to second, which lets two equally good readings fill both slots.
                if (value <= firstMinimum)
                {
                    // The strict test keeps the second slot empty while the best still holds the
                    // starting value. Example with plate length 6: mismatches 1 then 1 give first
                    // = second reading and second = first reading, while mismatches 6 then 6 leave
                    // second null.
                    if (firstMinimum < secondMinimum)
                    {
                        secondMinimum = firstMinimum;
                        secondMinimumVariant = firstMinimumVariant;
                    }

                    firstMinimum = value;
                    firstMinimumVariant = variant;
                }
                else if (value <= secondMinimum)
                {
                    secondMinimum = value;
                    secondMinimumVariant = variant;
                }
            }

            // A null here means fewer than two readings qualified, as in the all-6 example above.
            if (firstMinimumVariant == null || secondMinimumVariant == null)
            {
                return MovementDirection.Undefined;
            }

            // Swapping makes firstMinimumVariant the earlier reading, so the sign of the Y
            // difference reflects time order rather than match quality.
            if (firstMinimumVariant.Timestamp > secondMinimumVariant.Timestamp)
            {
                var tmp = firstMinimumVariant;
                firstMinimumVariant = secondMinimumVariant;
                secondMinimumVariant = tmp;
            }

            var firstSR = firstMinimumVariant.Variant.Variant;
            var secondSR = secondMinimumVariant.Variant.Variant;

            // Compares the Y of the middle symbol in each reading; a reading without symbols
            // counts as Y 0. Example: earlier Y 100, later Y 110 gives delta -10, which is Down.
            var delta = (firstSR.Symbols.Any() ? firstSR.Symbols[firstSR.Symbols.Length / 2].Bounds.Y : 0)
                        - (secondSR.Symbols.Any() ? secondSR.Symbols[secondSR.Symbols.Length / 2].Bounds.Y : 0);

            // A negative delta means Y grew from the earlier reading to the later one.
            if (delta < -UndefinedNoise)
            {
                return MovementDirection.Down;
            }

            if (delta > UndefinedNoise)
            {
                return MovementDirection.Up;
            }

            return MovementDirection.Undefined;
        }

        /// <summary>
        /// Detect variant movement direction.
        /// </summary>
        /// <param name="variants">Source variants.</param>
        /// <returns>Movement direction.</returns>
        public static MovementDirection Detect2(TimeStampVariant[] variants)
        {
            Argument.IsNotNull(variants, nameof(variants));

            if (variants.Length < 2)
            {
                return MovementDirection.Undefined;
            }

            // Sorts the caller's array in place using the element type's own ordering; the votes
            // below depend on that order, because each pair compares an element with one after it.
            Array.Sort(variants);

            // Number of pairs, L(L-1)/2. L(L-1) is always even, so the cast loses nothing, and n
            // is at least 1 because L is at least 2.
            var n = (int)(0.5 * variants.Length * (variants.Length - 1));
            // Net vote: +1 for each pair whose earlier-sorted element has the larger Y beyond the
            // tolerance, -1 for the reverse, and 0 for pairs within it.
            var k = 0;

            for (var i = 0; i < variants.Length - 1; i++)
            {
                for (var j = i + 1; j < variants.Length; j++)
                {
                    var firstSourceResult = variants[i].Variant.Variant;
                    var secondSourceResult = variants[j].Variant.Variant;

                    // Symbol positions are compared only when both readings come from RecogStencilAlg
                    // recognition; otherwise the localization zone tops are compared.
                    if (firstSourceResult.RecognitionSource == RecognitionSource.RecogStencilAlg
                        && secondSourceResult.RecognitionSource == RecognitionSource.RecogStencilAlg)
                    {
                        var delta = (firstSourceResult.Symbols.Any()
                            ? firstSourceResult.Symbols[firstSourceResult.Symbols.Length / 2].Bounds.Y
                            : 0) - (secondSourceResult.Symbols.Any()
                            ? secondSourceResult.Symbols[secondSourceResult.Symbols.Length / 2].Bounds.Y
                            : 0);

                        if (delta < -UndefinedNoise)
                        {
                            k--;
                        }

                        if (delta > UndefinedNoise)
                        {
                            k++;
                        }
                    }
                    else
                    {
                        // Zone differences vote with the same tolerance, so pairs from mixed
                        // sources still count toward n.
                        var delta = firstSourceResult.LocalizationZone.Y - secondSourceResult.LocalizationZone.Y;

                        if (delta < -UndefinedNoise)
                        {
                            k--;
                        }

                        if (delta > UndefinedNoise)
                        {
                            k++;
                        }
                    }
                }
            }

            // A direction needs the net vote to exceed 30% of all pairs. Example: 4 readings give
            // n = 6; k = 2 gives 0.33 and a direction, while k = 1 gives 0.17 and Undefined. Pairs
            // within tolerance still count in n, so they dilute the vote.
            if ((double)Math.Abs(k) / n > 0.3)
            {
                if (k > 0)
                {
                    return MovementDirection.Up;
                }

                if (k < 0)
                {
                    return MovementDirection.Down;
                }
            }

            return MovementDirection.Undefined;
        }
    }
}
