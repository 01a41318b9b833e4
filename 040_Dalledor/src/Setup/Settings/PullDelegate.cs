/*
 * Maps a TTargetValue to a TSourceValue, the reverse of PushDelegate.
 */
namespace Dalledor.Setup.Settings {
    public delegate TSourceValue PullDelegate<TSourceValue, TTargetValue>(TTargetValue value);
}
