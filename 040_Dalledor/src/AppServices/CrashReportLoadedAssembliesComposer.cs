/*
 * Lists the full names of the assemblies loaded into the current AppDomain, one indented line
 * each, sorted with an invariant-culture comparison.
 */
using System;
using System.IO;
using System.Reflection;

namespace Dalledor.AppServices
{
    public class CrashReportLoadedAssembliesComposer : CrashReportComposerBase
    {
        protected virtual void WriteAssemblyInformation(Assembly assembly, TextWriter textWriter)
        {
            textWriter.Write("  ");
            textWriter.WriteLine(assembly.FullName);
        }

        protected override void ComposeCore(Exception exception, TextWriter textWriter)
        {
            var assemblies = AppDomain.CurrentDomain?.GetAssemblies();
            // With no assemblies to report, nothing is written, not even the section header.
            if (assemblies == null || assemblies.Length == 0)
                return;

            WriteHeader("Loaded Assemblies", textWriter);

            Array.Sort(assemblies, (left, right) => string.Compare(left.FullName, right.FullName, StringComparison.InvariantCulture));

            foreach (var assembly in assemblies)
                WriteAssemblyInformation(assembly, textWriter);

            textWriter.WriteLine();
        }
    }
}
