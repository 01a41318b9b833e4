/*
 * Native progress record: a callback pointer, then per-pass and overall pass counters.
 */
namespace Dalledor.Imaging.Jpeg.Native;

internal struct jpeg_progress_mgr
{
    public unsafe void* progress_monitor;
    public int pass_counter;
    public int pass_limit;
    public int completed_passes;
    public int total_passes;
}
