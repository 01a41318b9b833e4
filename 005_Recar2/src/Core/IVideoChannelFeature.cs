/*
 * Base contract for video channel features; it only exposes a name.
 */
using Dalledor.Diagnostics.Logs;
using Dalledor.Framework;
using Dalledor.Imaging;
using Dalledor.Storage;
using Dalledor.Video;

namespace Recar2.Core
{
    public interface IVideoChannelFeature
    {
        string Name { get; }
    }
}
