/*
 * One device information entry, with an internal name, a display name and a string value.
 */
namespace Dalledor.Video
{
    public interface ICaptureDeviceInformationItem
    {
        string Name { get; }

        string DisplayName { get; }

        string Value { get; }
    }
}
