/*
 * Builds managed descriptions of a device from native name and version structures. The name is
 * kept both as a string and as an sbyte array, and the array is later pinned and passed back to
 * native calls. Each native version entry becomes a DeviceVersion holding major, minor, build and
 * description.
 */
using System.Collections.Generic;

using Dalledor.OpenVINO.Native;


namespace Dalledor.OpenVINO
{
    public class Device
    {
        internal unsafe Device(sbyte* name, ie_core_versions* versions)
        {
            Name = Utility.AsManagedString(name);
            NativeName = Utility.MakeManaged(name);
            // num_vers is converted through uint to int. versions->versions + i then steps through
            // a contiguous native array of that many entries.
            int rows = (int)(uint)versions->num_vers;
            var _versions = new DeviceVersion[rows];
            for (int i = 0; i < rows; i++)
            {
                _versions[i] = new DeviceVersion(versions->versions + i);
            }
            Versions = _versions;
        }

        public string Name { get; }
        public IReadOnlyList<DeviceVersion> Versions { get; }
        internal sbyte[] NativeName { get; }

        public override string ToString() => Name;
    }

    public sealed class DeviceVersion
    {
        internal unsafe DeviceVersion(ie_core_version* version)
        {
            // Major and minor are converted through uint before int.
            Major = (int)(uint)version->major;
            Minor = (int)(uint)version->minor;
            Build = Utility.AsManagedString(version->build_number);
            Description = Utility.AsManagedString(version->description);
        }

        public int Major { get; }
        public int Minor { get; }
        public string Build { get; }
        public string Description { get; }

        public override string ToString() => Build;
    }
}
