/*
 * Shows the trial state and tries activation; the proxy credentials are passed by ref, so an
 * implementation can change them.
 */
using System;

namespace CarControl.Protection
{
    public interface ITrialActivationController
    {
    	void ShowTrialStateMessage(TimeSpan limitTime);
		bool TryActivate(ref string proxyName, ref string proxyPassword);
    }
}
