/*
 * A read-only set of device information items that can be enumerated, looked up by item name, and
 * counted.
 */
using System.Collections;
using System.Collections.Generic;

namespace Dalledor.Video
{
    public interface ICaptureDeviceInformation : IEnumerable<ICaptureDeviceInformationItem>
    {
        ICaptureDeviceInformationItem this[string name] { get; }

        int Count { get; }
    }
}
