/*
 * Closes the generic IP camera configuration over MicroDigitalSource, with no extra saved data.
 */
using System;

namespace Dalledor.Video
{
    [Obsolete]
    public class MicroDigitalSourceConfiguration : IPCameraSourceConfiguration<MicroDigitalSource>
    {
    }
}
