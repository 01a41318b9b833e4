/*
 * Holds the user-facing settings of the bounds step as percentages and turns them into a
 * BoundsImageTransform. GetTransform returns null when the step is disabled, when the origin is
 * not Source or Target, or, for a Target origin, when every offset is zero. Otherwise each
 * percentage becomes a fraction of the source or target width or height. The nested serializer
 * stores IsEnabled as an attribute and the other five values as parameters, falling back to
 * Defaults for any missing value.
 */
using System;
using Dalledor.AppServices;
using Dalledor.Storage;

namespace Dalledor.IPL;

public class BoundsImageTransformParameters : IImageTransformParameters<BoundsImageTransform>
{
    /// <summary>
    /// Takes the offsets in x1, y1, x2, y2 order, which Load follows when it reads them.
    /// </summary>
    public BoundsImageTransformParameters(
        Boolean isEnabled,
        BoundsTransformOrigin origin,
        Decimal x1, Decimal y1, Decimal x2, Decimal y2)
    {
        IsEnabled = isEnabled;
        Origin = origin;
        X1 = x1;
        Y1 = y1;
        X2 = x2;
        Y2 = y2;
    }


    public String TransformName => "Bounds";

    public Boolean IsEnabled { get; }


    public BoundsTransformOrigin Origin { get; }

    public Decimal X1 { get; }
    public Decimal X2 { get; }
    public Decimal Y1 { get; }
    public Decimal Y2 { get; }


    public BoundsImageTransform? GetTransform()
    {
        if(!IsEnabled)
        {
            return null;
        }


        // Percentages are divided by 100, so an X1 of 10 becomes 0.1 of the relevant width.
        switch(Origin)
        {
            case BoundsTransformOrigin.Source:
                // A Source transform is built even with all-zero offsets, because its Prepare
                // still re-centers the bounds at the original input size.
                return new BoundsImageTransform(BoundsTransformOrigin.Source,
                    new RelativeTransformValueSpecification((Single)X1 / 100, RelativeTo.SourceWidth),
                    new RelativeTransformValueSpecification((Single)X2 / 100, RelativeTo.SourceWidth),
                    new RelativeTransformValueSpecification((Single)Y1 / 100, RelativeTo.SourceHeight),
                    new RelativeTransformValueSpecification((Single)Y2 / 100, RelativeTo.SourceHeight));

            case BoundsTransformOrigin.Target:
                // With a Target origin and no offsets the transform would change nothing, so none
                // is made.
                if(X1 == 0 && X2 == 0 && Y1 == 0 && Y2 == 0)
                {
                    return null;
                }


                return new BoundsImageTransform(BoundsTransformOrigin.Target,
                    new RelativeTransformValueSpecification((Single)X1 / 100, RelativeTo.TargetWidth),
                    new RelativeTransformValueSpecification((Single)X2 / 100, RelativeTo.TargetWidth),
                    new RelativeTransformValueSpecification((Single)Y1 / 100, RelativeTo.TargetHeight),
                    new RelativeTransformValueSpecification((Single)Y2 / 100, RelativeTo.TargetHeight));

            // Any other origin value yields no transform.
            default:
                return null;
        }
    }


    public static IParametersSerializer<BoundsImageTransformParameters> Serializer { get; } = new SerializerImpl();
    /// <summary>
    /// Disabled, Source origin and zero offsets; Load uses these for each value the storage lacks.
    /// </summary>
    public static BoundsImageTransformParameters Defaults { get; } =
        new BoundsImageTransformParameters(false, BoundsTransformOrigin.Source, 0, 0, 0, 0);


    private sealed class SerializerImpl : IParametersSerializer<BoundsImageTransformParameters>
    {
        public BoundsImageTransformParameters Load(IObjectStorageReader reader)
        {
            Verify.Argument.IsNotNull(reader);


            return new BoundsImageTransformParameters(
                reader.TryReadAttribute("IsEnabled", Defaults.IsEnabled),

                reader.TryReadParameter("Origin", Defaults.Origin),

                reader.TryReadParameter("X1", Defaults.X1),
                reader.TryReadParameter("Y1", Defaults.Y1),
                reader.TryReadParameter("X2", Defaults.X2),
                reader.TryReadParameter("Y2", Defaults.Y2));
        }

        public void Save(BoundsImageTransformParameters parameters, IObjectStorageWriter writer)
        {
            Verify.Argument.IsNotNull(parameters);
            Verify.Argument.IsNotNull(writer);


            // Save writes the same names Load reads, so a saved set of parameters loads back the
            // same.
            writer.WriteAttribute("IsEnabled", parameters.IsEnabled);

            writer.WriteParameter("Origin", parameters.Origin);

            writer.WriteParameter("X1", parameters.X1);
            writer.WriteParameter("Y1", parameters.Y1);
            writer.WriteParameter("X2", parameters.X2);
            writer.WriteParameter("Y2", parameters.Y2);
        }
    }
}
