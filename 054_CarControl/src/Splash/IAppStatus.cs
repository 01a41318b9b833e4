/*
 * Progress value and status text for a running task.
 */
namespace CarControl.Splash
{
    public interface IAppStatus
    {
        float Progress { get; }
        string StatusText { get; }
    }
}
