/*
 * Names pan-tilt coordinate spaces by URI and keeps one shared instance for each of six well-known
 * spaces. Create returns that shared instance when a URI matches exactly, so a parsed space can be
 * compared by reference with the static properties. Any other URI becomes a new object.
 */
namespace Dalledor.Onvif;

public sealed class PanTiltSpace : Space
{
    public static PanTiltSpace Create(string uri) => uri switch
    {
        prefix + "PositionGenericSpace" => PositionGeneric,
        prefix + "TranslationGenericSpace" => TranslationGeneric,
        prefix + "TranslationSpaceFov" => TranslationFOV,
        prefix + "VelocityGenericSpace" => VelocityGeneric,
        prefix + "VelocitySpaceFOV" => VelocityFOV,
        prefix + "GenericSpeedSpace" => GenericSpeed,
        _ => new PanTiltSpace(uri)
    };

    public PanTiltSpace(string uri) : base(uri)
    { }

    /// <summary>
    /// Because prefix is const, each prefix plus literal in Create is a constant expression, which
    /// the switch patterns require. Matching is exact and case-sensitive, so a URI that differs
    /// only in letter case gets a new instance.
    /// </summary>
    internal const string prefix = "http://www.onvif.org/ver10/tptz/PanTiltSpaces/";

    public static PanTiltSpace PositionGeneric { get; } = new PanTiltSpace(prefix + "PositionGenericSpace");
    public static PanTiltSpace TranslationGeneric { get; } = new PanTiltSpace(prefix + "TranslationGenericSpace");
    public static PanTiltSpace TranslationFOV { get; } = new PanTiltSpace(prefix + "TranslationSpaceFov");
    public static PanTiltSpace VelocityGeneric { get; } = new PanTiltSpace(prefix + "VelocityGenericSpace");
    public static PanTiltSpace VelocityFOV { get; } = new PanTiltSpace(prefix + "VelocitySpaceFOV");
    public static PanTiltSpace GenericSpeed { get; } = new PanTiltSpace(prefix + "GenericSpeedSpace");
}
