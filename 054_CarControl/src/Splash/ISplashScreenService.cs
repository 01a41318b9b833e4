/*
 * Shows and closes the splash screen, and receives status updates as an IProgress of IAppStatus.
 */
using System;

namespace CarControl.Splash
{
    public interface ISplashScreenService : IProgress<IAppStatus>
    {
        void ShowSplashScreen();
        void CloseSplashScreen();
    }
}
