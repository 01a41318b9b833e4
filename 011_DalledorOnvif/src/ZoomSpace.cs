/*
 * Names zoom coordinate spaces by URI. It mirrors the pan-tilt set under the ZoomSpaces prefix,
 * with VelocitySpaceMillimeter in place of VelocitySpaceFOV. Create returns a shared instance for
 * an exactly matching known URI, so reference comparison with the static properties works for
 * those spaces. Any other URI gets a new instance.
 */
namespace Dalledor.Onvif;

public sealed class ZoomSpace : Space
{
    public static ZoomSpace Create(string uri) => uri switch
    {
        prefix + "PositionGenericSpace" => PositionGeneric,
        prefix + "TranslationGenericSpace" => TranslationGeneric,
        prefix + "TranslationSpaceFov" => TranslationFOV,
        prefix + "VelocityGenericSpace" => VelocityGeneric,
        prefix + "VelocitySpaceMillimeter" => VelocityMillimeter,
        prefix + "GenericSpeedSpace" => GenericSpeed,
        _ => new ZoomSpace(uri)
    };

    public ZoomSpace(string uri) : base(uri)
    { }

    /// <summary>
    /// A separate prefix makes the same space names resolve to zoom instances that are distinct
    /// from the pan-tilt ones.
    /// </summary>
    internal const string prefix = "http://www.onvif.org/ver10/tptz/ZoomSpaces/";

    public static ZoomSpace PositionGeneric { get; } = new ZoomSpace(prefix + "PositionGenericSpace");
    public static ZoomSpace TranslationGeneric { get; } = new ZoomSpace(prefix + "TranslationGenericSpace");
    public static ZoomSpace TranslationFOV { get; } = new ZoomSpace(prefix + "TranslationSpaceFov");
    public static ZoomSpace VelocityGeneric { get; } = new ZoomSpace(prefix + "VelocityGenericSpace");
    public static ZoomSpace VelocityMillimeter { get; } = new ZoomSpace(prefix + "VelocitySpaceMillimeter");
    public static ZoomSpace GenericSpeed { get; } = new ZoomSpace(prefix + "GenericSpeedSpace");
}
