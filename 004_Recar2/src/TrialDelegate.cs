using System;

namespace Recar2
{
    /// <summary>
    /// постоянный результирующий состояния ознакомительной лицензии
    /// </summary>
    public enum TrialState
    {
        NonActivate,
        Activated,
        Expired
    }

	/// <summary>
	/// Receives the trial licence state and the remaining time, and returns a bool.
	/// </summary>
	public delegate bool TrialDelegate(TrialState state, TimeSpan left);
}
