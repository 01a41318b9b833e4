/*
 * Declares an imaging settings type that has no members to carry data.
 */
namespace Dalledor.Onvif
{
    public class ImagingSettings
    {
    }
}
