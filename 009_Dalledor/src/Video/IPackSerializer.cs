/*
 * Builds request and answer bytes for a TPack and reads a TPack back from answer bytes.
 */
#region

using Dalledor.Video;

#endregion
namespace Dalledor.Video
{
    public interface IPackSerializer<TPack>
    {
        byte[] CreateRequest();
        byte[] CreateAnswer(byte[] request, TPack pack);

        TPack CreateData(byte[] answer);
    }
}
