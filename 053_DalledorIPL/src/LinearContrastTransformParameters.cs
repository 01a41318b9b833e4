/*
 * Holds the validated settings for the linear contrast stretch and builds the transform from them.
 * A nested serializer saves and loads the settings, falling back to Defaults for each missing
 * value.
 */
using Dalledor.AppServices;
using Dalledor.Storage;

namespace Dalledor.IPL;

public sealed class LinearContrastTransformParameters: IImageTransformParameters<LinearContrastTransform>
{
    /// <summary>
    /// The defaults are disabled, cut 5% of pixels from each end and search the full 0..255 range.
    /// </summary>
    public static LinearContrastTransformParameters Defaults { get; } = new LinearContrastTransformParameters(
        isEnabled: false,
        0.05, 0.05,
        0, 255
    );

    public static IParametersSerializer<LinearContrastTransformParameters> Serializer { get; } = new SerializerImpl();

    public string TransformName { get => "LinearContrast"; }

    public double K1 { get; }
    public double K2 { get; }
    public byte X0 { get; }
    public byte Xn { get; }
    public bool IsEnabled { get; }

    public LinearContrastTransformParameters(bool isEnabled, double k1, double k2, byte x0, byte xn)
    {
        // Both cut fractions are checked against 0 and 1 with Verify.Argument.IsInRange; X0 and Xn
        // accept any byte.
        Verify.Argument.IsInRange(0, k1, 1, nameof(k1));
        Verify.Argument.IsInRange(0, k2, 1, nameof(k2));
        this.IsEnabled = isEnabled;
        this.K1 = k1;
        this.K2 = k2;
        this.X0 = x0;
        this.Xn = xn;
    }

    public LinearContrastTransform? GetTransform()
    {
        // Returns null when disabled, or for zero cuts with the full 0..255 window, so no
        // transform object is built for these settings.
        if (!IsEnabled || (K1 == 0 && K2 == 0 && X0 == 0 && Xn == 255)) { return null; }
        return new LinearContrastTransform(K1, K2, X0, Xn);
    }

    private sealed class SerializerImpl: IParametersSerializer<LinearContrastTransformParameters>
    {
        public LinearContrastTransformParameters Load(IObjectStorageReader reader)
        {
            Verify.Argument.IsNotNull(reader, nameof(reader));
            // Loaded values still pass through the constructor, so stored K1 and K2 values get the
            // same range check.
            return new LinearContrastTransformParameters(
                reader.TryReadAttribute("IsEnabled", Defaults.IsEnabled),
                reader.TryReadAttribute("K1", Defaults.K1),
                reader.TryReadAttribute("K2", Defaults.K2),
                reader.TryReadAttribute("X0", Defaults.X0),
                reader.TryReadAttribute("Xn", Defaults.Xn)
            );
        }

        public void Save(LinearContrastTransformParameters parameters, IObjectStorageWriter writer)
        {
            Verify.Argument.IsNotNull(parameters, nameof(parameters));
            Verify.Argument.IsNotNull(writer, nameof(writer));
            writer.WriteAttribute("IsEnabled", parameters.IsEnabled);
            writer.WriteParameter("K1", parameters.K1);
            writer.WriteParameter("K2", parameters.K2);
            writer.WriteParameter("X0", parameters.X0);
            writer.WriteParameter("Xn", parameters.Xn);
        }
    }
}
