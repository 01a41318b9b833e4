using System;
using Dalledor.Diagnostics.Logs;

namespace Recar2.Algorithms.UI
{
    internal static class SafeDisposeExtensions
    {
        private static readonly ILog Log = LogManager.GetCurrentClassLog();

        /// <summary>
        /// Disposes the object when it is disposable; a failure is logged instead of thrown, so
        /// one object that fails does not stop the disposal of the others.
        /// </summary>
        public static void SafeDispose(this object obj)
        {
            if (obj is IDisposable disposable)
            {
                try
                {
                    disposable.Dispose();
                }
                catch (Exception exception)
                {
                    Log.Error("Dispose fail.", exception);
                }
            }
        }
    }
}
