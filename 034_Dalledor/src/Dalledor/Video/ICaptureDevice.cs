/*
 * Describes a capture device for display and selection. It gives a name and icon, whether a source
 * uses it or is capturing, which video source type handles it, and its named information items.
 */
using Dalledor.Setup.Settings;
using System;
using System.Drawing;

namespace Dalledor.Video
{
    public interface ICaptureDevice : ISettingNameProvider
    {
        string DisplayName { get; }

        Image Icon { get; }

        bool UsedBySource { get; }

        bool Capturing { get; }

        Type HandlingVideoSource { get; }

        ICaptureDeviceInformation Information { get; }
    }
}
