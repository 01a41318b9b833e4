/*
 * Reports memory figures for the current process and for the machine. The process figures come
 * from one cached Process object, which is refreshed before each read so the values are current.
 * Free physical memory comes from a list of providers tried in order: a performance counter first,
 * then a WMI query. A provider that cannot give a value returns -1. GetMemoryUsageText combines
 * these figures into one invariant-culture line, the one KernelWorkReporter logs.
 */
namespace Recar2.Core
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.Management;
    using Dalledor.Diagnostics.Logs;
    using Recar2.Shared;

    public static class SystemInfo
    {
        /// <summary>
        /// Sentinel for "value unavailable", returned by the providers and by GetFreeMemory.
        /// </summary>
        private const long UnknownMetricValue = -1;

        private static readonly ILog Log = LogManager.GetLog(typeof(SystemInfo));

        /// <summary>
        /// The order matters: the performance counter is tried first, and WMI is used only when it
        /// returns the sentinel.
        /// </summary>
        private static readonly ISystemMetricProvider<long>[] _freeMemoryProviders =
        {
            new FreeMemoryFromPerformanceCounter(),
            new FreeMemoryFromWMI()
        };

        private static readonly Lazy<Process> _process = new Lazy<Process>(Process.GetCurrentProcess);

        public static long GetWorkingSet64()
        {
            // Process caches its counters until Refresh is called, so each getter refreshes before
            // reading.
            _process.Value.Refresh();
            return _process.Value.WorkingSet64;
        }

        public static long GetPrivateMemorySize64()
        {
            _process.Value.Refresh();
            return _process.Value.PrivateMemorySize64;
        }

        public static long GetVirtualMemorySize64()
        {
            _process.Value.Refresh();
            return _process.Value.VirtualMemorySize64;
        }

        public static long GetFreeMemory()
        {
            foreach (var provider in _freeMemoryProviders)
            {
                var value = provider.GetMetricValue();
                if (value != UnknownMetricValue)
                    return value;
            }

            // Reached only when every provider returned the sentinel.
            return UnknownMetricValue;
        }

        public static string GetMemoryUsageText()
        {
            var freeMemory = GetFreeMemory();
            var process = _process.Value;
            process.Refresh();
            // Free memory is printed as "???" when no provider could supply it.
            return string.Format(
                CultureInfo.InvariantCulture,
                "Memory usage: working set: {0:0.0} Mb, private: {1:0.0} Mb, virtual: {2:0.0} Mb, managed: {3:0.0} Mb. Free memory: {4} Mb.",
                process.WorkingSet64.Mb(),
                process.PrivateMemorySize64.Mb(),
                process.VirtualMemorySize64.Mb(),
                GC.GetTotalMemory(false).Mb(),
                freeMemory != UnknownMetricValue ? GetFreeMemory().Mb().ToString("0.0", CultureInfo.InvariantCulture) : "???");
        }

        private interface ISystemMetricProvider<out T>
        {
            T GetMetricValue();
        }

        private sealed class FreeMemoryFromPerformanceCounter : ISystemMetricProvider<long>
        {
            private static readonly Lazy<PerformanceCounter> _performanceCounter =
                new Lazy<PerformanceCounter>(() => new PerformanceCounter("Memory", "Available Bytes"));

            /// <summary>
            /// Static, so once set it stays set for the life of the process and every later call
            /// skips straight to the WMI fallback.
            /// </summary>
            private static bool _performanceCounterIsCorrupted;

            public long GetMetricValue()
            {
                if (_performanceCounterIsCorrupted)
                    return UnknownMetricValue;

                try
                {
                    // NextValue returns a float of available bytes, which Convert.ToInt64 rounds
                    // to a whole number.
                    return Convert.ToInt64(_performanceCounter.Value.NextValue());
                }
                catch (InvalidOperationException e)
                {
                    Log.Error("Windows performance counter is corrupted.", e);
                    _performanceCounterIsCorrupted = true;
                }

                return UnknownMetricValue;
            }
        }

        private sealed class FreeMemoryFromWMI : ISystemMetricProvider<long>
        {
            /// <summary>
            /// The searcher is built once on first use and then reused for every query.
            /// </summary>
            private static readonly Lazy<ManagementObjectSearcher> _searcher = new Lazy<ManagementObjectSearcher>(GetSearcher);

            private static ManagementObjectSearcher GetSearcher()
            {
                var query = new ObjectQuery("SELECT FreePhysicalMemory FROM CIM_OperatingSystem");
                var scope = new ManagementScope();
                // ReturnImmediately with Rewindable off gives a forward-only, semi-synchronous
                // enumeration.
                var enumerationOptions = new EnumerationOptions { ReturnImmediately = true, Rewindable = false };
                return new ManagementObjectSearcher(scope, query, enumerationOptions);
            }

            public long GetMetricValue()
            {
                try
                {
                    foreach (var managementBaseObject in _searcher.Value.Get())
                    {
                        var managementObject = (ManagementObject)managementBaseObject;
                        // WMI reports FreePhysicalMemory in kilobytes, so it is multiplied by 1024
                        // to give bytes. Only the first returned object is read.
                        return Convert.ToInt64(managementObject["FreePhysicalMemory"]) * 1024;
                    }
                }
                // ReSharper disable once EmptyGeneralCatchClause
                catch (Exception e) when (!e.IsCritical())
                {
                }

                // Reached when the query returns no objects or throws an exception that IsCritical
                // does not flag.
                return UnknownMetricValue;
            }
        }
    }
}
