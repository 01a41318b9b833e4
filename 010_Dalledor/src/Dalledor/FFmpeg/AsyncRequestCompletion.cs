/*
 * Results of an asynchronous request: completed, terminated, or more required.
 */
namespace Dalledor.FFmpeg
{
	public enum AsyncRequestCompletion
	{
		Completed = 0,
		Terminated = 1,
		MoreRequired = 2,
	}
}
