/*
 * Checks a recognised plate against a provider's list of known plates and, on a close enough
 * match, substitutes the known plate. Lookup scores every known plate with
 * PlateComparer.CalcSimilarity and keeps the best score that exceeds the threshold. It stops early
 * on a score of almost 1. The new result has probability 1 and zero unrecognised symbols, and
 * takes the known plate's stencil. Direction, frames, best frame, per-stencil numbers and zone are
 * copied from the input.
 */
using System;
using System.Linq;
using Dalledor;
using Dalledor.Diagnostics.Logs;
using Recar2;

namespace Recar2.Algorithms
{
    /// <summary>
    /// Алгоритм для поиска номера в справочнике. 
    /// </summary>
    public sealed class KnownPlatesAlgorithm
    {
        private static readonly ILog Log = LogManager.GetCurrentClassLog();

        private readonly IKnownPlatesListProvider _provider;

        /// <summary>
        /// Creates new instance of thie class with specified provider of known plates list.
        /// </summary>
        /// <param name="provider">Source of known plates list.</param>
        public KnownPlatesAlgorithm(IKnownPlatesListProvider provider)
        {
            Verify.Argument.IsNotNull(provider, "provider");

            _provider = provider;
        }

        internal ProcessNumbersResult Lookup(ProcessNumbersResult result, double minSimilarity, int maxShift)
        {
            // A null or empty list returns the input result unchanged.
            if (_provider.KnownPlates == null || !_provider.KnownPlates.Any())
            {
                return result;
            }

            // The best score starts at the threshold and is compared with a strict greater-than. A
            // plate scoring exactly minSimilarity is therefore rejected, and on ties the first
            // plate wins. With a threshold of 0.8 and scores 0.8, 0.9 and 0.9, the first 0.9 plate
            // is chosen.
            var maxComparison = minSimilarity;
            KnownPlate knownPlate = null;

            foreach (var plate in _provider.KnownPlates)
            {
                var comparison = PlateComparer.CalcSimilarity(result.BestPlate, plate.Plate, maxShift,
                    PlateComparer.NormalizeMode.None);
                if (comparison > maxComparison)
                {
                    maxComparison = comparison;
                    knownPlate = plate;
                    if (comparison.AlmostEqual(1))
                    {
                        break;
                    }
                }
            }

            if (knownPlate == null)
            {
                return result;
            }

            if (result.BestPlate.Equals(knownPlate.Plate))
            {
                Log.Debug(String.Format("Found '{0}' in known plates.", result.BestPlate));
            }
            else
            {
                Log.Debug(String.Format("Replaced '{0}' with '{1}' using known plates.", result.BestPlate, 
                    knownPlate.Plate));
            }
            return new ProcessNumbersResult(result.Direction, 1, knownPlate.Plate, 0, result.NumbersByStencil,
                knownPlate.Stencil, result.BestFrame, result.Frames, result.ZoneNum);
        }
    }
}
