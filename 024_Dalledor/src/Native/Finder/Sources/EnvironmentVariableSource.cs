/*
 * Contributes the directories listed in one environment variable, read at each AppendTo call, to a
 * library search.
 */
namespace Native.Finder.Sources
{
    using System;

    /// <summary>
    /// Enumerates the directories listed in an environment variable, separated as PATH is.
    /// </summary>
    internal sealed class EnvironmentVariableSource : LibrarySearchDirectorySourceBase
    {
        public EnvironmentVariableSource(string variableName)
        {
            // The variable name is required up front, so AppendTo never reads an unnamed variable.
            if (variableName == null)
                throw new ArgumentNullException(nameof(variableName));

            VariableName = variableName;
        }

        private string VariableName { get; }

        public override void AppendTo(ILibrarySearchDirectoryReceiver receiver)
        {
            if (receiver == null)
                throw new ArgumentNullException(nameof(receiver));

            string value = Environment.GetEnvironmentVariable(VariableName);
            // A variable that is unset or empty contributes no directories. Splitting into
            // separate entries is left to AppendSeparated.
            if (value == null || value.Length == 0)
                return; // Not defined.

            AppendSeparated(receiver, value);
        }
    }
}
