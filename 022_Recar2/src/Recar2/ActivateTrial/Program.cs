/*
 * Entry point. It sets up visual styles and file logging, installs global exception handlers, and
 * runs MainForm with a Core that is disposed after the form closes. The handlers are installed
 * only when no debugger is attached, so under a debugger exceptions break normally.
 */
namespace Recar2.ActivateTrial
{
    using System;
    using System.Diagnostics;
    using System.Threading;
    using System.Windows.Forms;

    using Dalledor;
    using Dalledor.AppUtility.Guardant;
    using Dalledor.Diagnostics;
    using Dalledor.Diagnostics.Logs;
    using Dalledor.Verify;


    internal static class Program
    {
        private static readonly ILog Log = LogManager.GetCurrentClassLog();

        /// <summary> The main entry point for the application. </summary>
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // Added before any form is created, so that startup errors are also written to the
            // file.
            LogManager.GetRepository().RootLogger.AddAppender(new FileAppender());
            if (!Debugger.IsAttached)
            {
                // ThreadException catches exceptions thrown on the UI thread. UnhandledException
                // catches exceptions from other threads.
                Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);
            }
            try
            {
                using (Core core = new Core())
                {
                    Application.Run(new MainForm(core));
                }
            }
            catch (Exception exc)
            {
                HandleUnhandledException(exc);
            }
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs arg)
        {
            try
            {
                HandleUnhandledException((Exception)arg.ExceptionObject);
                // After the report is shown the process is killed rather than left to continue.
                Process.GetCurrentProcess().Kill();
            }
            catch { }
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs arg)
        {
            try
            {
                HandleUnhandledException(arg.Exception);
                // Exits with code 0 even though an error occurred.
                Environment.Exit(0);
            }
            catch { }

        }

        /// <summary>
        /// Logs first and then shows a modal dialog, so the caller blocks until the user dismisses
        /// it.
        /// </summary>
        private static void HandleUnhandledException(Exception exc)
        {
            Log.Fatal(@"Fatal error.",exc);
            using (var errForm = new ExceptionForm(exc)) errForm.ShowDialog();
        }
    }
}
