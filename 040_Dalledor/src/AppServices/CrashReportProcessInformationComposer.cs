/*
 * Writes three sections about the current process: general process figures, one block per thread,
 * and the loaded modules with their file versions. The figures come from two static tables of
 * providers, each pairing a format string with a getter. A getter that throws drops only its own
 * line instead of failing the whole report. All formatting uses the invariant culture, so reports
 * read the same on every machine.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;

namespace Dalledor.AppServices
{
    public class CrashReportProcessInformationComposer : CrashReportComposerBase
    {
        /// <summary>
        /// The order here is the order of the lines in the report; each format has one placeholder,
        /// filled with the getter's value.
        /// </summary>
        private static readonly IInfoProvider<Process>[] _processInfoProviders = new IInfoProvider<Process>[] {
            InfoProvider<Process>.Create("ThreadsCount:             {0}", p => p.Threads.Count),
            InfoProvider<Process>.Create("HandleCount:              {0}", p => p.HandleCount),
            InfoProvider<Process>.Create("BasePriority:             {0}", p => p.BasePriority),
            InfoProvider<Process>.Create("PriorityClass:            {0}", p => p.PriorityClass),
            InfoProvider<Process>.Create("WorkingSet:               {0}", p => p.WorkingSet64),
            InfoProvider<Process>.Create("MinWorkingSet:            {0}", p => p.MinWorkingSet),
            InfoProvider<Process>.Create("MaxWorkingSet:            {0}", p => p.MaxWorkingSet),
            InfoProvider<Process>.Create("PeakWorkingSet:           {0}", p => p.PeakWorkingSet64),
            InfoProvider<Process>.Create("VirtualMemorySize:        {0}", p => p.VirtualMemorySize64),
            InfoProvider<Process>.Create("PagedMemorySize:          {0}", p => p.PagedMemorySize64),
            InfoProvider<Process>.Create("PrivateMemorySize:        {0}", p => p.PrivateMemorySize64),
            InfoProvider<Process>.Create("PagedSystemMemorySize:    {0}", p => p.PagedSystemMemorySize64),
            InfoProvider<Process>.Create("NonpagedSystemMemorySize: {0}", p => p.NonpagedSystemMemorySize64),
            InfoProvider<Process>.Create("PeakPagedMemorySize:      {0}", p => p.PeakPagedMemorySize64),
            InfoProvider<Process>.Create("PeakVirtualMemorySize:    {0}", p => p.PeakVirtualMemorySize64),
            InfoProvider<Process>.Create("PriorityBoostEnabled:     {0}", p => p.PriorityBoostEnabled),
            InfoProvider<Process>.Create("ProcessorAffinity:        {0}", p => p.ProcessorAffinity),
            InfoProvider<Process>.Create("TotalProcessorTime:       {0}", p => p.TotalProcessorTime),
            InfoProvider<Process>.Create("UserProcessorTime:        {0}", p => p.UserProcessorTime),
            InfoProvider<Process>.Create("PrivilegedProcessorTime:  {0}", p => p.PrivilegedProcessorTime),
        };

        /// <summary>
        /// Read once for every thread; a thread whose properties can't be read only loses the lines
        /// whose getters throw.
        /// </summary>
        private static readonly IInfoProvider<ProcessThread>[] _threadInfoProviders = new IInfoProvider<ProcessThread>[] {
            InfoProvider<ProcessThread>.Create("StartTime:               {0}", t => t.StartTime),
            InfoProvider<ProcessThread>.Create("StartAddress:            {0}", t => t.StartAddress),
            InfoProvider<ProcessThread>.Create("ThreadState:             {0}", t => t.ThreadState),
            InfoProvider<ProcessThread>.Create("WaitReason:              {0}", t => t.WaitReason),
            InfoProvider<ProcessThread>.Create("BasePriority:            {0}", t => t.BasePriority),
            InfoProvider<ProcessThread>.Create("CurrentPriority:         {0}", t => t.CurrentPriority),
            InfoProvider<ProcessThread>.Create("PriorityLevel:           {0}", t => t.PriorityLevel),
            InfoProvider<ProcessThread>.Create("PriorityBoostEnabled:    {0}", t => t.PriorityBoostEnabled),
            InfoProvider<ProcessThread>.Create("TotalProcessorTime:      {0}", t => t.TotalProcessorTime),
            InfoProvider<ProcessThread>.Create("PrivilegedProcessorTime: {0}", t => t.PrivilegedProcessorTime),
            InfoProvider<ProcessThread>.Create("UserProcessorTime:       {0}", t => t.UserProcessorTime),
        };

        protected virtual void WriteProcessInformation(Process process, TextWriter textWriter)
        {
            WriteHeader("Process Information", textWriter);

            // A provider returns null when its getter throws, and that line is skipped.
            foreach (var provider in _processInfoProviders)
            {
                var line = provider.GetInfo(process);
                if (line != null)
                {
                    textWriter.Write("  ");
                    textWriter.WriteLine(line);
                }
            }
            textWriter.WriteLine();
        }

        protected virtual void WriteThreadsInformation(Process process, TextWriter textWriter)
        {
            var threads = process.Threads;
            // With no threads, the whole Threads section, header included, is left out.
            if (threads.Count <= 0)
                return;

            WriteHeader("Threads", textWriter);

            foreach (ProcessThread thread in threads)
            {
                // The Id line is written even when every provider for that thread fails, so each
                // thread still shows up.
                textWriter.WriteLine(string.Format(CultureInfo.InvariantCulture, "  Thread Id={0}", thread.Id));
                foreach (var provider in _threadInfoProviders)
                {
                    var line = provider.GetInfo(thread);
                    if (line != null)
                    {
                        textWriter.Write("    ");
                        textWriter.WriteLine(line);
                    }
                }
                textWriter.WriteLine();
            }
        }

        protected virtual void WriteModulesInformation(Process process, TextWriter textWriter)
        {
            WriteHeader("Loaded Modules", textWriter);

            // Sorted by file path so the order is stable between reports; the ", v" version suffix
            // appears only when FileVersion has visible text.
            foreach (var module in process.Modules.Cast<ProcessModule>().OrderBy(m => m.FileName))
            {
                textWriter.Write("  ");
                textWriter.Write(module.FileName);
                var version = module.FileVersionInfo.FileVersion;
                if (!string.IsNullOrWhiteSpace(version))
                {
                    textWriter.Write(", v");
                    textWriter.Write(version);
                }
                textWriter.WriteLine();
            }
            textWriter.WriteLine();
        }

        protected override void ComposeCore(Exception exception, TextWriter textWriter)
        {
            using Process process = Process.GetCurrentProcess();

            WriteProcessInformation(process, textWriter);

            WriteThreadsInformation(process, textWriter);

            WriteModulesInformation(process, textWriter);
        }

        /// <summary>
        /// Lets each table hold providers whose getters return different value types behind one
        /// element type.
        /// </summary>
        private interface IInfoProvider<T>
        {
            string GetInfo(T @object);
        }

        /// <summary>
        /// Separate factory so Create can infer V from the lambda: Create("HandleCount: {0}", p
        /// =&gt; p.HandleCount) builds an InfoProvider&lt;Process, int&gt;.
        /// </summary>
        private class InfoProvider<T>
        {
            public static IInfoProvider<T> Create<V>(string format, Func<T, V> getter)
            {
                return new InfoProvider<T, V>(format, getter);
            }
        }

        private sealed class InfoProvider<T, V> : IInfoProvider<T>
        {
            private readonly string _format;
            private readonly Func<T, V> _getter;

            public InfoProvider(string format, Func<T, V> getter)
            {
                _format = format;
                _getter = getter;
            }

            /// <summary>
            /// Any exception from the getter, of any type, yields null; formatting happens outside
            /// the try, so only the read itself is guarded.
            /// </summary>
            public string GetInfo(T @object)
            {
                V value;
                try
                {
                    value = _getter(@object);
                }
                catch
                {
                    return null;
                }
                // Example: format "HandleCount:              {0}" with a value of 512 gives
                // "HandleCount:              512".
                return string.Format(CultureInfo.InvariantCulture, _format, value);
            }
        }
    }
}
