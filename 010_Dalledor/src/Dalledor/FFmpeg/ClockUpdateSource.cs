/*
 * Whether a clock is updated by the renderer or by the master clock.
 */
namespace Dalledor.FFmpeg
{
	public enum ClockUpdateSource
	{
		Renderer = 0,
		MasterClock = 1
	}
}
