/*
 * Maps a TSourceValue to a TTargetValue, the reverse of PullDelegate.
 */
namespace Dalledor.Setup.Settings {
    public delegate TTargetValue PushDelegate<TSourceValue, TTargetValue>(TSourceValue value);
}
