using System;

namespace CarControl.Splash
{
    /// <summary>
    /// объект, реализующий сплэш-экран и
    /// служащий для (опционального) отображения статуса выполняемой задачи.
    /// </summary>
    public interface ISplashScreen : IProgress<IAppStatus>, IDisposable
    {
        /// <summary>
        /// Status is reported through IProgress&lt;IAppStatus&gt;.Report.
        /// </summary>
        void Show();
        void Close();
    }
}
