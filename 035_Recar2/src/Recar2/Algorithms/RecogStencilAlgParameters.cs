/*
 * Holds the tuning values for the stencil recognition step as an immutable object, with a shared
 * Defaults instance and a nested serializer. Unlike the localization parameters, its constructor
 * verifies its input: a non-null SymbolProperties, maximum plate width and height not below their
 * minimums, and positive values for both bright steps. Load reads each value by key with a
 * Defaults fallback and rebuilds SymbolProperties from six flat keys. It then goes through the
 * checking constructor, so stored values that break a check are rejected there. Save writes the
 * same keys, partly via nameof and partly as string literals.
 */
using Dalledor;
using Dalledor.AppServices;
using Dalledor.Storage;

namespace Recar2.Algorithms;

/// <summary>
/// Every property is get-only and set in the constructor; SymbolProperties, the only reference-type
/// member, is verified non-null there.
/// </summary>
public class RecogStencilAlgParameters
{
    /// <summary>
    /// Equal bounds pass the range checks: MinPlateWidth 40 with MaxPlateWidth 40 is accepted,
    /// while 40 with 30 is rejected. Only the listed relations are checked; symbol counts,
    /// probabilities and the contents of SymbolProperties are not examined here.
    /// </summary>
    public RecogStencilAlgParameters(int localizationBrightStep, bool firstGoodModelOut, ZoneSearchMethod zoneSearchMethod, int minPlateWidth,
        int maxPlateWidth, int minPlateHeight, int maxPlateHeight, SymbolProperties symbolProperties, int minAllowRecogSymbolCount,
        int maxAllowUnrecogSymbolCount, double symbolRecogMinProbability, double segmKdx, double segmKdy, bool replaceStencilSymbPosition,
        double thSymbolsIntersection, int recognitionBrightStep, bool recognTryRecoveryPlateNeuro)
    {
        Verify.Argument.IsNotNull(symbolProperties, nameof(symbolProperties));
        Verify.Argument.IsInRange(maxPlateHeight >= minPlateHeight, nameof(maxPlateHeight), "maxPlateHeight must be >= minPlateHeight");
        Verify.Argument.IsInRange(maxPlateWidth >= minPlateWidth, nameof(maxPlateWidth), "maxPlateWidth must be >= minPlateWidth");
        Verify.Argument.IsPositive(localizationBrightStep, nameof(localizationBrightStep));
        Verify.Argument.IsPositive(recognitionBrightStep, nameof(recognitionBrightStep));

        LocalizationBrightStep = localizationBrightStep;
        FirstGoodModelOut = firstGoodModelOut;
        ZoneSearchMethod = zoneSearchMethod;
        MinPlateWidth = minPlateWidth;
        MaxPlateWidth = maxPlateWidth;
        MinPlateHeight = minPlateHeight;
        MaxPlateHeight = maxPlateHeight;
        SymbolProperties = symbolProperties;
        MinAllowRecogSymbolCount = minAllowRecogSymbolCount;
        MaxAllowUnrecogSymbolCount = maxAllowUnrecogSymbolCount;
        SymbolRecogMinProbability = symbolRecogMinProbability;
        SegmKDX = segmKdx;
        SegmKDY = segmKdy;
        ReplaceStencilSymbPosition = replaceStencilSymbPosition;
        ThSymbolsIntersection = thSymbolsIntersection;
        RecognitionBrightStep = recognitionBrightStep;
        RecognTryRecoveryPlateNeuro = recognTryRecoveryPlateNeuro;
    }

    public int LocalizationBrightStep { get; }
    
    public bool FirstGoodModelOut { get; }

    public ZoneSearchMethod ZoneSearchMethod { get; }

    public int MinPlateWidth { get; }

    public int MaxPlateWidth { get; }

    public int MinPlateHeight { get; }

    public int MaxPlateHeight { get; }

    [NotNull]
    public SymbolProperties SymbolProperties { get; }

    public int MinAllowRecogSymbolCount { get; }

    public int MaxAllowUnrecogSymbolCount { get; }

    public double SymbolRecogMinProbability { get; }

    public double SegmKDX { get; }

    public double SegmKDY { get; }

    public bool ReplaceStencilSymbPosition { get; }

    public double ThSymbolsIntersection { get; }

    public int RecognitionBrightStep { get; }

    public bool RecognTryRecoveryPlateNeuro { get; }

    [NotNull]
    public static IParametersSerializer<RecogStencilAlgParameters> Serializer { get; } =
        new SerializerImpl();

    /// <summary>
    /// In constructor order: localization bright step 5, FirstGoodModelOut false, ProcessAll, plate
    /// width 40 to 120 and height 12 to 40, the shared symbol defaults, symbol counts 3 and 3,
    /// probability 0.9, SegmKDX and SegmKDY 0.4 each, no stencil replacement, intersection 0.5,
    /// recognition bright step 5, and true for the last flag. These values satisfy the constructor
    /// checks. The type is qualified with its namespace so that SymbolProperties names the class
    /// and not this class's property of the same name.
    /// </summary>
    [NotNull]
    public static RecogStencilAlgParameters Defaults { get; } = new(
        5, false, ZoneSearchMethod.ProcessAll, 40, 120, 12, 40,
        Algorithms.SymbolProperties.Defaults, 3, 3, 0.9, 0.4, 0.4,
        false, 0.5, 5, true);

    private sealed class SerializerImpl : IParametersSerializer<RecogStencilAlgParameters>
    {
        /// <summary>
        /// A missing key takes its Defaults value regardless of the other keys, which can combine
        /// into a set the constructor rejects. For example, a stored MinPlateWidth of 150 with no
        /// MaxPlateWidth key pairs 150 with the default 120 and fails the width check.
        /// </summary>
        public RecogStencilAlgParameters Load(IObjectStorageReader reader)
        {
            Verify.Argument.IsNotNull(reader, nameof(reader));

            var localizeBrightStep = reader.TryReadParameter(nameof(LocalizationBrightStep), Defaults.LocalizationBrightStep);
            var firstGoodModelOut = reader.TryReadParameter(nameof(FirstGoodModelOut), Defaults.FirstGoodModelOut);
            var zoneSearchMethod = reader.TryReadParameter(nameof(ZoneSearchMethod), Defaults.ZoneSearchMethod);
            var minPlateWidth = reader.TryReadParameter(nameof(MinPlateWidth), Defaults.MinPlateWidth);
            var maxPlateWidth = reader.TryReadParameter(nameof(MaxPlateWidth), Defaults.MaxPlateWidth);
            var minPlateHeight = reader.TryReadParameter(nameof(MinPlateHeight), Defaults.MinPlateHeight);
            var maxPlateHeight = reader.TryReadParameter(nameof(MaxPlateHeight), Defaults.MaxPlateHeight);
            
            // The six symbol limits are stored as flat keys with a Symbol prefix rather than under
            // a child node. Their fallbacks come from the SymbolProperties held by Defaults.
            var symbolMinWidth = reader.TryReadParameter("SymbolMinWidth", Defaults.SymbolProperties.MinWidth);
            var symbolMaxWidth = reader.TryReadParameter("SymbolMaxWidth", Defaults.SymbolProperties.MaxWidth);
            var symbolMinHeight =
                reader.TryReadParameter("SymbolMinHeight", Defaults.SymbolProperties.MinHeight);
            var symbolMaxHeight =
                reader.TryReadParameter("SymbolMaxHeight", Defaults.SymbolProperties.MaxHeight);
            var symbolMinSquare =
                reader.TryReadParameter("SymbolMinSquare", Defaults.SymbolProperties.MinSquare);
            var symbolMaxSquare =
                reader.TryReadParameter("SymbolMaxSquare", Defaults.SymbolProperties.MaxSquare);

            var symbolPropertiesOut = new SymbolProperties(symbolMinWidth, symbolMaxWidth, symbolMinHeight, symbolMaxHeight, symbolMinSquare, symbolMaxSquare);
            
            var minAllowRecogSymbolCount = reader.TryReadParameter(nameof(MinAllowRecogSymbolCount), Defaults.MinAllowRecogSymbolCount);
            var maxAllowUnrecogSymbolCount = reader.TryReadParameter(nameof(MaxAllowUnrecogSymbolCount), Defaults.MaxAllowUnrecogSymbolCount);
            var symbolRecogMinProbability = reader.TryReadParameter(nameof(SymbolRecogMinProbability), Defaults.SymbolRecogMinProbability);
            var segmKdx = reader.TryReadParameter(nameof(SegmKDX), Defaults.SegmKDX);
            var segmKdy = reader.TryReadParameter(nameof(SegmKDY), Defaults.SegmKDY);
            var replaceStencilSymPosition = reader.TryReadParameter(nameof(ReplaceStencilSymbPosition), Defaults.ReplaceStencilSymbPosition);
            var thSymbolsIntersection = reader.TryReadParameter(nameof(ThSymbolsIntersection), Defaults.ThSymbolsIntersection);
            var recognitionBrightStep = reader.TryReadParameter(nameof(RecognitionBrightStep), Defaults.RecognitionBrightStep);
            var recognTryRecoveryPlateNeuro = reader.TryReadParameter(nameof(RecognTryRecoveryPlateNeuro), Defaults.RecognTryRecoveryPlateNeuro);

            // A positional call in which several adjacent doubles and ints would still compile if
            // swapped, so the order must follow the constructor's parameters.
            return new RecogStencilAlgParameters (localizeBrightStep, firstGoodModelOut, zoneSearchMethod, minPlateWidth, maxPlateWidth, minPlateHeight, maxPlateHeight,
                symbolPropertiesOut, minAllowRecogSymbolCount, maxAllowUnrecogSymbolCount, symbolRecogMinProbability, segmKdx, segmKdy,
                replaceStencilSymPosition, thSymbolsIntersection, recognitionBrightStep, recognTryRecoveryPlateNeuro);
        }

        /// <summary>
        /// Every value is written, including those equal to Defaults, so a later change to Defaults
        /// does not alter what Load returns for a storage saved before that change.
        /// </summary>
        public void Save(RecogStencilAlgParameters parameters, IObjectStorageWriter writer)
        {
            Verify.Argument.IsNotNull(parameters, nameof(parameters));
            Verify.Argument.IsNotNull(writer, nameof(writer));

            writer.WriteParameter(nameof(RecogStencilAlgParameters.LocalizationBrightStep),  parameters.LocalizationBrightStep);
            writer.WriteParameter(nameof(RecogStencilAlgParameters.FirstGoodModelOut), parameters.FirstGoodModelOut);
            writer.WriteParameter(nameof(RecogStencilAlgParameters.ZoneSearchMethod), parameters.ZoneSearchMethod);
            writer.WriteParameter(nameof(RecogStencilAlgParameters.MinPlateWidth), parameters.MinPlateWidth);
            writer.WriteParameter(nameof(RecogStencilAlgParameters.MaxPlateWidth), parameters.MaxPlateWidth);
            writer.WriteParameter(nameof(RecogStencilAlgParameters.MinPlateHeight), parameters.MinPlateHeight);
            writer.WriteParameter(nameof(RecogStencilAlgParameters.MaxPlateHeight), parameters.MaxPlateHeight);

            // Flattens SymbolProperties into the same six literal keys that Load reads.
            writer.WriteParameter("SymbolMinWidth", parameters.SymbolProperties.MinWidth);
            writer.WriteParameter("SymbolMaxWidth", parameters.SymbolProperties.MaxWidth);
            writer.WriteParameter("SymbolMinHeight", parameters.SymbolProperties.MinHeight);
            writer.WriteParameter("SymbolMaxHeight", parameters.SymbolProperties.MaxHeight);
            writer.WriteParameter("SymbolMinSquare", parameters.SymbolProperties.MinSquare);
            writer.WriteParameter("SymbolMaxSquare", parameters.SymbolProperties.MaxSquare);

            // From here on the keys are string literals rather than nameof. Each must stay spelled
            // exactly as its property name, because Load reads these keys through nameof, and a
            // renamed property would leave the two sides on different keys.
            writer.WriteParameter("MinAllowRecogSymbolCount", parameters.MinAllowRecogSymbolCount);
            writer.WriteParameter("MaxAllowUnrecogSymbolCount", parameters.MaxAllowUnrecogSymbolCount);
            writer.WriteParameter("SymbolRecogMinProbability", parameters.SymbolRecogMinProbability);

            writer.WriteParameter("SegmKDX", parameters.SegmKDX);
            writer.WriteParameter("SegmKDY", parameters.SegmKDY);

            writer.WriteParameter("ReplaceStencilSymbPosition", parameters.ReplaceStencilSymbPosition);

            writer.WriteParameter("ThSymbolsIntersection", parameters.ThSymbolsIntersection);

            writer.WriteParameter("RecognitionBrightStep", parameters.RecognitionBrightStep);
            writer.WriteParameter("RecognTryRecoveryPlateNeuro", parameters.RecognTryRecoveryPlateNeuro);
        }
    }
}
