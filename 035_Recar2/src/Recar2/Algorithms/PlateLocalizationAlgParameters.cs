/*
 * Holds the tuning values of the plate localization step as an immutable object and converts them
 * to and from an object storage. The constructor copies nineteen values into get-only properties,
 * and Defaults is one shared instance built from literal values. The nested serializer reads each
 * value under a key equal to its property name, with the matching Defaults value passed as the
 * fallback, and writes the same keys back. Load and Save therefore agree only while the property
 * names and key spellings stay in step. Other code reaches both the serializer and the defaults
 * through the static Serializer and Defaults properties.
 */
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Storage;

namespace Recar2.Algorithms;

/// <summary>
/// Every property is get-only and set once in the constructor, so changing a value means building a
/// new instance, as Load does.
/// </summary>
public class PlateLocalizationAlgParameters
{
    /// <summary>
    /// Stores each argument unchanged and checks none of them, so no relation such as a minimum not
    /// above its maximum is enforced here. The argument order must match the positional calls in
    /// Defaults and in Load.
    /// </summary>
    public PlateLocalizationAlgParameters(
        int topIgnoreLines, int bottomIgnoreLines,
        int plateMinWidthTop, int plateMinHeightTop, int plateMaxWidthTop, int plateMaxHeightTop,
        int plateMinWidthBottom, int plateMinHeightBottom, int plateMaxWidthBottom, int plateMaxHeightBottom,
        int platesNeeded,
        double lowerLimitSquareHistogram, double upperLimitSquareHistogram,
        int minimumQuantityThreshold, int colsPerPlate,
        int elimWeakCandsNeighborCount, int squareIterations,
        double minSquareThreshold, double expandColumnWidth)
    {
        TopIgnoreLines = topIgnoreLines;
        BottomIgnoreLines = bottomIgnoreLines;

        PlateMinWidthTop = plateMinWidthTop;
        PlateMinHeightTop = plateMinHeightTop;
        PlateMaxWidthTop = plateMaxWidthTop;
        PlateMaxHeightTop = plateMaxHeightTop;

        PlateMinWidthBottom = plateMinWidthBottom;
        PlateMinHeightBottom = plateMinHeightBottom;
        PlateMaxWidthBottom = plateMaxWidthBottom;
        PlateMaxHeightBottom = plateMaxHeightBottom;

        PlatesNeeded = platesNeeded;

        LowerLimitSquareHistogram = lowerLimitSquareHistogram;
        UpperLimitSquareHistogram = upperLimitSquareHistogram;

        MinimumQuantityThreshold = minimumQuantityThreshold;
        ColsPerPlate = colsPerPlate;

        ElimWeakCandsNeighborCount = elimWeakCandsNeighborCount;
        SquareIterations = squareIterations;
        MinSquareThreshold = minSquareThreshold;
        ExpandColumnWidth = expandColumnWidth;
    }

    public int TopIgnoreLines { get; }

    public int BottomIgnoreLines { get; }

    public int PlateMinWidthTop { get; }

    public int PlateMinHeightTop { get; }

    public int PlateMaxWidthTop { get; }

    public int PlateMaxHeightTop { get; }

    public int PlateMinWidthBottom { get; }

    public int PlateMinHeightBottom { get; }

    public int PlateMaxWidthBottom { get; }

    public int PlateMaxHeightBottom { get; }

    public int PlatesNeeded { get; }

    public double LowerLimitSquareHistogram { get; }

    public double UpperLimitSquareHistogram { get; }

    public int MinimumQuantityThreshold { get; }

    public int ColsPerPlate { get; }


    public int ElimWeakCandsNeighborCount { get; }

    public int SquareIterations { get; }

    public double MinSquareThreshold { get; }

    public double ExpandColumnWidth { get; }

    /// <summary>
    /// The positional literals map in constructor order: 0 and 0 ignore lines, top sizes 40, 6,
    /// 140, 26, the same four for bottom, 20 plates needed, histogram limits 0.5 and 0.05, then 3,
    /// 8, 2 and 7. The integer literals 50 and 1 are converted implicitly to double. Inserting or
    /// reordering a constructor parameter shifts these values without a compile error wherever the
    /// types still fit.
    /// </summary>
    [NotNull]
    public static PlateLocalizationAlgParameters Defaults { get; } = new(0, 0, 40, 6, 140, 26, 40, 6, 140, 26, 20, 0.5, 0.05, 3, 8, 2, 7,
        50, 1);


    /// <summary>
    /// The serializer holds no fields, so this one instance serves all callers.
    /// </summary>
    [NotNull]
    public static IParametersSerializer<PlateLocalizationAlgParameters> Serializer { get; } = new SerializerImpl();

    /// <summary>
    /// Private, so the storage format is reachable only through the Serializer property.
    /// </summary>
    private sealed class SerializerImpl : IParametersSerializer<PlateLocalizationAlgParameters>
    {
        /// <summary>
        /// Verifies the reader first, then reads all nineteen values by name, each on its own. A
        /// storage holding only some keys therefore yields a mix of stored values and defaults,
        /// which is then passed to the unchecked constructor.
        /// </summary>
        public PlateLocalizationAlgParameters Load(IObjectStorageReader reader)
        {
            Dalledor.Verify.Argument.IsNotNull(reader, nameof(reader));

            // Keys come from nameof, so renaming a property changes the key read here. Values
            // saved under the old name would no longer be matched, and the Defaults value would be
            // used instead.
            var topIgnoreLines = reader.TryReadParameter(nameof(TopIgnoreLines), Defaults.TopIgnoreLines);
            var bottomIgnoreLines = reader.TryReadParameter(nameof(BottomIgnoreLines), Defaults.BottomIgnoreLines);

            var plateMinWidthTop = reader.TryReadParameter(nameof(PlateMinWidthTop), Defaults.PlateMinWidthTop);
            var plateMinHeightTop = reader.TryReadParameter(nameof(PlateMinHeightTop), Defaults.PlateMinHeightTop);

            var plateMaxWidthTop = reader.TryReadParameter(nameof(PlateMaxWidthTop), Defaults.PlateMaxWidthTop);
            var plateMaxHeightTop = reader.TryReadParameter(nameof(PlateMaxHeightTop), Defaults.PlateMaxHeightTop);

            var plateMinWidthBottom =
                reader.TryReadParameter(nameof(PlateMinWidthBottom), Defaults.PlateMinWidthBottom);
            var plateMinHeightBottom =
                reader.TryReadParameter(nameof(PlateMinHeightBottom), Defaults.PlateMinHeightBottom);

            var plateMaxWidthBottom =
                reader.TryReadParameter(nameof(PlateMaxWidthBottom), Defaults.PlateMaxWidthBottom);
            var plateMaxHeightBottom =
                reader.TryReadParameter(nameof(PlateMaxHeightBottom), Defaults.PlateMaxHeightBottom);

            var platesNeeded = reader.TryReadParameter(nameof(PlatesNeeded), Defaults.PlatesNeeded);

            var lowerLimitSquareHistogram =
                reader.TryReadParameter(nameof(LowerLimitSquareHistogram), Defaults.LowerLimitSquareHistogram);
            var upperLimitSquareHistogram =
                reader.TryReadParameter(nameof(UpperLimitSquareHistogram), Defaults.UpperLimitSquareHistogram);

            var minimumQuantityThreshold =
                reader.TryReadParameter(nameof(MinimumQuantityThreshold), Defaults.MinimumQuantityThreshold);
            var colsPerPlate = reader.TryReadParameter(nameof(ColsPerPlate), Defaults.ColsPerPlate);

            var elimWeakCandsNeighborCount =
                reader.TryReadParameter(nameof(ElimWeakCandsNeighborCount), Defaults.ElimWeakCandsNeighborCount);

            var squareIterations = reader.TryReadParameter(nameof(SquareIterations), Defaults.SquareIterations);
            
            var minSquareThreshold =
                reader.TryReadParameter(nameof(MinSquareThreshold), Defaults.MinSquareThreshold);

            var expandColumnWidth =
                reader.TryReadParameter(nameof(ExpandColumnWidth), Defaults.ExpandColumnWidth);
            // Arguments are positional in constructor order; two adjacent values of the same type
            // swapped here would still compile.
            return new(topIgnoreLines, bottomIgnoreLines, plateMinWidthTop, plateMinHeightTop, plateMaxWidthTop, plateMaxHeightTop,
                plateMinWidthBottom, plateMinHeightBottom,
                plateMaxWidthBottom, plateMaxHeightBottom, platesNeeded, lowerLimitSquareHistogram, upperLimitSquareHistogram,
                minimumQuantityThreshold,
                colsPerPlate, elimWeakCandsNeighborCount, squareIterations,minSquareThreshold, expandColumnWidth);
        }

        /// <summary>
        /// Both arguments are verified non-null before anything is written. The nineteen values are
        /// then written under the same names Load reads: nameof on the qualified property yields
        /// just the member name, for example TopIgnoreLines, which matches the unqualified nameof
        /// used in Load.
        /// </summary>
        public void Save(PlateLocalizationAlgParameters parameters, IObjectStorageWriter writer)
        {
            Dalledor.Verify.Argument.IsNotNull(parameters, nameof(parameters));
            Dalledor.Verify.Argument.IsNotNull(writer, nameof(writer));

            writer.WriteParameter(nameof(PlateLocalizationAlgParameters.TopIgnoreLines), parameters.TopIgnoreLines);
            writer.WriteParameter(nameof(PlateLocalizationAlgParameters.BottomIgnoreLines), parameters.BottomIgnoreLines);
            
            writer.WriteParameter(nameof(PlateLocalizationAlgParameters.PlateMinWidthTop), parameters.PlateMinWidthTop);
            writer.WriteParameter(nameof(PlateLocalizationAlgParameters.PlateMinHeightTop), parameters.PlateMinHeightTop);
            
            writer.WriteParameter(nameof(PlateLocalizationAlgParameters.PlateMaxWidthTop), parameters.PlateMaxWidthTop);
            writer.WriteParameter(nameof(PlateLocalizationAlgParameters.PlateMaxHeightTop), parameters.PlateMaxHeightTop);

            writer.WriteParameter(nameof(PlateLocalizationAlgParameters.PlateMinWidthBottom),
                parameters.PlateMinWidthBottom);
            writer.WriteParameter(nameof(PlateLocalizationAlgParameters.PlateMinHeightBottom),
                parameters.PlateMinHeightBottom);
            
            writer.WriteParameter(nameof(PlateLocalizationAlgParameters.PlateMaxWidthBottom),
                parameters.PlateMaxWidthBottom);
            writer.WriteParameter(nameof(PlateLocalizationAlgParameters.PlateMaxHeightBottom),
                parameters.PlateMaxHeightBottom);

            writer.WriteParameter(nameof(PlateLocalizationAlgParameters.PlatesNeeded), parameters.PlatesNeeded);
            
            writer.WriteParameter(nameof(PlateLocalizationAlgParameters.LowerLimitSquareHistogram),
                parameters.LowerLimitSquareHistogram);
            writer.WriteParameter(nameof(PlateLocalizationAlgParameters.UpperLimitSquareHistogram),
                parameters.UpperLimitSquareHistogram);
            
            writer.WriteParameter(nameof(PlateLocalizationAlgParameters.MinimumQuantityThreshold),
                parameters.MinimumQuantityThreshold);
            writer.WriteParameter(nameof(PlateLocalizationAlgParameters.ColsPerPlate), parameters.ColsPerPlate);

            writer.WriteParameter(nameof(PlateLocalizationAlgParameters.ElimWeakCandsNeighborCount),
                parameters.ElimWeakCandsNeighborCount);
            writer.WriteParameter(nameof(PlateLocalizationAlgParameters.SquareIterations),
                parameters.SquareIterations);

            writer.WriteParameter(nameof(PlateLocalizationAlgParameters.MinSquareThreshold),
                parameters.MinSquareThreshold);
            
            writer.WriteParameter(nameof(PlateLocalizationAlgParameters.ExpandColumnWidth),
                parameters.ExpandColumnWidth);
        }
    }
}
