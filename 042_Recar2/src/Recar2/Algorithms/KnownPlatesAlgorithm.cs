/*
 * Compares recognized plate numbers and matches them against an optional list of known plates,
 * using PlateComparer for the scores. Parameters are read from the provider on every call, so
 * changes to MaxShift and MinSimilarity apply to the next comparison. GetSimilarity judges two
 * plates against each other, while Lookup scores the number against each known plate and returns
 * the best one above the threshold.
 */
using System.Linq;

using Dalledor;
using Dalledor.AppServices;
using Dalledor.Diagnostics.Logs;
using Dalledor.Verify;

using Recar2.Algorithms.Preprocessing;

namespace Recar2.Algorithms
{
    public sealed class KnownPlatesAlgorithm
    {
        private static readonly ILog Log = LogManager.GetLog(typeof(KnownPlatesAlgorithm));


        public KnownPlatesAlgorithm(
            IParametersProvider<KnownPlatesAlgorithmParameters> parametersProvider,
            [CanBeNull] IKnownPlatesListProvider knownPlatesListProvider = null)
        {
            Argument.IsNotNull(parametersProvider, nameof(parametersProvider));

            ParametersProvider = parametersProvider;
            KnownPlatesListProvider = knownPlatesListProvider;
        }


        [NotNull]
        public IParametersProvider<KnownPlatesAlgorithmParameters> ParametersProvider { get; }


        [CanBeNull]
        private IKnownPlatesListProvider KnownPlatesListProvider { get; }


        public SimilarityResult GetSimilarity(Plate plate1, Plate plate2)
        {
            Argument.IsNotNull(plate1, nameof(plate1));
            Argument.IsNotNull(plate2, nameof(plate2));

            KnownPlatesAlgorithmParameters parameters = ParametersProvider.Parameters;

            // An undefined plate matches only another undefined one, and since no value is passed,
            // SimilarityResult reports 1 or 0.
            if (plate1.IsUndefined || plate2.IsUndefined)
            {
                return new SimilarityResult(plate1.IsUndefined && plate2.IsUndefined);
            }

            // Max normalization divides by the longer number, so a missing or extra character
            // lowers the score.
            double similarity = PlateComparer.CalcSimilarity(
                plate1.Number,
                plate2.Number,
                parameters.MaxShift);

            return new SimilarityResult(
                similarity >= parameters.MinSimilarity,
                similarity);
        }


        public bool IsSimilarity(
            Plate plate1,
            Plate plate2)
        {
            return GetSimilarity(plate1, plate2).IsSimilarity;
        }


        [CanBeNull]
        public KnownPlate Lookup(string plate)
        {
            if (KnownPlatesListProvider?.KnownPlates is null
                || !KnownPlatesListProvider.KnownPlates.Any())
            {
                // do not use Parameters in this case, it's just wasting time.
                return null;
            }

            KnownPlatesAlgorithmParameters parameters = ParametersProvider.Parameters;

            // Because the scan starts from the threshold and uses a strict comparison, a candidate
            // must score above MinSimilarity, not merely equal it.
            double bestSimilarity = parameters.MinSimilarity;
            KnownPlate bestPlate = null;

            foreach (KnownPlate draftPlate in KnownPlatesListProvider.KnownPlates)
            {
                // Second mode divides by the known plate's length, so extra characters in the read
                // number are not penalized: 'AB123' against known 'B123' with shift 1 scores 4 / 4
                // = 1.
                double currentSimilarity = PlateComparer.CalcSimilarity(
                    plate,
                    draftPlate.Plate,
                    parameters.MaxShift,
                    PlateComparer.NormalizeMode.Second);

                if (currentSimilarity > bestSimilarity)
                {
                    bestSimilarity = currentSimilarity;
                    bestPlate = draftPlate;

                    // A near-perfect score cannot be beaten, so the scan stops at the first one it
                    // finds.
                    if (currentSimilarity.AlmostEqual(1, 0.00001))
                    {
                        break;
                    }
                }
            }

            if (bestPlate is null)
            {
                return null;
            }

            Log.Debug(plate.Equals(bestPlate.Plate)
                ? $"Found '{plate}' in known plates (similarity: {bestSimilarity:0.00})."
                : $"Replaced '{plate}' with '{bestPlate.Plate}' using known plates (similarity: {bestSimilarity:0.00} > {parameters.MinSimilarity:0.00}).");

            return bestPlate;
        }
    }
}
